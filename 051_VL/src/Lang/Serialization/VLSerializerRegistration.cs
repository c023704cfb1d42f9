/*
 * Maps each model type to the class that converts it to XML and back. This must run on a
 * Serializer before that serializer handles any of these types.
 */
using System.Drawing;
using VL.Core.Serialization;
using VL.Lang.Model;

namespace VL.Lang.Serialization
{
    public static class VLSerializerRegistration
    {
        public static void Register(Serializer serializer)
        {
            // Registering VLDocument covers writing only, because its serializer throws on
            // reading.
            serializer.RegisterGeneric<VLDocument, VLDocumentSerializer>();
            // Uses Register rather than RegisterGeneric, since VLDependencySerializer implements
            // the non-generic ISerializer that works on object.
            serializer.Register<VLDependency, VLDependencySerializer>();
            serializer.RegisterGeneric<VL.Model.VLInfo, VLInfoSerializer>();
            serializer.RegisterGeneric<VL.Model.VLTaggedInfo, VLTaggedInfoSerializer>();
            serializer.RegisterGeneric<VL.Model.VLDocumentInfo, VLDocumentInfoSerializer>();
            serializer.RegisterGeneric<VLPatch, VLPatchSerializer>();
            serializer.RegisterGeneric<VLTypeReference, VLTypeReferenceSerializer>();
            serializer.RegisterGeneric<VLLayer, VLLayerSerializer>();
            serializer.RegisterGeneric<VLFragment, VLFragmentSerializer>();
            serializer.RegisterGeneric<VLBody, VLBodySerializer>();
            serializer.RegisterGeneric<VLOperationApplication, VLOperationApplicationSerializer>();
            serializer.RegisterGeneric<VLProcessApplication, VLProcessApplicationSerializer>();
            // The VLNodeApplication entry forwards to the VLProcessApplication and
            // VLOperationApplication registrations above, so those two must stay registered.
            serializer.RegisterGeneric<VLNodeApplication, VLNodeApplicationSerializer>();
            serializer.RegisterGeneric<VLPin, VLPinSerializer>();
            serializer.RegisterGeneric<VLConstant, VLConstSerializer>();
            serializer.RegisterGeneric<VLPad, VLPadSerializer>();
            serializer.RegisterGeneric<VLRegion, VLRegionSerializer>();
            serializer.RegisterGeneric<Choice, ChoiceSerializer>();

            // Referencing
            serializer.RegisterGeneric<CategoryReference, CategoryReferenceSerializer>();
            serializer.RegisterGeneric<FullNameCategoryReference, FullNameCategoryReferenceSerializer>();
            serializer.RegisterGeneric<TypeReference, TypeReferenceSerializer>();
            serializer.RegisterGeneric<NodeReference, NodeReferenceSerializer>();

            serializer.RegisterGeneric<VLLink, VLLinkSerializer>();

            // Every PointF handled by this serializer, not only link segments, is written as a
            // Point element.
            serializer.RegisterGeneric<PointF, VLLinkSegmentSerializer>();
        }
    }
}
