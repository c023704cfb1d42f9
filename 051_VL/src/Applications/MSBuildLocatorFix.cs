using Microsoft.Build.Locator;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace VL.Applications
{
    static class MSBuildLocatorFix
    {
        public static VisualStudioInstance RegisterDefaults()
        {
            // Mono runs the net48 build, into which no .NET SDK's MSBuild loads (the locator's net4x build only asks for
            // Visual Studio and throws): nothing to register.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // The MSBuild shipped with VL.Lang (net472) finds its toolset through MSBUILD_EXE_PATH: the newest .NET SDK's.
                if (Environment.GetEnvironmentVariable("MSBUILD_EXE_PATH") is null && GetNewestDotNetSdkMSBuild() is { } msbuild)
                    Environment.SetEnvironmentVariable("MSBUILD_EXE_PATH", msbuild);
                return null!;
            }

            // Enumerate SDKs
            var instances = MSBuildLocator.QueryVisualStudioInstances(new VisualStudioInstanceQueryOptions
            {
                DiscoveryTypes = DiscoveryType.DotNetSdk
            });

            // Look for .NET 8
            var instance = instances
                .Where(i => i.Version.Major == 8)
                .OrderByDescending(i => i.Version)
                .FirstOrDefault();
            // Only major version 8 qualifies, and the highest one wins, so 8.0.400 is picked over
            // 8.0.100.
            if (instance == null)
                throw new DotNetSdkNotFoundException(".NET SDK version 8 not found.");

            // Registration installs the resolving handler, so the private field can only be read
            // after this call.
            MSBuildLocator.RegisterInstance(instance);

            // There seems to be a bug in:
            // https://github.com/microsoft/MSBuildLocator/blob/main/src/MSBuildLocator/MSBuildLocator.cs#L330
            // this will crash with an NRE if FileVersion is not correctly set in some project in the dependency chain.
            // E.g. Stride.Core 4.2.0.1 assemblies targeting .NETStandard 2.0 are all missing that property, as well as all its dependencies
            // For now we simply fix this wrongly installed event handler to run in a try catch block too

            var fi = typeof(MSBuildLocator).GetField("s_registeredHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
            // This depends on the private field name; if it changes, fi is null and the
            // null-forgiving operator lets GetValue throw.
            var handler = (Func<AssemblyLoadContext, AssemblyName, Assembly?>)fi.GetValue(null)!;
            // The original must be removed first, or it would still run unguarded alongside the
            // wrapper.
            AssemblyLoadContext.Default.Resolving -= handler;

            AssemblyLoadContext.Default.Resolving += (context, assemblyName) =>
            {
                // Returning null lets the runtime try other handlers or report a normal load
                // failure instead of the handler's exception.
                try
                {
                    return handler(context, assemblyName);

                }
                catch (Exception)
                {
                    // ignored
                    return null;
                }

            };


            return instance;
        }

        /// <summary>
        /// MSBuild.dll of the newest SDK `dotnet --list-sdks` names (lines "10.0.401 [/usr/share/dotnet/sdk]"), or null.
        /// </summary>
        static string? GetNewestDotNetSdkMSBuild()
        {
            try
            {
                using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", "--list-sdks") { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true })!;
                var lines = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                process.WaitForExit();
                var last = lines.LastOrDefault(l => l.Contains(" ["))?.Trim();
                if (last is null)
                    return null;
                var separator = last.IndexOf(" [", StringComparison.Ordinal);
                var path = System.IO.Path.Combine(last.Substring(separator + 2).TrimEnd(']'), last.Substring(0, separator), "MSBuild.dll");
                return System.IO.File.Exists(path) ? path : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public sealed class DotNetSdkNotFoundException : Exception
    {
        public DotNetSdkNotFoundException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
