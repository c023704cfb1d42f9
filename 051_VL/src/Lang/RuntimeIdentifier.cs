using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace VL.Lang;

/// <summary>
/// Represents a .NET Runtime Identifier
/// https://learn.microsoft.com/en-us/dotnet/core/rid-catalog
/// </summary>
[TypeConverter(typeof(RuntimeIdentifierConverter))]
public readonly struct RuntimeIdentifier
{
    /// <summary>
    /// Windows (x64)
    /// </summary>
    public static RuntimeIdentifier WinX64 = "win-x64";

    /// <summary>
    /// Windows (x86)
    /// </summary>
    public static RuntimeIdentifier WinX86 = "win-x86";

    /// <summary>
    /// Windows (ARM64)
    /// </summary>
    public static RuntimeIdentifier WinArm64 = "win-arm64";

    /// <summary>
    /// macOS (Intel, 64-bit)
    /// </summary>
    public static RuntimeIdentifier OsxX64 = "osx-x64";

    /// <summary>
    /// macOS (Silicon, 64-bit)
    /// </summary>
    public static RuntimeIdentifier OsxArm64 = "osx-arm64";

    /// <summary>
    /// Linux (x64)
    /// </summary>
    public static RuntimeIdentifier LinuxX64 = "linux-x64";

    /// <summary>
    /// Linux (ARM)
    /// </summary>
    public static RuntimeIdentifier LinuxArm = "linux-arm";

    /// <summary>
    /// Linux (ARM64)
    /// </summary>
    public static RuntimeIdentifier LinuxArm64 = "linux-arm64";

    readonly string? aux;

    /// <summary>
    /// A struct created by default has null here, and such an instance reports IsDefault as true.
    /// </summary>
    public RuntimeIdentifier(string value) => aux = value;

    /// <summary>
    /// Gets all known runtime identifiers.
    /// </summary>
    public static ImmutableArray<RuntimeIdentifier> Values => ImmutableCollectionsMarshal.AsImmutableArray(new[]
    {
        WinX64,
        WinX86,
        WinArm64,
        OsxX64,
        OsxArm64,
        LinuxX64,
        LinuxArm,
        LinuxArm64,
    });

    /// <summary>
    /// Gets the current runtime identifier. Default if the operating system is unknown.
    /// </summary>
    public static RuntimeIdentifier Current
    {
        // Returns default for any architecture or operating system not listed, so callers should
        // check IsDefault first.
        get
        {
            if (OperatingSystem.IsWindows())
            {
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture switch
                {
                    System.Runtime.InteropServices.Architecture.X64 => WinX64,
                    System.Runtime.InteropServices.Architecture.X86 => WinX86,
                    System.Runtime.InteropServices.Architecture.Arm64 => WinArm64,
                    _ => default,
                };
            }
            if (OperatingSystem.IsMacOS())
            {
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture switch
                {
                    System.Runtime.InteropServices.Architecture.X64 => OsxX64,
                    System.Runtime.InteropServices.Architecture.Arm64 => OsxArm64,
                    _ => default,
                };
            }
            if (OperatingSystem.IsLinux())
            {
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture switch
                {
                    System.Runtime.InteropServices.Architecture.X64 => LinuxX64,
                    System.Runtime.InteropServices.Architecture.Arm => LinuxArm,
                    System.Runtime.InteropServices.Architecture.Arm64 => LinuxArm64,
                    _ => default,
                };
            }
            return default;
        }
    }

    /// <summary>
    /// The runtime identifier string.
    /// </summary>
    public string Value => aux!;

    /// <summary>
    /// Gets a value indicating whether this instance is undefined.
    /// </summary>
    [MemberNotNullWhen(false, nameof(Value))]
    public bool IsDefault => string.IsNullOrEmpty(aux);

    /// <summary>
    /// Gets the build target framework moniker for this rid.
    /// </summary>
    public string TargetFramework
    {
        get
        {
            // A null or non-Windows identifier falls through to the plain framework, so an
            // undefined identifier yields "net8.0".
            if (aux?.StartsWith("win") == true)
            {
                return "net8.0-windows";
            }
            return "net8.0";
        }
    }

    /// <summary>
    /// On a default instance this returns null despite the non-nullable signature.
    /// </summary>
    public override string ToString() => aux!;

    /// <summary>
    /// Converting a default instance to a string yields null.
    /// </summary>
    public static implicit operator string(RuntimeIdentifier rid) => rid.Value!;
    public static implicit operator RuntimeIdentifier(string rid) => new(rid);

    sealed class RuntimeIdentifierConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object? ConvertFrom(ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object value)
        {
            // A null source value becomes an undefined identifier rather than causing an
            // exception.
            if (value is null)
            {
                return default(RuntimeIdentifier);
            }
            if (value is string str)
            {
                // The string is stored as given, without being checked against the known
                // identifiers.
                return new RuntimeIdentifier(str);
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
