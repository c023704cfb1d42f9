#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn;

static class PatchCompilerExtensions
{
    /// <summary>
    /// Returns the expression of the passed pin symbol or null if the pin isn't bound.
    /// </summary>
    public static string GetExpression(this PatchCompiler compiler, IDataHubSymbol symbol)
    {
        return compiler.BoundExpressions.GetValueOrDefault(symbol);
    }

    /// <summary>
    /// Associates an expression with a pin. That is, this expression will be used when the pin value is requested.
    /// </summary>
    public static void Bind(this PatchCompiler compiler, IDataHubSymbol symbol, string expression)
    {
        // Binding the same pin again overwrites the earlier expression.
        compiler.BoundExpressions[symbol] = expression;
    }

    /// <summary>
    /// Saves the bindings associated with the pins of the patch graph. Dispose the returned object to restore the bindings.
    /// </summary>
    public static IDisposable SaveBindings(this PatchCompiler compiler)
    {
        // Both dictionaries are snapshotted into pooled copies; restoring replaces the live
        // contents entirely, so bindings and locals added after the save are discarded on dispose.
        var bindings = ClonePooled(compiler.BoundExpressions);
        var locals = ClonePooled(compiler.Locals);
        return Disposable.Create(() =>
        {
            // Restoring copies back into the existing dictionary instances rather than swapping
            // them, so references held elsewhere to BoundExpressions and Locals stay valid.
            CopyToAndFree(bindings, compiler.BoundExpressions);
            CopyToAndFree(locals, compiler.Locals);
        });
    }

    static Pooled<Dictionary<TKey, TValue>> ClonePooled<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source) where TKey : notnull
    {
        var dict = Pooled.GetDictionary<TKey, TValue>();
        source.CopyTo(dict.Value);
        return dict;
    }

    static void CopyToAndFree<TKey, TValue>(this Pooled<Dictionary<TKey, TValue>> src, Dictionary<TKey, TValue> dst) where TKey : notnull
    {
        src.Value.CopyTo(dst);
        // The pooled copy is returned after restoring, so disposing the saved bindings a second
        // time would reuse a freed dictionary.
        src.Free();
    }

    static void CopyTo<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> src, Dictionary<TKey, TValue> dst) where TKey : notnull
    {
        // The target is cleared first because Add throws on a duplicate key.
        dst.Clear();
        foreach (var kv in src)
            dst.Add(kv.Key, kv.Value);
    }

    /// <summary>
    /// Returns the expression of the passed pin symbol or a default value if the pin isn't bound.
    /// </summary>
    public static string GetExpressionOrDefault(this PatchCompiler compiler, IPinSymbol pin)
    {
        // Unlike GetExpressionOrClrDefault, the fallback here goes through the compiler's own
        // Default for the pin type rather than a plain C# default expression.
        return compiler.GetExpression(pin) ?? compiler.Default(pin.Type);
    }

    /// <summary>
    /// Returns the expression of the passed pin symbol or a default value derived from its CLR type if the pin isn't bound.
    /// </summary>
    public static string GetExpressionOrClrDefault(this PatchCompiler compiler, IPinSymbol pin)
    {
        return compiler.GetExpression(pin) ?? GetClrDefault(compiler, pin.Type);
    }

    public static string GetClrDefault(this PatchCompiler compiler, ITypeSymbol type)
    {
        return SyntaxFactoryUtils.DefaultExpression(compiler.GetTypeExpression(type));
    }

    public static string CreateTuple(this PatchCompiler compiler, IEnumerable<string> typeArguments, IEnumerable<string> arguments)
    {
        var invocationExpression = SyntaxFactoryUtils.InvocationExpression(
            SyntaxFactoryUtils.MemberAccessExpression(
                compiler.GetTypeExpression(typeof(Tuple)),
                SyntaxFactoryUtils.GenericName("Create", typeArguments.ToList())),
            arguments.ToList());
        return invocationExpression;
    }

    /// <summary>
    /// Produces an integer expression that represents the count of an instantiation of
    /// a given <paramref name="type"/> bound to variable name <paramref name="collection"/>
    /// </summary>
    /// <param name="collection">The name of the variable bound to a collection</param>
    /// <param name="type">The collection type</param>
    /// <param name="elementType">The item type of the collection, e.g. for a List&lt;int>, this would be <c>Int32</c></param>
    /// <param name="compiler">The instance of the PatchCompiler</param>
    /// <returns>An expression that resolves to an integer representing the count of items in the collection</returns>
    public static string GetCollectionCount(this string collection, ITypeSymbol type, PatchCompiler compiler, ITypeSymbol elementType)
    {
        var platformTypes = compiler.PlatformTypes;
        // Arrays and ImmutableArray expose Length, not Count, so they get a separate branch.
        if (type is IConcreteTypeSymbol concreteType 
            && (concreteType.IsArray() || concreteType.Definition == platformTypes.ImmutableArray))
        {
            return SyntaxFactoryUtils.MemberAccessExpression(collection, "Length");
        }
        else if (type is ITypeParameterSymbol tp 
                 && tp.TypeConstraints.Length > 1) // Multiple type constraints means we should cast to a more specific type since .Count is ambiguous
        {
            // Several constraints can each expose a Count member, so the call would be ambiguous;
            // casting to IReadOnlyList of the element type picks one. This relies on every such
            // parameter's instances being castable to that interface.
            ConcreteTypeInstanceSymbol alwaysIReadOnlyList = platformTypes.IReadOnlyList.CreateInstance(new[] { elementType });
            // The cast is parenthesized before member access so that .Count binds to the cast
            // result and not to the variable name inside the cast.
            return SyntaxFactoryUtils.MemberAccessExpression("(" + SyntaxFactoryUtils.CastExpression(compiler.GetTypeExpression(alwaysIReadOnlyList), collection) + ")", "Count");
        }
        return SyntaxFactoryUtils.MemberAccessExpression(collection, "Count");
    }
}
