// Stand-in for VRC.OSCQuery (not served): a node of the OSC address tree and its JSON form.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VRC.OSCQuery.Attributes;

namespace VRC.OSCQuery
{
    public class OSCQueryNode
    {
        static readonly List<JsonConverter> converters = new List<JsonConverter>();

        /// <summary>
        /// Adds a converter used when node values are written to JSON.
        /// </summary>
        public static void AddConverter(JsonConverter converter)
        {
            lock (converters)
                converters.Add(converter);
        }

        internal static JsonSerializerSettings Settings
        {
            get
            {
                var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                lock (converters)
                    settings.Converters = converters.ToList();
                return settings;
            }
        }

        public OSCQueryNode()
        {
        }

        public OSCQueryNode(string fullPath)
        {
            FullPath = fullPath;
        }

        [JsonProperty(Keys.DESCRIPTION)]
        public string Description;

        [JsonProperty(Keys.FULL_PATH)]
        public string FullPath;

        [JsonProperty(Keys.ACCESS)]
        public AccessValues Access;

        [JsonProperty(Keys.CONTENTS)]
        public Dictionary<string, OSCQueryNode> Contents;

        [JsonProperty(Keys.TYPE)]
        public string OscType;

        [JsonProperty(Keys.VALUE)]
        public object[] Value;

        [JsonProperty(Keys.RANGE)]
        public Range[] Range;

        [JsonIgnore]
        public string Name => FullPath is null ? "" : FullPath.Substring(FullPath.LastIndexOf('/') + 1);

        [JsonIgnore]
        public string ParentPath
        {
            get
            {
                var index = FullPath.LastIndexOf('/');
                return index <= 0 ? "/" : FullPath.Substring(0, index);
            }
        }

        public override string ToString() => JsonConvert.SerializeObject(this, Settings);
    }
}
