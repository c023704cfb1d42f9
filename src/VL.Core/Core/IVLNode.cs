using System;

namespace VL.Core
{
    /// <summary>
    /// A node made at run time by its name and category (CompilationHelper.CreateNodeById): write
    /// its inputs, call Update, read its outputs.
    /// </summary>
    public interface IVLNode : IVLObject, IDisposable
    {
        IVLPin[] Inputs { get; }

        IVLPin[] Outputs { get; }

        void Update();
    }
}
