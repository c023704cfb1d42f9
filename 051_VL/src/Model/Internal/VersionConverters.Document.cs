/*
 * Upgrades an immutable document tree from older formats to newer ones through a set of converters
 * derived from ConverterBase. Most converters call UpdateDescendents for one element type and pass
 * each match, with its parent compound, to a callback that returns either a replacement or the
 * same element. FromDoc38, FromDoc45 and FromDoc47 rebuild Patch38, Node47 and Patch47 elements
 * into their later shapes. The later converters adjust names, positions, pin kinds and flags, and
 * some of them change choice objects in place. FromDoc45 shares a fragment list between its two
 * passes, so its node pass has to run before its patch pass.
 */
using ImmutableObjectGraph;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Lib.Collections;

namespace VL.Model.Internal
{
    /// <summary>
    /// Turns every Patch38 into a Patch47 with pin sorting by X enabled, and gives type-definition
    /// patches that contain nested patches a ProcessDefinition.
    /// </summary>
    class FromDoc38 : ConverterBase
    {
        public FromDoc38(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Patch38>(ConvertPatch);
        }

        /// <summary>
        /// The new patch keeps the old identity, children, name, category, info, interfaces and
        /// participating elements. Its serialized id is IdHelpers.InvalidSerializedId instead of an
        /// id carried over, and sortPinsByX is true whatever the old value was.
        /// </summary>
        static Patch47 ConvertPatch(Patch38 patch38, Compound parent)
        {
            var patch = Patch47.CreateWithIdentity(
               serializedId: Serialization.IdHelpers.InvalidSerializedId,
               mergeId: patch38.MergeId,
               children: patch38.Children,
               name: patch38.Name,
               category: patch38.Category,
               info: patch38.Info,
               participatingElements: patch38.ParticipatingElements,
               isGeneric: patch38.IsGeneric,
               sortPinsByX: true,
               interfaces: patch38.Interfaces,
               identity: patch38.Identity);


            // Add for constructors
            if (parent is Node47 np && NodeKindHelper.IsAnyTypeDefinition(np.NodeReference.Kind))
            {

                // A ProcessDefinition is added only when the parent is a type-definition node and
                // the patch has at least one nested Patch38. Each nested patch becomes a Fragment
                // that points to it by identity and is enabled by its IsFragment flag. For
                // example, two nested patches where only one has IsFragment set give two
                // fragments, and one of them is enabled.
                if (patch38.Children.OfType<Patch38>().Any())
                {
                    var r = patch;
                    r = r.AddChild(
                        ProcessDefinition.Create(
                            hasStateOut: patch38.HasStateOutput,
                            children: patch38.Children.OfType<Patch38>().Select(p =>
                                Fragment.Create(patch: (ElementId)p.Identity, enabled: p.IsFragment))
                                .ToImmutableArray<Element>())
                          .AttachSerializedId());
                    return r;
                }
            }

            return patch;
        }
    }

    /// <summary>
    /// Renames the old enable input pins to apply pins on process applications and operation calls.
    /// </summary>
    class FromDoc41 : ConverterBase
    {
        public FromDoc41(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pin>(ConvertPin);
        }

        /// <summary>
        /// Pins whose parent is not a Node, and pins on nodes of any other kind, come back
        /// unchanged.
        /// </summary>
        static Pin ConvertPin(Pin p, Compound parent)
        {
            if (!(parent is Node node))
                return p;

            if (NodeKindHelper.IsAnyProcessApp(node.NodeReference.Kind))
            {
                // On process applications, an input pin with " Enabled" in its name is cut at its
                // first space and becomes an ApplyPin. For example, "Update Enabled" becomes
                // "Update".
                if (p.Kind.HasFlag(ElementKind.InputPin) && p.Name.Contains(" Enabled"))
                    return p.WithName(p.Name.Substring(0, p.Name.IndexOf(" "))).WithPinKind(ElementKind.ApplyPin);
                return p;
            }
            if (NodeKindHelper.IsAnyOperationCall(node.NodeReference.Kind))
            {
                // On operation calls, only an input pin named exactly "Enabled" is renamed, to
                // "Apply".
                if (p.Kind.HasFlag(ElementKind.InputPin) && p.Name == "Enabled")
                    return p.WithName("Apply").WithPinKind(ElementKind.ApplyPin);
                return p;
            }
            return p;
        }
    }

