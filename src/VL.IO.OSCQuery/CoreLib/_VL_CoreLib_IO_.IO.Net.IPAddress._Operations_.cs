// In this assembly, not in VL.CoreLib: a namespace named IPAddress inside _VL_CoreLib_IO_.IO.Net would
// hide the type System.Net.IPAddress from VL.CoreLib's own files of that namespace.
namespace _VL_CoreLib_IO_.IO.Net.IPAddress
{
    public static class _Operations_
    {
        /// <summary>The address written in the text (IPv4 or IPv6); Success tells whether it is one.</summary>
        public static void TryParse(string Input, out bool Success, out System.Net.IPAddress Result)
            => Success = System.Net.IPAddress.TryParse(Input ?? "", out Result);
    }
}
