/*
 * Exposes serialization operations that turn values into binary, JSON and XML and turn them back
 * again, together with an assembly initializer and a stateless application object. The
 * assembly-level attribute points the runtime at FlDNYiCFGIPLJgVMSmQnyVInitializer, which
 * registers this assembly's dependency and path before the base registration runs. Each
 * single-value operation in _Operations_ copies its inputs into locals, calls
 * FSPicklerSerialization and writes the result to its out parameter. Each slicewise operation
 * enumerates a sequence, converts every element the same way and collects the results into a
 * Spread through a builder that is committed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Model;
[assembly: VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(_VL_Serialization_FSPickler_.FlDNYiCFGIPLJgVMSmQnyVInitializer))]

namespace _VL_Serialization_FSPickler_
{
    /// <summary>
    /// Assembly initializer named by the assembly attribute above; it has no fields and only adds
    /// dependency registration around the base behaviour.
    /// </summary>
    public sealed class FlDNYiCFGIPLJgVMSmQnyVInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<FlDNYiCFGIPLJgVMSmQnyVInitializer>
    {
        
        /// <summary>
        /// Registration order: the core library initializer first, then this assembly's path, then
        /// whatever the base class collects.
        /// </summary>
        public override sealed void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Adds the core library's initializer through its Default instance, so that dependency
            // is recorded before anything this assembly adds.
            collector.AddDependency(_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer.Default);
            collector.AddPath("", "VL.Serialization.FSPickler");
            // Called last, after this assembly's own dependency and path are already on the
            // collector.
            base.CollectDependencies(collector);
        }
        
        /// <summary>
        /// Adds no host configuration of its own; it only passes the app host on to the base
        /// implementation.
        /// </summary>
        public override sealed void Configure(VL.Core.AppHost appHost)
        {
            
            base.Configure(appHost);
        }
    }
}
namespace _VL_Serialization_FSPickler_.Serialization.FSPickler
{
    /// <summary>
    /// Application object with no instance state: Update, __Create__, __CreateDefault__ and
    /// __WITH__ all return the same instance, and the public Dispose is empty, so every instance
    /// behaves the same.
    /// </summary>
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "ShlAgQ8laaAM3F6xu1Cec3", Name = "VL.Serialization.FSPicklerApplication")]
    [VL.Core.CompilerServices.NameAttribute("VL.Serialization.FSPicklerApplication")]
    [VL.Core.Import.CategoryAttribute(
        "Serialization.FSPickler")]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
    public sealed class VL_Serialization_FSPicklerApplication_P : VL.Core.PatchedObject<VL_Serialization_FSPicklerApplication_P>, System.IDisposable
    {
        
        /// <summary>
        /// Tags the incoming node context with the definition ids, builds a new instance with a
        /// fresh identity, and returns what __Create__ returns, which is that same instance after a
        /// stack-depth check.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "KYEi9c19xBXObKDuQ0v5eM", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_Serialization_FSPicklerApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            
            
            // Reassigns the parameter so the constructor and __Create__ both receive the tagged
            // context rather than the caller's original one.
            Node_Context = Node_Context.WithDefinitionId("FlDNYiCFGIPLJgVMSmQnyV", "ShlAgQ8laaAM3F6xu1Cec3");
            var createdObject = new VL_Serialization_FSPicklerApplication_P(Node_Context, NewIdentity());
            return createdObject.__Create__(Node_Context);
        }
        
        /// <summary>
        /// Holds the instance that CreateDefault is building on the current thread, so a
        /// CreateDefault call re-entered during construction can be detected; being thread-static,
        /// constructions on different threads do not see each other's instance.
        /// </summary>
        [System.ThreadStaticAttribute()]
        private static VL_Serialization_FSPicklerApplication_P __instanceBeingConstructed__;
        
        /// <summary>
        /// Builds a default instance from NodeContext.CurrentRoot instead of a caller-supplied
        /// context, and guards against re-entry through the thread-static field.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_Serialization_FSPicklerApplication_P CreateDefault()
        {
            
            
            // A non-null field means this call came from inside an outer CreateDefault on the same
            // thread; the half-built instance is handed to ReportRecursive and its result is
            // returned, and the field is left for the outer call to clear.
            if (__instanceBeingConstructed__ is not null) {
                return (VL_Serialization_FSPicklerApplication_P)(VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__));
            }
            try {
                // The field is assigned before __CreateDefault__ runs, so any nested CreateDefault
                // started during that call sees it set and takes the early return above.
                var createdObject = (__instanceBeingConstructed__ = new VL_Serialization_FSPicklerApplication_P(NodeContext.CurrentRoot.WithDefinitionId("FlDNYiCFGIPLJgVMSmQnyV", "ShlAgQ8laaAM3F6xu1Cec3"), NewIdentity()));
                return createdObject.__CreateDefault__();
            }
            finally {
                // Cleared in finally so that a throwing construction does not leave the field set;
                // otherwise every later CreateDefault on this thread would be treated as
                // recursive.
                __instanceBeingConstructed__ = null;
            }
        }
        
        /// <summary>
        /// No state exists to update, so the node returns its own instance unchanged on every call.
        /// </summary>
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "KH7sg72BQxsNDUplh8qeNp", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_FSPicklerApplication_P Update()
        {
            return this;
        }
        
        /// <summary>
        /// Public dispose releases nothing because the class owns no resources.
        /// </summary>
        public void Dispose()
        {
        }
        
        /// <summary>
        /// Explicit interface path: ensures an app host is current for the duration of the call,
        /// then runs the public Dispose.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            // The using declaration keeps the returned disposable alive until the method ends, so
            // the host stays current while Dispose on the next line runs.
            using var disposable = (this.__GetAppHost__().MakeCurrentIfNone());
            this.Dispose();
        }
        
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_FSPicklerApplication_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when little stack is left, which stops
            // deeply nested creation before it overflows the stack.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }
        
        /// <summary>
        /// Parameterless constructor that passes no context or identity to the base; Create and
        /// CreateDefault use the two-argument constructor instead.
        /// </summary>
        public VL_Serialization_FSPicklerApplication_P()
        {
        }
        
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.HighLevel)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_Serialization_FSPicklerApplication_P __CreateDefault__()
        {
            return this;
        }
        
        /// <summary>
        /// Constructor used by Create and CreateDefault, taking the tagged context and a fresh
        /// identity.
        /// </summary>
        public VL_Serialization_FSPicklerApplication_P(NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor; the class declares no instance fields, so only the base receives the
        /// source object.
        /// </summary>
        public VL_Serialization_FSPicklerApplication_P(VL_Serialization_FSPicklerApplication_P other) : 
                base(other)
        {
        }
        
        /// <summary>
        /// The values dictionary is ignored entirely, since there are no properties to set; the
        /// result is always this instance.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }
        
        internal VL_Serialization_FSPicklerApplication_P __WITH__()
        {
            return this;
        }
        
        /// <summary>
        /// Returns null for every key, because the class exposes no readable properties.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            return null;
        }
    }
    /// <summary>
    /// Static operations. The Serialize variants, single and slicewise, call FSPicklerSerialization
    /// directly, while the Deserialize slicewise variants call the single-value Deserialize methods
    /// of this class, so each element is decoded exactly as the single-value node would decode it.
    /// </summary>
    public static class _Operations_
    {
        
        
        
        /// <summary>
        /// Serializes one value of any type T to a byte array, passing the Force Little Endian flag
        /// through unchanged.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Serialize (Binary)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "GgmmRVPnMPWMuDj0xCdjzI", Name = "Serialize (Binary)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Serialize_Binary<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Force Little Endian")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Force_Little_Endian_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out System.Byte[] Result_Out)
        {
            var Input = Input_In; 
            var Force_Little_Endian = Force_Little_Endian_In; 
            // The library call alone produces the byte array; this method adds no validation or
            // transformation.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.SerializeBinary(Input, Force_Little_Endian);
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Serializes each element of a sequence to its own JSON string. T appears only in the
        /// constraint on T2, and C# does not infer type arguments from constraints, so callers
        /// supply both T2 and T.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Serialize (Json Slicewise)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "Se5Y0ltDkv7PeuriNBVL6T", Name = "Serialize (Json Slicewise)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Serialize_Json_Slicewise<T2, T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T2 Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Omit Header")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"True", false)]
            bool Omit_Header_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out VL.Lib.Collections.Spread<string> Result_Out)
            where T2 : System.Collections.Generic.IEnumerable<T>
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            var Omit_Header = Omit_Header_In; 
            // Starts from the default empty string spread; the builder is created over it, so an
            // input with no elements yields an empty spread, not null.
            var result = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
            var resultSpreadBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder(result, 16);
            VL.Lib.Collections.Spread<string> operation_Result;
            try {  
                var index = (int)(0);
                // The using statement disposes the enumerator even when serialization of an
                // element throws.
                using ( var iterator = Input.GetEnumerator())
                while(iterator.MoveNext())
                {
                    var element_Result = iterator.Current;
                    // Each element is serialized on its own with the same Indent and Omit Header
                    // values, so an input of three elements yields three strings, in enumeration
                    // order.
                    var operation_Result1 = VL.Serialization.FSPickler.FSPicklerSerialization.SerializeJson(element_Result, Indent, Omit_Header);
                    // Appends to the builder rather than to a spread, so the spread is
                    // materialized only once, at Commit.
                    resultSpreadBuilder.Add(operation_Result1 );
                    index++;
                }
            }
            finally {
                // Commit runs in finally, whether the loop completes or throws; if an element
                // throws, the exception still propagates and Result_Out is never assigned.
                operation_Result = result = resultSpreadBuilder.Commit();
            }
            // Reached only when every element serialized without error.
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Serializes a single value to one JSON string using the given Indent and Omit Header
        /// values.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Serialize (Json)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "C4ogSDptZO4OB0KkdhOLJG", Name = "Serialize (Json)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Serialize_Json<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Omit Header")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"True", false)]
            bool Omit_Header_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out System.String Result_Out)
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            var Omit_Header = Omit_Header_In; 
            // The library call produces the string directly; this method adds nothing beyond
            // copying inputs and the result.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.SerializeJson(Input, Indent, Omit_Header);
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Parses each string in a sequence into a value of T. T appears only in the output type,
        /// so it cannot be inferred from the input and must be supplied by the caller.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Deserialize (Json Slicewise)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "P2rHi659NG0OGDxRKtHQKG", Name = "Deserialize (Json Slicewise)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Deserialize_Json_Slicewise<T2, T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T2 Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Omit Header")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"True", false)]
            bool Omit_Header_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out VL.Lib.Collections.Spread<T> Result_Out)
            where T2 : System.Collections.Generic.IEnumerable<string>
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            var Omit_Header = Omit_Header_In; 
            // Starts from the default empty spread of T, so an empty input sequence produces an
            // empty spread.
            var result = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<T>();
            var resultSpreadBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder(result, 16);
            VL.Lib.Collections.Spread<T> operation_Result;
            try {  
                var index = (int)(0);
                // The enumerator is disposed even if parsing an element throws.
                using ( var iterator = Input.GetEnumerator())
                while(iterator.MoveNext())
                {
                    var element_Result = iterator.Current;
                    T Result;
                    // Delegates to Deserialize_Json in this class, so per-element parsing matches
                    // the single-value node, and every string gets the same Indent and Omit Header
                    // values.
                    Deserialize_Json<T>(element_Result, Indent, Omit_Header, out Result);
                    // Results are added in enumeration order, so result index i corresponds to
                    // input string i.
                    resultSpreadBuilder.Add(Result );
                    index++;
                }
            }
            finally {
                // Committed in finally whether or not parsing failed; a failed element still
                // propagates its exception, and no result is produced.
                operation_Result = result = resultSpreadBuilder.Commit();
            }
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Parses one JSON string into a value of T, which the caller must specify because it
        /// appears only in the output.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Deserialize (Json)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "AV8KwiO5qPmNWa3RsMwtHx", Name = "Deserialize (Json)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Deserialize_Json<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            System.String Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Omit Header")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"True", false)]
            bool Omit_Header_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out T Result_Out)
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            var Omit_Header = Omit_Header_In; 
            // Indent is passed to the deserializer as well as Omit Header; both go straight to the
            // library without checks here.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.DeserializeJson<T>(Input, Indent, Omit_Header);
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// XML counterpart of the JSON slicewise parse; it takes only an Indent flag, with no Omit
        /// Header input.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Deserialize (Xml Slicewise)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "Sv2xUqMan7tPItnDdd7LOA", Name = "Deserialize (Xml Slicewise)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Deserialize_Xml_Slicewise<T2, T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T2 Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out VL.Lib.Collections.Spread<T> Result_Out)
            where T2 : System.Collections.Generic.IEnumerable<string>
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            // Empty input gives the default empty spread of T once the builder commits.
            var result = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<T>();
            var resultSpreadBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder(result, 16);
            VL.Lib.Collections.Spread<T> operation_Result;
            try {  
                var index = (int)(0);
                // The enumerator is disposed when the loop ends, whether normally or through an
                // exception.
                using ( var iterator = Input.GetEnumerator())
                while(iterator.MoveNext())
                {
                    var element_Result = iterator.Current;
                    T Result;
                    // Each string goes through Deserialize_Xml in this class with the same Indent
                    // value, keeping slicewise and single-value parsing identical.
                    Deserialize_Xml<T>(element_Result, Indent, out Result);
                    resultSpreadBuilder.Add(Result );
                    index++;
                }
            }
            finally {
                // Committed in finally; an exception from any element still propagates past the
                // assignment of Result_Out.
                operation_Result = result = resultSpreadBuilder.Commit();
            }
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Parses one XML string into a value of T, passing Indent through to the library.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Deserialize (Xml)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "OADbAqz76HRPglDFA4gEIr", Name = "Deserialize (Xml)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Deserialize_Xml<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            System.String Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out T Result_Out)
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            // The library call produces the value directly; this method adds nothing around it.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.DeserializeXml<T>(Input, Indent);
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Serializes each element of a sequence to its own XML string; as with the JSON variant,
        /// callers must supply both T2 and T.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Serialize (Xml Slicewise)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "VnIsmNiWSTXO7kYm5hAjMH", Name = "Serialize (Xml Slicewise)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Serialize_Xml_Slicewise<T2, T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T2 Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out VL.Lib.Collections.Spread<string> Result_Out)
            where T2 : System.Collections.Generic.IEnumerable<T>
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            // Starts from the default empty string spread, so an input with no elements yields an
            // empty spread.
            var result = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
            var resultSpreadBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder(result, 16);
            VL.Lib.Collections.Spread<string> operation_Result;
            try {  
                var index = (int)(0);
                // The enumerator is disposed even when serialization of an element throws.
                using ( var iterator = Input.GetEnumerator())
                while(iterator.MoveNext())
                {
                    var element_Result = iterator.Current;
                    // Each element becomes one XML string with the same Indent value, so n input
                    // elements give n strings in enumeration order.
                    var operation_Result1 = VL.Serialization.FSPickler.FSPicklerSerialization.SerializeXml(element_Result, Indent);
                    resultSpreadBuilder.Add(operation_Result1 );
                    index++;
                }
            }
            finally {
                // Committed in finally whether or not an element failed; on failure, the exception
                // propagates and Result_Out stays unassigned.
                operation_Result = result = resultSpreadBuilder.Commit();
            }
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Serializes one value to a single XML string using the Indent flag.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Serialize (Xml)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "Nz8BSX1agAhLnMGXtIcqAr", Name = "Serialize (Xml)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Serialize_Xml<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            T Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Indent")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Indent_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out System.String Result_Out)
        {
            var Input = Input_In; 
            var Indent = Indent_In; 
            // The library call produces the string; this method only forwards inputs and the
            // result.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.SerializeXml(Input, Indent);
            Result_Out = operation_Result;
        }
        
        /// <summary>
        /// Reads a value of T back from bytes. The input is typed as IEnumerable&lt;byte&gt;, so
        /// the byte array produced by Serialize_Binary can be passed in as it is.
        /// </summary>
        [VL.Core.CompilerServices.NameAttribute("Deserialize (Binary)")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FlDNYiCFGIPLJgVMSmQnyV", PersistentId = "GHWUbxlpsgtNbb0arOJGSG", Name = "Deserialize (Binary)")]
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void Deserialize_Binary<T>(
            [VL.Core.Import.PinAttribute(Name = "Input")]
            System.Collections.Generic.IEnumerable<byte> Input_In, 
            [VL.Core.Import.PinAttribute(Name = "Force Little Endian")]
            [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"False", false)]
            bool Force_Little_Endian_In, 
            [VL.Core.Import.PinAttribute(Name = "Result")]
            out T Result_Out)
        {
            var Input = Input_In; 
            var Force_Little_Endian = Force_Little_Endian_In; 
            // Force Little Endian is passed to the library unchanged; no conversion or check of
            // the byte sequence happens here.
            var operation_Result = VL.Serialization.FSPickler.FSPicklerSerialization.DeserializeBinary<T>(Input, Force_Little_Endian);
            Result_Out = operation_Result;
        }
    }
}
