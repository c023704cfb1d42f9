[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_TUIO_.TuioAssemblyInitializer))]
namespace _VL_IO_TUIO_ {
    
    /// <summary>
    /// Sealed initializer whose generic base is closed over its own type. It only adds dependency
    /// entries and otherwise relies on the base class for setup.
    /// </summary>
    public sealed class TuioAssemblyInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<TuioAssemblyInitializer> {
        
        /// <summary>
        /// Adds this library's entries before calling the base implementation, so the CoreLib and
        /// OSC initializers are already in the collector when the base logic runs. Removing either
        /// dependency line would leave the OSC serialization and CoreLib operations used below
        /// without their initializer in this collection.
        /// </summary>
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector) {
            // Uses the shared Default instance of the CoreLib initializer rather than creating a
            // new one, so every library that depends on it registers the same object.
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<global::_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            // The OSC initializer is needed because ArgsToData and DataToArgs below call into the
            // _VL_IO_OSC_ operations and SerializationContext_C.
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<global::_VL_IO_OSC_.PYeC1D5pKUjQHdP2zDAMaBInitializer>.Default);
            // Registers a path entry with the collector for the VL.IO.TUIO package, passing the
            // two arguments exactly as shown.
            collector.AddPath("", "VL.IO.TUIO");
            // The base call comes last, after this library's own dependencies and path have been
            // added.
            base.CollectDependencies(collector);
        }
        
        /// <summary>
        /// Adds no configuration of its own; the whole app host setup is the base implementation.
        /// </summary>
        public sealed override void Configure(global::VL.Core.AppHost appHost) {
            base.Configure(appHost);
        }
    }
    /// <summary>
    /// Holds only static methods, so it carries no state and its default value is all it needs. The
    /// listed interfaces are met by these static members, which generic code can reach through a
    /// type argument without an instance; the OSC tuple serializers below depend on this. Each
    /// method is one forwarding call, so behaviour on edge input, such as a zero divisor or a null
    /// string, is whatever the called CoreLib or OSC operation does.
    /// </summary>
    public struct __AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW : global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<float>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::Stride.Core.Mathematics.Vector2>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<int>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector2, global::Stride.Core.Mathematics.Vector2, float>>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<float>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<string>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<int>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::Stride.Core.Mathematics.Vector2>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<int>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<string>, global::_CoreLibBasics_.Math.IAdaptiveOperatorPlus<int>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::System.Tuple<string, int>>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::System.Tuple<string, string>>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<global::Stride.Core.Mathematics.Vector2>, global::_CoreLibBasics_.Math.IAdaptiveLength<global::Stride.Core.Mathematics.Vector2>, global::_CoreLibBasics_.Math.IAdaptiveOperatorDivide_Scale<global::Stride.Core.Mathematics.Vector2>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<double>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<double>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::Stride.Core.Mathematics.Vector3>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector3, global::Stride.Core.Mathematics.Vector3, float>>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveArgsToData<global::Stride.Core.Mathematics.Vector3>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<global::Stride.Core.Mathematics.Vector3>, global::_CoreLibBasics_.Math.IAdaptiveLength<global::Stride.Core.Mathematics.Vector3>, global::_CoreLibBasics_.Math.IAdaptiveOperatorDivide_Scale<global::Stride.Core.Mathematics.Vector3> {
        
        // Defers to the generic CreateDefault_Generic, so the float default is whatever that
        // helper yields for float; the same holds for the int and double overloads.
        public static void CreateDefault(out float Output_Out) {
            float _CoSegCollect_0;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<float>(out _CoSegCollect_0);
            Output_Out = _CoSegCollect_0;
        }
        
        // Keeps operand order, because subtraction is not commutative: Input_In goes first and
        // Input_2_In second, and both are copied unchanged to the Float32 operation.
        public static void OperatorMinus(float Input_In, float Input_2_In, out float Output_Out) {
            float _CoSegCollect_0 = Input_In;
            float _CoSegCollect_1 = Input_2_In;
            float _CoSegCollect_2;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMinus(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // Strings take their default from the String operations' own CreateDefault rather than the
        // generic helper used for the numeric types.
        public static void CreateDefault(out string Output_Out) {
            string _CoSegCollect_0 = global::_CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        // Vector2 also has its own CreateDefault in the 2D operations, which this method returns
        // as is.
        public static void CreateDefault(out global::Stride.Core.Mathematics.Vector2 Output_Out) {
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_0 = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        public static void CreateDefault(out int Output_Out) {
            int _CoSegCollect_0;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<int>(out _CoSegCollect_0);
            Output_Out = _CoSegCollect_0;
        }
        
        // Serializes a five-element tuple of string, int, Vector2, Vector2 and float into the OSC
        // context. Context_In goes to the OSC operation and its returned context becomes
        // Context_Out, so a caller chaining arguments should pass Context_Out on to the next call.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector2, global::Stride.Core.Mathematics.Vector2, float> Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector2, global::Stride.Core.Mathematics.Vector2, float> _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            // The first five type arguments must match the tuple's item types in order. The sixth
            // is this struct, so the generic serializer handles each element through the
            // single-value ArgsToData overloads for string, int, Vector2 and float that the struct
            // also implements.
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData<string, int, global::Stride.Core.Mathematics.Vector2, global::Stride.Core.Mathematics.Vector2, float, __AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Single-value overload: lets the non-generic OSC ArgsToData for float write one value and
        // returns the context it produces.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, float Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            float _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // String counterpart of the float overload; it is one of the element conversions the tuple
        // overloads reach through this struct.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, string Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            string _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Int counterpart, used for the int slot of the tuple overloads.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, int Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            int _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Vector2 counterpart, used for the two Vector2 slots of the five-element tuple overload.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::Stride.Core.Mathematics.Vector2 Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Reads one int argument from an OSC message given its type-tag string and byte spread,
        // starting at TypeTag_Index_In and Byte_Index_In. It returns the value plus the indices
        // where the next read must start, so decoding a message means feeding each call's Next_
        // outputs into the following call.
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out int Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            int _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            // The OSC operation takes its inputs in a different order from this method's
            // parameters: data, byte index, type tags, then type-tag index. The locals are
            // numbered so each value lands in the right slot; reordering them would silently mix
            // up the two indices.
            global::_VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_6, _CoSegCollect_3, _CoSegCollect_5, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            // The outputs are crossed over as well: the callee's second out (_CoSegCollect_1) is
            // the next byte index and its third (_CoSegCollect_2) is the next type-tag index. This
            // line and the next must stay paired that way, or a chained read would resume at the
            // wrong offset.
            Next_TypeTag_Index_Out = _CoSegCollect_2;
            Next_Byte_Index_Out = _CoSegCollect_1;
        }
        
        // String version of the int reader. It uses the same argument order and the same
        // crossed-over output mapping, and differs only in the type of Args_Out.
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out string Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            string _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_OSC_.IO.OSC._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_6, _CoSegCollect_3, _CoSegCollect_5, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_2;
            Next_Byte_Index_Out = _CoSegCollect_1;
        }
        
        // Integer addition done by the Integer32 operation; the sum and its overflow behaviour are
        // decided there, not here.
        public static void OperatorPlus(int Input_In, int Input_2_In, out int Output_Out) {
            int _CoSegCollect_0 = Input_In;
            int _CoSegCollect_1 = Input_2_In;
            int _CoSegCollect_2;
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorPlus(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // Serializes a (string, int) pair. As with the five-element overload, passing this struct
        // as the last type argument sends each element to its single-value ArgsToData here.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::System.Tuple<string, int> Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::System.Tuple<string, int> _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData<string, int, __AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Serializes a (string, string) pair; both elements go through the string overload of
        // ArgsToData.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::System.Tuple<string, string> Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::System.Tuple<string, string> _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData<string, string, __AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Vector2 difference with Input_In first and Input_2_In second. Together with Length and
        // OperatorDivide_Scale below, it gives generic code the three operations needed to take a
        // difference, measure it and scale it by a float.
        public static void OperatorMinus(global::Stride.Core.Mathematics.Vector2 Input_In, global::Stride.Core.Mathematics.Vector2 Input_2_In, out global::Stride.Core.Mathematics.Vector2 Output_Out) {
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_0 = Input_In;
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_1 = Input_2_In;
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_2;
            global::_CoreLibBasics_._2D.Vector2._Operations_.OperatorMinus(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // The length comes back as a float through Result_Out, computed by the 2D Length
        // operation.
        public static void Length(global::Stride.Core.Mathematics.Vector2 Input_In, out float Result_Out) {
            float _CoSegCollect_0;
            global::_CoreLibBasics_._2D.Vector2._Operations_.Length(Input_In, out _CoSegCollect_0);
            Result_Out = _CoSegCollect_0;
        }
        
        // Divides the vector by a scalar via the 2D operation; the result for a zero or non-finite
        // scalar is whatever that operation returns, since no check is made here.
        public static void OperatorDivide_Scale(global::Stride.Core.Mathematics.Vector2 Input_In, float Scalar_In, out global::Stride.Core.Mathematics.Vector2 Output_Out) {
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_0 = Input_In;
            float _CoSegCollect_1 = Scalar_In;
            global::Stride.Core.Mathematics.Vector2 _CoSegCollect_2;
            global::_CoreLibBasics_._2D.Vector2._Operations_.OperatorDivide_Scale(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // Double default, taken from the same generic helper as the float and int defaults.
        public static void CreateDefault(out double Output_Out) {
            double _CoSegCollect_0;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<double>(out _CoSegCollect_0);
            Output_Out = _CoSegCollect_0;
        }
        
        // Double subtraction through the Float64 operation, keeping Input_In as the left operand.
        public static void OperatorMinus(double Input_In, double Input_2_In, out double Output_Out) {
            double _CoSegCollect_0 = Input_In;
            double _CoSegCollect_1 = Input_2_In;
            double _CoSegCollect_2;
            global::_CoreLibBasics_.Primitive.Float64._Operations_.OperatorMinus(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // Vector3 default from the ThreeD operations' CreateDefault, the 3D counterpart of the
        // Vector2 default.
        public static void CreateDefault(out global::Stride.Core.Mathematics.Vector3 Output_Out) {
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_0 = global::_CoreLibBasics_.ThreeD.Vector3._Operations_.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        // 3D counterpart of the five-element tuple serializer: string, int, two Vector3 values and
        // a float. Each element again goes through this struct's single-value overloads, now
        // including the Vector3 one below.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector3, global::Stride.Core.Mathematics.Vector3, float> Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::System.Tuple<string, int, global::Stride.Core.Mathematics.Vector3, global::Stride.Core.Mathematics.Vector3, float> _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData<string, int, global::Stride.Core.Mathematics.Vector3, global::Stride.Core.Mathematics.Vector3, float, __AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Writes one Vector3 into the OSC context and returns the context to continue with.
        public static void ArgsToData(global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_In, global::Stride.Core.Mathematics.Vector3 Args_In, out global::_VL_IO_OSC_.IO.OSC.SerializationContext_C Context_Out) {
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_1 = Context_In;
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_2 = Args_In;
            global::_VL_IO_OSC_.IO.OSC.SerializationContext_C _CoSegCollect_0;
            global::_VL_IO_OSC_.IO.OSC._Operations_.ArgsToData(_CoSegCollect_1, _CoSegCollect_2, out _CoSegCollect_0);
            Context_Out = _CoSegCollect_0;
        }
        
        // Vector3 difference, keeping the same operand order as the 2D version.
        public static void OperatorMinus(global::Stride.Core.Mathematics.Vector3 Input_In, global::Stride.Core.Mathematics.Vector3 Input_2_In, out global::Stride.Core.Mathematics.Vector3 Output_Out) {
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_0 = Input_In;
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_1 = Input_2_In;
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_2;
            global::_CoreLibBasics_.ThreeD.Vector3._Operations_.OperatorMinus(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
        
        // Vector3 length, returned as a float like the 2D version.
        public static void Length(global::Stride.Core.Mathematics.Vector3 Input_In, out float Result_Out) {
            float _CoSegCollect_0;
            global::_CoreLibBasics_.ThreeD.Vector3._Operations_.Length(Input_In, out _CoSegCollect_0);
            Result_Out = _CoSegCollect_0;
        }
        
        // Scales a Vector3 by dividing by Scalar_In; a zero scalar is not special-cased here.
        public static void OperatorDivide_Scale(global::Stride.Core.Mathematics.Vector3 Input_In, float Scalar_In, out global::Stride.Core.Mathematics.Vector3 Output_Out) {
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_0 = Input_In;
            float _CoSegCollect_1 = Scalar_In;
            global::Stride.Core.Mathematics.Vector3 _CoSegCollect_2;
            global::_CoreLibBasics_.ThreeD.Vector3._Operations_.OperatorDivide_Scale(_CoSegCollect_0, _CoSegCollect_1, out _CoSegCollect_2);
            Output_Out = _CoSegCollect_2;
        }
    }
    
    /// <summary>
    /// Static helpers for TUIO record types: DataToArgs decodes one record from OSC data and
    /// CreateDefault produces an initial value. The DataToArgs overloads differ only in the type of
    /// Args_Out, so the caller chooses which record to decode by the declared type of the variable
    /// it passes.
    /// </summary>
    public static class __AdaptiveNodeLookup__AZ908mWZ2z6L9D48TsQ9JW {
        
        /// <summary>
        /// Decodes a TUIOCursor_R from the OSC type tags and bytes starting at the given indices.
        /// It returns the record with the indices where the next read begins, so it chains with the
        /// OSC DataToArgs readers in the struct above.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            // TUIOClient_Reactive's reader takes data, type tags, type-tag index and byte index in
            // that order. This differs from the OSC reader in the struct, where the byte index
            // comes second, so the two call sites cannot be copied over one another.
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            // Unlike the OSC readers, this callee returns the next type-tag index first and the
            // next byte index second, so the outputs map straight across with no crossing.
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// Same decoding path and index handling as the cursor overload, chosen when the caller's
        /// out variable is a TUIOObject_R.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// Blob variant of the same reader; the argument order and output mapping match the cursor
        /// overload exactly.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// 3D cursor variant. It goes through the same TUIOClient_Reactive DataToArgs, resolved by
        /// the TUIOCursor__3D_R out type.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor__3D_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor__3D_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// TUIOObject__25D_R variant. Because it consumes the same index pair, a caller can switch
        /// between record kinds mid-message by passing on the returned indices.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// TUIOObject__3D_R variant, with the same input order and straight output mapping as the
        /// other record readers.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__3D_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__3D_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// TUIOBlob__25D_R variant of the record reader.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__25D_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__25D_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// TUIOBlob__3D_R variant, the last of the record readers that share one call pattern.
        /// </summary>
        public static void DataToArgs(string TypeTags_In, global::VL.Lib.Collections.Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__3D_R Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out) {
            string _CoSegCollect_3 = TypeTags_In;
            global::VL.Lib.Collections.Spread<byte> _CoSegCollect_4 = Data_In;
            int _CoSegCollect_5 = TypeTag_Index_In;
            int _CoSegCollect_6 = Byte_Index_In;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__3D_R _CoSegCollect_0;
            int _CoSegCollect_1;
            int _CoSegCollect_2;
            global::_VL_IO_TUIO_.IO.TUIO.TUIOClient_Reactive._Operations_.DataToArgs(_CoSegCollect_4, _CoSegCollect_3, _CoSegCollect_5, _CoSegCollect_6, out _CoSegCollect_0, out _CoSegCollect_1, out _CoSegCollect_2);
            Args_Out = _CoSegCollect_0;
            Next_TypeTag_Index_Out = _CoSegCollect_1;
            Next_Byte_Index_Out = _CoSegCollect_2;
        }
        
        /// <summary>
        /// Each record type supplies its own static CreateDefault, and these overloads only return
        /// it; what a default record holds is defined by that type.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOBlob__25D_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__25D_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__25D_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__25D_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOBlob__3D_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__3D_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__3D_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOBlob__3D_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOCursor_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOCursor__3D_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor__3D_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor__3D_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOCursor__3D_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOObject_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOObject_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOObject__25D_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// Same pattern for TUIOObject__3D_R.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__3D_R Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__3D_R _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.TUIOObject__3D_R.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// The client type also provides its own CreateDefault, so a client default comes from
        /// Client_C rather than from the generic helper.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.Client_C Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.Client_C _CoSegCollect_0 = global::_VL_IO_TUIO_.IO.TUIO.Client_C.CreateDefault();
            Output_Out = _CoSegCollect_0;
        }
        
        /// <summary>
        /// ITuio_I is the only type here that takes its default from the generic
        /// CreateDefault_Generic helper instead of a static CreateDefault on the type, so its
        /// default is whatever that helper produces for ITuio_I.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_TUIO_.IO.TUIO.ITuio_I Output_Out) {
            global::_VL_IO_TUIO_.IO.TUIO.ITuio_I _CoSegCollect_1;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::_VL_IO_TUIO_.IO.TUIO.ITuio_I>(out _CoSegCollect_1);
            Output_Out = _CoSegCollect_1;
        }
    }
}
