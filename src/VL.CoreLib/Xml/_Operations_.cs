using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace _VL_Xml_.System.XML
{
    /// <summary>
    /// XML nodes of the current generation (out-pin forms): building elements and attributes and
    /// reading values by XPath.
    /// </summary>
    public static partial class _Operations_
    {
        public static void XElement_Join(string Name_In, string Value_In, IEnumerable<XAttribute> Attributes_In, IEnumerable<XElement> Children_In, out XElement Element_Out)
        {
            var element = new XElement(Name_In);
            if (!string.IsNullOrEmpty(Value_In))
                element.Value = Value_In;
            element.Add(Attributes_In?.ToArray());
            element.Add(Children_In?.ToArray());
            Element_Out = element;
        }

        public static void XAttribute_Join(string Name_In, string Value_In, out XAttribute Attribute_Out)
        {
            Attribute_Out = new XAttribute(Name_In, Value_In ?? "");
        }

        /// <summary>The first element the expression selects, or null.</summary>
        public static void XPathSelectElement(XNode Input_In, string Expression_In, out XElement Element_Out)
        {
            Element_Out = Input_In is null || string.IsNullOrWhiteSpace(Expression_In) ? null : Input_In.XPathSelectElement(Expression_In);
        }

        /// <summary>
        /// The value of the first element the path selects, parsed as T; when there is none or it
        /// does not parse, the default of T and Success false.
        /// </summary>
        public static void XPathGetValue<T2, T1, TWitness>(T2 Input_In, string Path_In, out T1 Value_Out, out bool Success_Out)
            where T2 : XNode
            where TWitness : struct, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.System.Conversion.IAdaptiveTryParse<T1>
        {
            XPathSelectElement(Input_In, Path_In, out var element);
            Parse<T1, TWitness>(element?.Value, out Value_Out, out Success_Out);
        }

        /// <summary>
        /// The value of the first attribute the expression selects (e.g. "InputChannels/@Count"),
        /// parsed as T; when there is none or it does not parse, the default of T and Success false.
        /// </summary>
        public static void XPathGetAttributeValue<T2, T1, TWitness>(T2 Input_In, string Expression_In, out T1 Value_Out, out bool Success_Out)
            where T2 : XNode
            where TWitness : struct, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.System.Conversion.IAdaptiveTryParse<T1>
        {
            var attribute = Input_In is null || string.IsNullOrWhiteSpace(Expression_In)
                ? null
                : ((IEnumerable<object>)Input_In.XPathEvaluate(Expression_In)).OfType<XAttribute>().FirstOrDefault();
            Parse<T1, TWitness>(attribute?.Value, out Value_Out, out Success_Out);
        }

        static void Parse<T, TWitness>(string text, out T value, out bool success) where TWitness : struct
        {
            value = default;
            success = text != null && _CoreLibBasics_.AdaptiveWitness<TWitness>.TryParse(text, out value);
            if (!success)
                value = _CoreLibBasics_.AdaptiveWitness<TWitness>.CreateDefault<T>();
        }
    }
}
