// Stand-in for VRC.OSCQuery (not served): the root "/" of the OSC address tree.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VRC.OSCQuery
{
    public class OSCQueryRootNode : OSCQueryNode
    {
        readonly Dictionary<string, OSCQueryNode> pathLookup = new Dictionary<string, OSCQueryNode>();

        public OSCQueryRootNode() : base("/")
        {
            Access = Attributes.AccessValues.NoValue;
            Description = "root node";
            pathLookup["/"] = this;
        }

        public OSCQueryNode GetNodeWithPath(string path)
        {
            lock (pathLookup)
            {
                return path != null && pathLookup.TryGetValue(path, out var node) ? node : null;
            }
        }

        /// <summary>
        /// Adds the node under its parent path, adding missing container nodes on the way.
        /// </summary>
        public OSCQueryNode AddNode(OSCQueryNode node)
        {
            lock (pathLookup)
            {
                var parent = GetNodeWithPath(node.ParentPath) ?? AddNode(new OSCQueryNode(node.ParentPath));
                parent.Contents ??= new Dictionary<string, OSCQueryNode>();
                parent.Contents[node.Name] = node;
                pathLookup[node.FullPath] = node;
                return node;
            }
        }

        public bool RemoveNode(string path)
        {
            lock (pathLookup)
            {
                var node = GetNodeWithPath(path);
                if (node is null || node == this)
                    return false;
                var parent = GetNodeWithPath(node.ParentPath);
                parent?.Contents?.Remove(node.Name);
                if (parent?.Contents?.Count == 0)
                    parent.Contents = null;
                RebuildLookup();
                return true;
            }
        }

        void RebuildLookup()
        {
            pathLookup.Clear();
            var stack = new Stack<OSCQueryNode>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                pathLookup[node.FullPath] = node;
                if (node.Contents != null)
                    foreach (var child in node.Contents.Values)
                        stack.Push(child);
            }
        }

        public static OSCQueryRootNode FromString(string json)
        {
            var root = JsonConvert.DeserializeObject<OSCQueryRootNode>(json, Settings);
            lock (root.pathLookup)
                root.RebuildLookup();
            return root;
        }
    }
}
