/*
 * Decides whether a value of one primitive numeric or boolean type can be assigned to another,
 * with enums judged by their underlying type, and applies that test to whole sets of types.
 * IsAssignableTo compares the ElementKind of source and sink. FindCommonSink and FindCommonSource
 * look only inside the given collection for a member that every other member can be assigned to,
 * or that can be assigned to every other member. They do this through IsAssignableFromAll and
 * IsAssignableToAll. All members are static and share no state.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

using VL.Model;

namespace VL.Lang.Symbols
{
    static class PrimitiveTypeAssignmentHelpers
    {
        internal static bool IsAssignableTo(ITypeSymbol source, ITypeSymbol sink)
        {
            // Equal symbols return true before any kind check, so a type is always assignable to
            // itself, even when its kind has no case below.
            if (Equals(source, sink))
                return true;

            // Only the sink's kind decides the answer below, either by its real/integer flags or
            // by its exact kind.
            var targetKind = sink.Kind;
            switch (source.Kind)
            {
                case ElementKind.BooleanType:
                case ElementKind.Int8Type:
                case ElementKind.UInt8Type:
                    // Boolean, Int8 and UInt8 widen to any sink kind that carries the real or the
                    // integer flag.
                    return targetKind.HasFlagFast(ElementKind.RealTypeFlag)
                        || targetKind.HasFlagFast(ElementKind.IntegerTypeFlag);

                case ElementKind.Float32Type:
                    // Float32 reaches only real kinds, never integer kinds.
                    return targetKind.HasFlagFast(ElementKind.RealTypeFlag);

                case ElementKind.Int16Type:
                case ElementKind.UInt16Type:
                    // 16-bit sources reach real kinds and the 32- and 64-bit integer kinds of
                    // either sign, but no other 8- or 16-bit kind.
                    return targetKind.HasFlagFast(ElementKind.RealTypeFlag)
                        || targetKind == ElementKind.Int64Type
                        || targetKind == ElementKind.UInt64Type
                        || targetKind == ElementKind.Int32Type
                        || targetKind == ElementKind.UInt32Type;

                case ElementKind.Int32Type:
                case ElementKind.UInt32Type:
                    return targetKind.HasFlagFast(ElementKind.RealTypeFlag)
                        || targetKind == ElementKind.Int64Type
                        || targetKind == ElementKind.UInt64Type;

                case ElementKind.Int64Type:
                case ElementKind.UInt64Type:
                    // 64-bit integers reach only real kinds.
                    return targetKind.HasFlagFast(ElementKind.RealTypeFlag);

                default:
                    // Any other kind is assignable only if it is a concrete type whose enum
                    // underlying type is assignable. For example, an enum over Int32 reaches Int64
                    // through the Int32 case on the recursive call. Non-concrete types give false.
                    if (source is IConcreteTypeSymbol concreteT)
                    {
                        // Check if enum has same type
                        var enumU = concreteT.EnumUnderlyingType;
                        // A dummy underlying type gives false without recursing.
                        return enumU.IsNotDummy() && IsAssignableTo(enumU, sink);
                    }
                    return false;
            }
        }

        internal static ITypeSymbol? FindCommonSink(IEnumerable<ITypeSymbol> sources)
        {
            // The result is always one of the inputs or null, and the first match in enumeration
            // order wins. The sequence is enumerated again for every candidate. Empty input
            // returns null.
            foreach (var sink in sources)
            {
                if (IsAssignableFromAll(sink, sources))
                    return sink;
            }
            return null;
        }

        /// <summary>
        /// Mirror of FindCommonSink. It returns the first input that can be assigned to every
        /// input, or null if there is none or the input is empty.
        /// </summary>
        internal static ITypeSymbol? FindCommonSource(IEnumerable<ITypeSymbol> sinks)
        {
            foreach (var source in sinks)
            {
                if (IsAssignableToAll(source, sinks))
                    return source;
            }
            return null;
        }

        /// <summary>
        /// Check if all source can be assigned to sink
        /// </summary>
        internal static bool IsAssignableFromAll(ITypeSymbol sink, IEnumerable<ITypeSymbol> sources)
        {
            // An empty sources sequence returns true.
            foreach (var source in sources)
            {
                if (!IsAssignableTo(source, sink))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Check if source can be assigned to all sinks
        /// </summary>
        internal static bool IsAssignableToAll(ITypeSymbol source, IEnumerable<ITypeSymbol> sinks)
        {
            // An empty sinks sequence returns true.
            foreach (var sink in sinks)
            {
                if (!IsAssignableTo(source, sink))
                    return false;
            }
            return true;
        }
    }
}
