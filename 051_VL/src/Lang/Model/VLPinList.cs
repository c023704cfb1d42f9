/*
 * Editable list of pins that, beyond the base rules, refuses to remove any pin that still has a
 * link.
 */
using System.Linq;
using System.Collections.Generic;
using VL.Core.Collections;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public class VLPinList : EditableIDList<VLPin>
    {
        public VLPinList(string name)
            : base(new List<VLPin>(), name)
        {
        }

        public override bool CanRemove(VLPin item)
        {
            if (!base.CanRemove(item))
                return false;

            return !item.Links.Any();
        }
    }
}
