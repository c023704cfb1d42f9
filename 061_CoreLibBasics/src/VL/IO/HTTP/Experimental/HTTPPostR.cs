/*
 * Defines two immutable value objects for HTTP requests: a file part made of filename, media type
 * and bytes, and a name/value pair. Both constructors force an immutable context, so With yields a
 * copy with the same Identity whenever a field differs. Create and CreateNew build fresh
 * instances, and CreateDefault returns one cached default instance per type. Update only exposes
 * the stored fields as outputs.
 */
using System;
using System.IO;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.IO;

namespace VL.IO.HTTP.Experimental
{
    /// <summary>
    /// The file content is kept as a byte spread read once at creation, not as a live stream.
    /// </summary>
    [Serializable]
    public class FileParameter_R : VLObject
    {
        public string Filename;
        public string MediaType;
        public Spread<byte> Data;

        private static FileParameter_R defaultInstance;

        /// <summary>
        /// Whatever context is passed, the base receives an immutable one, so the mutable branch of
        /// With is not taken for instances built here.
        /// </summary>
        public FileParameter_R(NodeContext context, uint identity, string Filename, string MediaType, Spread<byte> Data)
            : base(context.WithIsImmutable(true), identity)
        {
            this.Filename = Filename;
            this.MediaType = MediaType;
            this.Data = Data;
        }

        public FileParameter_R With(string Filename, string MediaType, Spread<byte> Data)
        {
            if (Context.IsImmutable)
            {
                // Data is compared by reference, so an equal byte spread in a new object still
                // produces a copy.
                var unchanged = Filename == this.Filename
                                && MediaType == this.MediaType
                                && ReferenceEquals(Data, this.Data);
                return unchanged ? this : new FileParameter_R(Context, Identity, Filename, MediaType, Data);
            }

            this.Filename = Filename;
            this.MediaType = MediaType;
            this.Data = Data;
            return this;
        }

        public static FileParameter_R Create(NodeContext Node_Context, string Filename_In, string MediaType_In, IResourceProvider<Stream> Data_In)
        {
            Node_Context = Node_Context.WithIsImmutable(true);
            // Reads the whole stream provider into bytes right away; later changes to the source
            // do not affect this instance.
            StreamUtils.ReadAllBytes(Data_In, out var bytes);
            return new FileParameter_R(Node_Context, NewIdentity(), Filename_In, MediaType_In, bytes);
        }

        public FileParameter_R Update(out string Filename_Out, out string MediaType_Out, out Spread<byte> Data_Out)
        {
            Filename_Out = Filename;
            MediaType_Out = MediaType;
            Data_Out = Data;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static FileParameter_R CreateDefault()
        {
            // Built on first call and stored in a static field, so later calls return the same
            // object.
            return defaultInstance ?? (defaultInstance = CreateDefaultInstance());
        }

        [VL.Core.CompilerServices.CreateNew]
        public static FileParameter_R CreateNew(NodeContext Node_Context_In)
        {
            Node_Context_In = Node_Context_In.WithIsImmutable(true);
            // A default stream provider supplies the data, so Data holds whatever bytes that
            // default stream reads as.
            var data = _CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Witness, Stream>();
            return Create(Node_Context_In, "", "", data);
        }

        internal static FileParameter_R CreateDefaultInstance()
        {
            // The cached default uses an empty spread directly instead of reading a stream.
            return new FileParameter_R(NodeContext.Default, NewIdentity(), "", "", _VL_Collections_.Collections.Spread._Operations_.CreateDefault<byte>());
        }

        private struct Witness : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Stream>
        {
            public void CreateDefault(out Stream Output)
            {
                Output = _CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            }
        }
    }

    [Serializable]
    public class NameValueParameter_R : VLObject
    {
        public string Value;
        public string Name;

        private static NameValueParameter_R defaultInstance;

        /// <summary>
        /// Parameter order is Value then Name, the reverse of Create and Update.
        /// </summary>
        public NameValueParameter_R(NodeContext context, uint identity, string Value, string Name)
            : base(context.WithIsImmutable(true), identity)
        {
            this.Value = Value;
            this.Name = Name;
        }

        public NameValueParameter_R With(string Value, string Name)
        {
            if (Context.IsImmutable)
            {
                var unchanged = Value == this.Value && Name == this.Name;
                return unchanged ? this : new NameValueParameter_R(Context, Identity, Value, Name);
            }

            this.Value = Value;
            this.Name = Name;
            return this;
        }

        public static NameValueParameter_R Create(NodeContext Node_Context, string Name_In, string Value_In)
        {
            Node_Context = Node_Context.WithIsImmutable(true);
            // Swaps the arguments into constructor order: Name_In becomes Name, Value_In becomes
            // Value.
            return new NameValueParameter_R(Node_Context, NewIdentity(), Value_In, Name_In);
        }

        /// <summary>
        /// Outputs come back in Name, Value order, matching Create.
        /// </summary>
        public NameValueParameter_R Update(out string Name_Out, out string Value_Out)
        {
            Name_Out = Name;
            Value_Out = Value;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static NameValueParameter_R CreateDefault()
        {
            // Lazily cached shared default, as in FileParameter_R.
            return defaultInstance ?? (defaultInstance = CreateDefaultInstance());
        }

        [VL.Core.CompilerServices.CreateNew]
        public static NameValueParameter_R CreateNew(NodeContext Node_Context_In)
        {
            Node_Context_In = Node_Context_In.WithIsImmutable(true);
            // A new instance with empty name and value and a fresh identity, distinct from the
            // cached default.
            return Create(Node_Context_In, "", "");
        }

        internal static NameValueParameter_R CreateDefaultInstance()
        {
            return new NameValueParameter_R(NodeContext.Default, NewIdentity(), "", "");
        }
    }
}
