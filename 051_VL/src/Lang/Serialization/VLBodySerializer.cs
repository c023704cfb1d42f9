/*
 * Converts a VLBody to and from a BODY element that holds one container per part: layers, inlets,
 * outlets, constants, regions, node applications and links. Serialize always writes all seven
 * containers in a fixed order, filling each through SerializeAndAddList. Deserialize reads them in
 * its own order and registers the body with the serializer's mapping registry before reading the
 * links, which come last.
 */
using System;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Serialization;
using VL.Lang.Model;
using VL.Model;

namespace VL.Lang.Serialization
{
    public class VLBodySerializer : ISerializer<VLBody>
    {
        public XElement Serialize(VLBody value, Serializer serializer)
        {
            var root = value.GetXML("BODY");

            var layers = new XElement("LAYERS");
            var inlets = new XElement("INLETS");
            var outlets = new XElement("OUTLETS");
            var constants = new XElement("CONSTS");
            var regions = new XElement("REGIONS");
            var nodes = new XElement("NODES");
            var links = new XElement("LINKS");

            layers.SerializeAndAddList(value.Layers, serializer);
            inlets.SerializeAndAddList(value.Inlets, serializer);
            outlets.SerializeAndAddList(value.Outlets, serializer);
            constants.SerializeAndAddList(value.Constants, serializer);
            regions.SerializeAndAddList(value.Regions, serializer);
            nodes.SerializeAndAddList(value.NodeApplications, serializer);
            links.SerializeAndAddList(value.Links, serializer);

            // Containers are added even when they are empty, so each data.Element lookup in
            // Deserialize finds its element in output written here.
            root.Add(layers);
            root.Add(inlets);
            root.Add(outlets);
            root.Add(constants);
            root.Add(regions);
            root.Add(nodes);
            root.Add(links);

            return root;
        }

        public VLBody Deserialize(XElement data, Type type, Serializer serializer)
        {
            // The Name attribute is required, because reading .Value on a missing attribute
            // throws.
            var body = new VLBody(data.Attribute("Name").Value);

            // deserialize all layers and put into Layers list
            data.Element("LAYERS").DeserializeAndAddToList(body.Layers, serializer);

            // deserialize all nodes and put into Nodes list
            data.Element("NODES").DeserializeAndAddToList(body.NodeApplications, serializer);

            // deserialize all constants and put into Constants list
            data.Element("CONSTS").DeserializeAndAddToList(body.Constants, serializer);

            // deserialize all inlets and put into Inlets list
            data.Element("INLETS").DeserializeAndAddToList(body.Inlets, serializer);

            // deserialize all outlets and put into Outlets list
            data.Element("OUTLETS").DeserializeAndAddToList(body.Outlets, serializer);

            // deserialize all regions and put into Regions list
            data.Element("REGIONS").DeserializeAndAddToList(body.Regions, serializer);           

            // The body is registered after every other list and before the links, so the registry
            // already holds this body when the links are deserialized.
            serializer.MappingRegistry.RegisterDefaultInstance(body);

            data.Element("LINKS").DeserializeAndAddToList(body.Links, serializer);
       
            return body;
        }
    }  
}
