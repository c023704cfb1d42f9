// Stand-in for VRC.OSCQuery (not served): the HOST_INFO answer of a service.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VRC.OSCQuery
{
    public class HostInfo
    {
        [JsonProperty("NAME")]
        public string name;

        [JsonProperty("EXTENSIONS")]
        public Dictionary<string, object> extensions = new Dictionary<string, object>
        {
            { Attributes.Keys.ACCESS, true },
            { Attributes.Keys.CLIPMODE, false },
            { Attributes.Keys.RANGE, true },
            { Attributes.Keys.TYPE, true },
            { Attributes.Keys.VALUE, true },
        };

        [JsonProperty("OSC_IP")]
        public string oscIP;

        [JsonProperty("OSC_PORT")]
        public int oscPort;

        [JsonProperty("OSC_TRANSPORT")]
        public string oscTransport = "UDP";

        [JsonProperty("WS_IP", NullValueHandling = NullValueHandling.Ignore)]
        public string wsIP;

        [JsonProperty("WS_PORT", NullValueHandling = NullValueHandling.Ignore)]
        public int? wsPort;

        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
