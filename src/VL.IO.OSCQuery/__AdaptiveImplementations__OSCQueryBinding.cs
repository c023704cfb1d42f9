/*
 * Resolves, once per closed type T, delegates to the static overloads ArgsToTypeTags, ArgsToValue,
 * ToRanges and DataToArgs on two lookup classes, using reflection to choose the overload whose
 * parameters fit. These delegates back the static members that the witness interfaces expect. The
 * static fields are filled when the struct type is first initialised. A lookup that finds nothing
 * leaves its field null, and calling that member then throws NotSupportedException naming the
 * operation and the type. DataToArgs takes its arguments in a different order from the OSC
 * overload and reorders them when it calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace _VL_IO_OSCQuery_
{
    /// <summary>
    /// The witness an OSCQuery binding made at run time (BindToOSCQuery: OSCQueryBinding (NonGeneric)
    /// over the channel's value type T) is closed over: its static members are the adaptive
    /// operations for T, taken from the overloads of this library's node lookup
    /// (__AdaptiveNodeLookup__FWNP4Bg2ZE9K9Y46KxjftG) and of the OSC library's DataToArgs.
    /// </summary>
    public struct __AdaptiveImplementations__OSCQueryBinding<T> :
        _VL_IO_OSC_.IO.OSC.IAdaptiveDataToArgs<T>,
        IO.OSCQuery.IAdaptiveArgsToValue<T>,
        IO.OSCQuery.IAdaptiveArgsToTypeTags<T>,
        IO.OSCQuery.IAdaptiveToRanges<IChannel<T>>
    {
        /// <summary>
        /// The key type decides which overload is chosen: T for the value operations and
        /// IChannel&lt;T&gt; for ranges.
        /// </summary>
        static readonly VL.OSCQuery.ArgsToTypeTagsDelegate<T> argsToTypeTags = Find<VL.OSCQuery.ArgsToTypeTagsDelegate<T>>(typeof(__AdaptiveNodeLookup__FWNP4Bg2ZE9K9Y46KxjftG), "ArgsToTypeTags", typeof(T));
        static readonly VL.OSCQuery.ArgsToValueDelegate<T> argsToValue = Find<VL.OSCQuery.ArgsToValueDelegate<T>>(typeof(__AdaptiveNodeLookup__FWNP4Bg2ZE9K9Y46KxjftG), "ArgsToValue", typeof(T));
        static readonly VL.OSCQuery.ToRangesDelegate<IChannel<T>> toRanges = Find<VL.OSCQuery.ToRangesDelegate<IChannel<T>>>(typeof(__AdaptiveNodeLookup__FWNP4Bg2ZE9K9Y46KxjftG), "ToRanges", typeof(IChannel<T>));
        /// <summary>
        /// The key here is T by reference, matching the out Args_Out parameter.
        /// </summary>
        static readonly DataToArgsDelegate dataToArgs = Find<DataToArgsDelegate>(typeof(_VL_IO_OSC_.IO.OSC._Operations_), "DataToArgs", typeof(T).MakeByRefType());

        delegate void DataToArgsDelegate(Spread<byte> Data_In, int Byte_Index_In, string TypeTags_In, int TypeTag_Index_In, out T Args_Out, out int Next_Byte_Index_Out, out int Next_TypeTag_Index_Out);

        public static void ArgsToTypeTags(T Args_In, out string TypeTag_Out) => Get(argsToTypeTags, "ArgsToTypeTags")(Args_In, out TypeTag_Out);

        public static void ArgsToValue(T Args_In, out object[] Default_Out) => Get(argsToValue, "ArgsToValue")(Args_In, out Default_Out);

        public static void ToRanges(int Count_In, IChannel<T> Channel_In, out VRC.OSCQuery.Range[] Ranges_Out) => Get(toRanges, "ToRanges")(Count_In, Channel_In, out Ranges_Out);

        public static void DataToArgs(string TypeTags_In, Spread<byte> Data_In, int TypeTag_Index_In, int Byte_Index_In, out T Args_Out, out int Next_TypeTag_Index_Out, out int Next_Byte_Index_Out)
            => Get(dataToArgs, "DataToArgs")(Data_In, Byte_Index_In, TypeTags_In, TypeTag_Index_In, out Args_Out, out Next_Byte_Index_Out, out Next_TypeTag_Index_Out);

        static TDelegate Get<TDelegate>(TDelegate operation, string name) where TDelegate : class
            => operation ?? throw new NotSupportedException($"OSCQuery: no {name} for values of type {typeof(T)}.");

        /// <summary>
        /// The overload for the given type: one taking exactly that type, else one taking a base
        /// type or interface of it, else a generic one (over T itself or the items of T).
        /// </summary>
        static TDelegate Find<TDelegate>(Type lookup, string name, Type keyType) where TDelegate : class
        {
            // The delegate's Invoke parameters are the types an overload must accept, and keyIndex
            // is the position of the key type among them.
            var parameters = typeof(TDelegate).GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
            var keyIndex = Array.IndexOf(parameters, keyType);
            var candidates = lookup.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == name && m.GetParameters().Length == parameters.Length).ToArray();
            // Exact and by-ref checks need identical types. Otherwise a parameter fits when its
            // type is assignable from the delegate's, such as an interface the key type
            // implements.
            bool Fits(MethodInfo m, bool exact) => m.GetParameters().Select(p => p.ParameterType).Zip(parameters, (p, d) => exact || p.IsByRef ? p == d : p.IsAssignableFrom(d)).All(b => b);
            // Exact matches win. An assignable match counts only when its key parameter is not
            // plain object, so this lookup never picks a catch-all object overload.
            var method = candidates.FirstOrDefault(m => !m.IsGenericMethodDefinition && Fits(m, true))
                ?? candidates.FirstOrDefault(m => !m.IsGenericMethodDefinition && Fits(m, false) && m.GetParameters()[keyIndex].ParameterType != typeof(object));
            if (method is null)
            {
                foreach (var generic in candidates.Where(m => m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 1))
                {
                    // The generic argument is read off the key type: for a parameter T it is the
                    // key itself, and for a parameter such as IEnumerable<T> it is the item type
                    // of the matching interface.
                    var argument = ItemType(generic.GetParameters()[keyIndex].ParameterType, keyType);
                    if (argument is null)
                        continue;
                    // MakeGenericMethod throws ArgumentException when the argument breaks the
                    // method's constraints; that overload is then skipped.
                    try
                    {
                        var closed = generic.MakeGenericMethod(argument);
                        if (Fits(closed, false))
                        {
                            method = closed;
                            break;
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            // A null method gives a null delegate, which Get turns into the exception at call
            // time.
            return (TDelegate)(object)method?.CreateDelegate(typeof(TDelegate));
        }

        static Type ItemType(Type parameterType, Type keyType)
        {
            if (parameterType.IsGenericParameter)
                return keyType;
            if (parameterType.IsGenericType && parameterType.GetGenericArguments()[0].IsGenericParameter)
            {
                var definition = parameterType.GetGenericTypeDefinition();
                // The key type is checked first, then its interfaces, for the same generic
                // definition: for a key Spread<int> and a parameter Spread<T>, the result is int.
                var match = new[] { keyType }.Concat(keyType.GetInterfaces()).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
                return match?.GetGenericArguments()[0];
            }
            // A parameter of a fixed type gives no argument, so that generic overload is skipped.
            return null;
        }
    }
}
