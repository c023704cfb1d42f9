// Stands for 061's XMLReader_Reactive_BrT4tiQ7m76MQPPcJOvDX2, not joined: it wraps XMLReader_XDocument_Reactive, DebugNode, ToObservableSwitch and FuncProxy, none in the tree.
using System;
using System.Reactive.Linq;
using System.Xml.Linq;
using VL.Core;
using VL.Lib.IO;

namespace _VL_Xml_.System.XML
{
    /// <summary>
    /// Reads an XML file in the background on each update with Read set; the output pushes the
    /// document's root element once it is read (also to late subscribers).
    /// </summary>
    public sealed class XMLReader_Reactive_P : IDisposable
    {
        IObservable<XElement> output = Observable.Empty<XElement>();
        volatile bool inProgress;
        volatile bool success;

        public static XMLReader_Reactive_P Create(NodeContext Node_Context) => new XMLReader_Reactive_P();

        public static XMLReader_Reactive_P CreateDefault() => new XMLReader_Reactive_P();

        public XMLReader_Reactive_P Update(Path File_Path_In, bool Read_In, out IObservable<XElement> Output_Out, out bool In_Progress_Out, out bool Success_Out)
        {
            if (Read_In && File_Path_In is not null)
            {
                var file = (string)File_Path_In;
                inProgress = true;
                var read = Observable.Start(() =>
                {
                    try
                    {
                        var root = XDocument.Load(file).Root;
                        success = true;
                        return root;
                    }
                    catch
                    {
                        success = false;
                        throw;
                    }
                    finally
                    {
                        inProgress = false;
                    }
                });
                output = read;
            }
            Output_Out = output;
            In_Progress_Out = inProgress;
            Success_Out = success;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
