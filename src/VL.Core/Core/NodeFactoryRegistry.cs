using System.Collections.Generic;
using System.Linq;

namespace VL.Core
{
    /// <summary>
    /// The node factories (and their folders) an app host knows; nodes made by name and category
    /// are looked up here, the factory registered last first.
    /// </summary>
    public class NodeFactoryRegistry
    {
        readonly List<IVLNodeDescriptionFactory> factories = new List<IVLNodeDescriptionFactory>();
        readonly List<string> paths = new List<string>();

        public IReadOnlyList<IVLNodeDescriptionFactory> Factories => factories;

        public IReadOnlyList<string> Paths => paths;

        public virtual void RegisterNodeFactory(IVLNodeDescriptionFactory factory)
        {
            if (!factories.Contains(factory))
                factories.Add(factory);
        }

        public virtual void RegisterPath(string path)
        {
            if (!paths.Contains(path))
                paths.Add(path);
        }

        public IVLNodeDescription GetNodeDescription(string name, string category)
        {
            for (int i = factories.Count - 1; i >= 0; i--)
            {
                var description = factories[i].NodeDescriptions.FirstOrDefault(d => d.Name == name && d.Category == category);
                if (description != null)
                    return description;
            }
            return null;
        }
    }
}
