// Stand-in for VRC.OSCQuery (not served): the client side, asking a service over HTTP.
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VRC.OSCQuery
{
    public static class Extensions
    {
        static readonly HttpClient client = new HttpClient();

        public static async Task<OSCQueryRootNode> GetOSCTree(IPAddress ip, int port)
        {
            var json = await client.GetStringAsync($"http://{ip}:{port}/").ConfigureAwait(false);
            return OSCQueryRootNode.FromString(json);
        }

        public static async Task<HostInfo> GetHostInfo(IPAddress ip, int port)
        {
            var json = await client.GetStringAsync($"http://{ip}:{port}/?{Attributes.Keys.HOST_INFO}").ConfigureAwait(false);
            return JsonConvert.DeserializeObject<HostInfo>(json);
        }
    }
}
