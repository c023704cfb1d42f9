namespace VL.Core.Reactive
{
    /// <summary>
    /// A dialog a module view makes: the editor updates it once per frame (it draws itself) and calls Ok when the
    /// user confirms.
    /// </summary>
    public interface IPlainProcessNode
    {
        void Update();

        void Ok();
    }
}
