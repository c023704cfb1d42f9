/*
 * Stacks ChoiceButtons in fixed 18-unit rows inside its own rectangle, keeping only as many as its
 * height allows. It exposes every button's hit areas, close buttons included.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Model;

namespace VL.HDE
{
    public class ChoiceListBox:DefaultInteractionRect
    {
        private const int lineHeight = 18;

        public List<ChoiceButton> Items = new List<ChoiceButton>();

        public void AssignItems(IEnumerable<ChoiceButton> newItems)
        {
            Items.Clear();
            // Take is applied before the null test, so null entries count toward LineCount.
            // Because i still advances, each null leaves an empty row.
            var validItems = newItems.Take(LineCount);
            
            int i = 0;
            foreach (var item in validItems)
            {
                if (item != null)
                {
                    // Rows are placed from this box's current rectangle, so it must be set before
                    // AssignItems; later changes do not move the items.
                    var rect = this.InteractionRect;
                    var newRect = new RectangleF(rect.Left, rect.Top + (i * lineHeight), rect.Width, lineHeight);
                    item.InteractionRect = newRect;
                    Items.Add(item);
                }
                i++;
            }
        }

        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get { return Items.SelectMany(i => i.InteractionAreas); }
        }

        public int LineCount
        {
            // Example: a height of 100 gives 100 / 18 = 5 rows.
            get { return Convert.ToInt32(this.InteractionRect.Height) / lineHeight; }
        }
    }
}
