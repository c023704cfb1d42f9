using System;
using System.Linq;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using VL.Lang.Symbols;
using Xunit;
using Xunit.Abstractions;

namespace VL.Lang.Tests
{
    [Collection(SessionHost.Collection)]
    public class ProbeTmp
    {
        readonly ITestOutputHelper output;
        public ProbeTmp(ITestOutputHelper output) { this.output = output; }

        void Dump(string when, VLSession session)
        {
            var c = session.LatestCompilation;
            var p = c.SymbolSourceProvider;
            var t = p.GetTypeSymbol(typeof(VL.AppServices.Hotswap.SwappableVLObject<>));
            var src = p.GetAssemblySymbolSource(typeof(VL.AppServices.Hotswap.SwappableVLObject<>).Assembly);
            output.WriteLine($"{when}: provider={p.GetHashCode()} lockfile={p.LockFileResolver?.GetHashCode()} core={ReferenceEquals(p, p.Platform.CoreSymbolSourceProvider)} type={t} dummy={t.IsDummy()} src={src?.GetHashCode()} srcprov={src?.SymbolSourceProvider.GetHashCode()} asm={src?.AssemblySymbol} unused={t.IsUnused}");
            var ivl = (ImportedConcreteTypeSymbol)p.GetTypeSymbol(typeof(VL.Core.IVLObject));
            foreach (var o in ivl.OperationDefinitions.OfType<VL.Lang.Platforms.Roslyn.IImportedNodeDefinitionSymbol>())
            {
                output.WriteLine($"  op {o} resolvable={o.TypesAreResolveable}");
                if (o is ImportedOperationDefinitionSymbol io)
                    foreach (var ty in new[] { io.Symbol.ReturnType }.Concat(io.Symbol.Parameters.Select(x => x.Type)))
                        output.WriteLine($"     {ty} kind={ty.TypeKind} asm={ty.ContainingAssembly?.Identity} err={(ty as Microsoft.CodeAnalysis.IErrorTypeSymbol)?.CandidateReason}");
            }
            output.WriteLine("  refs of VL.Core symbol: " + string.Join(", ", ivl.Symbol.ContainingAssembly.Modules.First().ReferencedAssemblies.Select(a => a.Name)));
        }

        void Walk(IConcreteTypeSymbol t, string indent, int depth)
        {
            if (depth > 6) return;
            foreach (var b in t.DirectSuperTypes)
            {
                output.WriteLine($"{indent}{b} ({b.GetType().Name}) unused={b.IsUnused} dummy={b.IsDummy()}");
                if (b is IConcreteTypeSymbol c) Walk(c, indent + "  ", depth + 1);
            }
        }

        [Fact]
        public void Probe() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var solution = await host.Session.RestoreAsync();
            await host.Session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents);
            Dump("empty", host.Session);
            var path = host.CopyDocument("AddAndCount.vl");
            await host.Session.LoadDocumentAsync(path);
            Dump("loaded", host.Session);
        });
    }
}
