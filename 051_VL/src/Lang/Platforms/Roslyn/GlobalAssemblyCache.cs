/*
 * Enumerates the Windows Global Assembly Cache through fusion.dll's COM interfaces and exposes it
 * as a dictionary from simple assembly name to Roslyn AssemblyIdentity. The Assemblies property
 * fills this dictionary once, on first read. LoadFusion loads fusion.dll from the runtime
 * directory, CreateAssemblyEnum opens an enumerator limited to the GAC, and each returned
 * IAssemblyName is wrapped in the nested AssemblyName class. That class reads each property with a
 * two-call pattern: first the size, then the data. Only culture-neutral entries whose architecture
 * suits the current process are kept.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace VL.Lang.Platforms.Roslyn
{
    public class GlobalAssemblyCache
    {
        /// <summary>
        /// Static, so it is shared by all instances and LoadLibrary runs at most once per process;
        /// it is set before the load, so a failed load is not retried.
        /// </summary>
        private static bool FusionLoaded = false;
        /// <summary>
        /// Null until the first read of Assemblies, then reused by every later read on this
        /// instance.
        /// </summary>
        private Dictionary<string, AssemblyIdentity> FAssemblies;

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("fusion.dll", CharSet = CharSet.Auto)]
        private static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IApplicationContext pAppCtx, IAssemblyName pName, uint dwFlags, int pvReserved);

        [DllImport("fusion.dll", CharSet = CharSet.Auto)]
        private static extern int CreateAssemblyNameObject(out IAssemblyName ppEnum, [MarshalAs(UnmanagedType.LPWStr)] string szAssemblyName, uint dwFlags, int pvReserved);

        public IReadOnlyDictionary<string, AssemblyIdentity> Assemblies
        {
            get
            {
                if (FAssemblies == null)
                {
                    FAssemblies = new Dictionary<string, AssemblyIdentity>();
                    LoadFusion();
                    // A non-negative HRESULT means success; a null name filter is passed and only
                    // the GAC flag is set. If this call fails, the empty dictionary assigned above
                    // is cached and returned from then on.
                    if (CreateAssemblyEnum(out var assemblyEnum, null, null, ASM_CACHE.GAC, 0) >= 0 && assemblyEnum != null)
                    { 
                        // The loop continues only while GetNextAssembly returns exactly 0, so any
                        // other return value, success or failure, ends it.
                        while(assemblyEnum.GetNextAssembly(out var applicationContext, out var assemblyName, 0) == 0)
                        {
                            var name = new AssemblyName(assemblyName);
                            // Culture comes back as an empty string when fusion reports no size
                            // for it, so culture-neutral assemblies pass this check.
                            if (string.IsNullOrEmpty(name.Culture))
                            {
                                // In a 64-bit process IntPtr.Size is 8, so Amd64 and MSIL entries
                                // are kept and X86 entries are dropped; in a 32-bit process the
                                // reverse holds for Amd64 and X86. Any other architecture value is
                                // always dropped.
                                var ok = name.Architecture switch
                                {
                                    ProcessorArchitecture.Amd64 => IntPtr.Size == 8,
                                    ProcessorArchitecture.X86 => IntPtr.Size == 4,
                                    ProcessorArchitecture.MSIL => true,
                                    _ => false,
                                };

                                if (ok)
                                {
                                    // The two false arguments mark the identity as having no full
                                    // public key and as not retargetable; only the token is
                                    // carried over.
                                    var identity = new AssemblyIdentity(name.Name, name.Version, name.Culture, name.PublicKeyToken, false, false, AssemblyContentType.Default);
                                    // The indexer overwrites, so when several GAC entries share a
                                    // simple name (for example two versions), only the last one
                                    // enumerated is kept.
                                    FAssemblies[identity.Name] = identity;
                                }
                            }
                        }
                    }
                }
                return FAssemblies;
            }
        }

        private static void LoadFusion()
        {
            if (!FusionLoaded)
            {
                FusionLoaded = true;
                // FUSION.DLL is needed by the GAC code, in CreateAssemblyEnum.
                string fusionDllLocation = Path.Combine(Path.GetDirectoryName(typeof(Object).Assembly.Location) ?? "", "fusion.dll");
                
                // The returned handle is not checked; the call only makes fusion.dll already
                // loaded before the DllImport calls bind to it.
                LoadLibrary(fusionDllLocation);
            }
        }

        #region Native structures and enumerations

        /// <summary>
        /// PreserveSig makes each method return its raw HRESULT instead of throwing, which the
        /// enumeration loop relies on to detect the end.
        /// </summary>
        [ComImport]
        [Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IAssemblyEnum
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetNextAssembly(out IApplicationContext ppAppCtx, out IAssemblyName ppName, uint dwFlags);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Reset();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Clone(out IAssemblyEnum ppEnum);
        }

        /// <summary>
        /// These methods lack PreserveSig, so a failing HRESULT from any of them would surface as
        /// an exception; here the context is only received as an out value.
        /// </summary>
        [ComImport, GuidAttribute("7C23FF90-33AF-11D3-95DA-00A024A85B51"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IApplicationContext
        {
            void SetContextNameObject(IAssemblyName pName);
            void GetContextNameObject(out IAssemblyName ppName);
            void Set([MarshalAs(UnmanagedType.LPWStr)] string szName, Int32 pvValue, uint cbValue, uint dwFlags);
            void Get([MarshalAs(UnmanagedType.LPWStr)] string szName, out Int32 pvValue, ref uint pcbValue, uint dwFlags);
            void GetDynamicDirectory(out Int32 wzDynamicDir, ref uint pdwSize);
        }

        /// <summary>
        /// For an IUnknown-based COM import, calls are dispatched by vtable slot, so the
        /// declaration order of these methods must match the native interface.
        /// </summary>
        [ComImport, GuidAttribute("CD193BC0-B4BC-11D2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IAssemblyName
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetProperty(ASM_NAME PropertyId, IntPtr pvProperty, uint cbProperty);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetProperty(ASM_NAME PropertyId, IntPtr pvProperty, ref uint pcbProperty);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Finalize();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetDisplayName(StringBuilder szDisplayName, ref uint pccDisplayName, uint dwDisplayFlags);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int BindToObject(/*RefIID*/ object refIID, /*IAssemblyBindSink*/ object pAsmBindSink, IApplicationContext pApplicationContext, [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase, Int64 llFlags, int pvReserved, uint cbReserved, out Int32 ppv);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetName(out uint lpcwBuffer, out Int32 pwzName);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int IsEqual(IAssemblyName pName, uint dwCmpFlags);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Clone(out IAssemblyName pName);
        }

        /// <summary>
        /// Values are implicit from 0 upward and are passed straight to GetProperty, so order is
        /// significant: NAME is 3, CULTURE is 8 and ARCHITECTURE is 27, and inserting or reordering
        /// a member would shift every value after it.
        /// </summary>
        private enum ASM_NAME : uint
        {
            PUBLIC_KEY = 0,
            PUBLIC_KEY_TOKEN,
            HASH_VALUE,
            NAME,
            MAJOR_VERSION,
            MINOR_VERSION,
            BUILD_NUMBER,
            REVISION_NUMBER,
            CULTURE,
            PROCESSOR_ID_ARRAY,
            OSINFO_ARRAY,
            HASH_ALGID,
            ALIAS,
            CODEBASE_URL,
            CODEBASE_LASTMOD,
            NULL_PUBLIC_KEY,
            NULL_PUBLIC_KEY_TOKEN,
            CUSTOM,
            NULL_CUSTOM,
            MVID,
            FILE_MAJOR_VERSION,
            FILE_MINOR_VERSION,
            FILE_BUILD_NUMBER,
            FILE_REVISION_NUMBER,
            RETARGET,
            SIGNATURE_BLOB,
            CONFIG_MASK,
            ARCHITECTURE,
            MAX_PARAMS,
        }

        private class AssemblyName
        {
            /// <summary>
            /// Held for the wrapper's lifetime; every property getter queries it again, and nothing
            /// is cached.
            /// </summary>
            private IAssemblyName assemblyName;

            [DllImport("fusion.dll", CharSet = CharSet.Auto)]
            private static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache, uint dwReserved);

            internal AssemblyName(IAssemblyName assemblyName)
            {
                this.assemblyName = assemblyName;
            }

            /// <summary>
            /// The first call passes a null buffer only to learn the size, which is then used
            /// directly as a byte count for AllocHGlobal. Sizes of 0 or above 32767 yield an empty
            /// string. PtrToStringUni reads UTF-16 up to the first null character, and the buffer
            /// is freed before returning.
            /// </summary>
            private string ReadString(ASM_NAME assemblyNameProperty)
            {
                uint bufferSize = 0;
                this.assemblyName.GetProperty(assemblyNameProperty, IntPtr.Zero, ref bufferSize);
                if (bufferSize == 0 || bufferSize > 32767)
                {
                    return string.Empty;
                }

                IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
                this.assemblyName.GetProperty(assemblyNameProperty, buffer, ref bufferSize);
                string result = Marshal.PtrToStringUni(buffer);
                Marshal.FreeHGlobal(buffer);
                return result;
            }

            /// <summary>
            /// Same size-then-read pattern, with no size check; it reads the first two bytes and
            /// reinterprets them as unsigned, so a stored 0xFFFF becomes 65535 rather than -1.
            /// </summary>
            private ushort ReadUInt16(ASM_NAME assemblyNameProperty)
            {
                uint bufferSize = 0;
                this.assemblyName.GetProperty(assemblyNameProperty, IntPtr.Zero, ref bufferSize);
                IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
                this.assemblyName.GetProperty(assemblyNameProperty, buffer, ref bufferSize);
                ushort result = (ushort)Marshal.ReadInt16(buffer);
                Marshal.FreeHGlobal(buffer);
                return result;
            }

            /// <summary>
            /// Same pattern as ReadUInt16, but reads the first four bytes as a signed integer.
            /// </summary>
            private int ReadInt32(ASM_NAME assemblyNameProperty)
            {
                uint bufferSize = 0;
                this.assemblyName.GetProperty(assemblyNameProperty, IntPtr.Zero, ref bufferSize);
                IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
                this.assemblyName.GetProperty(assemblyNameProperty, buffer, ref bufferSize);
                int result = Marshal.ReadInt32(buffer);
                Marshal.FreeHGlobal(buffer);
                return result;
            }

            /// <summary>
            /// Copies every byte fusion reports for the property into a new array sized by that
            /// count, so the array length always equals the reported size.
            /// </summary>
            private byte[] ReadBytes(ASM_NAME assemblyNameProperty)
            {
                uint bufferSize = 0;
                this.assemblyName.GetProperty(assemblyNameProperty, IntPtr.Zero, ref bufferSize);
                IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
                this.assemblyName.GetProperty(assemblyNameProperty, buffer, ref bufferSize);
                byte[] result = new byte[bufferSize];
                Marshal.Copy(buffer, result, 0, (int)bufferSize);
                Marshal.FreeHGlobal(buffer);
                return result;
            }

            private class CREATE_ASM_NAME_OBJ_FLAGS
            {
                public const uint CANOF_PARSE_DISPLAY_NAME = 0x1;
                public const uint CANOF_SET_DEFAULT_VALUES = 0x2;
            }

            /// <summary>
            /// ALL combines the five flags into 0xA7; StrongName passes it so the display name
            /// includes version, culture, token, architecture and retargetable.
            /// </summary>
            [Flags]
            internal enum AssemblyNameDisplayFlags
            {
                VERSION = 0x01,
                CULTURE = 0x02,
                PUBLIC_KEY_TOKEN = 0x04,
                PROCESSORARCHITECTURE = 0x20,
                RETARGETABLE = 0x80,
                ALL = VERSION | CULTURE | PUBLIC_KEY_TOKEN | PROCESSORARCHITECTURE | RETARGETABLE
            }
            private class ASSEMBLYINFO_FLAG
            {
                public const uint VALIDATE = 0x1;
                public const uint GETSIZE = 0x2;
            }

            /// <summary>
            /// Sequential Unicode layout mirrors the native structure; cbAssemblyInfo must hold the
            /// structure's size before a query, which GetLocation sets.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct ASSEMBLY_INFO
            {
                public uint cbAssemblyInfo;    // size of this structure for future expansion
                public uint dwAssemblyFlags;
                public ulong uliAssemblySizeInKB;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string pszCurrentAssemblyPathBuf;
                public uint cchBuf;            // size of path buf.
            }

            [ComImport, GuidAttribute("e707dcde-d1cd-11d2-bab9-00c04f8eceae"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IAssemblyCache
            {
                [MethodImpl(MethodImplOptions.PreserveSig)]
                int UninstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pvReserved, Int32 pulDisposition);
                [MethodImpl(MethodImplOptions.PreserveSig)]
                int QueryAssemblyInfo(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, ref ASSEMBLY_INFO pAsmInfo);
                [MethodImpl(MethodImplOptions.PreserveSig)]
                int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out object ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);
                [MethodImpl(MethodImplOptions.PreserveSig)]
                int CreateAssemblyScavenger(out object ppAsmScavenger);
                [MethodImpl(MethodImplOptions.PreserveSig)]
                int InstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, IntPtr pvReserved);
            }

            internal string Name
            {
                get { return this.ReadString(ASM_NAME.NAME); }
            }

            internal Version Version
            {
                get
                {
                    // Each component is read as a 16-bit value and widened to int for the Version
                    // constructor, so each part ranges from 0 to 65535.
                    ushort major = this.ReadUInt16(ASM_NAME.MAJOR_VERSION);
                    int minor = this.ReadUInt16(ASM_NAME.MINOR_VERSION);
                    int build = this.ReadUInt16(ASM_NAME.BUILD_NUMBER);
                    int revision = this.ReadUInt16(ASM_NAME.REVISION_NUMBER);

                    return new Version(major, minor, build, revision);
                }
            }

            internal string Culture
            {
                get { return this.ReadString(ASM_NAME.CULTURE); }
            }

            internal ImmutableArray<byte> PublicKeyToken
            {
                get { return ImmutableArray.Create(this.ReadBytes(ASM_NAME.PUBLIC_KEY_TOKEN)); }
            }

            internal ProcessorArchitecture Architecture
            {
                // The raw integer is cast without validation; values outside the cases matched in
                // Assemblies fall into its default arm and are rejected.
                get { return (ProcessorArchitecture)this.ReadInt32(ASM_NAME.ARCHITECTURE); }
            }

            internal string StrongName
            {
                get
                {
                    uint stringLength = 0;
                    // The first call passes a null builder to get the required length in
                    // characters; the call's return value is discarded.
                    this.assemblyName.GetDisplayName(null, ref stringLength, (uint)AssemblyNameDisplayFlags.ALL);
                    // The value tested below is the reported length, reinterpreted as signed, not
                    // an HRESULT; a length of zero, or one with the top bit set, returns an empty
                    // string.
                    int hr = unchecked((int)stringLength);

                    if (hr <= 0)
                    {
                        return "";
                    }

                    StringBuilder sb = new StringBuilder(hr);
                    this.assemblyName.GetDisplayName(sb, ref stringLength, (uint)AssemblyNameDisplayFlags.ALL);
                    return sb.ToString();
                }
            }

            internal string CodeBase
            {
                get { return this.ReadString(ASM_NAME.CODEBASE_URL); }
            }

            public override string ToString()
            {
                return this.StrongName;
            }

            internal string GetLocation()
            {
                IAssemblyCache asmCache;
                // Returns null when no cache object was obtained; the HRESULT itself is not
                // examined.
                CreateAssemblyCache(out asmCache, 0);
                if (asmCache == null)
                {
                    return null;
                }

                ASSEMBLY_INFO aInfo = new ASSEMBLY_INFO();
                aInfo.cbAssemblyInfo = (uint)Marshal.SizeOf(typeof(ASSEMBLY_INFO));
                // The first query runs without a path buffer, only to fill cchBuf with the path
                // length; a zeroed cbAssemblyInfo is treated as not found.
                asmCache.QueryAssemblyInfo(ASSEMBLYINFO_FLAG.VALIDATE | ASSEMBLYINFO_FLAG.GETSIZE, this.StrongName, ref aInfo);

                if (aInfo.cbAssemblyInfo == 0)
                {
                    return null;
                }

                // Preallocates a string of cchBuf null characters so the second query has room to
                // write the path into the marshaled buffer.
                aInfo.pszCurrentAssemblyPathBuf = new string('\0', (int)aInfo.cchBuf);
                asmCache.QueryAssemblyInfo(ASSEMBLYINFO_FLAG.VALIDATE | ASSEMBLYINFO_FLAG.GETSIZE, this.StrongName, ref aInfo);
                return aInfo.pszCurrentAssemblyPathBuf;
            }
        }

        /// <summary>
        /// Cache selection flags for CreateAssemblyEnum; the enumeration in Assemblies passes only
        /// GAC.
        /// </summary>
        private class ASM_CACHE
        {
            public const uint ZAP = 0x1;
            public const uint GAC = 0x2;
            public const uint DOWNLOAD = 0x4;
        }
        private class CREATE_ASM_NAME_OBJ_FLAGS
        {
            public const uint PARSE_DISPLAY_NAME = 0x1;
        }

        #endregion
    }
}
