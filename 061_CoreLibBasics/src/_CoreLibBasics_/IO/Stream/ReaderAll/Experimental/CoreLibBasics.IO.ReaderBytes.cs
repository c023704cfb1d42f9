/*
 * Wraps VL.Lib.IO stream readers and writers as node types and supplies their defaults. A static
 * Create returns a new ReaderString. Reader and ReaderAll hold a ReaderBytes, Writer holds a
 * WriterBytes, and Writer_String holds a WriterString. Each Update copies its inputs, forwards
 * them in one call to the wrapped object and copies the out values back, so any state between
 * calls lives in that object. Each __Run method calls Update once with a provider built from its
 * nested __WITNESS__ (whose default stream comes from _Operations_.CreateDefault below), zero
 * offsets and false flags.
 */
namespace _CoreLibBasics_.IO.Stream.ReaderAll.Experimental
{
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a fresh ReaderString on every call, so separate nodes never share one reader.
        /// </summary>
        [VL.Core.CompilerServices.CreateNew()]
        public static global::VL.Lib.IO.ReaderString Create(
        global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when little stack remains, so deeply
            // nested creation fails with a catchable exception instead of overflowing the stack.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            global::VL.Lib.IO.ReaderString Local_36_Object = new global::VL.Lib.IO.ReaderString();
            return Local_36_Object;
        }
    }
}
namespace _CoreLibBasics_.IO.Stream.Experimental
{
    /// <summary>
    /// Stateful node around one ReaderBytes. Create allocates the reader, Update forwards one
    /// ReadBytes call to it, and Dispose_ (also reached through IDisposable) releases it.
    /// </summary>
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(PersistentId = "LngSNSCMgIdM2gt49FOPlL", TracingId = 63497)]
    public class Reader_LngSNSCMgIdM2gt49FOPlL : 
    VL.Core.VLObject, global::System.IDisposable 
    {
        
        #region Fields
        /// <summary>
        /// The wrapped reader and the instance's only state. Update, Dispose_ and __With__ all read
        /// this field. Instances built by CreateDefault hold the default value of the type here
        /// rather than a constructed reader.
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "A8PAu6HTJY2MiSpstde9IJ", TracingId = 63515)]
        public global::VL.Lib.IO.ReaderBytes Reader;
        #endregion Fields
        
        #region Constructors
        public Reader_LngSNSCMgIdM2gt49FOPlL(VL.Core.NodeContext context, uint identity, global::VL.Lib.IO.ReaderBytes Reader) : base(context, identity)
        {
            this.Reader = Reader;
        }
        #endregion Constructors
        
        #region Methods
        #region Method[With]
        
        /// <summary>
        /// Returns the instance that carries the given reader. With an immutable context, an
        /// identical reference returns this, and a different one yields a copy keeping Context and
        /// Identity, so the original is left as it was. With a mutable context the field is
        /// overwritten and this is returned.
        /// </summary>
        public Reader_LngSNSCMgIdM2gt49FOPlL __With__(global::VL.Lib.IO.ReaderBytes Reader) 
        {{
            if (Context.IsImmutable)
            {{
                return ReferenceEquals(Reader, this.Reader)
                    ? this
                    : new Reader_LngSNSCMgIdM2gt49FOPlL(Context, Identity, Reader);
            }}
            this.Reader = Reader;
            return this;
        }}
        #endregion Method[With]
        #region Method[Create]
        /// <summary>
        /// Each call allocates a new ReaderBytes and draws a new identity, so two created instances
        /// never share a reader.
        /// </summary>
        [VL.Core.CompilerServices.CreateNew()]
        public static Reader_LngSNSCMgIdM2gt49FOPlL Create(global::VL.Core.NodeContext Node_Context)
        {
            // Same stack check as the static Create above, done before any allocation.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            global::VL.Lib.IO.ReaderBytes Local_36_Object = new global::VL.Lib.IO.ReaderBytes();
            
            return new Reader_LngSNSCMgIdM2gt49FOPlL(
            Node_Context,
            VL.Core.VLObject.NewIdentity(),
            Local_36_Object);
        }
        #endregion Method[Create]
        #region Method[Update]
        /// <summary>
        /// Forwards to ReaderBytes.ReadBytes the stream provider, byte offset, byte count and the
        /// read and abort flags. It then passes out the provider ReadBytes returns, the bytes
        /// delivered, the progress value and the in-progress flag. Because the reader object
        /// persists in the field, repeated Update calls on one instance all reach the same
        /// ReaderBytes.
        /// </summary>
        public Reader_LngSNSCMgIdM2gt49FOPlL Update(
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, 
        long Offset_In, 
        long Count_In, 
        bool Read_In, 
        bool Abort_In, out 
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Result_Out, out 
        global::VL.Lib.Collections.Spread<byte> Data_Out, out 
        float Progress_Out, out 
        bool In_Progress_Out)
        {
            // The field is read once, and this same reference is later handed to __With__.
            global::VL.Lib.IO.ReaderBytes Local_36_StateIn = Reader; //A8PAu6HTJY2MiSpstde9IJ
            
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_38 = Input_In; //c0d0eb0b410c42cf83c925f70e19512d
            long Local_39 = Offset_In; //9e2d61de6db84571b63c225df7170368
            long Local_40 = Count_In; //b5958295264f460c9b25750210736544
            bool Local_42_Read = Read_In; //7978222ee0d1449e8bd6bd65ca83c52e
            bool Local_43_Abort = Abort_In; //205d1cbb5ff84bd0b43061943f487936
            
            global::VL.Lib.Collections.Spread<byte> Local_50;
            float Local_45;
            bool Local_46;
            // The four results are taken from this one call: the return value becomes Result_Out,
            // and the out arguments become Data_Out, Progress_Out and In_Progress_Out.
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_41 = 
            Local_36_StateIn.ReadBytes(Local_38, Local_39, Local_40, Local_42_Read, Local_43_Abort, out Local_50, out Local_45, out Local_46); //A8PAu6HTJY2MiSpstde9IJ

            Result_Out = Local_41;
            Data_Out = Local_50;
            Progress_Out = Local_45;
            In_Progress_Out = Local_46;
            
            // Local_36_StateIn is still the field's own reference, so ReferenceEquals in __With__
            // is true in an immutable context and this is returned rather than a copy.
            return __With__(Local_36_StateIn);
        }
        #endregion Method[Update]
        #region Method[Dispose]
        
        /// <summary>
        /// Disposes the wrapped reader and returns this. The field still refers to the disposed
        /// reader afterwards.
        /// </summary>
        public Reader_LngSNSCMgIdM2gt49FOPlL Dispose_()
        {
            global::VL.Lib.IO.ReaderBytes Local_36_StateIn = Reader; //A8PAu6HTJY2MiSpstde9IJ

            Local_36_StateIn.Dispose();

            return this;
        }
        #endregion Method[Dispose]
        /// <summary>
        /// Uses the default node context, a fresh identity and the default value of ReaderBytes, so
        /// no reader is constructed here, unlike Create.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault()]
		public static Reader_LngSNSCMgIdM2gt49FOPlL CreateDefault()
		{
		    return new Reader_LngSNSCMgIdM2gt49FOPlL(
		    global::VL.Core.NodeContext.Default,
		    global::VL.Core.VLObject.NewIdentity(),
		    default(VL.Lib.IO.ReaderBytes));
		}
        
        /// <summary>
        /// Runs one Update on Input_In with fixed inputs: a default stream provider, offset 0,
        /// count 0, and read and abort both false. All out values are discarded, and only the
        /// instance returned by Update is passed on.
        /// </summary>
        public static Reader_LngSNSCMgIdM2gt49FOPlL __RunReader(Reader_LngSNSCMgIdM2gt49FOPlL Input_In)
        {
            // __WITNESS__ is the type argument that supplies the default stream for the provider;
            // its CreateDefault outputs Stream.Null.
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_41 = global::_CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Reader_LngSNSCMgIdM2gt49FOPlL.__WITNESS__, global::System.IO.Stream>(); //cf49ec1fcfb94bf2be5619ebfada7408

            // Local_40 becomes Offset_In and Local_47 becomes Count_In in the Update call below;
            // both are zero.
            long Local_40 = 0; //0be15679b0bb49c2a97bc16efe68e033
            long Local_47 = 0L;
            
            bool Local_42 = false; //07f4db93cb4e4fad8551321a73b54c28
            bool Local_43 = false; //023c26ff8f5c4a7ca0b7183be573c1f9
            
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_44;
            global::VL.Lib.Collections.Spread<byte> Local_53;
            float Local_48;
            bool Local_49;
            
            return Input_In.Update(Local_41, Local_40, Local_47, Local_42, Local_43, out Local_44, out Local_53, out Local_48, out Local_49);
        }
        #region IDisposable Members
        /// <summary>
        /// Explicit interface implementation, so disposing through IDisposable runs Dispose_ and
        /// with it the wrapped reader's Dispose.
        /// </summary>
        void global::System.IDisposable.Dispose() 
        {this.Dispose_();}

        #endregion
        #endregion Methods
        #region Nested Types
        /// <summary>
        /// Supplies a default Stream through IAdaptiveCreateDefault&lt;Stream&gt; for the provider
        /// factory in __RunReader. Its output is always the result of _Operations_.CreateDefault,
        /// which is Stream.Null.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                //Output - 7cbcf5a6e0804bb68e16b0e7e2234a2d
                global::System.IO.Stream Local_32_Create_setter = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
                Output = Local_32_Create_setter;
            }
        }
        #endregion Nested Types
    }
}
namespace _CoreLibBasics_.IO.Stream.Experimental
{
    /// <summary>
    /// Same structure as Reader around a ReaderBytes, but Update calls ReadAllBytes, which takes an
    /// offset and no byte count.
    /// </summary>
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(PersistentId = "I0f0g5bpDcwM7IvfNlL1lC", TracingId = 63602)]
    public class ReaderAll_I0f0g5bpDcwM7IvfNlL1lC : 
    VL.Core.VLObject, global::System.IDisposable 
    {
        
        #region Fields
        /// <summary>
        /// The wrapped reader and the only state of the instance, read by Update, Dispose_ and
        /// __With__.
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "Q1IZnXUBnldOS8YeXiZUSB", TracingId = 63619)]
        public global::VL.Lib.IO.ReaderBytes Reader;
        #endregion Fields
        
        #region Constructors
        public ReaderAll_I0f0g5bpDcwM7IvfNlL1lC(VL.Core.NodeContext context, uint identity, global::VL.Lib.IO.ReaderBytes Reader) : base(context, identity)
        {
            this.Reader = Reader;
        }
        #endregion Constructors
        
        #region Methods
        #region Method[With]
        
        /// <summary>
        /// Same rule as Reader.__With__: with an immutable context, an unchanged reference returns
        /// this and a new one yields a copy with the same Context and Identity; otherwise the field
        /// is assigned in place.
        /// </summary>
        public ReaderAll_I0f0g5bpDcwM7IvfNlL1lC __With__(global::VL.Lib.IO.ReaderBytes Reader) 
        {{
            if (Context.IsImmutable)
            {{
                return ReferenceEquals(Reader, this.Reader)
                    ? this
                    : new ReaderAll_I0f0g5bpDcwM7IvfNlL1lC(Context, Identity, Reader);
            }}
            this.Reader = Reader;
            return this;
        }}
        #endregion Method[With]
        #region Method[Create]
        /// <summary>
        /// Each call allocates a new ReaderBytes and a new identity.
        /// </summary>
        [VL.Core.CompilerServices.CreateNew()]
        public static ReaderAll_I0f0g5bpDcwM7IvfNlL1lC Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            global::VL.Lib.IO.ReaderBytes Local_36_Object = new global::VL.Lib.IO.ReaderBytes();
            
            return new ReaderAll_I0f0g5bpDcwM7IvfNlL1lC(
            Node_Context,
            VL.Core.VLObject.NewIdentity(),
            Local_36_Object);
        }
        #endregion Method[Create]
        #region Method[Update]
        /// <summary>
        /// Forwards the provider, offset and the read and abort flags to ReadAllBytes; unlike
        /// Reader.Update there is no count input. The returned provider, data, progress and
        /// in-progress values are copied to the out parameters.
        /// </summary>
        public ReaderAll_I0f0g5bpDcwM7IvfNlL1lC Update(
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, 
        long Offset_In, 
        bool Read_In, 
        bool Abort_In, out 
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Result_Out, out 
        global::VL.Lib.Collections.Spread<byte> Data_Out, out 
        float Progress_Out, out 
        bool In_Progress_Out)
        {
            global::VL.Lib.IO.ReaderBytes Local_36_StateIn = Reader; //Q1IZnXUBnldOS8YeXiZUSB
            
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_38 = Input_In; //d30828ec49954e39bba4f9ed54d6a557
            long Local_39 = Offset_In; //b6a6cb5ed21c4a91a4128c28cd6af61a
            bool Local_41_Read = Read_In; //4e8b3cbc62ab48ef8a359068a8040fea
            bool Local_42_Abort = Abort_In; //aaaed055be8a473ca3ce0f1bffba0e15
            
            global::VL.Lib.Collections.Spread<byte> Local_48;
            float Local_44;
            bool Local_45;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_40 = 
            Local_36_StateIn.ReadAllBytes(Local_38, Local_39, Local_41_Read, Local_42_Abort, out Local_48, out Local_44, out Local_45); //Q1IZnXUBnldOS8YeXiZUSB

            Result_Out = Local_40;
            Data_Out = Local_48;
            Progress_Out = Local_44;
            In_Progress_Out = Local_45;
            
            // The field reference is unchanged, so __With__ returns this in both context modes.
            return __With__(Local_36_StateIn);
        }
        #endregion Method[Update]
        #region Method[Dispose]
        
        /// <summary>
        /// Disposes the wrapped reader and returns this.
        /// </summary>
        public ReaderAll_I0f0g5bpDcwM7IvfNlL1lC Dispose_()
        {
            global::VL.Lib.IO.ReaderBytes Local_36_StateIn = Reader; //Q1IZnXUBnldOS8YeXiZUSB

            Local_36_StateIn.Dispose();

            return this;
        }
        #endregion Method[Dispose]
        /// <summary>
        /// Holds the default value of ReaderBytes rather than a constructed reader.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault()]
		public static ReaderAll_I0f0g5bpDcwM7IvfNlL1lC CreateDefault()
		{
		    return new ReaderAll_I0f0g5bpDcwM7IvfNlL1lC(
		    global::VL.Core.NodeContext.Default,
		    global::VL.Core.VLObject.NewIdentity(),
		    default(VL.Lib.IO.ReaderBytes));
		}
        
        /// <summary>
        /// Calls Update once with a default provider from __WITNESS__, offset 0 and both flags
        /// false, discarding every out value.
        /// </summary>
        public static ReaderAll_I0f0g5bpDcwM7IvfNlL1lC __RunReaderAll(ReaderAll_I0f0g5bpDcwM7IvfNlL1lC Input_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_40 = global::_CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<ReaderAll_I0f0g5bpDcwM7IvfNlL1lC.__WITNESS__, global::System.IO.Stream>(); //9dd80c2cbad547a68b7d9bed48531d79

            long Local_42 = 0; //1486bab56401463f855aa4379a7217a3
            
            bool Local_43 = false; //c534269c34f14e81bd8a0c76148b361c

            bool Local_44 = false; //c7ccda6e36e64eef93c3e373333e393c

            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_41;
            global::VL.Lib.Collections.Spread<byte> Local_50;
            float Local_46;
            bool Local_47;
            
            return Input_In.Update(Local_40, Local_42, Local_43, Local_44, out Local_41, out Local_50, out Local_46, out Local_47);
        }
        #region IDisposable Members
        void global::System.IDisposable.Dispose() 
        {this.Dispose_();}

        #endregion
        #endregion Methods
        #region Nested Types
        /// <summary>
        /// Provides Stream.Null as the default stream for the provider built in __RunReaderAll.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                //Output - efd91c4ddd6f41f89fce1c242d148b0b
                global::System.IO.Stream Local_32_Create_setter = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
                Output = Local_32_Create_setter;
            }
        }
        #endregion Nested Types
    }
}
namespace _CoreLibBasics_.IO.Stream.Experimental
{
    /// <summary>
    /// Stateful node around one WriterBytes. Update hands a byte spread, offset and write and abort
    /// flags to it, and Dispose_ releases it.
    /// </summary>
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(PersistentId = "FLTogNdA1Z3OamN18SsMzU", TracingId = 63666)]
    public class Writer_FLTogNdA1Z3OamN18SsMzU : 
    VL.Core.VLObject, global::System.IDisposable 
    {
        
        #region Fields
        /// <summary>
        /// The wrapped writer and the only state of the instance.
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "BnaYJh7YU9jPAkGV43mm7D", TracingId = 63683)]
        public global::VL.Lib.IO.WriterBytes Writer;
        #endregion Fields
        
        #region Constructors
        public Writer_FLTogNdA1Z3OamN18SsMzU(VL.Core.NodeContext context, uint identity, global::VL.Lib.IO.WriterBytes Writer) : base(context, identity)
        {
            this.Writer = Writer;
        }
        #endregion Constructors
        
        #region Methods
        #region Method[With]
        
        /// <summary>
        /// Same copy-or-assign rule as the reader classes, keyed on ReferenceEquals with the
        /// current Writer.
        /// </summary>
        public Writer_FLTogNdA1Z3OamN18SsMzU __With__(global::VL.Lib.IO.WriterBytes Writer) 
        {{
            if (Context.IsImmutable)
            {{
                return ReferenceEquals(Writer, this.Writer)
                    ? this
                    : new Writer_FLTogNdA1Z3OamN18SsMzU(Context, Identity, Writer);
            }}
            this.Writer = Writer;
            return this;
        }}
        #endregion Method[With]
        #region Method[Create]
        /// <summary>
        /// Each call allocates a new WriterBytes and a new identity.
        /// </summary>
        [VL.Core.CompilerServices.CreateNew()]
        public static Writer_FLTogNdA1Z3OamN18SsMzU Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            global::VL.Lib.IO.WriterBytes Local_36_Object = new global::VL.Lib.IO.WriterBytes();
            
            return new Writer_FLTogNdA1Z3OamN18SsMzU(
            Node_Context,
            VL.Core.VLObject.NewIdentity(),
            Local_36_Object);
        }
        #endregion Method[Create]
        #region Method[Update]
        /// <summary>
        /// Forwards the provider, data spread, offset and the write and abort flags to
        /// WriterBytes.Update. Unlike the readers, only progress and the in-progress flag are
        /// passed out; there is no result provider or data output.
        /// </summary>
        public Writer_FLTogNdA1Z3OamN18SsMzU Update(
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, 
        global::VL.Lib.Collections.Spread<byte> Data_In, 
        long Offset_In, 
        bool Write_In, 
        bool Abort_In, out 
        float Progress_Out, out 
        bool In_Progress_Out)
        {
            global::VL.Lib.IO.WriterBytes Local_36_StateIn = Writer; //BnaYJh7YU9jPAkGV43mm7D
            
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_38 = Input_In; //fef7f7ff066a4b69881ab310cc991e08
            global::VL.Lib.Collections.Spread<byte> Local_39 = Data_In; //ebaaebe30d224217bf1c8c9cfaf17237
            long Local_41 = Offset_In; //27b5608c8acb45fc984e17208b7c4b22
            bool Local_42 = Write_In; //d03d4f8f7c0e422b81bd1a86e33b6592
            bool Local_43 = Abort_In; //71d010f10b82458fac89511e3619d288
            
            float Local_45;
            bool Local_46;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_44 = 
            Local_36_StateIn.Update(Local_38, Local_39, Local_41, Local_42, Local_43, out Local_45, out Local_46); //BnaYJh7YU9jPAkGV43mm7D

            Progress_Out = Local_45;
            In_Progress_Out = Local_46;
            
            // The same field reference goes back through __With__, so this is returned.
            return __With__(Local_36_StateIn);
        }
        #endregion Method[Update]
        #region Method[Dispose]
        
        /// <summary>
        /// Disposes the wrapped writer and returns this.
        /// </summary>
        public Writer_FLTogNdA1Z3OamN18SsMzU Dispose_()
        {
            global::VL.Lib.IO.WriterBytes Local_36_StateIn = Writer; //BnaYJh7YU9jPAkGV43mm7D

            Local_36_StateIn.Dispose();

            return this;
        }
        #endregion Method[Dispose]
        /// <summary>
        /// Holds the default value of WriterBytes rather than a constructed writer.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault()]
		public static Writer_FLTogNdA1Z3OamN18SsMzU CreateDefault()
		{
		    return new Writer_FLTogNdA1Z3OamN18SsMzU(
		    global::VL.Core.NodeContext.Default,
		    global::VL.Core.VLObject.NewIdentity(),
		    default(VL.Lib.IO.WriterBytes));
		}
        
        /// <summary>
        /// Calls Update once with a default provider, the static __Data1 spread, offset 0 and write
        /// and abort both false, discarding progress and the in-progress flag.
        /// </summary>
        public static Writer_FLTogNdA1Z3OamN18SsMzU __RunWriter(Writer_FLTogNdA1Z3OamN18SsMzU Input_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_39 = global::_CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Writer_FLTogNdA1Z3OamN18SsMzU.__WITNESS__, global::System.IO.Stream>(); //ff1722b9796b451892a9ed8e486da1b4

            global::VL.Lib.Collections.Spread<byte> Local_40 = __Data1;

            long Local_43 = 0L; //0be15679b0bb49c2a97bc16efe68e033
            
            bool Local_44 = false; //07f4db93cb4e4fad8551321a73b54c28
            bool Local_45 = false; //023c26ff8f5c4a7ca0b7183be573c1f9
            
            float Local_46;
            bool Local_47;
            
            return Input_In.Update(Local_39, Local_40, Local_43, Local_44, Local_45, out Local_46, out Local_47);
        }
        #region IDisposable Members
        void global::System.IDisposable.Dispose() 
        {this.Dispose_();}

        #endregion
        #endregion Methods
        #region Nested Types
        /// <summary>
        /// Provides Stream.Null as the default stream for the provider built in __RunWriter.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                //Output - a46f2120ec844bcc8062d4baa29498a5
                global::System.IO.Stream Local_32_Create_setter = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
                Output = Local_32_Create_setter;
            }
        }
        #region Patch
        /// <summary>
        /// A static field, so every __RunWriter call on every instance passes this same spread
        /// object; it is initialised once for the type.
        /// </summary>
        private static global::VL.Lib.Collections.Spread<byte> __Data1 = global::_VL_Collections_.Collections.Spread._Operations_.CreateDefault<byte>();
        #endregion Patch
        #endregion Nested Types
    }
    /// <summary>
    /// Node around a WriterString that writes a string with a chosen encoding. It implements no
    /// IDisposable and has no Dispose_.
    /// </summary>
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(PersistentId = "KdneNV6fZfcMTOqz2tJw5z", TracingId = 63726)]
    public class Writer_String_KdneNV6fZfcMTOqz2tJw5z : 
    VL.Core.VLObject 
    {
        
        #region Fields
        /// <summary>
        /// The wrapped string writer and the only state; Update reads it and never replaces it.
        /// </summary>
        [VL.Core.ElementAttribute(PersistentId = "IoRilj25luTPDcFSgC5x0W", TracingId = 63743)]
        public global::VL.Lib.IO.WriterString __slot_IoRilj25luTPDcFSgC5x0W;
        #endregion Fields
        
        #region Constructors
        public Writer_String_KdneNV6fZfcMTOqz2tJw5z(VL.Core.NodeContext context, uint identity, global::VL.Lib.IO.WriterString __slot_IoRilj25luTPDcFSgC5x0W) : base(context, identity)
        {
            this.__slot_IoRilj25luTPDcFSgC5x0W = __slot_IoRilj25luTPDcFSgC5x0W;
        }
        #endregion Constructors
        
        #region Methods
        #region Method[With]
        
        /// <summary>
        /// Same copy-or-assign rule as the other classes, keyed on ReferenceEquals with the current
        /// slot.
        /// </summary>
        public Writer_String_KdneNV6fZfcMTOqz2tJw5z __With__(global::VL.Lib.IO.WriterString __slot_IoRilj25luTPDcFSgC5x0W) 
        {{
            if (Context.IsImmutable)
            {{
                return ReferenceEquals(__slot_IoRilj25luTPDcFSgC5x0W, this.__slot_IoRilj25luTPDcFSgC5x0W)
                    ? this
                    : new Writer_String_KdneNV6fZfcMTOqz2tJw5z(Context, Identity, __slot_IoRilj25luTPDcFSgC5x0W);
            }}
            this.__slot_IoRilj25luTPDcFSgC5x0W = __slot_IoRilj25luTPDcFSgC5x0W;
            return this;
        }}
        #endregion Method[With]
        #region Method[Create]
        /// <summary>
        /// Each call allocates a new WriterString and a new identity.
        /// </summary>
        [VL.Core.CompilerServices.CreateNew()]
        public static Writer_String_KdneNV6fZfcMTOqz2tJw5z Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            global::VL.Lib.IO.WriterString Local_36_Object = new global::VL.Lib.IO.WriterString();
            
            return new Writer_String_KdneNV6fZfcMTOqz2tJw5z(
            Node_Context,
            VL.Core.VLObject.NewIdentity(),
            Local_36_Object);
        }
        #endregion Method[Create]
        #region Method[Update]
        /// <summary>
        /// Forwards the provider, encoding, text, offset, Write_In and the abort flag to
        /// WriterString.Update, then passes out only progress and the in-progress flag.
        /// </summary>
        public Writer_String_KdneNV6fZfcMTOqz2tJw5z Update(
        global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Input_In, 
        global::VL.Lib.Text.Encodings Encoding_In, 
        global::System.String Data_In, 
        long Offset_In, 
        bool Write_In, 
        bool Abort_In, out 
        float Progress_Out, out 
        bool In_Progress_Out)
        {
            global::VL.Lib.IO.WriterString Local_36 = __slot_IoRilj25luTPDcFSgC5x0W; //IoRilj25luTPDcFSgC5x0W
            
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_38 = Input_In; //c086ca6b184d4880a7b5f68d82847bf6
            global::VL.Lib.Text.Encodings Local_39 = Encoding_In; //90127c748a7342468f1d23ee41d3e252
            global::System.String Local_40 = Data_In; //b3475ba9f4d141f1911dfb3cce9813ec
            long Local_42 = Offset_In; //579ba69c6e014d4b94adf24db1fa7c61
            bool Local_44_Abort = Abort_In; //cae1eccad6254abb93b3820817d46945
            
            float Local_46;
            bool Local_47;
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_45 = 
            Local_36.Update(Local_38, Local_39, Local_40, Local_42, Write_In, Local_44_Abort, out Local_46, out Local_47); //IoRilj25luTPDcFSgC5x0W

            Progress_Out = Local_46;
            In_Progress_Out = Local_47;
            
            // The slot is never reassigned here, so returning this matches what __With__ would
            // return for the unchanged reference in either context mode.
            return this;
        }
        #endregion Method[Update]
        #region Method[CreateDefault]
        /// <summary>
        /// Holds the default value of WriterString rather than a constructed writer.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault()]
		public static Writer_String_KdneNV6fZfcMTOqz2tJw5z CreateDefault()
		{
		    return new Writer_String_KdneNV6fZfcMTOqz2tJw5z(
		    global::VL.Core.NodeContext.Default,
		    global::VL.Core.VLObject.NewIdentity(),
		    default(VL.Lib.IO.WriterString));
		}
        #endregion Method[CreateDefault]
        
        /// <summary>
        /// Calls Update once with a default provider, the shared __Encoding1, empty text, offset 0
        /// and write and abort both false.
        /// </summary>
        public static Writer_String_KdneNV6fZfcMTOqz2tJw5z __RunWriter_String(Writer_String_KdneNV6fZfcMTOqz2tJw5z Input_In)
        {
            global::VL.Lib.Basics.Resources.IResourceProvider<global::System.IO.Stream> Local_40 = global::_CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Writer_String_KdneNV6fZfcMTOqz2tJw5z.__WITNESS__, global::System.IO.Stream>(); //b6b3e28e780542efac8497f3bad69c84

            global::VL.Lib.Text.Encodings Local_41 = __Encoding1;

            global::System.String Local_43 = ""; //dde423f86d8942aeb6a20c7298c1c676
            long Local_44 = 0L; //0be15679b0bb49c2a97bc16efe68e033
            
            bool Local_45 = false; //07f4db93cb4e4fad8551321a73b54c28
            bool Local_46 = false; //023c26ff8f5c4a7ca0b7183be573c1f9
            
            float Local_50;
            bool Local_51;
            
            return Input_In.Update(Local_40, Local_41, Local_43, Local_44, Local_45, Local_46, out Local_50, out Local_51);
        }
        #endregion Methods
        #region Nested Types
        /// <summary>
        /// Provides Stream.Null as the default stream for the provider built in __RunWriter_String.
        /// </summary>
        private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IO.Stream>
        {
            public void CreateDefault(out global::System.IO.Stream Output)
            {
                //Output - e5de30d30ac54fe69f595b10c28885f9
                global::System.IO.Stream Local_32_Create_setter = global::_CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
                Output = Local_32_Create_setter;
            }
        }
        #region Patch
        /// <summary>
        /// A static field, created once and shared by every __RunWriter_String call.
        /// </summary>
        private static global::VL.Lib.Text.Encodings __Encoding1 = global::_CoreLibBasics_.Text.Encodings._Operations_.CreateDefault();
        #endregion Patch
        #endregion Nested Types
    }
}
namespace _CoreLibBasics_.IO.Stream.Experimental
{
    [global::System.SerializableAttribute()]
    [VL.Core.ElementAttribute(TracingId = 23860)]
    public static class _Operations_
    {
        /// <summary>
        /// Supplies Stream.Null, which reads no bytes and discards writes, as the default stream.
        /// All four __WITNESS__ structs above route their CreateDefault through this method.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault()]
		public static global::System.IO.Stream CreateDefault()
		{
		    return global::System.IO.Stream.Null;
		}
    }
}
