using System;
using System.Collections.Generic;
using VL.HDE.SymbolBrowsers;

namespace VL.Model
{
    /// <summary>
    /// Abstract 
    /// By design, not marked as Serializeable
    /// </summary>
    public interface IActivateableChoice : IChoice, ICloneable
    {
        /// <summary>
        /// Expands this choice into the choices it stands for.
        /// </summary>
        IEnumerable<IChoice> Unfold();
    }
}
