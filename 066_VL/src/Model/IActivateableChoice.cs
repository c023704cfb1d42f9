using System;
using System.Collections.Generic;

namespace VL.Model
{
    /// <summary>
    /// Represents a choice that can specify multiple unknown options (e. g. Nuget packages, Assemblies, Namespaces that can be unfolded) 
    /// </summary>
    public interface IActivateableChoice : IChoice, ICloneable
    {
        /// <summary>
        /// lets you unfold it...
        /// </summary>
        IEnumerable<IChoice> Unfold();
    }
}
