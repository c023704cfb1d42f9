/*
 * Provides a shared placeholder `IModelView` that stores whatever model it is given. When
 * rendered, it draws that model's `ToString` text in purple at (10, 10) using a DIP-scaled system
 * default font.
 */
using System.Drawing;
using System.Collections.Immutable;

using System.Windows.Forms;
using FENROLIO.Utils.VMath;

using VL.Lib.Graphics.Drawing;
using VL.Lib.Collections;

using VL.Model;
using VL.PatchEditor.Utils;

namespace VL.Lang
{
    public static class ModelViewEx
    {
	/// <summary>
	/// One font instance is shared by every render of the placeholder.
	/// </summary>
	static DIPFont Font = new DIPFont(){FontInDIP = SystemFonts.DefaultFont};
        public static readonly IModelView Empty = new EmptyModelView();

        class EmptyModelView : IModelView, IDrawing
        {
            Element e;

            public Element GetModel()
            {
                return e;
            }

            public void Render(Graphics drawingSession)
            {
                // Draws nothing until `SetModel` has been given a non-null element.
                if (e != null)
				DIPDrawing.DrawStringDIP(drawingSession, e.ToString(), Font, Brushes.Purple, 10f, 10f);
            }

            public void SetModel(Element newElement)
            {
                e = newElement;
            }
        }
    }
}
