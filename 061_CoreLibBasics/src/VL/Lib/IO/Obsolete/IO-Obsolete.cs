/*
 * Three process nodes read a whole file as bytes, read a file as a string, or write a string to a
 * file. Each Update first refreshes a file descriptor from the path and the class's static mode,
 * access and share settings. It then passes the resulting resource provider and the trigger flag
 * to a reader or writer node. The in-progress flag from that node is fed into a TogEdge node on
 * every Update, and its second output becomes the completion signal. Each instance keeps its
 * descriptor, worker and edge node as state between calls.
 */
using System;
using System.IO;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.Text;
using VL.Lib.Animation;
using Path = VL.Lib.IO.Path;

namespace VL.Lib.IO.Obsolete
{
    //Name: FileReader
    //Category: IO
    //Help: Reads the file at the given path. 

    [Serializable]
    [ProcessNode(Name = "FileReader")]
    public class FileReader : IDisposable
    {
        /// <summary>
        /// Updated against the current path on every call, and built with the class-wide Clock that
        /// every FileReader instance shares.
        /// </summary>
        private ObsoleteFileNoSharing FileDescriptor;
        private ReaderAll Reader;
        private TogEdge FromToggle;

        public FileReader(NodeContext nodeContext)
        {
            // Each helper node gets its own sub-context of the node context, which keeps its state
            // apart from the other helpers.
            Reader = ReaderAll.Create(nodeContext.CreateSubContext(26788u));
            FromToggle = TogEdge.Create(nodeContext.CreateSubContext(26827u));
            FileDescriptor = new ObsoleteFileNoSharing(Clock);
        }

        /// <summary>
        /// Returns this, so the caller keeps the same instance and all of its state across calls.
        /// </summary>
        public FileReader Update(Path
            File_Path_In,
            bool Read_In,
            out Spread<byte> Data_Out,
            out float Progress_Out,
            out bool In_Progress_Out,
            out bool On_Completed_Out)
        {
            // Mode, access and share are static, so changing File_Mode or File_Access affects
            // every FileReader, not just this one.
            var resourceProvider = FileDescriptor.Update(File_Path_In, File_Mode, File_Access, File_Share);
            Reader = Reader.Update(resourceProvider, 0L, Read_In, false, out _,
                out var dataOut, out var progressOut, out var inProgressOut);

            // The first TogEdge output is discarded, and only the second is passed on as
            // On_Completed_Out.
            FromToggle = FromToggle.Update(inProgressOut, out _, out var onCompleted);

            Data_Out = dataOut;
            Progress_Out = progressOut;
            In_Progress_Out = inProgressOut;
            On_Completed_Out = onCompleted;

            return this;
        }

        /// <summary>
        /// Only the reader is disposed. The cast with ?. makes this do nothing when the reader does
        /// not implement IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            (Reader as IDisposable)?.Dispose();
        }

        public static FileMode File_Mode = FileMode.Open;
        public static FileAccess File_Access = FileAccess.Read;
        /// <summary>
        /// Not public, unlike mode and access, so the share setting cannot be changed from outside
        /// the class.
        /// </summary>
        static FileShare File_Share = FileShare.Read;
        /// <summary>
        /// Created once per class and passed to every descriptor that class builds.
        /// </summary>
        private static IFrameClock Clock = FrameClockOperations.CreateDefault();
    }
    //Name: FileReader String
    //Category: IO
    //Help: Reads the file at the given path and outputs the data it contains as a string. 

    [Serializable]
    [ProcessNode(Name = "FileReader (String)")]
    public class FileReader_String : IDisposable
    {
        private ReaderString Reader;
        private ObsoleteFileNoSharing FileDescriptor;
        private TogEdge FromToggle;

        public FileReader_String(NodeContext nodeContext)
        {
            FileDescriptor = new ObsoleteFileNoSharing(Clock);
            FromToggle = TogEdge.Create(nodeContext.CreateSubContext(27039u));
            Reader = ReaderStringOperations.Create(nodeContext.CreateSubContext(26983u));
        }

        public FileReader_String Update(Path
            File_Path_In,
            Encodings Encoding_In,
            bool Read_In,
            out string Data_Out,
            out float Progress_Out,
            out bool In_Progress_Out,
            out bool On_Completed_Out)
        {
            var resourceProvider = FileDescriptor.Update(File_Path_In, File_Mode, File_Access, File_Share);
            // ReadAllString returns nothing and hands back its results through out parameters, so
            // unlike the byte reader, Reader is not reassigned here.
            Reader.ReadAllString(resourceProvider, Encoding_In, 0L, Read_In, false,
                out var progressOut, out var inProgressOut, out var dataOut);

            FromToggle = FromToggle.Update(inProgressOut, out _, out var onCompleted);

            Data_Out = dataOut;
            Progress_Out = progressOut;
            In_Progress_Out = inProgressOut;
            On_Completed_Out = onCompleted;

            return this;
        }

        void IDisposable.Dispose()
        {
            (Reader as IDisposable)?.Dispose();
        }

        public static FileMode File_Mode = FileMode.Open;
        public static FileAccess File_Access = FileAccess.Read;
        static FileShare File_Share = FileShare.Read;
        private static IFrameClock Clock = FrameClockOperations.CreateDefault();
    }
    //Name: FileWriter String
    //Category: IO
    //Help: Writes string data to the file at the given path. 

    [Serializable]
    [ProcessNode(Name = "FileWriter (String)")]

    public class FileWriter_String
    {
        private ObsoleteFileNoSharing FileDescriptor;
        private TogEdge FromToggle;
        private WriterString Writer;

        public FileWriter_String(NodeContext nodeContext)
        {
            FileDescriptor = new ObsoleteFileNoSharing(Clock);
            Writer = WriterString.Create(nodeContext.CreateSubContext(27219u));
            FromToggle = TogEdge.Create(nodeContext.CreateSubContext(27257u));
        }

        public FileWriter_String Update(Path
            File_Path_In,
            Encodings Encoding_In,
            string Data_In,
            bool Append_In,
            bool Write_In,
            out float Progress_Out,
            out bool In_Progress_Out,
            out bool On_Completed_Out)
        {
            // Append_In selects between File_Mode and Append_Mode. Both are static, so any change
            // applies to every writer.
            var resourceProvider = FileDescriptor.Update(File_Path_In, SwitchNodes.Switch(Append_In, File_Mode, Append_Mode), File_Access, File_Share);

            Writer = Writer.Update(resourceProvider, Encoding_In, Data_In, 0L,  Write_In, false,  out var progressOut,
                out var inProgressOut);

            // Completion is derived the same way as in the readers: the writer's in-progress flag
            // goes through TogEdge, and its second output is kept.
            FromToggle = FromToggle.Update(inProgressOut, out _, out var onCompleted);

            Progress_Out = progressOut;
            In_Progress_Out = inProgressOut;
            On_Completed_Out = onCompleted;

            return this;
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so a write without append
        /// replaces the file's previous contents.
        /// </summary>
        public static FileMode File_Mode = FileMode.Create;
        public static FileMode Append_Mode = FileMode.Append;
        public static FileAccess File_Access = FileAccess.Write;
        static FileShare File_Share = FileShare.Read;
        private static IFrameClock Clock = FrameClockOperations.CreateDefault();
    }
}
