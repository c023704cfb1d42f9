/*
 * Gives access to the platform's well-known type symbols as properties and as factories keyed by
 * rank, arity or runtime Type. One shared instance is kept in a static slot that is reached as
 * IPlatformTypes.Instance. The extension helpers build instantiated func and value tuple types
 * from lists of type arguments. They fetch the open type of the matching arity, then instantiate
 * it, packing several outputs into one tuple and nesting value tuples past seven elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A hub to access all the platform types in a consistent way.
    /// </summary>
    public interface IPlatformTypes
    {
        IConcreteTypeSymbol SystemType { get; }
        IConcreteTypeSymbol Object { get; }
        IConcreteTypeSymbol Float32 { get; }
        IConcreteTypeSymbol Float64 { get; }
        IConcreteTypeSymbol Integer16 { get; }
        IConcreteTypeSymbol UnsignedInteger16 { get; }
        IConcreteTypeSymbol Integer32 { get; }
        IConcreteTypeSymbol UnsignedInteger32 { get; }
        IConcreteTypeSymbol Integer64 { get; }
        IConcreteTypeSymbol UnsignedInteger64 { get; }
        IConcreteTypeSymbol Byte { get; }
        IConcreteTypeSymbol SignedByte { get; }
        IConcreteTypeSymbol Boolean { get; }
        IConcreteTypeSymbol Char { get; }
        IConcreteTypeSymbol Void { get; }
        IConcreteTypeSymbol String { get; }
        IConcreteTypeSymbol Path { get; }
        IConcreteTypeSymbol Sequence { get; }
        IConcreteTypeSymbol Observable { get; }
        IConcreteTypeSymbol IReadOnlyList { get; }
        IConcreteTypeSymbol IReadOnlyCollection { get; }
        IConcreteTypeSymbol ImmutableDictionary { get; }
        IConcreteTypeSymbol Dictionary { get; }
        IConcreteTypeSymbol Array { get; }
        IConcreteTypeSymbol ImmutableArray { get; }
        IConcreteTypeSymbol Spread { get; }
        IConcreteTypeSymbol Disposable { get;  }
        IConcreteTypeSymbol EqualityComparer { get; }
        IConcreteTypeSymbol NodeContext { get; }
        IConcreteTypeSymbol IVLObject { get; }
        IConcreteTypeSymbol IVLNode { get; }
        IConcreteTypeSymbol IVLFactory { get; }
        IConcreteTypeSymbol IVLTypeInfo { get; }
        IConcreteTypeSymbol CustomRegion { get; }
        IConcreteTypeSymbol IRegionT { get; }
        IConcreteTypeSymbol DynamicEnum { get; }
        IConcreteTypeSymbol CustomRegionAttribute { get; }
        IConcreteTypeSymbol RegionAttribute { get; }
        IConcreteTypeSymbol ObsoleteAttribute { get; }
        IConcreteTypeSymbol IStartup { get; }
        IConcreteTypeSymbol IMonadicValue { get; }
        IConcreteTypeSymbol IMonadicValueOfT { get; }

        IConcreteTypeSymbol GetArrayType(uint rank);

        /// <summary>
        /// The extension overload below passes the raw output count here. When the result is
        /// generic, it then supplies one argument per input and one more for the outputs.
        /// </summary>
        IConcreteTypeSymbol GetFuncType(int inputCount, int outputCount);

        IConcreteTypeSymbol GetTupleType(int count);

        IConcreteTypeSymbol GetValueTupleType(int count);

        ITypeSymbol GetTypeSymbol(Type type);
    }

    public static class PlatformTypesInstance
    {
        /// <summary>
        /// Starts as null, and every read through Instance returns null until the setter has run. A
        /// later set replaces the value for all callers.
        /// </summary>
        static IPlatformTypes instance = default!;

        extension(IPlatformTypes)
        {
            /// <summary>
            /// This is a static slot that must be set before use; until then it is null.
            /// (net48 has no static interface members: an extension member of the same name.)
            /// </summary>
            public static IPlatformTypes Instance { get => instance; set => instance = value; }
        }
    }

    public static class PlatformTypeExtensions
    {
        public static IConcreteTypeSymbol GetFuncType(this IPlatformTypes platformTypes, IEnumerable<ITypeSymbol> inputTypes, IEnumerable<ITypeSymbol> outputTypes)
        {
            // Both sequences are enumerated here to count them and again when the arguments are
            // built, so they must yield the same items each time.
            var numberOfInputs = inputTypes.Count();
            var numberOfOutputs = outputTypes.Count();
            var concreteTypeSymbol = platformTypes.GetFuncType(numberOfInputs, numberOfOutputs);

            // A non-generic func type takes no arguments and is returned as it is.
            if (concreteTypeSymbol.IsGeneric)
            {
                if (numberOfOutputs > 1)
                {
                    // Several outputs become one tuple argument. Inputs (A, B) with outputs (X, Y,
                    // Z) give the three-element tuple type instantiated as (X, Y, Z), and the func
                    // is instantiated with A, B and that tuple.
                    var outputTypeInstance = platformTypes.GetTupleType(numberOfOutputs).CreateInstance(outputTypes);
                    return concreteTypeSymbol.CreateInstance(inputTypes.Concat(outputTypeInstance.YieldReturn()));
                }
                else
                {
                    // With zero or one output, the outputs go in directly after the inputs: input
                    // (A) with output (X) gives arguments (A, X).
                    return concreteTypeSymbol.CreateInstance(inputTypes.Concat(outputTypes));
                }
            }

            return concreteTypeSymbol;
        }

        public static IConcreteTypeSymbol GetValueTupleType(this IPlatformTypes platformTypes, IEnumerable<ITypeSymbol> arguments)
        {
            var c = arguments.Count();

            // With no arguments, the arity-zero value tuple is returned without instantiation.
            if (c == 0)
                return platformTypes.GetValueTupleType(0);

            if (c < 8)
                return platformTypes.GetValueTupleType(c).CreateInstance(arguments.ToImmutableArray());

            // With eight or more arguments, the first seven fill the arity-eight tuple and the
            // rest recurse into its last argument. Ten arguments give a1 to a7 plus a three-tuple
            // of a8 to a10. Fifteen arguments nest once more and end in a one-tuple of a15.
            return platformTypes
                .GetValueTupleType(8)
                .CreateInstance(arguments.Take(7).Append(platformTypes.GetValueTupleType(arguments.Skip(7))));
        }
    }
}
