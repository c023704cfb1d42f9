/*
 * Exposes OSCQuery helper operations as plain static overloads, each returning its result through
 * an out parameter. Every method hands its inputs to a differently named method (usually on the
 * IO.OSCQuery operations class, some on the types themselves) and copies the result out; none
 * keeps state or depends on call order. Overloads are grouped by result: type-tag strings,
 * object-array default values, range arrays per channel element type, operators on access values,
 * and default instances of the OSCQuery server, binding, model and range types.
 */
using System;
using System.Collections.Generic;
using System.Reactive;

using VL.Lib.Basics.Resources;
using VL.Core;

using _CoreLibBasics_.Primitive;
using _VL_IO_OSCQuery_.IO.OSCQuery;
namespace _VL_IO_OSCQuery_
{
    /// <summary>
    /// Static lookup class holding only stateless forwarding methods, so any overload can be called
    /// from any thread as far as this class is concerned; behaviour and exceptions come entirely
    /// from the target methods.
    /// </summary>
    public static class __AdaptiveNodeLookup__FWNP4Bg2ZE9K9Y46KxjftG
    {
        /// <summary>
        /// Type-tag overloads choose the target only by the argument's compile-time type, so a
        /// float and a double bind to different targets. The out parameter is written only after
        /// the target returns, so if it throws, the caller's variable keeps its earlier value.
        /// </summary>
        public static void ArgsToTypeTags(float Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(double Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        /// <summary>
        /// AdM can't be inferred from the arguments, so a C# caller must spell out both T and AdM.
        /// The constraint requires one struct type that implements the type-tag interface for the
        /// element type.
        /// </summary>
        public static void ArgsToTypeTags<T, AdM>(global::VL.Lib.Collections.Spread<T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        /// <summary>
        /// For a two-element tuple, one AdM struct must implement the type-tag interface for both
        /// element types, so a single type argument covers every position. The interfaces are
        /// listed in a different order from the tuple slots, which has no effect on the constraint.
        /// </summary>
        public static void ArgsToTypeTags<T2, T, AdM>(global::System.ValueTuple<T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(int Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(long Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(string Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(char Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Vector2 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Vector3 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Vector4 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Color4 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(bool Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        /// <summary>
        /// Takes any sequence of bytes, so a byte array or list binds here because no other
        /// type-tag overload accepts those types.
        /// </summary>
        public static void ArgsToTypeTags(global::System.Collections.Generic.IEnumerable<byte> Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        /// <summary>
        /// In System.ValueTuple with eight type parameters, the last slot is the rest field and
        /// must be a struct, hence the extra `where T : struct`. For example, a nine-value tuple
        /// arrives as seven values plus a nested tuple in T, and AdM must then also implement the
        /// type-tag interface for that nested tuple type.
        /// </summary>
        public static void ArgsToTypeTags<T8, T7, T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out)
            where T : struct
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T8>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T7>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T8, T7, T6, T5, T4, T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        /// <summary>
        /// Seven-element form: seven element types, each of which must have a matching type-tag
        /// interface on AdM, and no struct rule on the last slot because it is an ordinary element
        /// here.
        /// </summary>
        public static void ArgsToTypeTags<T7, T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T7>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T7, T6, T5, T4, T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        public static void ArgsToTypeTags<T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T6, T5, T4, T3, T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T6, T5, T4, T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        public static void ArgsToTypeTags<T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T5, T4, T3, T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T5, T4, T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        public static void ArgsToTypeTags<T4, T3, T2, T, AdM>(global::System.ValueTuple<T4, T3, T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T4, T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

#pragma warning disable CS8400
        /// <summary>
        /// Three-element form, the smallest tuple arity above the pair overload; tuples of three to
        /// eight slots each have their own overload because ValueTuple arities are distinct types.
        /// </summary>
        public static void ArgsToTypeTags<T3, T2, T, AdM>(global::System.ValueTuple<T3, T2, T> Args_In, out string TypeTag_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T3>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T2>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags<T3, T2, T, AdM>(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        /// <summary>
        /// Reactive Unit carries no data, yet it still gets its own overload here, so a Unit
        /// argument binds to this method rather than failing to resolve.
        /// </summary>
        public static void ArgsToTypeTags(System.Reactive.Unit Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        /// <summary>
        /// The Int2, Int3 and Int4 overloads are separate from the Vector2 to Vector4 ones, so
        /// integer and float vectors of the same size reach different target overloads.
        /// </summary>
        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Int2 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Int3 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        public static void ArgsToTypeTags(global::Stride.Core.Mathematics.Int4 Args_In, out string TypeTag_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToTypeTags(Args_In, out var typeTag);
            TypeTag_Out = typeTag;
        }

        /// <summary>
        /// Sequence overload of the default-value group. Because ArgsToValue&lt;T&gt;(T) also
        /// exists, a List&lt;int&gt; argument binds to that generic overload with T =
        /// List&lt;int&gt; (identity conversion beats the conversion to IEnumerable&lt;int&gt;);
        /// only an argument whose static type is exactly IEnumerable&lt;T&gt; lands here.
        /// </summary>
        public static void ArgsToValue<T>(global::System.Collections.Generic.IEnumerable<T> Args_In, out object[] Default_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue__4<global::System.Collections.Generic.IEnumerable<T>, T>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        /// <summary>
        /// Pair overload for default values; as with the type-tag tuples, AdM must be supplied
        /// explicitly and must implement the value interface for both element types.
        /// </summary>
        public static void ArgsToValue<T2, T, AdM>(global::System.ValueTuple<T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

        /// <summary>
        /// Catch-all single-value overload that forwards to a different target from the sequence,
        /// string, enum and Unit overloads. When a non-generic overload has the same parameter
        /// type, such as string or Unit, C# prefers the non-generic one, so this is used only for
        /// types without a dedicated overload.
        /// </summary>
        public static void ArgsToValue<T>(T Args_In, out object[] Default_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue__3<T>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        public static void ArgsToValue<T3, T2, T, AdM>(global::System.ValueTuple<T3, T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

        /// <summary>
        /// A string binds here instead of to the sequence or generic overloads, because the exact
        /// non-generic match wins. That keeps a string from being treated as a sequence of
        /// characters.
        /// </summary>
        public static void ArgsToValue(string Args_In, out object[] Default_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue__0(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        public static void ArgsToValue<T4, T3, T2, T, AdM>(global::System.ValueTuple<T4, T3, T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T4, T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        public static void ArgsToValue<T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T5, T4, T3, T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T5, T4, T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        public static void ArgsToValue<T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T6, T5, T4, T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        public static void ArgsToValue<T7, T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T7>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T7, T6, T5, T4, T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

#pragma warning disable CS8400
        /// <summary>
        /// Eight-slot default-value form; as with the type-tag version, T is the ValueTuple rest
        /// slot and must be a struct, and AdM must cover all eight slot types.
        /// </summary>
        public static void ArgsToValue<T8, T7, T6, T5, T4, T3, T2, T, AdM>(global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T> Args_In, out object[] Default_Out)
            where T : struct
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T6>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T2>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T4>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T5>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T7>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T8>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T3>
#pragma warning restore CS8400
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue<T8, T7, T6, T5, T4, T3, T2, T, AdM>(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

        /// <summary>
        /// Parameter is System.Enum, so a value of a concrete enum type binds to the generic
        /// ArgsToValue&lt;T&gt;(T) instead, since identity conversion beats boxing to Enum; this
        /// overload is chosen when the argument's static type is System.Enum itself.
        /// </summary>
        public static void ArgsToValue(global::System.Enum Args_In, out object[] Default_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue__1(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

        /// <summary>
        /// Unit overload for default values; it forwards to its own target, separate from the
        /// generic T path.
        /// </summary>
        public static void ArgsToValue(System.Reactive.Unit Args_In, out object[] Default_Out)
        {
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ArgsToValue__2(Args_In, out var defaultValue);
            Default_Out = defaultValue;
        }

        /// <summary>
        /// Range overloads select a target by the channel's element type, for example an int
        /// channel goes to the 32-bit integer variant and a long channel to the 64-bit one.
        /// Count_In is passed through unchanged and is not checked here.
        /// </summary>
        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<float> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            // Inputs are copied into locals before the call; the copies hold the same values and
            // references, so the target sees exactly what the caller passed.
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<float> LV_Channel_In_ = Channel_In;

            // The result goes into a local first and is assigned to Ranges_Out only after the
            // target returns normally.
            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Float32(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<int> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<int> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Integer32(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector3> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector3> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Vector3(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector2> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector2> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Vector2(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector4> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Vector4> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Vector4(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        /// <summary>
        /// The untyped IChannel overload routes to the object variant, so a channel known only
        /// through the non-generic interface still gets ranges.
        /// </summary>
        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Object(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        /// <summary>
        /// Double channels go to the 64-bit float variant, kept apart from the 32-bit float
        /// overload above so the element type decides the target.
        /// </summary>
        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<double> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<double> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Float64(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<long> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<long> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Integer64(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int3> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int3> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Int3(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int2> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int2> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Int2(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int4> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<global::Stride.Core.Mathematics.Int4> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Int4(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        /// <summary>
        /// Byte channels have their own range variant, separate from the int and long channel
        /// overloads.
        /// </summary>
        public static void ToRanges(int Count_In, global::VL.Lib.Reactive.IChannel<byte> Channel_In, out global::VRC.OSCQuery.Range[] Ranges_Out)
        {
            global::System.Int32 LV_Count_In_ = Count_In;
            global::VL.Lib.Reactive.IChannel<byte> LV_Channel_In_ = Channel_In;

            global::VRC.OSCQuery.Range[] _;
            _VL_IO_OSCQuery_.IO.OSCQuery._Operations_.ToRanges_Byte(LV_Count_In_, LV_Channel_In_, out _);

            Ranges_Out = _;
        }

        /// <summary>
        /// Equality comes from the == operator that AccessValues provides; the result goes out as a
        /// bool rather than a return value, matching the rest of the class.
        /// </summary>
        public static void OperatorEquals(global::VRC.OSCQuery.Attributes.AccessValues Input_In, global::VRC.OSCQuery.Attributes.AccessValues Input_2_In, out bool Result_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_In_ = Input_In;
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_2_In_ = Input_2_In;

            bool _ = LV_Input_In_ == LV_Input_2_In_;
            Result_Out = _;
        }

        /// <summary>
        /// Inequality via the != operator; for any pair of inputs its result is the opposite of the
        /// equality overload above.
        /// </summary>
        public static void NE(global::VRC.OSCQuery.Attributes.AccessValues Input_In, global::VRC.OSCQuery.Attributes.AccessValues Input_2_In, out bool Result_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_In_ = Input_In;
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_2_In_ = Input_2_In;

            bool _ = LV_Input_In_ != LV_Input_2_In_;
            Result_Out = _;
        }

        /// <summary>
        /// Combines two access values with the | operator, for example to build one value from two
        /// separate access settings.
        /// </summary>
        public static void OperatorBitwiseOr(global::VRC.OSCQuery.Attributes.AccessValues Input_In, global::VRC.OSCQuery.Attributes.AccessValues Input_2_In, out global::VRC.OSCQuery.Attributes.AccessValues Output_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_In_ = Input_In;
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_2_In_ = Input_2_In;

            global::VRC.OSCQuery.Attributes.AccessValues _ = LV_Input_In_ | LV_Input_2_In_;
            Output_Out = _;
        }

        /// <summary>
        /// Applies the &amp; operator to the two access values, which keeps only what they have in
        /// common.
        /// </summary>
        public static void OperatorBitwiseAnd(global::VRC.OSCQuery.Attributes.AccessValues Input_In, global::VRC.OSCQuery.Attributes.AccessValues Input_2_In, out global::VRC.OSCQuery.Attributes.AccessValues Output_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_In_ = Input_In;
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_2_In_ = Input_2_In;

            global::VRC.OSCQuery.Attributes.AccessValues _ = LV_Input_In_ & LV_Input_2_In_;
            Output_Out = _;
        }

        /// <summary>
        /// Applies the ^ operator; if both inputs are equal and AccessValues is an enum, the result
        /// is its zero value.
        /// </summary>
        public static void OperatorBitwiseExclusiveOr(global::VRC.OSCQuery.Attributes.AccessValues Input_In, global::VRC.OSCQuery.Attributes.AccessValues Input_2_In, out global::VRC.OSCQuery.Attributes.AccessValues Output_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_In_ = Input_In;
            global::VRC.OSCQuery.Attributes.AccessValues LV_Input_2_In_ = Input_2_In;

            global::VRC.OSCQuery.Attributes.AccessValues _ = LV_Input_In_ ^ LV_Input_2_In_;
            Output_Out = _;
        }

        /// <summary>
        /// CreateDefault overloads differ only by the out parameter's type, so a caller must pass a
        /// variable of an explicit type; `out var` leaves C# with no way to pick an overload. This
        /// one asks the server type for its own default instance.
        /// </summary>
        public static void CreateDefault(out global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C.CreateDefault();
            Output_Out = _;
        }

        /// <summary>
        /// Generic binding default: T1 has no constraint, and the call is forwarded to that binding
        /// type's own CreateDefault.
        /// </summary>
        public static void CreateDefault<T1>(out global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_Generic_C<T1> Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_Generic_C<T1> _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_Generic_C<T1>.CreateDefault();
            Output_Out = _;
        }

#pragma warning disable CS8400
        /// <summary>
        /// AdM must implement the value, data-to-args, type-tag and channel-range interfaces for T,
        /// the same per-type capabilities that ArgsToValue, ArgsToTypeTags and ToRanges cover for
        /// fixed types here. It is passed on to the binding's CreateDefault&lt;AdM&gt;, so it can't
        /// be inferred and must be given explicitly.
        /// </summary>
        public static void CreateDefault<T, AdM>(out global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_NonGeneric_C<T> Output_Out)
            where AdM : struct, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToValue<T>, global::_VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveArgsToTypeTags<T>, global::_VL_IO_OSCQuery_.IO.OSCQuery.IAdaptiveToRanges<global::VL.Lib.Reactive.IChannel<T>>
#pragma warning restore CS8400
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_NonGeneric_C<T> _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryBinding_NonGeneric_C<T>.CreateDefault<AdM>();
            Output_Out = _;
        }

        public static void CreateDefault(out _VL_IO_OSCQuery_.IO.OSCQuery.Command_R Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.Command_R _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.Command_R.CreateDefault();
            Output_Out = _;
        }

        /// <summary>
        /// The binding interface has no CreateDefault of its own shown here, so its default comes
        /// from the shared generic helper in the primitive operations class.
        /// </summary>
        public static void CreateDefault(out _VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I _;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::_VL_IO_OSCQuery_.IO.OSCQuery.IOSCQueryBinding_NonGeneric_I>(out _);
            Output_Out = _;
        }

        /// <summary>
        /// Access values also get their default from the shared generic helper instead of from the
        /// type itself.
        /// </summary>
        public static void CreateDefault(out global::VRC.OSCQuery.Attributes.AccessValues Output_Out)
        {
            global::VRC.OSCQuery.Attributes.AccessValues _;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VRC.OSCQuery.Attributes.AccessValues>(out _);
            Output_Out = _;
        }

        /// <summary>
        /// Both binding models ask their own type for a default: the plain model here and the
        /// resolved model below.
        /// </summary>
        public static void CreateDefault(out _VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R.CreateDefault();
            Output_Out = _;
        }

        public static void CreateDefault(out _VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R Output_Out)
        {
            global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R _ = global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R.CreateDefault();
            Output_Out = _;
        }

        /// <summary>
        /// Range is the element type returned by the ToRanges overloads; its default also comes
        /// from the shared generic helper.
        /// </summary>
        public static void CreateDefault(out VRC.OSCQuery.Range Output_Out)
        {
            VRC.OSCQuery.Range _;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<VRC.OSCQuery.Range>(out _);
            Output_Out = _;
        }
    }
}