    /// <summary>
    /// Takes NodeFragment children off nodes and removes their identities from every patch's
    /// participating elements.
    /// </summary>
    class FromDoc45 : ConverterBase
    {
        public FromDoc45(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        /// <summary>
        /// The node pass fills this list and the patch pass reads it. Nothing clears it, so
        /// identities gathered here stay for any later Convert call on the same instance.
        /// </summary>
        List<ElementId> fragments = new();

        internal override Document Convert(Document doc)
        {
            var result = doc.UpdateDescendents<Document, Node47>((e, p) =>
            {
                return Convert(e, p);
            });

            // This pass has to come after the node pass, because the fragment identities it
            // filters on are collected there.
            result = result.UpdateDescendents<Document, Patch47>((e, c) =>
            {
                return ConvertCompound(e);
            });
            return result;
        }

        private Patch47 ConvertCompound(Patch47 arg)
        {
            // Each participating element is cast to ElementId and dropped if it matches a
            // collected fragment identity. The list lookup is linear.
            var result = arg.WithParticipatingElements(arg.ParticipatingElements.Where(x => !fragments.Contains((ElementId)x)));

            return result;
        }

        /// <summary>
        /// Records the identities of the node's NodeFragment children, then rebuilds the node
        /// without them. Reference, ids, bounds, exposed pins and identity are kept.
        /// </summary>
        private Element Convert(Node47 n, Compound parent)
        {
            var fragmentsi = n.Children.OfType<NodeFragment>().ToArray();
            fragments.AddRange(fragmentsi.Select(f => (ElementId)f.Identity));
#pragma warning disable CA1806 // Do not ignore method results
            return Node47.CreateWithIdentity(
                nodeReference: n.NodeReference,
                serializedId: n.SerializedId,
                mergeId: n.MergeId,
                // The old fragments are removed.
                children: n.Children.Where(c => !(c is NodeFragment)).ToImmutableArray(),
                bounds: n.Bounds,
                exposePins: n.ExposePins,
                identity: n.Identity
                );
        }
    }

    /// <summary>
    /// Turns Node47 into Node and Patch47 into Patch. A definition node takes its name, info,
    /// category and interfaces from its main patch.
    /// </summary>
    class FromDoc47 : ConverterBase
    {
        public FromDoc47(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Compound>(ConvertCompound);
        }

        /// <summary>
        /// Compounds of any other type pass through unchanged.
        /// </summary>
        static Compound ConvertCompound(Compound c, Compound parent)
        {
            if (c is Node47)
                return ConvertNode(c as Node47, parent);
            if (c is Patch47)
                return ConvertPatch(c as Patch47, parent);
            return c;
        }

        static Node ConvertNode(Node47 node47, Compound parent)
        {
            NameAndVersion? name;
            VL.Lang.Symbols.Category category;
            TaggedInfo55 info;

            // The main patch is the first Patch47 child. If there is none, info falls back to
            // TaggedInfo55.Empty and interfaces to an empty array.
            var mainPatch = node47.Children.OfType<Patch47>().FirstOrDefault();
            // Only definition kinds get a name. A name equal to its default value is treated as no
            // name.
            name = node47.NodeReference.Kind.IsAnyDefinition()
                 ? mainPatch?.Name
                 : (NameAndVersion?)null;
            if (name is { } n && n.IsDefault)
                name = null;

            category = mainPatch?.Category;
            info = mainPatch?.Info ?? TaggedInfo55.Empty;

            // The old bounds fill both bounds and explicitBounds. The type annotation is null and
            // aspects take their default.
            return Node.CreateWithIdentity(
                nodeReference: node47.NodeReference,
                serializedId: node47.SerializedId,
                mergeId: node47.MergeId,
                children: node47.Children,
                summary: info.Summary,
                remarks: info.Remarks,
                tags: info.Tags,
                bounds: node47.Bounds,
                explicitBounds: node47.Bounds,
                typeAnnotation: null,
                name: name,
                category: category,
                aspects: default,
                interfaces: mainPatch?.Interfaces ?? ImmutableArray<TypeReference>.Empty,
                identity: node47.Identity
                );
        }

        /// <summary>
        /// A patch directly under a definition node gets a default name and empty info, since
        /// ConvertNode copies that main patch's name and info onto the node. Category and
        /// interfaces are not carried onto Patch, while the hidden flag is.
        /// </summary>
        static Patch ConvertPatch(Patch47 patch47, Compound parent)
        {
            var name = patch47.Name;
            var info = patch47.Info;
            if (parent is Node node && NodeKindHelper.IsAnyDefinition(node.NodeReference.Kind))
            {
                name = default(NameAndVersion);
                info = TaggedInfo55.Empty;
            }

            return Patch.CreateWithIdentity(
                serializedId: patch47.SerializedId,
                mergeId: patch47.MergeId,
                children: patch47.Children,
                summary: info.Summary,
                remarks: info.Remarks,
                tags: info.Tags,
                participatingElements: patch47.ParticipatingElements,
                isGeneric: patch47.IsGeneric,
                sortPinsByX: patch47.SortPinsByX,
                name: name,
                identity: patch47.Identity
            ).WithIsExplicitlyHidden(patch47.IsExplicitlyHidden);
        }
    }

