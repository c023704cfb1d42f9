/*
 * Drawable views bound to a model Element, and objects that carry a tag with an area.
 */
using VL.Lib.Graphics;
using VL.Lib.Graphics.Drawing;
using VL.Model;

namespace VL.Lang
{
    public interface IModelView : IDrawing
    {
        Element GetModel() ;
        void SetModel(Element newElement);
    }

    public interface ITaggedRect
    {
        object Tag { get; set; }
        SharpDX.RectangleF Area { get; set; }
    }
}
