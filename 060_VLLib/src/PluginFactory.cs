/*
 * Supplies this library's node plugins to the host through IPluginFactory as a lazily built
 * sequence of nine region and node plugins. Only the first three also receive the service
 * provider.
 */
using System;
using System.Collections.Generic;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lib.Primitive;

namespace VL.Lib
{
    internal class PluginFactory : IPluginFactory
    {
        /// <summary>
        /// As an iterator, each enumeration constructs new plugin instances in the listed order,
        /// and nothing is kept between calls.
        /// </summary>
        public IEnumerable<INodePlugin> GetPlugins(IServiceProvider serviceProvider, IPlatformTypes platformTypes)
        {
            yield return new AnonymousOperationRegion(serviceProvider, platformTypes);
            yield return new AnonymousTypeRegion(serviceProvider, platformTypes);
            yield return new CacheRegion(serviceProvider, platformTypes);
            yield return new IfRegion(platformTypes);
            yield return new UsingRegion(platformTypes);
            yield return new ForeachLoopRegion(platformTypes);
            yield return new RepeatLoopRegion(platformTypes);
            yield return new ForeachMaxLoopRegion(platformTypes);
            yield return new ThisNode(platformTypes);
        }
    }
}
