/*
 * Reads and writes VL references, fragments, layers, pins, links and info records as XML elements.
 * RefSerializaionHelpers maps a ChoiceKind to an upper-case tag and back, reads the Name and
 * Version attributes, and picks the target type for each child element of a reference. Node and
 * type references write their choices as child elements plus LastCat, LastFile and LastPackage
 * attributes, and rebuild them through DeserializeChoices. Info serializers write only non-empty
 * fields into an INFO element and rebuild immutable info values through chained With calls. Link
 * deserialization resolves its endpoints through a VLBody taken from the serializer's mapping
 * registry and yields null when they cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using VL.Lang.Model;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Serialization;
using VL.Model;
using NuGetAssemblyLoader;
using VL.Lang;

namespace VL.Lang.Serialization
{
    public static class RefSerializaionHelpers
    {
        public static string GetSerializationString(this ChoiceKind kind)
        {
            // The kind doubles as the element tag: for example ChoiceKind.Category becomes
            // "CATEGORY".
            return kind.ToString().ToUpperInvariant();
        }
        public static ChoiceKind GetKindFromSerializationString(string kindString)
        {
            // Case-insensitive, so the upper-case tags written above parse back; a name that
            // matches no ChoiceKind throws ArgumentException.
            return (ChoiceKind)Enum.Parse(typeof(ChoiceKind), kindString, true);
        }
        public static string GetName(this XElement data)
        {
            var attribute = data.Attribute((XName)"Name");

            // Null when the attribute is absent, which lets callers tell a missing name from an
            // empty one.
            return attribute == null ? null : attribute.Value.ToString();
        }

        public static string GetVersion(this XElement data)
        {
            var attribute = data.Attribute((XName)"Version");

            return attribute == null ? null : attribute.Value.ToString();
        }

        public static ChoiceKind GetKindFromTAG(this XElement data)
        {
            // Parses the tag name itself, which is why DeserializeChoices tests for TYPEREF before
            // calling this.
            return GetKindFromSerializationString(data.Name.ToString());
        }
        public static XElement Serialize(string name, string version, ChoiceKind kind)
        {
            var xname = kind.GetSerializationString();
            var x = new XElement((XName)xname);
            x.Add(new XAttribute((XName)"Name", name));
            // Version is left out when null, and GetVersion then reads it back as null, so an
            // unversioned name round-trips.
            if (version != null)
                x.Add(new XAttribute((XName)"Version", version));
            return x;
        }

        /// <summary>
        /// Node and type kinds load as Choice, Category as CategoryReference, and any other kind as
        /// FullNameCategoryReference.
        /// </summary>
        static Type GetChoiceType(ChoiceKind kind)
        {
            //Type for serialization of choices
            return ChoiceKindHelpers.IsNode(kind) || ChoiceKindHelpers.IsType(kind) ? typeof(Choice) : (kind == ChoiceKind.Category ? typeof(CategoryReference) : typeof(FullNameCategoryReference));
        }

        public static void DeserializeChoices(XElement data, Serializer serializer, BundleSymbolReference r)
        {
            var choices = new List<IChoice>();
            // Children are visited in document order, and the choices keep that order.
            foreach (var ch in data.Elements())
            {
                //Prase Type reference
                if (ch.Name == (XName)"TYPEREF")
                {
                    // A type reference nested among the choices is not kept as such: it becomes a
                    // CategoryReference named after the type.
                    var tr = serializer.Deserialize<TypeReference>(ch);
                    // Type references that fail to load or have the NullType kind are dropped
                    // without any entry.
                    if (tr != null && tr.Kind != ChoiceKind.NullType)
                    {
                        // The parent is the type's first category only when that is a
                        // CategoryReference, otherwise null; the new reference is marked as
                        // needing a direct parent.
                        var cr = new CategoryReference(tr.Name, tr.Categories.FirstOrDefault() as CategoryReference, needsToDirectParent: true);
                        choices.Add(cr);
                    }
                }
                //Prase Node references and  Choices
                else
                {
                    //NodeReference or Choice
                    var choice = serializer.Deserialize(ch, GetChoiceType(ch.GetKindFromTAG()));
                    // The as cast yields null when the loaded object does not implement IChoice,
                    // and that null is added like any other entry.
                    choices.Add(choice as IChoice);
                }
            }
            // All choices are handed to the reference in one call after the loop.
            r.AddChoices(choices);
        }


        public static void SerializeChoices(XElement x, Serializer serializer, IEnumerable<IChoice> choices)
        {
            foreach (var ch in choices)
            {
                // Each choice becomes one child element, in the order the sequence yields them.
                x.Add(serializer.Serialize(ch));
            }
        }
    }
    public class ChoiceSerializer : ISerializer<Choice>
    {
        public virtual XElement Serialize(Choice value, Serializer serializer)
        {
            return RefSerializaionHelpers.Serialize(value.Name.NamePart,value.Name.VersionPart , value.Kind);
        }

        public Choice Deserialize(XElement data, Type type, Serializer serializer)
        {
            return new Choice(data.GetKindFromTAG(), new VL.Model.NameAndVersion(data.GetName(), data.GetVersion()), false);
        }
    }


    public class FullNameCategoryReferenceSerializer : ISerializer<FullNameCategoryReference>
    {
        public XElement Serialize(FullNameCategoryReference value, Serializer serializer)
        {
            // The full dot-separated name goes into the Name attribute with no version;
            // Deserialize reads it back from Name alone.
            return RefSerializaionHelpers.Serialize(value.DotSeparatedString, null, value.Kind);
        }

        public FullNameCategoryReference Deserialize(XElement data, Type type, Serializer serializer)
        {
            return new FullNameCategoryReference(data.GetName());
        }
    }

    public class NodeReferenceSerializer : ISerializer<NodeReference>
    {
        public XElement Serialize(NodeReference value, Serializer serializer)
        {
            // Higher-order region and node choices are filtered out, so they are not present after
            // a save and reload.
            IEnumerable<IChoice> filteredChoices = value.Choices.Where(c => c.Kind != ChoiceKind.HigherOrderRegion && c.Kind != ChoiceKind.HigherOrderNode);

            var x = new XElement((XName)"NODEREF");
            RefSerializaionHelpers.SerializeChoices(x, serializer, filteredChoices);

            // serialize lastCat only when there are no full name reference
            if (value.LastCategoryFullName != null && value.Choices.None(c => c is FullNameCategoryReference))
                x.SetAttributeValue((XName)"LastCat", value.LastCategoryFullName);

            var lastSymbolSource = value.LastSymbolSource;
            if (lastSymbolSource != null)
            {
                x.SetAttributeValue((XName)"LastFile", lastSymbolSource);
                // LastFile is written whenever a source is known; LastPackage is added only when a
                // package containing that file is found.
                var package = NuGetAssemblyLoader.AssemblyLoader.FindPackageWithFile(lastSymbolSource);
                if (package != null)
                    x.SetAttributeValue((XName)"LastPackage", package.Id);
            }

            return x;
        }

         public NodeReference Deserialize(XElement data, Type type, Serializer serializer)
        {
            NodeReference r = new NodeReference();
            // Missing attributes leave these properties null, because ?.Value yields null.
            r.LastCategoryFullName = data.Attribute((XName)"LastCat")?.Value;
            r.LastSymbolSource = data.Attribute((XName)"LastFile")?.Value;
            r.LastPackageId = data.Attribute((XName)"LastPackage")?.Value;
            // Choices are read after the attributes are set on the new reference.
            RefSerializaionHelpers.DeserializeChoices(data, serializer, r);
            return r;
        }
    }

    public class TypeReferenceSerializer : ISerializer<TypeReference>
    {
        protected static void SerializeOuterCategory(IContainerReference outerCategoryReference, Serializer serializer, XElement x)
        {
            if (outerCategoryReference != null)
                x.Add(serializer.Serialize(outerCategoryReference));
        }

        /// <summary>
        /// Element returns only the first CATEGORY child, so any later ones are ignored.
        /// </summary>
        protected IContainerReference DeserializeOuterCategory(XElement data, Serializer serializer)
        {
            var xel = data.Element((XName)ChoiceKind.Category.GetSerializationString());
            if (xel == null)
                return null;
            else
                return serializer.Deserialize<CategoryReference>(xel);
        }

        public XElement Serialize(TypeReference value, Serializer serializer)
        {
            var x = new XElement((XName)"TYPEREF");
            RefSerializaionHelpers.SerializeChoices(x, serializer, value.Choices);
            // serialize lastCat only when there are no full name references
            if (value.LastCategoryFullName != null && value.Choices.None(c => c is FullNameCategoryReference))
                x.SetAttributeValue((XName)"LastCat", value.LastCategoryFullName);

            var lastSymbolSource = value.LastSymbolSource;
            if (lastSymbolSource != null)
            {
                x.SetAttributeValue((XName)"LastFile", lastSymbolSource);
                var package = NuGetAssemblyLoader.AssemblyLoader.FindPackageWithFile(lastSymbolSource);
                if (package != null)
                    x.SetAttributeValue((XName)"LastPackage", package.Id);
            }

            return x;
        }

        public TypeReference Deserialize(XElement data, Type type, Serializer serializer)
        {
            // Always builds an App kind reference; the kind is not stored in the XML.
            var tr = new TypeReference(TypeReferenceKind.App);
            tr.LastCategoryFullName = data.Attribute((XName)"LastCat")?.Value;
            tr.LastSymbolSource = data.Attribute((XName)"LastFile")?.Value;
            tr.LastPackageId = data.Attribute((XName)"LastPackage")?.Value;
            RefSerializaionHelpers.DeserializeChoices(data, serializer, tr);
            return tr;
        }
    }

    public class CategoryReferenceSerializer : ISerializer<CategoryReference>
    {
        protected static void SerializeOuterCategory(IContainerReference outerCategoryReference, Serializer serializer, XElement x)
        {
            if (outerCategoryReference != null)
                x.Add(serializer.Serialize(outerCategoryReference));
        }

        protected CategoryReference DeserializeOuterCategory(XElement data, Serializer serializer)
        {
            var xel = data.Element((XName)ChoiceKind.Category.GetSerializationString());
            if (xel == null)
                return null;
            else
                return serializer.Deserialize<CategoryReference>(xel);
        }

        public XElement Serialize(CategoryReference value, Serializer serializer)
        {
            // Written under the Category tag with Name and Version, the same form GetName reads
            // back.
            var x = RefSerializaionHelpers.Serialize(value.Name.NamePart, value.Name.VersionPart, ChoiceKind.Category);

            // Both flags are written only when true; on read a flag is set only when its attribute
            // is present, otherwise the constructed value stays.
            if (value.NeedsToBeDirectParent)
                x.Add(new XAttribute((XName)"IsDirectParent", true));


            if (value.IsGlobal)
                x.Add(new XAttribute((XName)"IsGlobal", true));

            // The outer category is nested as a child CATEGORY element and read back by the same
            // serializer, so a chain of enclosing categories round-trips level by level.
            SerializeOuterCategory(value.OuterCategoryReference, serializer, x);

            return x;
        }

        public CategoryReference Deserialize(XElement data, Type type, Serializer serializer)
        {
            var r = new CategoryReference(data.GetName(), false);
            var idp = data.Attribute((XName)"IsDirectParent");

            if (idp != null)
                r.NeedsToBeDirectParent = Boolean.Parse(idp.Value.ToString());

            var ig = data.Attribute((XName)"IsGlobal");

            if (ig != null)
                r.IsGlobal = Boolean.Parse(ig.Value.ToString());

            r.OuterCategoryReference = DeserializeOuterCategory(data, serializer);
            return r;
        }
    }

    public class VLFragmentSerializer : ISerializer<VLFragment>
    {
        public XElement Serialize(VLFragment value, Serializer serializer)
        {
            var x = value.GetXML("FRAGMENT");

            var version = value.VersionProperty.Value;
            if (version != null)
                x.Add(new XAttribute((XName)"Version", version));

            var layer = value.LayerProperty.Value;
            // Only the layer's name is stored; Deserialize wraps it in a LayerReference rather
            // than loading the layer.
            if (layer != null)
                x.Add(new XAttribute((XName)"Layer", layer.Name));

            return x;
        }

        public VLFragment Deserialize(XElement data, Type type, Serializer serializer)
        {
            // Name is required: if the attribute is missing, .Value throws NullReferenceException.
            var name = data.Attribute((XName)"Name").Value;
            var version = data.Attribute((XName)"Version")?.Value;
            var fragment = new VLFragment(name, version, layer: null); //No layer at this stage, let the standard loader to load the layer if any

            var layer = data.Attribute((XName)"Layer")?.Value;
            // Set without history so that loading does not create an undoable edit.
            if (layer != null)
                fragment.LayerProperty.SetValueNoHistory(new LayerReference(layer));

            return fragment;
        }
    }

    public class VLLayerSerializer : ISerializer<VLLayer>
    {
        public XElement Serialize(VLLayer value, Serializer serializer)
        {
            var x = value.GetXML("LAYER");

            var version = value.Version.Value;
            if (version != null)
                x.Add(new XAttribute((XName)"Version", version));

            // Info equal to VLTaggedInfo.Empty is omitted, and on read an absent INFO element
            // leaves the layer's info untouched.
            if (value.Info.Value != VLTaggedInfo.Empty)
                x.Add(serializer.Serialize(value.Info.Value));

            return x;
        }

        public VLLayer Deserialize(XElement data, Type type, Serializer serializer)
        {
            var name = data.Attribute((XName)"Name").Value;
            string version = null;
            var versionA = data.Attribute((XName)"Version");
            if (versionA != null)
                version = versionA.Value;

            var layer = new VLLayer(name, version);

            // Looks for INFO, the tag VLTaggedInfoSerializer writes.
            var infoElement = data.Element((XName)"INFO");
            if (infoElement != null)
                layer.Info.SetValueNoHistory(serializer.Deserialize<VLTaggedInfo>(infoElement));

            return layer;
        }
    }

    public class VLInfoSerializer : ISerializer<VLInfo>
    {
        public XElement Serialize(VLInfo value, Serializer serializer)
        {
            var xel = new XElement((XName)"INFO");

            // An empty summary writes no SUMMARY element, so on read the value stays Empty's
            // summary.
            if (!string.IsNullOrEmpty(value.Summary))
                xel.Add(new XElement((XName)"SUMMARY", value.Summary));

            return xel;
        }

        public VLInfo Deserialize(XElement x, Type type, Serializer serializer)
        {
            var info = VLInfo.Empty;

            var summaryNode = x.Element((XName)"SUMMARY");
            if (summaryNode != null)
                info = info.WithSummary(summaryNode.Value.ToEnvironmentNewLine());

            return info; 
        }
    }

    public class VLTaggedInfoSerializer : ISerializer<VLTaggedInfo>
    {
        public XElement Serialize(VLTaggedInfo value, Serializer serializer)
        {
            var xel = new XElement((XName)"INFO");

            if (!string.IsNullOrEmpty(value.Summary))
                xel.Add(new XElement((XName)"SUMMARY", value.Summary));

            if (!string.IsNullOrEmpty(value.Remarks))
                xel.Add(new XElement((XName)"REMARKS", value.Remarks));

            if (value.Tags.Length > 0)
            {
                // Tags are joined with single spaces: ["a", "b"] is written as "a b" and split
                // back into the same two tags; a tag that contains a space comes back as separate
                // tags.
                var tags = string.Join(" ", value.Tags);
                xel.Add(new XElement((XName)"TAGS", tags));
            }

            return xel;
        }

        public VLTaggedInfo Deserialize(XElement x, Type type, Serializer serializer)
        {
            var info = VLTaggedInfo.Empty;

            var summaryNode = x.Element((XName)"SUMMARY");
            if (summaryNode != null)
                info = info.WithSummary(summaryNode.Value.ToEnvironmentNewLine());

            var remarksNode = x.Element((XName)"REMARKS");
            if (remarksNode != null)
                info = info.WithRemarks(remarksNode.Value.ToEnvironmentNewLine());

            var tagsNode = x.Element((XName)"TAGS");
            // An empty TAGS element is skipped, so the tags stay those of Empty.
            if (tagsNode != null && !string.IsNullOrEmpty(tagsNode.Value))
                info = info.WithTags(tagsNode.Value.Split(' ').ToImmutableArray());

            return info;
        }
    }

    public class VLDocumentInfoSerializer : ISerializer<VLDocumentInfo>
    {
        public XElement Serialize(VLDocumentInfo value, Serializer serializer)
        {
            var xel = new XElement((XName)"INFO");

            if (!string.IsNullOrEmpty(value.Summary))
                xel.Add(new XElement((XName)"SUMMARY", value.Summary));

            if (!string.IsNullOrEmpty(value.Authors))
                xel.Add(new XElement((XName)"AUTHORS", value.Authors));

            if (!string.IsNullOrEmpty(value.Credits))
                xel.Add(new XElement((XName)"CREDITS", value.Credits));

            // URLs are stored as text and rebuilt with new Uri, which throws UriFormatException if
            // the stored text is not an absolute URI.
            if (value.LicenseUrl != null)
                xel.Add(new XElement((XName)"LICENSEURL", value.LicenseUrl.ToString()));

            if (value.ProjectUrl != null)
                xel.Add(new XElement((XName)"PROJECTURL", value.ProjectUrl.ToString()));            

            return xel;
        }

        public VLDocumentInfo Deserialize(XElement x, Type type, Serializer serializer)
        {
            var info = VLDocumentInfo.Empty;

            var summaryNode = x.Element((XName)"SUMMARY");
            if (summaryNode != null)
                info = info = info.WithSummary(summaryNode.Value.ToEnvironmentNewLine());

            var authorsNode = x.Element((XName)"AUTHORS");
            if (authorsNode != null)
                info = info.WithAuthors(authorsNode.Value);

            var creditsNode = x.Element((XName)"CREDITS");
            if (creditsNode != null)
                info = info.WithCredits(creditsNode.Value);

            var licenseNode = x.Element((XName)"LICENSEURL");
            if (licenseNode != null)
                info = info.WithLicenseUrl(new Uri(licenseNode.Value));

            var projectNode = x.Element((XName)"PROJECTURL");
            if (projectNode != null)
                info = info.WithProjectUrl(new Uri(projectNode.Value));

            return info;
        }
    }

    public class VLPinSerializer : ISerializer<VLPin>
    {
        public XElement Serialize(VLPin value, Serializer serializer)
        {
            // Any tag other than INPUT is read back as an output pin, as Deserialize only tests
            // for INPUT.
            var x = value.GetXML(value.IsInput? "INPUT" : "OUPUT");

            var fragmentId = value.FragmentId.Value;
            if (!string.IsNullOrEmpty(fragmentId))
                x.Add(new XAttribute((XName)"FragmentId", fragmentId));

            if (value.IsInput )
            {
                // Lifted is written only for input pins.
                if (value.LikesToBeLifted.Value)
                    x.Add(new XAttribute((XName)"Lifted", true));
            }

            // IsEnabled is written for any pin, but Deserialize reads it only for inputs.
            if (value.IsEnabledPin)
                x.Add(new XAttribute((XName)"IsEnabled", true));

            if (value.IsAccumulator)
                x.Add(new XAttribute((XName)"IsAccumulator", true));

            return x;
        }

        public VLPin Deserialize(XElement x, Type type, Serializer serializer)
        {
            var isInput = x.Name == (XName)"INPUT";
            var pin = new VLPin(x.GetName(), isInput);

            var fragmentId = x.Attribute((XName)"FragmentId");
            if (fragmentId != null)
                pin.FragmentId.SetValueNoHistory(fragmentId.Value);
            
            if (isInput)
            {
                // Only the presence of the attribute counts; its value is never read.
                pin.LikesToBeLifted.SetValueNoHistory(x.Attributes((XName)"Lifted").Any());
                pin.IsEnabledPin = x.Attributes((XName)"IsEnabled").Any();
            }

            // Unlike the two flags above, this one is restored for inputs and outputs alike.
            pin.IsAccumulator = x.Attributes((XName)"IsAccumulator").Any();

            return pin;
        }
    }

    public class VLLinkSerializer : ISerializer<VLLink>
    {
        public XElement Serialize(VLLink value, Serializer serializer)
        {
            var linkElement = new XElement((XName)"Link");
            // Endpoints are stored by relative ID, resolved through the body when loading.
            linkElement.Add(new XAttribute((XName)"source", value.RelativeSourceID));
            linkElement.Add(new XAttribute((XName)"sink", value.RelativeSinkID));

            // SEGMENTS is written only when the link has at least one segment point.
            if (value.Segments.Value.Length > 0)
            {
                var points = new XElement((XName)"SEGMENTS");
                points.SerializeAndAddList(value.Segments.Value, serializer);
                linkElement.Add(points);
            }

            return linkElement;
        }
        
        public VLLink Deserialize(XElement data, Type type, Serializer serializer)
        {
            // Both attributes must exist, since .Value on a missing one throws; the emptiness
            // check follows.
            var sourceString = data.Attribute((XName)"source").Value;
            var targetString = data.Attribute((XName)"sink").Value;

            //only build if all attributes have been present
            if (!String.IsNullOrEmpty(sourceString) && !String.IsNullOrEmpty(targetString))
            {
                // Needs the enclosing VLBody registered in the mapping registry to turn IDs back
                // into objects.
                var body = serializer.MappingRegistry.LocateService<VLBody>();

                var sourceNode = body.GetIDItem(sourceString) as IVLDataHub;
                // An ID that is unknown or resolves to something other than an IVLDataHub counts
                // as unresolved.
                var sinkNode = body.GetIDItem(targetString) as IVLDataHub;

                if (sourceNode != null && sinkNode != null)
                {
                    var segments = new EditableList<PointF>();
                    // Called even when the SEGMENTS element is absent, which Serialize produces
                    // for zero segments, so the extension receives null in that case.
                    data.Element((XName)"SEGMENTS").DeserializeAndAddToList(segments, serializer);

                    //construct link
                    return new VLLink(sourceNode, sinkNode, segments.ToArray());
                }
            }
            // Null for empty or unresolved endpoints, so callers must be ready for a link that
            // does not load.
            return null;
        }
    }
}
