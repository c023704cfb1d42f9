/*
 * In every patch, deletes each direct child patch named CreateDefault with version part Hidden
 * that has no participating elements. It also removes, from ProcessDefinition children of the same
 * patch, the fragments whose PatchId refers to a deleted patch. Hidden patches that still have
 * participating elements are kept.
 */
using System.Linq;

namespace VL.Model.Internal
{
    sealed class RemoveEmptyAndHiddenCreateDefault : ConverterBase
    {
        public RemoveEmptyAndHiddenCreateDefault(System.Version version, System.Collections.Immutable.ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Patch>((patch, parent) =>
            {
                var deleteHidden = patch.Children.OfType<Patch>().Where(p => p.Name.NamePart == "CreateDefault" && p.Name.VersionPart == "Hidden" && !p.ParticipatingElements.Any());
                if (deleteHidden.Any())
                {
                    // Identities are collected before removal so that fragments can still be
                    // matched to the deleted patches afterwards.
                    var ids = deleteHidden.Select(x => x.Identity).ToHashSet();
                    return patch.RemoveChildren(deleteHidden).UpdateChildren(e =>
                    {
                        if (e is ProcessDefinition pd)
                        {
                            var deleteFragments = pd.Children.OfType<Fragment>().Where(f => ids.Contains((uint)f.PatchId));
                            return pd.RemoveChildren(deleteFragments);
                        }
                        return e;
                    });
                }
                return patch;
            }, null);
        }
    }
}
