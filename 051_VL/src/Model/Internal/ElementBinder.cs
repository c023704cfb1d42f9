/*
 * Maps each model element and geometry type to a factory that builds an instance of that type from
 * a reader, so objects can be constructed by their type while reading. The constructor fills the
 * inherited readerMap. The shared Default instance is the binder that XmlElementWriter hands to
 * its base writer.
 */
using VL.AppServices.Serialization;
using VL.Core;
using VL.Model.Serialization;
using VL.Core.CompilerServices;

namespace VL.Model.Internal
{
    class ElementBinder : Binder
    {
        /// <summary>
        /// One shared instance, so the map is filled only once for all users of Default.
        /// </summary>
        public static readonly ElementBinder Default = new ElementBinder();

        public ElementBinder()
        {
            // TryAdd keeps any entry already present for a type instead of replacing it. Each
            // lambda only calls the constructor that takes the reader r.
            readerMap.TryAdd(typeof(Document), r => new Document(r));
            readerMap.TryAdd(typeof(PlatformDependency), r => new PlatformDependency(r));
            readerMap.TryAdd(typeof(DocumentDependency), r => new DocumentDependency(r));
            readerMap.TryAdd(typeof(NugetDependency), r => new NugetDependency(r));
            readerMap.TryAdd(typeof(Patch), r => new Patch(r));
            readerMap.TryAdd(typeof(Canvas), r => new Canvas(r));
            readerMap.TryAdd(typeof(Link), r => new Link(r));
            readerMap.TryAdd(typeof(Node), r => new Node(r));
            readerMap.TryAdd(typeof(Pin), r => new Pin(r));
            readerMap.TryAdd(typeof(ControlPoint), r => new ControlPoint(r));
            readerMap.TryAdd(typeof(Pad), r => new Pad(r));
            readerMap.TryAdd(typeof(Slot), r => new Slot(r));
            readerMap.TryAdd(typeof(ProcessDefinition), r => new ProcessDefinition(r));
            readerMap.TryAdd(typeof(Fragment), r => new Fragment(r));
            readerMap.TryAdd(typeof(Choice), r => new Choice(r));
            readerMap.TryAdd(typeof(AssemblyReference), r => new AssemblyReference(r));
            readerMap.TryAdd(typeof(CategoryReference), r => new CategoryReference(r));
            readerMap.TryAdd(typeof(FullNameCategoryReference), r => new FullNameCategoryReference(r));
            readerMap.TryAdd(typeof(TypeReference), r => new TypeReference(r));
            readerMap.TryAdd(typeof(TypeParameterReference), r => new TypeParameterReference(r));
            readerMap.TryAdd(typeof(ChoiceBasedNodeReference), r => new ChoiceBasedNodeReference(r));
            readerMap.TryAdd(typeof(PinReference), r => new PinReference(r));
            readerMap.TryAdd(typeof(TaggedInfo55), r => new TaggedInfo55(r));
            readerMap.TryAdd(typeof(NameAndVersion), r => new NameAndVersion(r));
            // Geometry value types go into the same map, so they are read through the same lookup
            // as elements.
            readerMap.TryAdd(typeof(Rectangle2), r => new Rectangle2(r));
            readerMap.TryAdd(typeof(Point2), r => new Point2(r));
            readerMap.TryAdd(typeof(Size2), r => new Size2(r));
        }
    }
}