    /// <summary>
    /// Walks the tree by recursion. It moves a type definition's first canvas to the origin and
    /// clears the bounds of pins held directly by patches.
    /// </summary>
    class FromDoc51 : ConverterBase
    {
        public FromDoc51(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
             : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            // The document is converted as the root compound, and the result is cast back to
            // Document.
            return (Document)Convert((Compound)doc)!;
        }

        private Compound? Convert(Compound compound)
        {
            if (compound is Node node && node.NodeReference is { } reference)
            {
                // Loop nodes are returned as they are, and nothing below them is visited.
                if (reference.Kind.HasFlag(ElementKind.LoopFlag))
                    return compound;

                if (reference.Kind.IsAnyTypeDefinition())
                {
                    // The pad is the first Canvas in the node's first Patch child.
                    // ReplaceDescendent returns a new compound with that canvas at Point2.Zero.
                    var pad = node.Children
                        .OfType<Patch>()
                        .FirstOrDefault()?.Children.OfType<Canvas>()
                        .FirstOrDefault();
                    if (pad is not null)
                    {
                        compound = compound.ReplaceDescendent(pad.WithPosition(VL.Model.Point2.Zero));
                    }
                }
            }

            // Unchanged subtrees keep their original instances. That lets the parent's reference
            // check (newChild != child) notice real changes and skip rebuilding.
            var requiresUpdate = false;
            var children = compound.Children.ToBuilder();
            for (int i = 0; i < children.Count; i++)
            {
                // Only pins whose direct parent is a Patch lose their bounds. A pin's child slot
                // is rewritten only if the new pin differs.
                if (children[i] is Pin pin && compound is Patch)
                {
                    var np = pin.WithBounds(VL.Model.Rectangle2.Empty);
                    if (np != pin)
                    {
                        children[i] = np;
                        requiresUpdate = true;
                    }
                }
                if (children[i] is Compound child)
                {
                    var newChild = Convert(child);
                    if (newChild != child)
                    {
                        children[i] = newChild!;
                        requiresUpdate = true;
                    }
                }
            }

            if (requiresUpdate)
            {
                return compound.WithChildren(children.ToImmutable());
            }
            return compound;
        }
    }

    /// <summary>
    /// Turns If choices into AdaptiveRegion. The region's first patch gets an empty name and a new
    /// child patch named Then.
    /// </summary>
    class FromDoc56_IfRegionConverter : ConverterBase
    {
        public FromDoc56_IfRegionConverter(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        {}

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        object Convert(Node node, Compound parent)
        {
            var nodeRef = node.NodeReference;
            if (nodeRef != null)
            {
                // literally the only type of If patches is the new adaptive regions
                bool needsUpdate = false;
                // The choice is changed in place, and only the first If choice changes because of
                // the break. If the node has no Patch child, that change stays, but the node is
                // returned as it was.
                foreach (var c in nodeRef.Choices.OfType<Choice>())
                {
                    if (c.Kind == ElementKind.If)
                    {
                        c.Kind = ElementKind.AdaptiveRegion;
                        needsUpdate = true;
                        break;
                    }
                }
                if (needsUpdate)
                {
                    if (node.Children.OfType<Patch>().FirstOrDefault() is { } p)
                    {
                        // Unnamed -> empty name
                        var newP = p.WithName(NameAndVersion.Empty);
                        
                        // UX smelly: There are NEW something patches inside the if region, so we will add an extra patch with proper name
                        newP = newP.AddChild(Patch.Create(name: NameAndVersion.Then));
                        
                        return node.ReplaceDescendent(newP);
                    }
                }
            }
            return node;
        }
    }

    /// <summary>
    /// Turns off ForwardAllNodesOfTypeDefinition on nodes whose reference kind is any forward type.
    /// </summary>
    class FromDoc57 : ConverterBase
    {
        public FromDoc57(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        { }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        Node Convert(Node node, Compound parent)
        {
            var nodeRef = node.NodeReference;
            if (nodeRef != null)
            {
                if (nodeRef.Kind.IsAnyForwardType())
                    return node.WithForwardAllNodesOfTypeDefinition(false);
            }
            return node;
        }
    }

    /// <summary>
    /// Clears the name of application nodes whose reference name is neither default nor empty, by
    /// setting the node's name to null.
    /// </summary>
    class FromDoc58 : ConverterBase
    {
        public FromDoc58(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        { }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        Node Convert(Node node, Compound parent)
        {
            var nodeRef = node.NodeReference;
            if (nodeRef != null)
            {
                if (nodeRef.Kind.IsAnyApplication())
                {
                    if (!nodeRef.Name.IsDefaultOrEmpty)
                        return node.WithName(default(NameAndVersion?)!);
                }
            }
            return node;
        }
    }
}
