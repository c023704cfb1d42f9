namespace VL.Lang.Symbols
{
}
