/*
 * Turns the session's language-level compilations into CIL compilations and keeps the newest one
 * available to the runtime. A new compilation from the session, or a change to the runtime
 * settings, makes UpdateAsync build a successor from the latest CIL compilation on a worker
 * thread. It swaps the successor in with a compare-exchange and raises CompilationUpdated so
 * handlers can hot-swap the running program. Symbol sources are cached per location in an
 * immutable dictionary. When the importer invalidates a module, its entries are removed and
 * dependencies on its assembly are touched so they recompile. Two wrapping factories are published
 * to VLFactory and follow the runtime's factory swaps.
 */
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VL.Core;
using VL.Lang.Helper;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.Platforms.CIL
{
    public class Platform : IPlatform, IDisposable
    {
        /// <summary>
        /// The compilation swapped in most recently. UpdateCompilation replaces it only by
        /// compare-exchange against the compilation a build started from, so a slower, older build
        /// cannot overwrite a newer one.
        /// </summary>
        private CilCompilation FLatestCompilation;
        /// <summary>
        /// Options for the next build. Settings_Changed rewrites it, and UpdateAsync reads it once
        /// before it starts building.
        /// </summary>
        private CompilationOptions FCurrentOptions;
        /// <summary>
        /// These wrappers stay the same objects for the platform's lifetime, so callers holding
        /// VLFactory.SystemFactory or UserFactory keep working across hot swaps.
        /// </summary>
        private readonly HotSwapAwareFactory FSystemFactory;
        private readonly HotSwapAwareFactory FUserFactory;

        public VLSession Session { get; }

        public HostEnvironment Host { get; }

        public Importer Importer { get; }

        public IPlatformTypes PlatformTypes { get; }

        public const string PLATFORM_NAME = "CIL";
        public string PlatformName => PLATFORM_NAME;

        // Can't use ConcurrentDictionary due https://github.com/dotnet/corefx/issues/2671
        ImmutableDictionary<string, ISymbolSource> FSymbolSources = ImmutableDictionary<string, ISymbolSource>.Empty;

        public Platform(VLSession session)
        {
            Session = session;
            Host = new HostEnvironment();
            Importer = new Importer(this);
            PlatformTypes = new PlatformTypes(Host, Importer);

            // The first CIL compilation is built synchronously from the session's current
            // compilation, with no cancellation and empty file scopes. The factories are then
            // created from it before the event subscriptions below.
            var solution = session.CurrentSolution;
            var fixedCompilationSettings = VL.UI.Core.Settings.Default;
            FCurrentOptions = new CompilationOptions(fixedCompilationSettings.RuntimeSupport, fixedCompilationSettings.RuntimePauseOnError);
            FLatestCompilation = new CilCompilation(this, solution.Compilation, FCurrentOptions, CancellationToken.None, fileScopes: ImmutableHashSet<uint>.Empty);

            RuntimeHost = new RuntimeHost(this);
            VLFactory.SystemFactory = FSystemFactory = new HotSwapAwareFactory(FLatestCompilation.SystemFactory);
            VLFactory.UserFactory = FUserFactory = new HotSwapAwareFactory(FLatestCompilation.UserFactory);
            Session.CompilationUpdated += Session_CompilationUpdated;
            Settings.Default.Changed += Settings_Changed;
            Importer.ModuleInvalidated += Importer_ModuleInvalidated;

            // Subscribe to changes to dynamic enums
            AnyDynamicEnumDefinitionChanged
                .EnumDefinitionChanged
                .Subscribe(UpdateDynamicEnumDependency);
        }

        /// <summary>
        /// When a dynamic enum's definition changes, this touches every dependency whose module
        /// assembly has the same simple name as the enum's assembly. It then pushes the solution as
        /// a TweakLast update on the session's main context.
        /// </summary>
        void UpdateDynamicEnumDependency(VL.Lib.Collections.DynamicEnumDefinitionChangedInfo info)
        {
            Session.MainContext.Post(async _ =>
            {
                var assemblyName = info.EnumType.Assembly.GetName().Name;
                var solution = Session.CurrentSolution.UpdateChildren(doc => doc.UpdateChildren(dep =>
                {
                    // Only dependencies whose remote symbol source is a ModuleSymbolSource have an
                    // assembly. All others give null and are left unchanged.
                    var assembly = (dep.GetSymbol() as VL.Lang.Symbols.IDependencySymbol)?.RemoteSymbolSource is ModuleSymbolSource s ? s.Assembly : null;
                    return assembly != null && assembly.Name.Value == assemblyName ? dep.Touch() : dep;
                }));
                await Session.UpdateAsync(solution, SolutionUpdateKind.TweakLast);
            }, null);
        }

        /// <summary>
        /// New options are derived from the latest compilation's options, not from FCurrentOptions.
        /// UpdateAsync then re-runs on that compilation's own PreCompilation, so only the options
        /// differ. A default token means this rebuild cannot be cancelled.
        /// </summary>
        private async void Settings_Changed(object sender, EventArgs e)
        {
            var settings = VL.UI.Core.Settings.Default;
            var c = FLatestCompilation;
            FCurrentOptions = c.Options.With(settings.RuntimeSupport, settings.RuntimePauseOnError);
            await UpdateAsync(default, null, c.Compilation);
        }

        /// <summary>
        /// Awaits every CompilationUpdated handler while IsDoingHotSwap is set, and the finally
        /// block clears the flag. Cancellation is swallowed, and other exceptions are only traced,
        /// so the caller's await always completes. LastHotSwapDuration is updated only when the
        /// handlers finish without throwing.
        /// </summary>
        async Task OnCompilationUpdated(CancellationToken token, IProgress<LoadMessage> progress, CilCompilation compilation)
        {
            Session.IsDoingHotSwap = true;
            try
            {
                progress?.Report(new LoadMessage(null, "Swapping"));

                // Measure how long it takes to update the whole program
                var start = DateTime.UtcNow;
                await CompilationUpdated.InvokeAsync(this, new TargetCompilationUpdateEventArgs(token, progress, compilation));
                Session.LastHotSwapDuration = DateTime.UtcNow - start;
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
            }
            finally
            {
                Session.IsDoingHotSwap = false;
            }
        }

        private void Importer_ModuleInvalidated(Importer sender, ModuleSymbolSource args)
        {
            Session.MainContext.Post(async _ =>
            {
                // The removal is published by compare-exchange against the snapshot taken here. If
                // another thread changed FSymbolSources in between, both the removal and the
                // touching below are skipped.
                var originalSymbolSources = FSymbolSources;
                var symbolSourcesMutable = originalSymbolSources.ToBuilder();
                // Several locations may map to the same source, so every key whose value is this
                // module is removed, not just one.
                symbolSourcesMutable.RemoveRange(originalSymbolSources.Where(e => e.Value == args).Select(e => e.Key));
                var symbolSourcesUpdated = Interlocked.CompareExchange(ref FSymbolSources, symbolSourcesMutable.ToImmutable(), originalSymbolSources) == originalSymbolSources;
                if (symbolSourcesUpdated)
                {
                    var assembly = args.Assembly;
                    // Something's wrong with the module -> touch all dependencies to this module
                    var updated = Session.CurrentSolution.UpdateChildren(doc => doc.UpdateChildren(dep =>
                    {
                        var a = (dep.GetSymbol() as VL.Lang.Symbols.IDependencySymbol)?.RemoteSymbolSource is ModuleSymbolSource s ? s.Assembly : null;
                        // Unlike the dynamic-enum path, dependencies are matched by comparing the
                        // assembly object itself, not its name.
                        return a != null && a == assembly ? dep.Touch() : dep;
                    }));
                    await Session.UpdateAsync(updated, SolutionUpdateKind.TweakLast);
                }
            }, null);
        }

        /// <summary>
        /// True while at least one UpdateAsync call is running, including its hot-swap phase.
        /// </summary>
        public bool IsPreparingCompilation => FBackgroundCompilationsCount > 0;

        private int FBackgroundCompilationsCount;

        private async Task Session_CompilationUpdated(object sender, CompilationUpdateEventArgs e)
        {
            await UpdateAsync(e.Token, e.Progress, e.Compilation);
        }

        /// <summary>
        /// Snapshots the latest compilation, its entry points and the current options. It builds
        /// the successor on the thread pool by applying the new PreCompilation and then the
        /// options. If another update swapped in first, the compare-exchange in UpdateCompilation
        /// fails and this result is dropped.
        /// </summary>
        public async Task UpdateAsync(
            CancellationToken token,
            IProgress<LoadMessage> progress,
            PreCompilation compilation)
        {
            FBackgroundCompilationsCount++;
            Session.IsDoingPlatformCompilation = true;
            try
            {
                var currentCompilation = FLatestCompilation;
                var entryPoints = currentCompilation.EntryPointIds;
                var options = FCurrentOptions;
                var newCompilation = await Task.Run(() => currentCompilation.WithCompilation(compilation, entryPoints, token, progress).WithOptions(options), token);

                // The flag is cleared as soon as the background build ends, so it covers only
                // building, not the hot swap. The finally block clears it again on the cancel and
                // error paths.
                Session.IsDoingPlatformCompilation = false;

                // A cancellation that arrives after the build but before the swap discards the
                // finished compilation.
                token.ThrowIfCancellationRequested();
                await UpdateCompilation(token, progress, currentCompilation, newCompilation);
            }
            catch (OperationCanceledException)
            {
                // Skipped updating because cancelled
            }
            finally
            {
                Session.IsDoingPlatformCompilation = false;
                FBackgroundCompilationsCount--;
            }
        }

        public void Dispose()
        {
        }

        #region IPlatform Implementation
        public event EventHandlingContinuation<TargetCompilationUpdateEventArgs> CompilationUpdated;

        public IRuntimeHost RuntimeHost { get; set; }

        public IVLFactory SystemFactory => FSystemFactory;
        public IVLFactory UserFactory => FUserFactory;

        public CilCompilation LatestCompilation => FLatestCompilation;
        ITargetCompilation IPlatform.LatestCompilation => LatestCompilation;
        #endregion

        public ISymbolSource GetSymbolSource(string location)
        {
            // Atomically looks up or imports the symbol source for a location, so only one result
            // is stored per location even when callers race.
            return ImmutableInterlocked.GetOrAdd(ref FSymbolSources, location, l => Importer.Import(l));
        }

        /// <summary>
        /// Swaps against whatever is latest at the moment of the call, without progress reporting.
        /// </summary>
        public Task<CilCompilation> UpdateCompilation(CancellationToken token, CilCompilation compilation)
        {
            return UpdateCompilation(token, null, FLatestCompilation, compilation);
        }

        /// <summary>
        /// Returns the compilation that is current afterwards. That is the new one if the swap
        /// succeeded, otherwise whichever compilation won the race.
        /// </summary>
        async Task<CilCompilation> UpdateCompilation(
            CancellationToken token,
            IProgress<LoadMessage> progress,
            CilCompilation originalCompilation,
            CilCompilation newCompilation)
        {
            // Swap it!
            if (Interlocked.CompareExchange(ref FLatestCompilation, newCompilation, originalCompilation) == originalCompilation)
            {
                await OnCompilationUpdated(token, progress, newCompilation);
                return newCompilation;
            }
            else
                return FLatestCompilation;
        }

        #region We don't have metadata import for CIL
        /// <summary>
        /// Returns null when the symbol cannot be mapped to a closed CCI type.
        /// </summary>
        public Type GetCompileTimeConstantClrType(ITypeSymbol type)
        {
            var cciType = GetCompileTimeConstantCciType(type);
            if (cciType != null)
                return Host.GetClrType(cciType);
            return null;
        }

        /// <summary>
        /// We can't really handle the open generic case here, but need to do that at runtime
        /// </summary>
        private ITypeReference GetCompileTimeConstantCciType(ITypeSymbol type)
        {
            // For a nested type inside a specialized generic, the containing type is mapped first
            // and the unspecialized nested definition is then specialized against it. The
            // containing type's resolved form decides how: a generic instance, a specialized
            // nested definition, or anything else.
            if (type is SpecializedNestedTypeSymbol specializedNestedType)
            {
                var specializedContainingType = GetCompileTimeConstantCciType(specializedNestedType.ContainingType);
                if (specializedContainingType == null)
                    return null;
                var unspecializedNestedType = GetCompileTimeConstantCciType(specializedNestedType.Definition).ResolvedType as INestedTypeDefinition;
                if (specializedContainingType.ResolvedType is GenericTypeInstance g)
                {
                    return g.SpecializeMember(unspecializedNestedType, Host.InternFactory) as ITypeDefinition;
                }
                else if (specializedContainingType.ResolvedType is SpecializedNestedTypeDefinition d)
                {
                    return d.SpecializeMember(unspecializedNestedType, Host.InternFactory) as ITypeDefinition;
                }
                else
                {
                    return TypeHelper.SpecializeTypeReference(unspecializedNestedType, specializedContainingType, Host.InternFactory);
                }
            }
            else if (type is GenericTypeInstanceSymbol g)
            {
                // Rank 1 maps to Vector45 and other ranks to Matrix45. For example, a rank-2 array
                // of Int32 becomes Matrix45(Int32, 2, Host).
                if (g.IsArray())
                {
                    var rank = g.Rank;
                    var elementType = GetCompileTimeConstantCciType(g.GetElementType());
                    return rank == 1 ? (ITypeReference)new Vector45(elementType, Host) : (ITypeReference)new Matrix45(elementType, rank, Host);
                }
                else
                {
                    var unspecializedType = GetCompileTimeConstantCciType(g.Definition).ResolvedType as INamedTypeDefinition;
                    if (unspecializedType == null)
                        return null;

                    var args = g.Arguments.Select(a => GetCompileTimeConstantCciType(a)).ToList();
                    // If any type argument cannot be mapped, the whole instance is null. For
                    // example, an instance with an open type parameter as one argument yields
                    // null.
                    return args.Any(a => a == null) ? null : GenericTypeInstance.GetGenericTypeInstance(unspecializedType, args, Host.InternFactory);
                }
            }
            else
            {
                // Any other symbol is unwrapped from forwarding and scoping. Only imported type
                // symbols give a definition, and everything else gives null.
                return (type.Unforward().Unscope() as ImportedTypeSymbol)?.Definition;
            }
        }
        #endregion

        /// <summary>
        /// Forwards every IVLFactory call to CurrentFactory. On RuntimeGraph.Swapping it replaces
        /// CurrentFactory when the incoming factory's domain equals its own, so the system and user
        /// wrappers each follow only their own domain.
        /// </summary>
        class HotSwapAwareFactory : IVLFactory
        {
            public HotSwapAwareFactory(IVLFactory current)
            {
                if (current == null)
                    throw new ArgumentNullException("current");

                CurrentFactory = current;
                RuntimeGraph.Swapping += (s, factory) =>
                {
                    // Domain is read from the factory being replaced, so the new factory is
                    // matched against the domain in use before the swap.
                    if (factory.Domain == Domain) CurrentFactory = factory;
                };
            }

            public IVLFactory CurrentFactory { get; private set; }
            public FactoryDomain Domain => CurrentFactory.Domain;

            public object GetDefaultValue(Type type) => CurrentFactory.GetDefaultValue(type);
            public object CreateInstance(Type type, NodeContext nodeContext) => CurrentFactory.CreateInstance(type, nodeContext);
            public Type GetTypeByName(string name) => CurrentFactory.GetTypeByName(name);
            public IVLTypeInfo GetTypeInfo(Type type) => CurrentFactory.GetTypeInfo(type);
            public bool IsKnownType(Type type) => CurrentFactory.IsKnownType(type);
            public void RegisterService(Type forType, Type serviceType, Func<object, object> createService) => CurrentFactory.RegisterService(forType, serviceType, createService);
            public Func<object, object> GetServiceFactory(Type forType, Type serviceType) => CurrentFactory.GetServiceFactory(forType, serviceType);

            public override string ToString() => Domain.ToString();
        }
    }
}
