// In this assembly, not in VL.CoreLib: a namespace named XElement inside _VL_Xml_.System.XML would
// hide the type System.Xml.Linq.XElement from VL.CoreLib's own XML files.
namespace _VL_Xml_.System.XML.XElement
{
    public static class _Operations_
    {
        public static global::System.Xml.Linq.XElement CreateDefault() => new global::System.Xml.Linq.XElement("Root");
    }
}
