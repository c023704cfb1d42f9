/*
 * Lists the kinds of pin group: none, collection or dictionary.
 */
namespace VL.Lang.Symbols;

public enum PinGroupKind
{
    None,
    Collection,
    Dictionary,
}
