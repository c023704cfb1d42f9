/*
 * Maps VL symbols to compiled CLR types, methods and assemblies, and maps CLR types back to VL
 * types. It also emits source for a node and builds a follow-up compilation asynchronously from a
 * pre-compilation. Element messages can be extracted from an exception thrown during compilation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using VL.Core;
using VL.Core.CompilerServices;

namespace VL.Lang.Symbols
{
    public interface ITargetCompilation
    {
        /// <summary>
        /// Returns the compiled type from the given type symbol.
        /// </summary>
        /// <param name="type">The VL type symbol to be resolved.</param>
        /// <returns></returns>
        Type GetClrType(ITypeSymbol type);

        /// <summary>
        /// The witness parameter defaults to null, so a caller can pass only the operation.
        /// </summary>
        MethodInfo GetClrMethod(IOperationDefinitionSymbol operation, Type witness = null);

        IConcreteTypeSymbol GetVlType(Type type);

        string EmitSource(VL.Model.Node definition);

        /// <summary>
        /// Returns a task of a target compilation; the token cancels the work and progress receives
        /// load messages along the way.
        /// </summary>
        Task<ITargetCompilation> WithCompilationAsync(PreCompilation compilation, CancellationToken token, IProgress<VL.Model.LoadMessage> progress);

        ImmutableArray<RawAssembly> Assemblies { get; }

        ImmutableArray<RawAssembly> MostRecentAssemblies { get; }

        /// <summary>
        /// Maps one of the raw assemblies back to the project symbol it belongs to.
        /// </summary>
        IProjectSymbol GetProject(RawAssembly assembly);

        Assembly GetImplementingAssembly(ICategorizableSymbol symbol);

        IEnumerable<Assembly> GetExtensionAssemblies();

        PreCompilation Compilation { get; }

        /// <summary>
        /// Returns a mutable list of the messages taken from the exception.
        /// </summary>
        List<Message> ExtractElementMessages(Exception exception);
    }
}
