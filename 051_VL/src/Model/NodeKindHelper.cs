/*
 * Extension helpers over the bit flags of ElementKind. Most predicates pass through HasFlagFast,
 * which requires every bit of the tested value. A few compare exact values, so a kind carrying
 * extra bits fails them. The helpers also map definition kinds to ElementKind by plain casts, map
 * them to the shared standard references of ChoiceBasedNodeReference, and swap the mutable and
 * immutable type flags.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VL.Model
{
    public static class NodeKindHelper
    {
        /// <summary>
        /// The bits of a type kind, and those of the types patches define (container types:
        /// classes, records, interfaces; the low half of ContainerDefinition).
        /// </summary>
        public const ElementKind TypeBitmask = ElementKind.TypeFlag;
        public const ElementKind Patch = ElementKind.ContainerType;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasFlagFast(this ElementKind kind, ElementKind flag) => (kind & flag) == flag;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasFlagFast(this ControlPointKind kind, ControlPointKind flag) => (kind & flag) == flag;

        public static string GetShortName(this ElementKind kind)
        {
            // Matches exact values only, so a kind merged with extra bits returns "?". Both
            // forward kinds share "F".
            switch (kind)
            {
                case ElementKind.ForwardDefinition:
                case ElementKind.ForwardRecordDefinition:
                    return "F";
                case ElementKind.OperationDefinition:
                    return "O";
                case ElementKind.RecordDefinition:
                    return "R";
                case ElementKind.ClassDefinition:
                    return "C";
                case ElementKind.ContainerDefinition:
                    return "P";
                case ElementKind.InterfaceDefinition:
                    return "I";
                default:
                    return "?";
            }
        }

        public static bool IsAnyRegion(this ElementKind kind) => HasFlagFast(kind, ElementKind.RegionFlag);

        public static bool IsAnyDefinition(this ElementKind kind) => HasFlagFast(kind, ElementKind.DefinitionFlag);

        public static bool IsAnyTypeDefinition(this ElementKind kind) => HasFlagFast(kind, ElementKind.TypeFlag);

        public static bool IsANumber(this ElementKind kind) => HasFlagFast(kind, ElementKind.IntegerTypeFlag) || HasFlagFast(kind, ElementKind.RealTypeFlag);

        /// <summary>
        /// Tests all bits of the composite OperationDefinition value, so a kind with additional
        /// bits still counts. IsRecordOrClassDefinition, by contrast, needs exact equality.
        /// </summary>
        public static bool IsAnyOperationDefinition(this ElementKind kind) => HasFlagFast(kind, ElementKind.OperationDefinition);

        public static bool IsAnyProcessDefinition(this ElementKind kind) => HasFlagFast(kind, ElementKind.ProcessDefinition);

        public static bool IsAnyNodeDefinition(this ElementKind kind) => kind.IsAnyOperationDefinition() || kind.IsAnyProcessDefinition();

        public static bool IsRecordOrClassDefinition(this ElementKind kind) => kind == ElementKind.RecordDefinition || kind == ElementKind.ClassDefinition;

        public static bool IsAnyApplication(this ElementKind kind) => HasFlagFast(kind, ElementKind.ApplicationFlag);

        /// <summary>
        /// Needs both the operation and application bits. IsAnyAtomicApp also accepts AtomicAppFlag
        /// alone.
        /// </summary>
        public static bool IsAnyOperationCall(this ElementKind kind) => HasFlagFast(kind, ElementKind.OperationFlag) && HasFlagFast(kind, ElementKind.ApplicationFlag);

        public static bool IsAnyAtomicApp(this ElementKind kind) => HasFlagFast(kind, ElementKind.AtomicAppFlag) || HasFlagFast(kind, ElementKind.OperationFlag | ElementKind.ApplicationFlag);

        public static bool IsAnyProcessApp(this ElementKind kind) => HasFlagFast(kind, ElementKind.ProcessAppFlag);

        public static bool IsAnyMasterPatchRegion(this ElementKind kind) => HasFlagFast(kind, ElementKind.HasMasterPatchFlag);

        public static bool IncludesNodeOrRegionDecision(this ElementKind kind) => HasFlagFast(kind, ElementKind.NodeFlag);

        /// <summary>
        /// True only for an application region that is not a definition.
        /// </summary>
        public static bool IsHigherOrderRegion(this ElementKind kind) => kind.IsAnyRegion() && !kind.IsAnyDefinition() && kind.IsAnyApplication();
        
        public static bool IsAnyForwardType(this ElementKind kind) => kind == ElementKind.ForwardDefinition || kind == ElementKind.ForwardRecordDefinition;

        public static bool IsImmutableTypeDefinition(this ElementKind kind) => HasFlagFast(kind, ElementKind.ImmutableTypeFlag);

        public static IEnumerable<ElementKind> GetMissingFlags(this ElementKind kind)
        {
            if (kind.IsAnyDefinition())
            {
                throw new System.NotImplementedException();
            }
            else if (kind.IsAnyApplication())
            {
                // All applications are conceptually also nodes.
                if (!kind.HasFlag(ElementKind.NodeFlag) && !kind.HasFlag(ElementKind.RegionFlag))
                {
                    yield return ElementKind.NodeFlag;
                    yield return ElementKind.RegionFlag;
                }
            }
        }

        /// <summary>
        /// Plain numeric casts with no check, so a value without a matching member on the other
        /// enum still converts unchanged.
        /// </summary>
        public static ElementKind ToElementKind(this NodeDefinitionKind kind) => (ElementKind)kind;

        public static NodeDefinitionKind ToNodeDefinitionKind(this ElementKind kind) => (NodeDefinitionKind)kind;

        public static ChoiceBasedNodeReference ToNodeReference(this NodeDefinitionKind kind)
        {
            switch (kind)
            {
                // Returns the shared static instances, not copies. Clone gives an independent one.
                case NodeDefinitionKind.RecordDefinition: return ChoiceBasedNodeReference.RecordTypeRegionRef;
                case NodeDefinitionKind.OperationDefinition: return ChoiceBasedNodeReference.OperationDefinitionRef;
                case NodeDefinitionKind.ContainerDefinition: return ChoiceBasedNodeReference.ContainerRegionRef;
                case NodeDefinitionKind.InterfaceDefinition: return ChoiceBasedNodeReference.InterfaceTypeRegionRef;
                case NodeDefinitionKind.ForwardClassDefinition: return ChoiceBasedNodeReference.ForwardTypeRegionRef;
                case NodeDefinitionKind.ForwardRecordDefinition: return ChoiceBasedNodeReference.ForwardRecordTypeRegionReg;
                case NodeDefinitionKind.ClassDefinition: return ChoiceBasedNodeReference.ClassDefinitionRef;
                case NodeDefinitionKind.EnumDefinition: throw new System.NotImplementedException();
                default: throw new System.NotImplementedException();
            }
        }

        public static ElementKind SetImmutableFlag(this ElementKind kind)
        {
            // Clears the mutable bits before setting the immutable ones, so a kind marked mutable
            // ends up marked immutable instead.
            return (kind & ~(ElementKind.MutableTypeFlag)) | ElementKind.ImmutableTypeFlag;
        }

        public static ElementKind SetMutableFlag(this ElementKind kind)
        {
            // Mirror of SetImmutableFlag: the immutable bits are cleared first, then the mutable
            // ones are set.
            return (kind & ~(ElementKind.ImmutableTypeFlag)) | ElementKind.MutableTypeFlag;
        }
    }
}
