using Stride.Core.Mathematics;

namespace _VL_Stride_Rendering_.Stride.Rendering.Utils
{
    public static class _Operations_
    {
        /// <summary>
        /// The thread groups to dispatch over a 2D size (rounded up to whole groups of the thread group
        /// size) and the thread group size as the shader's ThreadGroupCount.
        /// </summary>
        public static void CalcDispatchArgs2D(Int2 Size, Int2 Thread_Group_Size, out Int3 Dispatch_Thread_Groups, out Int3 Thread_Group_Count)
        {
            var x = System.Math.Max(1, Thread_Group_Size.X);
            var y = System.Math.Max(1, Thread_Group_Size.Y);
            Dispatch_Thread_Groups = new Int3((Size.X + x - 1) / x, (Size.Y + y - 1) / y, 1);
            Thread_Group_Count = new Int3(x, y, 1);
        }
    }
}
