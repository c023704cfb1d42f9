/*
 * Implements the platform interface for GLSL just far enough to set up symbols and a backend
 * compiler. Initialize(SymbolHost) creates the type mapper, the symbol collector, the platform
 * types and the compiler in a fixed order and exposes them through properties. Most other members,
 * covering runtime values, marshalling, export, lib paths and target compilation, throw
 * NotSupportedException or NotImplementedException, so no runtime host or target assembly comes
 * from this platform.
 */
using System;
using System.Threading;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols.Errors;

namespace VL.Lang.Platforms.GLSL
{
    class Platform : IPlatform, IDisposable
    {
        #region IPlatform
        /// <summary>
        /// Session-based setup throws; only the SymbolHost overload initializes this platform.
        /// </summary>
        public void Initialize(VLSession project)
        {
            throw new System.NotSupportedException();
        }

        public string PlatformName
        {
            get { return "GLSL"; }
        }

        public void Initialize(SymbolHost symbolHost)
        {
            SymbolHost = symbolHost;

            // Before anything else because we're using it
            TypeMapper = new TypeMapper(symbolHost, this);

            // Before RegisterSymbols because this compiles symbols on demand, which needs the platform types
            SymbolCollector = new SymbolCollector(this);
            // PlatformTypes only keeps the collector and looks types up by name on each read, so
            // it can be created before any symbols are loaded.
            PlatformTypes = new PlatformTypes(SymbolCollector);

            // Do not unify these two calls, we need LoadSymbols to be called on all platforms first for scenarios like code-inlining
            // in order to have the FriendlyFullName set correctly
            SymbolCollector.LoadSymbols(); 
            SymbolCollector.RegisterSymbols(); 

            // The compiler is created last and receives the mapper and the collector after the
            // symbols are loaded and registered.
            Compiler = new BackendCompiler(this, symbolHost, TypeMapper, SymbolCollector);
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// These properties stay null until Initialize(SymbolHost) runs; the private setters mean
        /// only that method assigns them.
        /// </summary>
        public SymbolHost SymbolHost { get; private set; }

        public SymbolCollector SymbolCollector { get; private set; }

        public BackendCompiler Compiler { get; private set; }

        internal TypeMapper TypeMapper { get; private set; }

        public PlatformTypes PlatformTypes { get; private set; }

        /// <summary>
        /// With an explicit implementation these members are reachable only through IPlatform, and
        /// reading them throws.
        /// </summary>
        IRuntimeHost IPlatform.RuntimeHost
        {
            get { throw new NotSupportedException(); }
        }

        // This should be taken out of the interface - we're not producing an IL assembly here
        ITargetCompilation IPlatform.LatestCompilation
        {
            get { throw new NotSupportedException(); }
        }

        ISymbolSource IPlatform.GetSymbolSource(string location)
        {
            throw new NotImplementedException();
        }

        public string ProbeFile(string location)
        {
            throw new NotImplementedException();
        }

        public bool IsInLibPaths(string fullPath)
        {
            throw new NotImplementedException();
        }

        public string GetRelativeDirToLibPath(string fullPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Yields "Platform GLSL".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Platform {0}", PlatformName);
        }

        public string EmitSource(VLPatch vlType)
        {
            throw new NotImplementedException();
        }

        public void Export(PostCompilation compilation)
        {
            throw new NotSupportedException();
        }

        public IValue CreateValue(ConcreteType type)
        {
            throw new NotSupportedException();
        }

        public object Marshal(IValue value)
        {
            throw new NotSupportedException();
        }

        public IValue Marshal(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Values are never marshalled between .NET and GLSL here; both directions throw.
        /// </summary>
        public System.Type GetMarshalingType(Symbols.Type type)
        {
            throw new NotSupportedException();
        }

        public Symbols.Type GetMarshalingType(System.Type type)
        {
            throw new NotSupportedException();
        }

        public ITargetCompilation Compile(PostCompilation compilation, IProgress<float> progress, CancellationToken ct)
        {
            throw new NotSupportedException();
        }

        public event EventHandler<CompilationEventArgs<ITargetCompilation>> LatestCompilationUpdated;

        public IObservable<IValue> GetValue(IVLDataHub hub)
        {
            throw new NotSupportedException();
        }

        public void SetValue(IVLDataHub hub, IValue value)
        {
            throw new NotSupportedException();
        }

        public void AddLibPath(string libPath)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
