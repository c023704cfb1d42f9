namespace VL.Core
{
    /// <summary>
    /// Implemented by patched types that run when the app starts: the compiled assembly's initializer lists the
    /// visible, used implementations (GetStartups).
    /// </summary>
    public interface IStartup
    {
    }
}
