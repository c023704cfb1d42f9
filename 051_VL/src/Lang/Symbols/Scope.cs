/*
 * Resolves symbols by searching an ordered, immutable stack of layers. Scope walks its layers in
 * order and skips extended layers unless asked, to find symbol-source entries, type parameters,
 * categories and typed symbols. Each found symbol is wrapped in a ResolveResult that records
 * success, the entry it came through and an error message built only when read. A per-thread
 * current scope is swapped in by MakeCurrent and restored by disposing the returned handle.
 * GetTypeList turns type lookups into autocompletion suggestions for a partly typed, possibly
 * generic, type name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using VL.Core.Utils;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;

namespace VL.Lang.Symbols
{
    public readonly struct ResolveResult<T> where T : class, ICategorizableSymbol
    {
        /// <summary>
        /// Holds the error so a Message is only built when ErrorMessage is first read; it is null
        /// for successes and for errors created without a message.
        /// </summary>
        readonly Lazy<Message>? lazyError;

        public static ResolveResult<T> FromSuccess(T resolvedSymbol, LayerEntry? foundVia = null, bool foundFast = false)
        {
            return new ResolveResult<T>(true, resolvedSymbol, null, foundVia, foundFast, 0);
        }

        public static ResolveResult<T> FromError(T resolvedSymbol, Message? errorMessage, LayerEntry? foundVia = null, bool foundFast = false, int errorSeverity = 0, AdaptiveResultTrouble trouble = AdaptiveResultTrouble.Other)
        {
            // Wraps an already built message in a Lazy so both error overloads store the same
            // shape.
            return new ResolveResult<T>(false, resolvedSymbol, errorMessage != null ? new Lazy<Message>(() => errorMessage) : null, foundVia, foundFast, errorSeverity, trouble);
        }

        public static ResolveResult<T> FromError(T resolvedSymbol, Func<Message>? errorMessage, LayerEntry? foundVia = null, bool foundFast = false, int errorSeverity = 0, AdaptiveResultTrouble trouble = AdaptiveResultTrouble.Other)
        {
            // The factory runs at most once, on the first ErrorMessage read, and its value is
            // cached by the Lazy.
            return new ResolveResult<T>(false, resolvedSymbol, errorMessage != null ? new Lazy<Message>(errorMessage) : null, foundVia, foundFast, errorSeverity, trouble);
        }

        ResolveResult(bool success, T resolvedSymbol, Lazy<Message>? error, LayerEntry? foundVia, bool foundFast, int severity, AdaptiveResultTrouble trouble = AdaptiveResultTrouble.Other)
        {
            Success = success;
            ResolvedSymbol = resolvedSymbol;
            FoundVia = foundVia;
            FoundFast = foundFast;
            this.lazyError = error;
            Severity = severity;
            Trouble = trouble;
        }

        public T ResolvedSymbol { get; }
        public LayerEntry? FoundVia { get; }
        public Message? ErrorMessage => lazyError?.Value;
        public bool FoundFast { get; }
        public int Severity { get; }
        internal AdaptiveResultTrouble Trouble { get; }

        public bool Success { get; }
    }    

    public record Scope(
        PreCompilation Compilation, 
        ImmutableArray<Layer> Layers)
    {
        /// <summary>
        /// Compilation is null here, which is why PlatformTypes reads it with a null-conditional.
        /// </summary>
        public static Scope Empty { get; } = new Scope(null!, ImmutableArray<Layer>.Empty);

        /// <summary>
        /// Each thread has its own copy, so Current is null on a thread until MakeCurrent runs
        /// there.
        /// </summary>
        [ThreadStatic]
        static Scope currentScope;

        public static Scope Current => currentScope;

        public static Scope New(PreCompilation compilation, params Layer[] layers) => new Scope(compilation, layers.ToImmutableArray());

        public static Scope ForSingleEntry(PreCompilation compilation, LayerEntry entry) => New(compilation, Layer.New(entry));

        public static Scope ForPatch(DocSymbols document, IEnumerable<ITypeParameterSymbol> typeParameters)
        {
            var lockingSource = SymbolSource.New(_ => typeParameters, "Patch", symbolSourceProvider: document.SymbolSourceProvider);
            var lockingEntries = ImmutableArray.Create(
                new LayerEntry(lockingSource, true, ImmutableQueue<SymbolSourceReference>.Empty)
                );
            // Insert returns a new array with the Patch layer ahead of the document's default
            // layers, so its type parameters are searched first and GetTypeParameters finds it at
            // index 0.
            return new Scope(document.Compilation, document.DefaultScope.Layers.Insert(0, new Layer(lockingEntries, "Patch", false)));
        }

        public IPlatformTypes? PlatformTypes => Compilation?.PlatformTypes;

        public IDisposable MakeCurrent()
        {
            // The previous scope is captured so nested calls unwind correctly: each handle
            // restores what was current before it, so handles should be disposed in reverse order
            // and on the same thread, since the field is per-thread.
            var originalScope = Current;
            currentScope = this;
            return Disposable.Create(originalScope, s => currentScope = s);
        }

        /// <summary>
        /// Returns the first matching entry in layer order, or null when no layer in range has a
        /// source with that identifier.
        /// </summary>
        public LayerEntry? GetEntryForSymbolSource(string name, bool includeExtended)
        {
            foreach (var layer in Layers)
            {
                if (includeExtended || !layer.IsExtended)
                {
                    var entry = layer.Entries.FirstOrDefault(e => e.SymbolSource.Identifier == name);
                    if (entry != null)
                    {
                        return entry;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each layer narrowed to its entries of the named symbol source (layers without one are dropped).
        /// </summary>
        public IEnumerable<Layer> GetLayersForSymbolSource(string name)
        {
            foreach (var layer in Layers)
            {
                var entries = layer.Entries.Where(e => e.SymbolSource.Identifier == name).ToImmutableArray();
                if (entries.Length > 0)
                    yield return layer with { Entries = entries };
            }
        }

        /// <summary>
        /// Unlike GetEntryForSymbolSource, this compares the name against every source along each
        /// entry's reference path. The break yields an entry at most once even when several path
        /// elements match.
        /// </summary>
        public IEnumerable<LayerEntry> GetEntriesForLastDependencyOrLastSymbolSource(string name, bool includeExtended)
        {
            foreach (var layer in Layers)
            {
                if (!includeExtended && layer.IsExtended)
                    continue;

                foreach (var entry in layer.Entries)
                {
                    foreach (var pathElement in entry.Path)
                    {
                        var source = pathElement.ReferencedSymbolSource;

                        if (source.Identifier == name)
                        {
                            yield return entry;
                            break;
                        }
                    }
                }
            }
        }

        public IEnumerable<ITypeParameterSymbol> GetTypeParameters(string name)
        {
            var layer = Layers.ElementAtOrDefault(0);
            // Yields only when the first layer is named Patch, as ForPatch builds it; an empty
            // Layers array gives null here and nothing is yielded.
            if (layer?.Name == "Patch")
            {
                foreach (var entry in layer.Entries)
                {
                    foreach (var symbol in entry.SymbolSource.DefinedSymbols[name])
                    {
                        if (symbol is ITypeParameterSymbol tp)
                        {
                            yield return tp;
                        }
                    }
                }
            }
        }

        public bool IsVisibleFromOutside(ISymbolSource symbolSource)
        {
            // True when some entry holds this exact source instance and was reached directly
            // (empty path) or only through forward references.
            return Layers.Any(l => l.Entries.Any(e =>
            {
                return ReferenceEquals(e.SymbolSource, symbolSource)
                    && (e.Path.IsEmpty || e.Path.All(r => r.IsForward));
            }));
        }

        public IEnumerable<ResolveResult<CategoryAndSmell>> GetCategories(string name, bool matchSubString = false, Func<string, bool>? matcher = null)
        {
            return GetSymbols<CategoryAndSmell>(name, matchSubString, includeExtended: false, matcher);
        }

        public IEnumerable<ResolveResult<T>> GetSymbols<T>(string? name = null, bool matchSubString = false, bool includeExtended = false, Func<string, bool>? matcher = null) 
            where T : class, ICategorizableSymbol
        {
            // One pooled set is passed to every layer's lookup, so what it gathers carries across
            // layers. The using returns it to the pool when enumeration finishes or the enumerator
            // is disposed.
            using var pooledDefs = Pooled.GetHashSet<T>();
            // A null name means listing without a fixed name, so substring matching is forced on.
            if (name == null)
                matchSubString = true;
                
            foreach (var layer in Layers)
            {
                if (!includeExtended && layer.IsExtended)
                    continue;

                foreach (var s in layer.GetSymbols<T>(name, matchSubString, pooledDefs.Value, matcher))
                {
                    yield return s;
                }
            }
        }

        public IEnumerable<AutoCompletionSuggestion> GetTypeList(string subString, string? remainingString = null)
        {
            if (string.IsNullOrEmpty(subString))
                yield break;
            
            // Cut off since subString is always inserted without its prefix
            var subStringStart = subString.LastIndexOfAny(new[] { '<', ',' });
            // Example: "List<Spr" has '<' at index 4, so subString becomes "Spr" and insertRange
            // is 5..8.
            if (subStringStart >= 0)
                subString = subString.Substring(subStringStart + 1);
            
            // This is the offset of the first '>' or ',' after the caret, or -1 when there is none
            // or no remaining text.
            var closingBracket = remainingString?.IndexOfAny(new[] { '>', ',' }) ?? -1;
            // Brackets for type arguments are added unless the text after the caret already starts
            // with '<'.
            var insertTypeArgs = remainingString == null || remainingString.Length == 0 || remainingString[0] != '<';
            var insertRange = (subStringStart + 1)..(subStringStart + 1 + subString.Length);

            // The matcher keeps names that start with subString, ignoring case. Hidden types are
            // dropped, and the rest are grouped by name and ordered by name.
            var results = GetSymbols<ITypeSymbol>(subString, matchSubString: true, matcher: s => s.StartsWith(subString, StringComparison.OrdinalIgnoreCase))
                .Select(r => r.ResolvedSymbol)
                .Where(t => !t.Smell.IsHidden())
                .GroupBy(t => t.Name)
                .OrderBy(g => g.Key);

            foreach (var group in results)
            {
                // When group.Many() holds, the category is appended to the text so types sharing a
                // name can be told apart.
                var includeCategory = group.Many();
                foreach (var type in group)
                {
                    yield return Convert(type, includeCategory, insertRange, closingBracket, insertTypeArgs);
                }
            }

            static AutoCompletionSuggestion Convert(ITypeSymbol type, bool includeCategory, Range insertRange, int closingBracketPos, bool insertTypeArgs)
            {
                var text = includeCategory ? $"{type.Name} [{type.ParentCategory.Category.FullName}]" : (string)type.Name;
                var caretPosition = insertRange.Start.Value + text.Length;

                if (insertTypeArgs && type is IConcreteTypeSymbol classType && classType.Parameters.Length > 0)
                {
                    // Example: a type with 3 parameters gets 2 commas, giving "Name<,,>". The
                    // caret lands just after '<'.
                    var nameToInsert = $"{text}<{string.Concat(Enumerable.Repeat(',', Math.Max(classType.Parameters.Length - 1, 0)))}>";
                    return new AutoCompletionSuggestion(text, nameToInsert, caretPosition + 1, insertRange); /* +1 since we also allow direct input of "<" */
                }
                else
                {
                    // When '>' or ',' directly follows the caret, the caret is moved past it.
                    if (closingBracketPos == 0)
                        caretPosition++;

                    var nameToInsert = text;
                    return new AutoCompletionSuggestion(text, nameToInsert, caretPosition, insertRange);
                }
            }
        }
    }
}
