using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace _VL_Xml_.System.XML
{
    public static partial class _Operations_
    {
        /// <summary>The element the XML text holds.</summary>
        public static void Parse(string Input, LoadOptions Options, out XElement Element) => Element = XElement.Parse(Input, Options);

        /// <summary>
        /// The JSON text as XML: an element named Root Element Name whose children are the JSON
        /// object's members (arrays as repeated "item" elements; with Write Array Attribute each
        /// array element is marked Array="true").
        /// </summary>
        public static void ParseJSON(string Input, string Root_Element_Name, bool Write_Array_Attribute, out XElement Element)
        {
            using (var reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(Input ?? ""), XmlDictionaryReaderQuotas.Max))
                Element = XElement.Load(reader);
            Element.Name = Root_Element_Name;
            foreach (var e in Element.DescendantsAndSelf().ToList())
            {
                // A member whose name is no XML name is written <item item="name">: give it its name.
                var itemName = e.Attribute("item");
                if (itemName != null && e.Name == "item" && e.Parent != null && (string)e.Parent.Attribute("type") == "object")
                {
                    try { e.Name = itemName.Value; itemName.Remove(); } catch (XmlException) { }
                }
                var type = e.Attribute("type");
                if (Write_Array_Attribute && (string)type == "array")
                    e.SetAttributeValue("Array", "true");
                type?.Remove();
            }
        }
    }
}
