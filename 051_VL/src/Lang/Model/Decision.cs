/*
 * Holds a sequence of choices offered together, and a generic subclass exposes that same stored
 * sequence typed as TChoice. The typed view casts lazily on every enumeration, so an element that
 * is not a TChoice fails only when it is reached.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Model
{
    public class Decision
    {
        public IEnumerable<IChoice> Choices;

        public Decision()
        {
        }

        public Decision(IEnumerable<IChoice> newChoices)
        {
            this.Choices = newChoices;
        }
    }

    public class Decision<TChoice> : Decision where TChoice : class, IChoice
    {
        public new IEnumerable<TChoice> Choices => base.Choices.Cast<TChoice>();

        public Decision()
        {
        }

        public Decision(IEnumerable<TChoice> newChoices)
            : base(newChoices)
        {
            
        }
    }
}
