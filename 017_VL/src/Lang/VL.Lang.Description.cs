/*
 * A drawing that can also hand out its model element and be switched to a new one.
 */
namespace VL.Lang
{
    public interface IModelView : Lib.Graphics.Drawing.IDrawing
    {
        Model.Element GetModel();
        void SetModel(Model.Element newElement);
    }
}
