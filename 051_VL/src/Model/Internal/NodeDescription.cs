/*
 * A pattern and replacement record used by ReferenceAndPinNameConverter: as a source, Matches
 * decides whether a reference fits; as a target, its name, category, package, kind and pin data
 * say what to write. Null fields mean "any" when matching and "leave unchanged" when writing.
 * Instances never change; the With methods build copies.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model.Internal
{
    internal class NodeDescription
    {
        public readonly NameAndVersion? NameAndVersion;
        public readonly Cat CategoryDescription;
        public readonly string PackageID;
        public readonly ImmutableDictionary<PinDescription, PinDescription> PinRenamings;
        public readonly ImmutableArray<PinDescription> PinChoices;
        public readonly ElementKind? Kind;
        /// <summary>
        /// Runs only after every other condition has passed, and can veto the match using the
        /// element that holds the reference.
        /// </summary>
        public readonly Func<ChoiceBasedReference, Element, bool> Filter;

        private NodeDescription(string nameAndVersion, Cat cat, ImmutableDictionary<PinDescription, PinDescription> pinRenamings, ImmutableArray<PinDescription> pinChoices, string packageID, ElementKind? kind, Func<ChoiceBasedReference, Element, bool> filter)
        {
            NameAndVersion = nameAndVersion != null ? (NameAndVersion?)(NameAndVersion)nameAndVersion : null;
            CategoryDescription = cat;
            PinRenamings = pinRenamings;
            PinChoices = pinChoices;
            PackageID = packageID;
            Kind = kind;
            Filter = filter;
        }

        /// <summary>
        /// Node references are matched by name, category, package, kind and pins; type references
        /// only through the Cat's TypeName and TypeCat; any other reference never matches.
        /// </summary>
        internal bool Matches(ChoiceBasedReference reference, Element element)
        {
            var r = false;
            if (reference is ChoiceBasedNodeReference nodeRef)
            {
                // PinChoices left at default ignores pins; a non-empty array needs each described
                // pin to match some pin of the node reference; an empty array (from
                // WithoutPinChoice) needs the reference to have no pins.
                r = (!NameAndVersion.HasValue || NameAndVersion == reference.Name)
                    && CategoryDescription.Matches(reference)
                    && (PackageID == null || PackageID == reference.LastDependency)
                    && (Kind == null || reference.Choices.Any(c => c.Kind == Kind))
                    && (PinChoices.IsDefault || (PinChoices.Any() && PinChoices.All(c => nodeRef.Pins.Any(p => c.Matches(p)))) || (PinChoices.None() && nodeRef.Pins.None()));
            }
            else if (reference is TypeReference typeRef)
            {
                // A Cat without TypeName or TypeCat (NoOp or Categories mode) can't match a type
                // reference. Example: cat "A.B.C" matches a type named C whose category matches
                // FullName "A.B".
                if (!CategoryDescription.TypeName.HasValue && CategoryDescription.TypeCat == null) return false;

                r = (!CategoryDescription.TypeName.HasValue || CategoryDescription.TypeName.Value == reference.Name)
                    && (CategoryDescription.TypeCat == null || CategoryDescription.TypeCat.Matches(reference))
                    && (PackageID == null || PackageID == reference.LastDependency)
                    && (Kind == null || reference.Choices.Any(c => c.Kind == Kind));
            }

            if (r && Filter != null)
                r = Filter(reference, element);

            return r;
        }

        public static NodeDescription From(string nameAndVersion = null, Cat cat = null, string packageID = null, ElementKind? kind = null, Func<ChoiceBasedReference, Element, bool> filter = null)
        {
            // Defaults the category to FromAny, so any category matches, and leaves PinChoices at
            // default, so pins are ignored.
            return new NodeDescription(nameAndVersion, cat ?? Cat.FromAny, null, default, packageID, kind, filter);
        }

        public static NodeDescription To(string nameAndVersion = null, Cat cat = null, ImmutableDictionary<PinDescription, PinDescription> pinRenamings = null, string packageID = null, ElementKind? kind = null, Func<ChoiceBasedReference, Element, bool> filter = null)
        {
            // Defaults the category to Keep, whose ModifyReference leaves the reference's
            // categories unchanged.
            return new NodeDescription(nameAndVersion, cat ?? Cat.Keep, pinRenamings, default, packageID, kind, filter);
        }

        public static NodeDescription To(string nameAndVersion, Cat cat, PinDescription fromPin, PinDescription toPin, string packageID = null, ElementKind? kind = null, Func<ChoiceBasedReference, Element, bool> filter = null)
        {
            return new NodeDescription(nameAndVersion, cat ?? Cat.Keep, ImmutableDictionary.Create<PinDescription, PinDescription>().Add(fromPin, toPin), default, packageID, kind, filter);
        }

        public NodeDescription WithPinChoice(PinDescription pinChoice)
        {
            // The first call turns the default array into a one-element array; further calls
            // append, so chained calls accumulate pins.
            var array = PinChoices.IsDefault ? ImmutableArray.Create(pinChoice) : PinChoices.Add(pinChoice);
            return new NodeDescription(NameAndVersion.HasValue ? (string)NameAndVersion.Value : null, CategoryDescription, PinRenamings, array, PackageID, Kind, Filter);
        }

        public NodeDescription WithoutPinChoice()
        {
            // An empty array, unlike default, requires a pinless source; as a target it removes
            // every pin choice and adds none.
            return new NodeDescription(NameAndVersion.HasValue ? (string)NameAndVersion.Value : null, CategoryDescription, PinRenamings, ImmutableArray<PinDescription>.Empty, PackageID, Kind, Filter);
        }
    }
}
