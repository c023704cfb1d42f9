/*
 * A choice that yields further choices on demand by calling the stored activator with itself as
 * the argument.
 */
using System;
using System.Collections.Generic;

namespace VL.Model
{
    public class ActivateableChoice : Choice, IActivateableChoice
    {
        Func<ActivateableChoice, IEnumerable<IChoice>> Activator;

        public ActivateableChoice(ElementKind kind, string label, string sortKey, Func<ActivateableChoice, IEnumerable<IChoice>> activator)
            :base (kind, label, sortKey, isDeprecated: false)
        {
            this.Activator = activator;
        }

        public IEnumerable<IChoice> Unfold()
        {
            // Nothing is cached; each call runs the activator again.
            return Activator(this);
        }
    }
}
