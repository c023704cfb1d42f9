/*
 * Holds a sequence of choices; the generic form returns them typed as TChoice.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Model
{
    public class Decision
    {
        public IEnumerable<IChoice> Choices;

        public Decision() { }

        public Decision(IEnumerable<IChoice> newChoices)
        {
            this.Choices = newChoices;      
        }
    }

    public class Decision<TChoice> : Decision
        where TChoice : class, IChoice
    {
        /// <summary>
        /// Cast runs lazily on each read, so an entry that is not a TChoice throws only during
        /// enumeration. A null Choices, as left by the parameterless constructor, throws
        /// ArgumentNullException here.
        /// </summary>
        public new IEnumerable<TChoice> Choices => base.Choices.Cast<TChoice>();

        public Decision() { }

        public Decision(IEnumerable<TChoice> newChoices)
        {
            base.Choices = newChoices;
        }
    }
}
