#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 162
namespace _VL_IO_TUIO_.IO.TUIO
{
}
#pragma warning restore 1591
#pragma warning restore 1573
#pragma warning restore 0162
#pragma warning restore 162
