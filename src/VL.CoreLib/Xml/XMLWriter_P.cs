using System;
using System.Xml.Linq;
using VL.Core;
using VL.Lib.IO;

namespace _VL_Xml_.System.XML
{
    /// <summary>
    /// Writes an element as an XML document to a file on each update with Write set (the folder is
    /// made when missing).
    /// </summary>
    public sealed class XMLWriter_P : IDisposable
    {
        public static XMLWriter_P Create(NodeContext Node_Context) => new XMLWriter_P();

        public static XMLWriter_P CreateDefault() => new XMLWriter_P();

        public XMLWriter_P Update(Path File_Path_In, XElement Element_In, bool Write_In)
        {
            if (Write_In && File_Path_In is not null && Element_In is not null)
            {
                var file = (string)File_Path_In;
                var directory = global::System.IO.Path.GetDirectoryName(global::System.IO.Path.GetFullPath(file));
                if (!string.IsNullOrEmpty(directory))
                    global::System.IO.Directory.CreateDirectory(directory);
                new XDocument(Element_In).Save(file);
            }
            return this;
        }

        public void Dispose()
        {
        }
    }
}
