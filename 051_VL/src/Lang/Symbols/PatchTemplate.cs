/*
 * Builds IPatchTemplate trees, where a master template holds subtemplates and a subtemplate holds
 * pin definitions, from operation definitions, interface types, existing patches or explicit pins.
 * Every template created here is a private PatchTemplateImpl whose properties are set only in
 * object initializers. Operation-based templates drop state and apply pins, split tuple-typed pins
 * into one pin per tuple item and can mark pins of a given state type as state pins, using the two
 * private pin wrappers at the end. Specialize rebuilds a template tree with its pin types mapped
 * through a type dictionary, and SkipMasterIfStateless flattens master templates away when the
 * caller is not a master patch region.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class PatchTemplate
    {
        private class PatchTemplateImpl : IPatchTemplate
        {
            public NameAndVersion Name { get; internal set; }
            public ElementKind Kind { get; internal set; }
            public bool AlignPinsByIndex { get; internal set; }
            public bool IsOptional { get; internal set; }
            public IEnumerable<IPinDefinitionSymbol> Pins { get; internal set; }
            public IEnumerable<IPatchTemplate> Templates { get; internal set; }
        }

        /// <summary>
        /// Shared template for an independent patch with no name, pins or children.
        /// </summary>
        public static readonly IPatchTemplate Empty = new PatchTemplateImpl
        {
            Name = NameAndVersion.Empty,
            Kind = ElementKind.IndependentPatchFlag,
            Pins = Enumerable.Empty<IPinDefinitionSymbol>(),
            Templates = Enumerable.Empty<IPatchTemplate>()
        };

        /// <summary>
        /// Used per operation by the interface-type overload; AlignPinsByIndex stays false and
        /// tuple pins are kept whole.
        /// </summary>
        public static IPatchTemplate ToTemplate(this IOperationDefinitionSymbol operation)
        {
            // Exclude state and apply pins
            var pins = operation.GetPins().Where(p => !p.IsState && !p.IsApplyPin());

            return new PatchTemplateImpl
            {
                Name = operation.Name,
                Kind = ElementKind.SubPatchFlag,
                Pins = pins.ToImmutableArray(),
                Templates = Enumerable.Empty<IPatchTemplate>()
            };
        }

        /// <summary>
        /// Filtering, tuple splitting and state marking run in that order, so a tuple item whose
        /// type equals stateType also becomes a state pin.
        /// </summary>
        public static IPatchTemplate ToTemplate(this IOperationDefinitionSymbol operation, NameAndVersion name, ITypeSymbol stateType, bool alignPinsByIndex)
        {
            // Exclude state and apply pins
            var pins = operation.GetPins().Where(p => !p.IsState && !p.IsApplyPin());

            // Replace tuples with its parts
            pins = ConsumeTuples(pins);

            // Replace state type with state pin
            if (stateType.IsNotDummy())
            {
                // Pins whose type equals stateType are wrapped so they report IsState and carry
                // the StatePin kind flag.
                pins = pins.Select(p =>
                {
                    if (!stateType.Equals(p.Type))
                        return p;

                    return new ConsumedStatePin(p);
                });
            }

            // Kind tests stateType for null while pin replacement uses IsNotDummy, so any non-null
            // stateType yields StatefulPatchFlag; ToImmutableArray runs the lazy pipeline once.
            return new PatchTemplateImpl
            {
                Name = name,
                AlignPinsByIndex = alignPinsByIndex,
                Kind = ElementKind.SubPatchFlag | (stateType != null ? ElementKind.StatefulPatchFlag : ElementKind.StatelessPatchFlag),
                Pins = pins.ToImmutableArray(),
                Templates = Enumerable.Empty<IPatchTemplate>()
            };
        }

        /// <summary>
        /// Lazy iterator; a pin "Input" whose concrete type is named Tuple with arguments A and B
        /// yields "Input 0" of type A and "Input 1" of type B, and every other pin passes through
        /// unchanged.
        /// </summary>
        static IEnumerable<IPinDefinitionSymbol> ConsumeTuples(IEnumerable<IPinDefinitionSymbol> pins)
        {
            foreach (var p in pins) 
            { 
                if (p.Type is IConcreteTypeSymbol tt && tt.Name.NamePart == "Tuple")
                {
                    int i = 0;
                    foreach (var item in tt.Arguments)
                    {
                        yield return new ConsumedTupleItemPin(p, i++, item);
                    }
                }
                else
                {
                    yield return p;
                }
            }  
        }

        /// <summary>
        /// One subtemplate per operation definition of the interface, gathered under a master
        /// template.
        /// </summary>
        public static IPatchTemplate ToTemplate(this IInterfaceTypeSymbol type)
        {
            return CreateMaster(type.OperationDefinitions.Select(o => o.ToTemplate()).ToArray());
        }

        /// <summary>
        /// Pins and subtemplates are left as lazy queries, so each enumeration builds new pin
        /// definitions; subpatches are converted recursively with the same alignPinsByIndex.
        /// </summary>
        public static IPatchTemplate ToTemplate(this IPatchSymbol patch, bool alignPinsByIndex)
        {
            return new PatchTemplateImpl
            {
                AlignPinsByIndex = alignPinsByIndex,
                Name = patch.Name,
                Kind = patch.Kind,
                // Convert pin instances to definitions
                Pins = patch.Pins.Select(p => CreatePin((string)p.Name, p.Kind, p.Type, p.DefaultValue, p.Visibility)),
                Templates = patch.GetSubPatches().Select(p => p.ToTemplate(alignPinsByIndex))
            };
        }

        /// <summary>
        /// The params array is stored as given, not copied.
        /// </summary>
        public static IPatchTemplate CreateMaster(params IPatchTemplate[] subTemplates)
        {
            return new PatchTemplateImpl
            {
                Name = NameAndVersion.Empty,
                Kind = ElementKind.MasterPatchFlag,
                Pins = Enumerable.Empty<IPinDefinitionSymbol>(),
                Templates = subTemplates
            };
        }

        public static IPatchTemplate CreateSub(NameAndVersion name, bool isOptional, params IPinDefinitionSymbol[] pins)
        {
            return new PatchTemplateImpl
            {
                Name = name,
                Kind = ElementKind.SubPatchFlag,
                Pins = pins,
                Templates = Enumerable.Empty<IPatchTemplate>(),

                IsOptional = isOptional
            };
        }

        public static IPatchTemplate CreateIndependent(NameAndVersion name, params IPinDefinitionSymbol[] pins)
        {
            return new PatchTemplateImpl
            {
                Name = name,
                Kind = ElementKind.IndependentPatchFlag,
                Pins = pins,
                Templates = Enumerable.Empty<IPatchTemplate>()
            };
        }

        /// <summary>
        /// Pins made here have no parent symbol.
        /// </summary>
        public static IPinDefinitionSymbol CreatePin(string name, ElementKind kind, ITypeSymbol type, object defaultValue = null, PinVisibility visibility = default(PinVisibility))
        {
            return new PinDefinitionSymbol(parent: null, kind: kind, name: name, type: type)
            {
                DefaultValue = defaultValue,
                Visibility = visibility
            };
        }

        /// <summary>
        /// Recursively maps every pin and subtemplate through typeMap; IsOptional is not copied, so
        /// the result reports false.
        /// </summary>
        public static IPatchTemplate Specialize(this IPatchTemplate template, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            return new PatchTemplateImpl
            {
                AlignPinsByIndex = template.AlignPinsByIndex,
                Name = template.Name,
                Kind = template.Kind,
                Pins = template.Pins.Select(p => new PinDefinitionInstanceSymbol(null, p, typeMap)).Memoize(),
                Templates = template.Templates.Select(t => t.Specialize(typeMap)).Memoize()
            };
        }

        /// <summary>
        /// Converts regions with an empty name into normal subpatches.
        /// That way no unnecessary empty regions are introduced when decomposing into individual patches.
        /// e.g. with an update patch requiring no state.
        /// </summary>
        public static IEnumerable<IPatchTemplate> SkipMasterIfStateless(this IEnumerable<IPatchTemplate> templates, bool isMasterPatchRegion)
        {
            // Example: [Master{A, B}, Sub C] becomes [A, B], because C has no subtemplates and
            // drops out; a list with no master template is returned unchanged.
            if (!isMasterPatchRegion)
            {
                // Are we dealing with a stateless regions?
                // Happens in case of e.g. a subpatch that has an update pin but no state at all
                if (templates.Any(t => t.Kind.HasFlag(ElementKind.MasterPatchFlag)))
                    return templates.SelectMany(t => t.Templates);
            }

            return templates;
        }

        /// <summary>
        /// Wraps a pin so it reports as a state pin while delegating every other member to the
        /// original.
        /// </summary>
        sealed class ConsumedStatePin : IPinDefinitionSymbol
        {
            private readonly IPinDefinitionSymbol FOriginal;

            public ConsumedStatePin(IPinDefinitionSymbol original)
            {
                FOriginal = original;
            }

            public INodeDefinitionSymbol ContainingNode => FOriginal.ContainingNode;

            public int DefaultPinCount => FOriginal.DefaultPinCount;

            public object DefaultValue => FOriginal.DefaultValue;

            public Element Element => FOriginal.Element;

            public IPinDefinitionSymbol FragmentPin => FOriginal.FragmentPin;

            public TaggedInfo Info => FOriginal.Info;

            public bool IsInput => FOriginal.IsInput;

            public bool IsOutput => FOriginal.IsOutput;

            public bool IsState => true;

            public bool IsUnused => FOriginal.IsUnused;

            public ElementKind Kind => FOriginal.Kind | ElementKind.StatePin;

            public NameAndVersion Name => FOriginal.Name;

            public ISymbol Parent => FOriginal.Parent;

            public ISymbolSource SymbolSource => FOriginal.SymbolSource;

            public ITypeSymbol Type => FOriginal.Type;

            /// <summary>
            /// Wrappers never report an unspecialized version.
            /// </summary>
            public IPinDefinitionSymbol UnspecializedVersion => null;

            public PinVisibility Visibility => FOriginal.Visibility;

            public T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }

            /// <summary>
            /// Hashes like the wrapped pin, while equality only matches another ConsumedStatePin
            /// around an equal original.
            /// </summary>
            public override int GetHashCode()
            {
                return FOriginal.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ConsumedStatePin);
            }

            public bool Equals(ConsumedStatePin other)
            {
                return FOriginal.Equals(other?.FOriginal);
            }
        }

        /// <summary>
        /// Stands for one item of a tuple-typed pin: it takes the item's type, gets a name made of
        /// the original name and the index, and has no default value or fragment pin.
        /// </summary>
        sealed class ConsumedTupleItemPin : IPinDefinitionSymbol
        {
            private readonly IPinDefinitionSymbol FOriginal;
            private readonly int FIndex;

            public ConsumedTupleItemPin(IPinDefinitionSymbol original, int index, ITypeSymbol type)
            {
                FOriginal = original;
                FIndex = index;
                Type = type;
            }

            public int DefaultPinCount => FOriginal.DefaultPinCount;

            public object DefaultValue => null;

            public bool IsInput => FOriginal.IsInput;

            public bool IsOutput => FOriginal.IsOutput;

            public bool IsState => FOriginal.IsState;

            public INodeDefinitionSymbol ContainingNode => FOriginal.ContainingNode;

            public ITypeSymbol Type { get; }

            public IPinDefinitionSymbol UnspecializedVersion => null;

            public IPinDefinitionSymbol FragmentPin => null;

            public TaggedInfo Info => FOriginal.Info;

            public NameAndVersion Name => $"{FOriginal.Name} {FIndex}";

            public Element Element => FOriginal.Element;

            public bool IsUnused => FOriginal.IsUnused;

            public ElementKind Kind => FOriginal.Kind;

            public ISymbol Parent => FOriginal.Parent;

            public ISymbolSource SymbolSource => FOriginal.SymbolSource;

            public PinVisibility Visibility => FOriginal.Visibility;

            /// <summary>
            /// All items of one tuple share a hash code; Equals tells them apart by index.
            /// </summary>
            public override int GetHashCode()
            {
                return FOriginal.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ConsumedTupleItemPin);
            }

            public bool Equals(ConsumedTupleItemPin other)
            {
                return other != null &&
                    FOriginal.Equals(other.FOriginal) &&
                    FIndex.Equals(other.FIndex);
            }

            public T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }
    }
}
