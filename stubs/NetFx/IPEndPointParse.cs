// Fills IPEndPoint.TryParse (.NET Core 3.0), missing on net48: "address" or "address:port" ("[v6]:port" for IPv6).
using System.Globalization;

namespace System.Net
{
    public static class IPEndPointParseExtensions
    {
        extension(IPEndPoint)
        {
            public static bool TryParse(string s, out IPEndPoint result)
            {
                result = null;
                if (string.IsNullOrWhiteSpace(s))
                    return false;
                var addressLength = s.Length;
                var lastColon = s.LastIndexOf(':');
                // A port follows the last colon unless that colon belongs to an IPv6 address without brackets.
                if (lastColon > 0 && (s[lastColon - 1] == ']' || s.IndexOf(':') == lastColon))
                    addressLength = lastColon;
                if (!IPAddress.TryParse(s.Substring(0, addressLength), out var address))
                    return false;
                var port = 0;
                if (addressLength < s.Length
                    && (!int.TryParse(s.Substring(addressLength + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port) || port > IPEndPoint.MaxPort))
                    return false;
                result = new IPEndPoint(address, port);
                return true;
            }
        }
    }
}
