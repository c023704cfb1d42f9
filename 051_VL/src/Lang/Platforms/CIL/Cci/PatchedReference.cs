/*
 * Base classes that present a VL named symbol, together with the CIL document it belongs to, as a
 * CCI metadata reference or definition. The reference computes its interned key and custom
 * attributes on first use and then caches them. Its attributes are a tracing attribute, emitted
 * when the symbol has a positive tracing id, followed by the user attributes of the model element,
 * resolved against the document's symbols. Subclasses supply the key, the visitor dispatch, the
 * top-level symbol and any extra tracing-attribute arguments, and the definition subclass also
 * caches a reflection member.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Wraps a symbol as a CCI reference, with compilation, host and element all reached through
    /// the document and the symbol passed to the constructor.
    /// </summary>
    internal abstract class PatchedReference : IReference, IObjectWithLocations
    {
        /// <summary>
        /// Created by the type reference for the definition and is reused by the definition.
        /// </summary>
        private ImmutableArray<ICustomAttribute> FAttributes;
        private uint FInternedKey;

        /// <summary>
        /// Return the type or type member in which this is defined or nested, 
        /// or the namespace in which this type is defined.
        /// </summary>
        public abstract IDefinitionSymbol TopLevelDefinitionSymbol { get; }

        public abstract void Dispatch(IMetadataVisitor visitor);
        public abstract void DispatchAsReference(IMetadataVisitor visitor);

        /// <summary>
        /// Called by the InternedKey getter on first access, and again on any later access while
        /// the stored key is still zero.
        /// </summary>
        protected abstract uint CreateInternedKey();

        public PatchedReference(CilDocument document, INamedSymbol symbol)
        {
            Document = document;
            DefinitionSymbol = symbol;
        }

        public CilCompilation Compilation => Document.Compilation;

        public CilDocument Document { get; }

        public INamedSymbol DefinitionSymbol { get; }

        public HostEnvironment Host => Compilation.CciHost;

        public IElement Element => DefinitionSymbol.Element;

        public uint InternedKey
        {
            get
            {
                // Zero marks "not yet computed", so an implementation that returns 0 gets called
                // on every access.
                if (FInternedKey == 0)
                {
                    FInternedKey = CreateInternedKey();
                }
                return FInternedKey;
            }
        }

        /// <summary>
        /// Runtime support needs both the document setting and a model element, so symbols without
        /// an element never get it unless a subclass overrides this.
        /// </summary>
        public virtual bool IsRuntimeSupportEnabled => Document.IsRuntimeSupportEnabled && DefinitionSymbol.Element != null;

        /// <summary>
        /// Built by CreateAttributes and kept in FAttributes through InterlockedHelper.CacheNoLock.
        /// </summary>
        public IEnumerable<ICustomAttribute> Attributes => InterlockedHelper.CacheNoLock(ref FAttributes, CreateAttributes);

        public IEnumerable<ILocation> Locations
        {
            get
            {
                // Symbols without an element report no locations; otherwise there is exactly one
                // PatchLocation.
                if (DefinitionSymbol.Element != null)
                {
                    yield return new PatchLocation(Document, TopLevelDefinitionSymbol, DefinitionSymbol);
                }
            }
        }

        /// <summary>
        /// Produces the tracing attribute first, if any, and then one attribute for each user
        /// attribute that resolves to a type with a fitting constructor.
        /// </summary>
        protected virtual IEnumerable<ICustomAttribute> CreateAttributes()
        {
            var tracingId = DefinitionSymbol.TracingId;
            // A tracing id of 0 emits no tracing attribute. For example, id 7 yields the element
            // attribute with TracingId = 7 typed as UInt32.
            if (tracingId > 0)
            {
                var attribute = new CustomAttribute { Constructor = Host.ElementAttributeCtor };
                attribute.NamedArguments = new List<IMetadataNamedArgument>(1)
                {
                    new MetadataNamedArgument
                    {
                        ArgumentName = Host.NameTable.GetNameFor("TracingId"),
                        ArgumentValue =  new MetadataConstant
                        {
                            Value = tracingId,
                            Type = Host.PlatformType.SystemUInt32,
                        },
                        Type = Host.PlatformType.SystemUInt32
                    }
                };

                // Subclass-specific named arguments are appended after TracingId.
                attribute.NamedArguments.AddRange(CreateElementAttributeArguments());
                yield return attribute;
            }

            var element = DefinitionSymbol.Element;
            if (element == null)
                yield break;

            var userAttributes = element.Attributes;
            // A default ImmutableArray cannot be enumerated, so it is treated as having no user
            // attributes.
            if (userAttributes.IsDefault)
                yield break;

            var scope = Document.DocumentSymbols;
            foreach (var userAttribute in userAttributes)
            {
                // Unresolved types become dummies rather than failing, and dummy types are then
                // skipped, so that attribute is not emitted.
                var symbol = userAttribute.TypeReference.CreateSymbol(scope, createDummyIfNotFound: true).ResolvedSymbol as IConcreteTypeSymbol;
                if (symbol.IsNotDummy())
                {
                    // The constructor is matched only by parameter count, and the first match in
                    // Methods wins. If nothing matches, the attribute is dropped without an error.
                    var constructor = Compilation.GetCciType(symbol).ResolvedType.Methods
                        .FirstOrDefault(m => m.IsConstructor && m.ParameterCount == userAttribute.Arguments.Length);

                    if (constructor != null)
                    {
                        var attribute = new Microsoft.Cci.MutableCodeModel.CustomAttribute
                        {
                            Constructor = constructor,
                            Arguments = new List<IMetadataExpression>(),
                            NamedArguments = new List<IMetadataNamedArgument>()
                        };

                        foreach (var arg in userAttribute.Arguments)
                        {
                            // The CCI type comes from the argument's type annotation, not from the
                            // constructor's parameter list.
                            var parameterType = Compilation.GetCciType(arg.Value.TypeAnnotation.CreateSymbol(scope, createDummyIfNotFound: true).ResolvedSymbol).ResolvedType;
                            // Arguments of type System.Type are not supported and throw
                            // NotImplementedException.
                            if (parameterType.InternedKey == Host.PlatformType.SystemType.InternedKey)
                            {
                                throw new NotImplementedException();
                            }
                            attribute.Arguments.Add(CreateValue(parameterType, arg.Value?.GetClrValue(Compilation, scope)));
                        }

                        foreach (var arg in userAttribute.NamedArguments)
                        {
                            // Disabled named arguments are left out of the emitted attribute.
                            if (arg.IsEnabled)
                            {
                                var parameterType = Compilation.GetCciType(arg.Value.TypeAnnotation.CreateSymbol(scope, createDummyIfNotFound: true).ResolvedSymbol).ResolvedType;
                                if (parameterType.InternedKey == Host.PlatformType.SystemType.InternedKey)
                                {
                                    throw new NotImplementedException();
                                }
                                attribute.NamedArguments.Add(new Microsoft.Cci.MutableCodeModel.MetadataNamedArgument
                                {
                                    ArgumentName = Host.NameTable.GetNameFor(arg.Name),
                                    ArgumentValue = CreateValue(parameterType, arg.Value?.GetClrValue(Compilation, scope))
                                });
                            }
                        }

                        yield return attribute;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a value as a metadata constant of the given type. For an enum type, the value is
        /// first converted to the enum's underlying CLR type, for example an enum backed by Int32
        /// stores an int, while the constant's Type stays the enum.
        /// </summary>
        private IMetadataExpression CreateValue(ITypeDefinition type, object value)
        {
            if (type.IsEnum)
            {
                var underlyingType = type.UnderlyingType;
                var underlyingClrType = Compilation.GetClrType(underlyingType);
                value = Convert.ChangeType(value, underlyingClrType);
            }
            return new MetadataConstant
            {
                Value = value,
                Type = type
            };
        }

        /// <summary>
        /// Returns no extra arguments by default. Overrides add named arguments to the tracing
        /// attribute.
        /// </summary>
        protected virtual IEnumerable<IMetadataNamedArgument> CreateElementAttributeArguments()
        {
            return Enumerable.Empty<IMetadataNamedArgument>();
        }
    }

    /// <summary>
    /// Adds a name provider and a cached reflection member to the reference behaviour.
    /// </summary>
    internal abstract class PatchedDefinition : PatchedReference, IDefinition, IReference, IObjectWithLocations
    {
        private System.Reflection.MemberInfo FClrDefinition;

        public abstract NameProvider NameProvider { get; }

        /// <summary>
        /// Might be <c>null</c> for primitive definitions like int32 etc.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public System.Reflection.MemberInfo ClrDefinition => InterlockedHelper.CacheNoLock(ref FClrDefinition, GetClrDefinition);

        /// <summary>
        /// Supplies the value cached by ClrDefinition, which may be null for primitive definitions.
        /// </summary>
        protected abstract System.Reflection.MemberInfo GetClrDefinition();

        public PatchedDefinition(CilDocument document, INamedSymbol definitionSymbol)
            : base(document, definitionSymbol)
        {
        }
    }
}
