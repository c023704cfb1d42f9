// Stand-in for Stride.Graphics.Texture (a GPU resource of the Stride engine, served only for net10):
// a plain class, so code that names the type (015's app witness) compiles and runs; there is no GPU here.
namespace Stride.Graphics
{
    public class Texture
    {
    }
}
