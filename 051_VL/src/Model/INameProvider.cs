namespace VL.Model
{
    /// <summary>
    /// An object that estimates the correct name an element would get if added to a VL document.
    /// </summary>
    public interface INameProvider
    {
        // Called before the element gets actually added to a document
        NameAndVersion GetName(NameAndVersion name);
    }
}
