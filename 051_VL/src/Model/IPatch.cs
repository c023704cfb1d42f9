/*
 * Read-only patch contract: name, pins, nested sub-patches, participating element identities, and
 * flags for generics, pin layout and debugging.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;

namespace VL.Model
{
    public interface IPatch : ICompound, IElement, ITaggedInfo
    {
        NameAndVersion Name { get; }

        ImmutableArray<IPin> Inputs { get; }

        ImmutableArray<IPin> Outputs { get; }

        IEnumerable<IPatch> SubPatches { get; }

        /// <summary>
        /// An immutable set, so each identity appears at most once; values share the uint type of
        /// IElement.Identity.
        /// </summary>
        ImmutableHashSet<uint> ParticipatingElements { get; }

        bool IsGeneric { get; }

        ImmutableArray<string> ExplicitTypeParameters { get; }

        bool IsDefault { get; }

        bool IsOptional { get; }

        bool AlignPinsByIndex { get; }

        bool SupportsPins { get; }

        bool SortPinsByX { get; }

        bool IsDebug { get; }
    }
}
