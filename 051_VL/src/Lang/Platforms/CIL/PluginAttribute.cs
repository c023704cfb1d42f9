/*
 * Declares a parameterless marker attribute that may only be applied to assemblies.
 */
using System;
using System.Reflection;

namespace VL.Lang.Platforms.CIL
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute()
        {

        }
    }
}
