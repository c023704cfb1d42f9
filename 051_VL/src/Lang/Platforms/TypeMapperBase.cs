/*
 * Keeps a two-way map between source and destination types, optionally backed by a parent mapper
 * that is consulted on a miss in either direction. Try lookups search this instance first and then
 * the parent chain. The Map methods also create a missing mapping through the abstract factory and
 * cache it. New mappings always go into this instance, never into the parent.
 */
using System.Collections.Generic;

namespace VL.Lang.Platforms
{
    abstract class TypeMapperBase<TSourceType, TDestinationType>
    {
        readonly TypeMapperBase<TSourceType,TDestinationType> FParentMapper;

        /// <summary>
        /// Reverse and forward tables are always written together by RegisterTypeMapping.
        /// </summary>
        readonly Dictionary<TDestinationType, TSourceType> FTypeByTargetType = new Dictionary<TDestinationType, TSourceType>();

        readonly Dictionary<TSourceType, TDestinationType> FTargetTypeByType = new Dictionary<TSourceType, TDestinationType>();

        protected abstract TSourceType CreateMappingForDestination(TDestinationType destinationType);

        protected abstract TDestinationType CreateMappingForSource(TSourceType sourceType);

        public TypeMapperBase()
        {
            FParentMapper = null;
        }

        public TypeMapperBase(TypeMapperBase<TSourceType, TDestinationType> parentMapper)
        {
            FParentMapper = parentMapper;
        }

        /// <summary>
        /// Overwrites both directions. If two sources are registered with one destination, the
        /// forward table keeps both, but the reverse table points only to the later source.
        /// </summary>
        public void RegisterTypeMapping(TSourceType sourceType, TDestinationType targetType)
        {
            FTypeByTargetType[targetType] = sourceType;
            FTargetTypeByType[sourceType] = targetType;
        }

        public TSourceType RegisterTypeMappingAndReturnType(TSourceType sourceType, TDestinationType targetType)
        {
            RegisterTypeMapping(sourceType, targetType);
            return sourceType;
        }

        public TSourceType MapToSource(TDestinationType targetType)
        {
            TSourceType type;
            if (!TryMapToSource(targetType, out type))
            {
                type = CreateMappingForDestination(targetType);
                RegisterTypeMapping(type, targetType);
            }
            return type;
        }

        public bool TryMapToSource(TDestinationType targetType, out TSourceType sourceType)
        {
            if (FTypeByTargetType.TryGetValue(targetType, out sourceType))
                return true;

            // Recursion walks the whole parent chain, so a child sees everything its ancestors
            // registered but can override any of it locally.
            if (FParentMapper != null && FParentMapper.TryMapToSource(targetType, out sourceType))
                return true;

            return false;
        }

        public TDestinationType MapToDestination(TSourceType sourceType)
        {
            TDestinationType targetType;
            if (!TryMapToDestination(sourceType, out targetType))
            {
                // The created mapping is registered on this instance, so later lookups find it
                // without calling the factory again.
                targetType = CreateMappingForSource(sourceType);
                RegisterTypeMapping(sourceType, targetType);
            }
            return targetType;
        }

        public bool TryMapToDestination(TSourceType sourceType, out TDestinationType targetType)
        {
            if (FTargetTypeByType.TryGetValue(sourceType, out targetType))
                return true;

            if (FParentMapper != null && FParentMapper.TryMapToDestination(sourceType, out targetType))
                return true;

            return false;
        }
    }
}
