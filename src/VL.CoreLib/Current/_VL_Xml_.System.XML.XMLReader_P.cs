using System;
using System.Xml.Linq;
using VL.Core;
using VL.Lib.IO;

namespace _VL_Xml_.System.XML
{
    /// <summary>XMLReader: reads an XML file on each update with Read set and gives the document's root element.</summary>
    public sealed class XMLReader_P : IDisposable
    {
        XElement element;

        public static XMLReader_P Create(NodeContext Node_Context) => new XMLReader_P();

        public static XMLReader_P CreateDefault() => new XMLReader_P();

        public XMLReader_P Update(Path File_Path, bool Read, out XElement Element)
        {
            if (Read && File_Path is not null)
                element = XDocument.Load((string)File_Path).Root;
            Element = element;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
