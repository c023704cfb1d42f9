/*
 * Arranges ChoiceButtons in fixed 18-DIP rows from the top of its own rectangle, with only as many
 * rows as fit in its height, and exposes the hit areas of every row it placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stride.Core.Mathematics;
using VL.Model;
using VL.UI.Core;

namespace VL.HDE
{
    public class ChoiceListBox : DefaultInteractionRect
    {
        public List<ChoiceButton> Items = new List<ChoiceButton>();
        const int lineHeight = 18;

        /// <summary>
        /// The item list is cleared and then refilled with the first LineCount entries. A null
        /// entry is skipped but still uses up a row, which leaves a gap.
        /// </summary>
        public void AssignItems(IEnumerable<ChoiceButton> newItems)
        {
            Items.Clear();
            var items = newItems.Take(LineCount);
            int i = 0;
            foreach (var item in items)
            {
                if (item != null)
                {
                    var bounds = InteractionRect;
                    var R = new RectangleF(bounds.Left, (float)(bounds.Top + i * lineHeight), bounds.Width, lineHeight);
                    item.InteractionRect = R;
                    Items.Add(item);
                }
                i++;
            }
        }

        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get
            {
                return Items.SelectMany(i => i.InteractionAreas);
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds the height and the integer division then drops partial rows, so a
        /// height of 100 gives 5 rows.
        /// </summary>
        public int LineCount => Convert.ToInt32(InteractionRect.Height) / lineHeight;
    }
}
