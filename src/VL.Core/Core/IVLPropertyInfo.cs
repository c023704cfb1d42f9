using System;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// A property of a type the runtime knows (see IVLTypeInfo.Properties): its name, its type and
    /// the attributes it carries (editor hints such as Default, Min, Max, Label).
    /// </summary>
    public interface IVLPropertyInfo
    {
        string Name { get; }

        IVLTypeInfo DeclaringType { get; }

        IVLTypeInfo Type { get; }

        IEnumerable<T> GetAttributes<T>() where T : Attribute;
    }
}
