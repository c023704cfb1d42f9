/*
 * Gives the CIL back ends a shared base: it exposes the platform's host, symbol host and importer,
 * and has factory helpers for the mutable CCI code model. Compile passes straight to the DoCompile
 * that a subclass supplies. The helpers are meant to be used together. CreateAssembly makes the
 * assembly, with its target framework attribute and its fixed assembly references.
 * CreateRootUnitNamespace attaches a root namespace to that assembly. CreateModuleClass and
 * CreateUnitNamespace then hang the global type and the nested namespaces off that root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;
using VL.Lang;
using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Core;
using VL.Model;
using VL.Core.Diagnostics;
using System.Threading;

namespace VL.Lang.Platforms.CIL.Cci
{
    abstract class Compiler
    {
        /// <summary>
        /// The version given to every assembly that CreateAssembly produces, whatever project it
        /// comes from.
        /// </summary>
        const string COMPILER_VERSION = "0.1.0.0";

        public Compiler(Platform platform)
        {
            Platform = platform;
        }

        /// <summary>
        /// Assigned once by the constructor. The three properties below read their services through
        /// it, so they follow whatever the platform currently holds.
        /// </summary>
        public Platform Platform
        {
            get;
            private set;
        }

        internal HostEnvironment Host
        {
            get { return Platform.Host; }
        }

        internal SymbolHost SymbolHost
        {
            get { return Platform.SymbolHost; }
        }

        internal Importer SymbolCollector
        {
            get { return Platform.Importer; }
        }

        public CciCompilation Compile(PostCompilation postCompilation, CancellationToken ct)
        {
            return DoCompile(postCompilation, ct);
        }

        protected abstract CciCompilation DoCompile(PostCompilation postCompilation, CancellationToken ct);

        /// <summary>
        /// Fills in only the assembly shell. Namespaces, types and method bodies are added later
        /// through the other helpers and the subclass.
        /// </summary>
        protected Assembly CreateAssembly(VLSession project, ModuleKind moduleKind)
        {
            var nameTable = Host.NameTable;

            // The assembly name drops the extension from the project name, while the module name
            // keeps it from the output path. For example, a project named "Foo.vl" with location
            // "bin/Foo.dll" gives assembly "Foo" and module "Foo.dll".
            var assemblyName = Path.GetFileNameWithoutExtension(project.Name);
            var moduleName = Path.GetFileName(project.AssemblyLocation);

            // Environment.Version is the runtime running this compiler, not a configured target.
            // The attribute string therefore has the form ".NETFramework,Version=v" followed by
            // that runtime version.
            var assemblyFrameworkName = new FrameworkName(".NETFramework", Environment.Version);
            var targetFrameworkAttributeType = typeof(System.Runtime.Versioning.TargetFrameworkAttribute).FullName;
            // Resolves TargetFrameworkAttribute by its full name inside the host's core assembly.
            // The attribute below can then bind to its single-string constructor.
            var targetFrameworkTypeReference = UnitHelper.FindType(Host.NameTable, Host.CoreAssembly.ResolvedUnit, targetFrameworkAttributeType);
            CustomAttribute customAttribute = new CustomAttribute()
            {
                Constructor = TypeHelper.GetMethod(targetFrameworkTypeReference, Host.NameTable.Ctor, Host.PlatformType.SystemString),
                Arguments = new List<IMetadataExpression>
                {
                    {
                        new MetadataConstant() 
                        { 
                            Type = Host.PlatformType.SystemString, Value = assemblyFrameworkName.ToString() 
                        }
                    }
                }
            };

            // The startup stub is requested only when the host pointer size is 4 bytes. The
            // runtime version is copied from the resolved core assembly, so the output matches the
            // library it references.
            var newAssembly = new Assembly()
            {
                Name = nameTable.GetNameFor(assemblyName),
                CoreAssemblySymbolicIdentity = Host.CoreAssemblySymbolicIdentity,
                PlatformType = Host.PlatformType,
                Machine = Machine.I386,
                ModuleName = nameTable.GetNameFor(moduleName),
                Kind = moduleKind,
                Location = project.AssemblyLocation,
                TargetRuntimeVersion = Host.CoreAssembly.ResolvedAssembly.TargetRuntimeVersion,
                RequiresStartupStub = Host.PointerSize == 4,
                MetadataFormatMajorVersion = 0x2,
                MetadataFormatMinorVersion = 0,
                Version = new Version(COMPILER_VERSION),
                AssemblyAttributes = new List<ICustomAttribute>() { customAttribute },
                LinkerMajorVersion = 8,
                UsePublicKeyTokensForAssemblyReferences = true,
            };

            // The core, System.Core, VL core, VL language and OpenTK references are registered up
            // front, even before any code uses them.
            newAssembly.AssemblyReferences.Add(Host.CoreAssembly);
            newAssembly.AssemblyReferences.Add(Host.SystemCoreAssembly);
            newAssembly.AssemblyReferences.Add(Host.VLCoreAssembly);
            newAssembly.AssemblyReferences.Add(Host.VLLangAssembly);
            newAssembly.AssemblyReferences.Add(Host.OpenTKAssembly);

            return newAssembly;
        }

        protected RootUnitNamespace CreateRootUnitNamespace(IAssembly assembly)
        {
            return new RootUnitNamespace()
            {
                Unit = assembly,
            };
        }

        /// <summary>
        /// ECMA-335 metadata expects a global type named "&lt;Module&gt;". This helper creates that
        /// type directly under the given root namespace.
        /// </summary>
        protected NamespaceTypeDefinition CreateModuleClass(IRootUnitNamespace rootUnitNamespace)
        {
            return new NamespaceTypeDefinition()
            {
                ContainingUnitNamespace = rootUnitNamespace,
                InternFactory = Host.InternFactory,
                IsClass = true,
                Name = Host.NameTable.GetNameFor("<Module>"),
            };
        }

        /// <summary>
        /// The name is interned through the host name table, just as the other names here are, so
        /// equal strings map to the same name object.
        /// </summary>
        protected NestedUnitNamespace CreateUnitNamespace(IUnitNamespace containingNamespace, string name)
        {
            return new NestedUnitNamespace()
            {
                ContainingUnitNamespace = containingNamespace,
                Name = Host.NameTable.GetNameFor(name)
            };
        }

        /// <summary>
        /// A traverser set to descend into method bodies.
        /// </summary>
        class Verifier : MetadataTraverser
        {
            public Verifier()
            {
                this.TraverseIntoMethodBodies = true;
            }

            /// <summary>
            /// Replaces the default body traversal. Only the body's private helper types are
            /// visited, and its operations are not walked.
            /// </summary>
            public override void TraverseChildren(IMethodBody methodBody)
            {
                foreach (var type in methodBody.PrivateHelperTypes)
                {
                    this.Traverse(type);
                }
            }

            /// <summary>
            /// Defers wholly to the base traversal. It adds no behaviour of its own.
            /// </summary>
            public override void TraverseChildren(ITypeReference typeReference)
            {
                base.TraverseChildren(typeReference);
            }
        }
    }
}
