/*
 * Normalizes server addresses to http URIs, using port 5000 when no port is given, and maps local
 * paths to paths relative to a working directory. NormalizeWorkingDirectory adds the trailing
 * separator that the prefix check in IsPathInsideWorkingDirectory and the substring in
 * ToRelativePath depend on. The hash helpers return an MD5 digest as uppercase hex.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace FENROLIO.Boygroup;

public static class BoygroupUtils
{
    public const int DefaultPort = 5000;

    public static Uri ParseServerAddress(string address)
    {
        if (!address.Contains("://"))
        {
            address = $"http://{address}";
        }

        if (!Uri.TryCreate(address, UriKind.Absolute, out var uri))
        {
            throw new ArgumentException($"Invalid server address: {address}");
        }

        var builder = new UriBuilder(uri);

        if (builder.Scheme != Uri.UriSchemeHttp)
        {
            builder.Scheme = Uri.UriSchemeHttp;
        }

        if (uri.IsDefaultPort)
        {
            builder.Port = DefaultPort;
        }

        return builder.Uri;
    }

    public static string NormalizeWorkingDirectory(string path)
    {
        // A UNC-style prefix (\\host\boygroup\) is absolute already; off Windows GetFullPath would root it in the
        // current directory.
        if (path.StartsWith(@"\\") && path.EndsWith(@"\"))
            return path;

        var dir = Path.GetFullPath(path);
        if (!dir.EndsWith(Path.DirectorySeparatorChar))
        {
            // Always have a trailing slash so that startsWith works properly
            dir += Path.DirectorySeparatorChar;
        }
        return dir;
    }

    /// <summary>
    /// Case-insensitive prefix test; with a trailing separator on workingDirectory, C:\work2\a is
    /// not inside C:\work\.
    /// </summary>
    public static bool IsPathInsideWorkingDirectory(string workingDirectory, string localPath)
    {
        return localPath.StartsWith(workingDirectory, StringComparison.OrdinalIgnoreCase);
    }

    public static string ToRelativePath(string workingDirectory, string localPath)
    {
        if (!IsPathInsideWorkingDirectory(workingDirectory, localPath))
        {
            throw new ArgumentException($"The path '{localPath}' is outside of working directory '{workingDirectory}'", nameof(localPath));
        }

        return localPath.Substring(workingDirectory.Length);
    }

    /// <summary>
    /// Hashes from the stream's current position to its end.
    /// </summary>
    public static string GetHashCode(Stream stream)
    {
        var hash = MD5.HashData(stream);
        return Convert.ToHexString(hash);
    }

    public static async ValueTask<string> GetHashCodeAsync(Stream stream, CancellationToken cancellationToken = default)
    {
        var hash = await MD5.HashDataAsync(stream, cancellationToken);
        return Convert.ToHexString(hash);
    }
}
