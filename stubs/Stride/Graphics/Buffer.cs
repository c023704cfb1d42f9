// Stand-in for Stride.Graphics.Buffer (a GPU buffer of the Stride engine): the elements in memory.
namespace Stride.Graphics
{
    public class Buffer
    {
        public Buffer(System.Array data)
        {
            Data = data;
        }

        /// <summary>The elements the buffer holds.</summary>
        public System.Array Data { get; set; }
    }
}
