using System;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// The program of the patched type T: the abstract program class the target compilation emits
    /// for a swappable type derives from it (its operations take the instance as "self").
    /// </summary>
    public abstract class VLObjectProgram<T> : VLObjectProgram
    {
        public override Type PublicType => typeof(T);
    }
}
