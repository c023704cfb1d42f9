namespace VL.Core.Tests
{
    /// <summary>
    /// A plain app host, as a program makes one.
    /// </summary>
    sealed class TestHost : AppHost
    {
    }
}
