/*
 * Wraps a Roslyn type symbol as a VL type symbol, translating Roslyn's special types and type
 * kinds into VL element kinds and special types. The direct supertypes are computed lazily on
 * first access and kept in a field, and the interface list is filtered from them. Public
 * interfaces come first, then the declared base type unless it is System.Object, then Object as a
 * fallback when the list is still empty, and finally IVLObject and Disposable. Subclasses can
 * change how interface types are resolved by overriding MakeInstanceType.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    abstract class ImportedTypeSymbol<TTypeSymbol> : ImportedDefinitionSymbol<TTypeSymbol>, VL.Lang.Symbols.ITypeSymbol
        where TTypeSymbol : class, Microsoft.CodeAnalysis.ITypeSymbol
    {
        /// <summary>
        /// Cache for DirectSuperTypes; a default (uninitialized) array means it has not been
        /// computed yet.
        /// </summary>
        private ImmutableArray<IConcreteTypeSymbol> directSuperTypes;

        public ImportedTypeSymbol(ISymbolSource symbolSource, VL.Lang.Symbols.ISymbol parent, TTypeSymbol symbol)
            : base(symbolSource, parent, symbol)
        {
        }

        /// <summary>
        /// Only a default array triggers GetDirectSuperTypes, so an empty but initialized result is
        /// not recomputed.
        /// </summary>
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => directSuperTypes.IsDefault ? directSuperTypes.Init(GetDirectSuperTypes()) : directSuperTypes;

        /// <summary>
        /// Keeps the order of DirectSuperTypes, so non-public interfaces skipped there never appear
        /// here.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface());

        public VL.Lang.Symbols.SpecialType SpecialType
        {
            get
            {
                if (Symbol.SpecialType == Microsoft.CodeAnalysis.SpecialType.System_Nullable_T)
                    return VL.Lang.Symbols.SpecialType.Nullable;

                // Compared with Roslyn's symbol comparer rather than by reference, since two
                // Roslyn symbol objects can denote the same type.
                if (Microsoft.CodeAnalysis.SymbolEqualityComparer.Default.Equals(Symbol, Platform.OptionalType))
                    return VL.Lang.Symbols.SpecialType.Optional;

                return VL.Lang.Symbols.SpecialType.None;
            }
        }

        protected override ElementKind GetKind()
        {
            switch (Symbol.SpecialType)
            {
                case Microsoft.CodeAnalysis.SpecialType.System_Void:
                    return ElementKind.VoidType;
                case Microsoft.CodeAnalysis.SpecialType.System_Boolean:
                    return ElementKind.BooleanType;
                case Microsoft.CodeAnalysis.SpecialType.System_Char:
                    return ElementKind.CharType;
                case Microsoft.CodeAnalysis.SpecialType.System_SByte:
                    return ElementKind.SByteType;
                case Microsoft.CodeAnalysis.SpecialType.System_Byte:
                    return ElementKind.ByteType;
                case Microsoft.CodeAnalysis.SpecialType.System_Int16:
                    return ElementKind.Int16Type;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt16:
                    return ElementKind.UInt16Type;
                case Microsoft.CodeAnalysis.SpecialType.System_Int32:
                    return ElementKind.Int32Type;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt32:
                    return ElementKind.UInt32Type;
                case Microsoft.CodeAnalysis.SpecialType.System_Int64:
                    return ElementKind.Int64Type;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt64:
                    return ElementKind.UInt64Type;
                case Microsoft.CodeAnalysis.SpecialType.System_Decimal:
                    // Decimal gets the same kind as the default branch, not a numeric kind.
                    return ElementKind.ClassType;
                case Microsoft.CodeAnalysis.SpecialType.System_Single:
                    return ElementKind.Float32Type;
                case Microsoft.CodeAnalysis.SpecialType.System_Double:
                    return ElementKind.Float64Type;
                case Microsoft.CodeAnalysis.SpecialType.System_String:
                    return ElementKind.StringType;
                default:
                    // Types without a matching special type are classified by their Roslyn type
                    // kind; structs, classes and any other kind not listed fall through to
                    // ClassType.
                    switch (Symbol.TypeKind)
                    {
                        case TypeKind.Array:
                            return ElementKind.ArrayType;
                        case TypeKind.Delegate:
                            return ElementKind.FuncType;
                        case TypeKind.Enum:
                            return ElementKind.EnumType;
                        case TypeKind.Interface:
                            return ElementKind.MutableInterfaceType;
                        case TypeKind.TypeParameter:
                            return ElementKind.TypeParameter;
                        default:
                            return ElementKind.ClassType;
                    }
            }
        }

        /// <summary>
        /// Reference equality: two wrappers are equal only if they are the same object.
        /// </summary>
        public bool Equals(VL.Lang.Symbols.ITypeSymbol other) => this == other;

        ImmutableArray<IConcreteTypeSymbol> GetDirectSuperTypes()
        {
            using var result = Pooled.GetArrayBuilder<IConcreteTypeSymbol>();
            // These two platform types are held back so they can be appended after the base type
            // and the Object fallback.
            bool isIVLObject = false, isDisposable = false;
            var platformTypes = PlatformTypes;

            var symbol = Symbol;
            foreach (var i in symbol.Interfaces)
            {
                if (!ImportHelper.IsPublic(i))
                    continue;

                // The resolved type is compared by reference against the platform's own instances.
                var type = MakeInstanceType(i);
                if (type == platformTypes.IVLObject)
                    isIVLObject = true;
                else if (type == platformTypes.Disposable)
                    isDisposable = true;
                else
                    result.Value.Add(MakeInstanceType(i));
            }

            // For ref-like types the list holds only the public interfaces; base type, Object
            // fallback, IVLObject and Disposable are all left out.
            if (!symbol.IsRefLikeType)
            {
                // A ref struct can't have an explicit base type nor it can derive from System.Object
                if (symbol.BaseType != null && symbol.BaseType.SpecialType != Microsoft.CodeAnalysis.SpecialType.System_Object)
                    result.Value.Add(SymbolSourceProvider.GetTypeSymbol(symbol.BaseType));

                // Example: a class deriving directly from System.Object and implementing only
                // IDisposable reaches this check with a count of zero, because Disposable was held
                // back, so its result is Object followed by Disposable.
                if (result.Value.Count == 0 && symbol.SpecialType != Microsoft.CodeAnalysis.SpecialType.System_Object)
                    result.Value.Add(PlatformTypes.Object);

                if (isIVLObject)
                    result.Value.Add(platformTypes.IVLObject);

                if (isDisposable)
                    result.Value.Add(platformTypes.Disposable);
            }
                

            return result.ToImmutableAndFree();
        }

        /// <summary>
        /// Hook used for each public interface; the default resolves it through the symbol source
        /// provider like the base type.
        /// </summary>
        protected virtual IConcreteTypeSymbol MakeInstanceType(INamedTypeSymbol t) => SymbolSourceProvider.GetTypeSymbol(t);
    }
}
