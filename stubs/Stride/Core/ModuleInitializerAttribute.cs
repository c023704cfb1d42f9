// Stand-in for Stride.Core.ModuleInitializerAttribute (Stride.Core): marks a method that runs when
// its module loads. Stride's assembly processor turns it into a module initializer; here the
// marked methods also carry System.Runtime.CompilerServices.ModuleInitializer.
using System;

namespace Stride.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ModuleInitializerAttribute : Attribute
    {
        public ModuleInitializerAttribute() { }

        public ModuleInitializerAttribute(int order) { Order = order; }

        public int Order { get; }
    }
}
