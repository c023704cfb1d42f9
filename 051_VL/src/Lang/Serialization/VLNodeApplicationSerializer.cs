/*
 * Reads node applications from XML. A non-generic serializer registered for the base
 * VLNodeApplication type chooses the process or operation reader by element name. A generic base
 * reads the parts both kinds share, and the process variant then adds its fragments. Writing is
 * not supported: every Serialize here throws NotSupportedException, directly or through the base
 * call.
 */
using System;
using VL.Lang.Model;
using VL.Model;
using System.Xml.Linq;
using VL.Core.Serialization;
using VL.Core;
using System.Linq;

namespace VL.Lang.Serialization
{
    public class VLNodeApplicationSerializer : AbstractPatchCastSerializer<VLNodeApplication>, ISerializer<VLNodeApplication>
    {
        public XElement Serialize(VLNodeApplication value, Serializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Any element not named PROCESS, including OPERATION or an unknown name, is read as an
        /// operation application.
        /// </summary>
        public VLNodeApplication Deserialize(XElement data, Type type, Serializer serializer)
        {
            // This base serializer is just a dependency of the registered serializers for a concrete node application.
            if (data.Name == "PROCESS")
                return serializer.Deserialize<VLProcessApplication>(data);
            else
                return serializer.Deserialize<VLOperationApplication>(data);
        }
    }

    public abstract class VLNodeApplicationSerializer<TNodeApplication, TDefinition> : 
        AbstractPatchCastSerializer<TNodeApplication>, 
        ISerializer<TNodeApplication> 
        where TNodeApplication : VLNodeApplication
        where TDefinition : VL.Lang.Symbols.INodeDefinitionSymbol
    {
        readonly string FElementName;

        public VLNodeApplicationSerializer(string elementName)
        {
            FElementName = elementName;
        }

        public virtual XElement Serialize(TNodeApplication value, Serializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the name, position, layer moment and NODEREF child, and creates the application
        /// from them. It then appends the INPUTS and OUTPUTS children to the new application's pin
        /// lists and applies the optional Lifting attribute.
        /// </summary>
        public virtual TNodeApplication Deserialize(XElement x, Type type, Serializer serializer)
        {
            var name = RefSerializaionHelpers.GetName(x);
            // Position is required, because GetPosition throws when the POSITION element is
            // missing.
            var pos = GetPosition(x);
            var moment = GetMoment(x);
            var nodeReference = serializer.Deserialize<NodeReference>(x.Element("NODEREF"));
            var na = CreateNodeApplication(name, pos, nodeReference, moment);

            x.Element("INPUTS").DeserializeAndAddToList(na.Inputs, serializer);
            x.Element("OUTPUTS").DeserializeAndAddToList(na.Outputs, serializer);

            // Lifting is optional. When present it must match a VLLiftingType member name exactly,
            // since this Enum.Parse overload is case-sensitive and throws otherwise.
            var kind = x.Attributes().FirstOrDefault(attr => attr.Name == "Lifting");
            if (kind != null)
            {
                na.Lifting.SetValueNoHistory((VLLiftingType)Enum.Parse(typeof(VLLiftingType), kind.Value));
            }

            return na;
        }

        /// <summary>
        /// Create picks the concrete type from the reference. If that type is not TNodeApplication,
        /// the as-cast yields null.
        /// </summary>
        protected TNodeApplication CreateNodeApplication(string name, System.Drawing.PointF pos, NodeReference reference, NameAndVersion moment)
        {
            return VLNodeApplication.Create(reference, pos, moment, name: name) as TNodeApplication;
        }
    }

    public class VLOperationApplicationSerializer : VLNodeApplicationSerializer<VLOperationApplication, Lang.Symbols.IOperationDefinitionSymbol>
    {
        public VLOperationApplicationSerializer() : base("OPERATION") { }

        public override XElement Serialize(VLOperationApplication value, Serializer serializer)
        {
            var baseElement = base.Serialize(value, serializer);
            SetLayer(baseElement, value.LayerProperty.Value, value.GetLayer());
            return baseElement;
        }
    }

    public class VLProcessApplicationSerializer : VLNodeApplicationSerializer<VLProcessApplication, Lang.Symbols.IProcessDefinitionSymbol>
    {
        public VLProcessApplicationSerializer() : base("PROCESS") { }

        public override XElement Serialize(VLProcessApplication value, Serializer serializer)
        {
            var baseElement = base.Serialize(value, serializer);
            var io = new XElement("FRAGMENTS");
            io.SerializeAndAddList(value.Fragments, serializer);
            baseElement.Add(io);
            return baseElement;
        }

        /// <summary>
        /// Runs the shared read first, then appends the FRAGMENTS children to the new application's
        /// Fragments list.
        /// </summary>
        public override VLProcessApplication Deserialize(XElement x, Type type, Serializer serializer)
        {
            var na = base.Deserialize(x, type, serializer);
            x.Element("FRAGMENTS").DeserializeAndAddToList(na.Fragments, serializer);
            return na;
        }
    }
}
