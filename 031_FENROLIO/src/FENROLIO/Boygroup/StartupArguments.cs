using MessagePack;

namespace FENROLIO.Boygroup;

/// <summary>
/// Settings a client fetches before it starts the application package.
/// </summary>
[MessagePackObject]
public readonly record struct StartupArguments(
    [property: Key(0)] string ExePath,
    [property: Key(1)] string Arguments, 
    // Indicates whether the client should use this.DownloadFile to get the zip instead of using the bootstrapper streaming endpoint:
    // https://github.com/Cysharp/MagicOnion/issues/546#issuecomment-1468225809
    [property: Key(2)] bool DownloadDirectly,
    // The hash code of the main exe, to detect updates
    [property: Key(3)] int ExeHashCode
);
