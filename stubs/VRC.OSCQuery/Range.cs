// Stand-in for VRC.OSCQuery (not served): one entry of a node's RANGE attribute.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VRC.OSCQuery
{
    public class Range
    {
        [JsonProperty("MIN", NullValueHandling = NullValueHandling.Ignore)]
        public object MIN;

        [JsonProperty("MAX", NullValueHandling = NullValueHandling.Ignore)]
        public object MAX;

        [JsonProperty("VALS", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<object> VALS;
    }
}
