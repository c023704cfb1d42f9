/*
 * Assembly-level attribute that only records which type acts as that assembly's plugin factory.
 */
using System;

namespace VL.Lang.Platforms
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginFactoryAttribute : Attribute
    {
        public PluginFactoryAttribute(Type pluginFactoryType)
        {
            PluginFactoryType = pluginFactoryType;
        }

        public Type PluginFactoryType { get; }
    }
}
