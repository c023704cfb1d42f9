/*
 * Represents a pin on a patch element whose shape comes from a pin definition (RawDefinition).
 * Name, kind, info, direction and state flag are read from that definition. The pin's type is
 * resolved through the parent's templates in two stages. The instanced definition is the matching
 * pin in Parent.InstancedTemplate, and the unified definition is the matching pin in
 * Parent.Template. Each stage falls back to the previous one when the templates are identical. A
 * user type annotation is checked against RawDefinition.Type, and a failed check both marks the
 * pin unused and adds an error message.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model;
using VL.Core;

namespace VL.Lang.Symbols
{
    sealed class PatchedConstrainedPatchPinSymbol: PatchedPatchPinSymbol
    {
        /// <summary>
        /// Nullable, so a not-yet-computed result is distinct from a cached false.
        /// </summary>
        private bool? FTypeAnnotationIsValid;
        private IPinDefinitionSymbol FInstancedDefinition;
        private IPinDefinitionSymbol FUnifiedDefintion;

        public PatchedConstrainedPatchPinSymbol(PatchedPatchSymbol containingPatch, Pin pin, IPinDefinitionSymbol rawDefinition, bool isConsumedPin)
            : base(containingPatch, pin)
        {
            this.RawDefinition = rawDefinition;
            // Consumed pins are always hidden, whatever visibility the raw definition declares.
            this.IsConsumedPin = isConsumedPin;
        }

        public IPinDefinitionSymbol RawDefinition { get; }

        public IPinDefinitionSymbol InstancedDefinition => InterlockedHelper.CacheNoLock<IPinDefinitionSymbol>(ref FInstancedDefinition, GetInstancedDefinition);

        public IPinDefinitionSymbol Definition => InterlockedHelper.CacheNoLock<IPinDefinitionSymbol>(ref FUnifiedDefintion, GetUnifiedDefinition);

        public override NameAndVersion Name => RawDefinition.Name;

        public override ElementKind Kind => RawDefinition.Kind;

        public override TaggedInfo Info => RawDefinition.Info;

        /// <summary>
        /// The three sources are tried in order and each null falls through to the next: the
        /// element's own default, then the first sink's default, then the unified definition's
        /// default.
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                // Loosely typed programs that do not declare an input annotation, take
                // this annotation from connected sources. There's no type-annotation
                // step in the compiler for these programs which means DefaultValue would
                // be wrong (e.g. - Converting a number pin into a string pin.)
                return Element?.DefaultValue ?? FirstSinksDefaultValue ?? Definition?.DefaultValue;
            }
        }

        public bool IsConsumedPin { get; }

        public override bool IsInput => RawDefinition.IsInput;

        public override bool IsOutput => RawDefinition.IsOutput;

        public override bool IsState => RawDefinition.IsState;

        public override PinVisibility Visibility => IsConsumedPin ? PinVisibility.Hidden : RawDefinition.Visibility;

        /// <summary>
        /// Consulted by both Messages and GetIsUnused, so one cached result drives the error and
        /// the unused state.
        /// </summary>
        public bool TypeAnnotationIsValid => InterlockedHelper.CacheNoLock<bool>(ref FTypeAnnotationIsValid, GetTypeAnnotationIsValid);

        public override ITypeSymbol InstancedType => InstancedDefinition.Type;

        public override ITypeSymbol UnifiedType => Definition.Type;

        public override ITypeSymbol Type => Definition.Type;

        public override IEnumerable<Message<ElementId>> Messages
        {
            get
            {
                foreach (var message in base.Messages)
                    yield return message;

                // The message names the raw definition type, not the instanced or unified one,
                // because that is the type the annotation is checked against.
                if (!TypeAnnotationIsValid)
                    yield return new Message<ElementId>(Element, MessageSeverity.Error, $"The annotated type is not compatible with {RawDefinition.Type}.");
            }
        }

        /// <summary>
        /// A symbol of another type casts to null, so equality goes through the typed overload with
        /// a null argument.
        /// </summary>
        public override bool Equals(PatchedSymbol other) => Equals(other as PatchedConstrainedPatchPinSymbol);

        /// <summary>
        /// Mirrors Equals: the element's hash is used when an element exists, otherwise the raw
        /// definition's hash.
        /// </summary>
        public override int GetHashCode() => this.Element?.GetHashCode() ?? RawDefinition.GetHashCode();

        /// <summary>
        /// With an element, identity is the element alone. Without one, two pins are equal when
        /// both the raw definition and the containing patch match.
        /// </summary>
        public bool Equals(PatchedConstrainedPatchPinSymbol other)
        {
            var e = Element;
            if (e != null)
                return e.Equals(other?.Element);

            return RawDefinition.Equals(other?.RawDefinition) && ContainingPatch.Equals(other?.ContainingPatch);
        }

        /// <summary>
        /// A missing annotation is always valid. For an input, the definition type must have the
        /// annotation as a supertype. For an output, the annotation must have the definition type
        /// as a supertype.
        /// </summary>
        private bool GetTypeAnnotationIsValid()
        {
            var type = RawDefinition.Type;
            var annotation = AnnotatedType;
            if (annotation != null)
            {
                if (IsInput)
                    return type.HasSuperType(annotation);
                else
                    return annotation.HasSuperType(type);
            }
            return true;
        }

        protected override bool GetIsUnused() => base.GetIsUnused() || !TypeAnnotationIsValid;

        private IPinDefinitionSymbol GetInstancedDefinition()
        {
            if (Parent.InstancedTemplate != Parent.RawTemplate)
            {
                // Pins are compared after UninstantiateAndUnspecialize so the generic raw pin can
                // find its instantiated counterpart. Single throws InvalidOperationException
                // unless exactly one pin matches.
                return Parent.InstancedTemplate.Pins.Single(p => p.UninstantiateAndUnspecialize().Equals(RawDefinition.UninstantiateAndUnspecialize()));
            }

            return RawDefinition;
        }

        private IPinDefinitionSymbol GetUnifiedDefinition()
        {
            if (Parent.Template != Parent.InstancedTemplate)
            {
                // Same matching as the instanced stage, but against the fully unified template.
                return Parent.Template.Pins.Single(p => p.UninstantiateAndUnspecialize().Equals(RawDefinition.UninstantiateAndUnspecialize()));
            }

            return InstancedDefinition;
        }
    }
}
