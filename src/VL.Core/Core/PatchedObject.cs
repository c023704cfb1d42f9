using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;

namespace VL.Core
{
    /// <summary>
    /// Base of the classes generated from patches.
    /// </summary>
    [Serializable]
    public abstract class PatchedObject : IVLObject
    {
        static int s_lastIdentity;

        /// <summary>
        /// A new identity, unique in this process.
        /// </summary>
        public static uint NewIdentity() => unchecked((uint)Interlocked.Increment(ref s_lastIdentity));

        [NonSerialized]
        NodeContext context;

        protected PatchedObject()
        {
        }

        protected PatchedObject(NodeContext context, uint identity)
        {
            this.context = context;
            Identity = identity;
        }

        protected PatchedObject(PatchedObject other)
        {
            context = other.context;
            Identity = other.Identity;
        }

        // The context and identity are where and which the instance runs, not its data: serializers
        // leave them out.
        [IgnoreDataMember]
        public NodeContext Context => context ??= NodeContext.CurrentRoot;

        [IgnoreDataMember]
        public uint Identity { get; }

        /// <summary>
        /// The host this instance was made in (else the current or global one).
        /// </summary>
        public AppHost __GetAppHost__() => Context.AppHost;

        /// <summary>The older generation's name: the services of the app host.</summary>
        public ServiceRegistry __GetServiceRegistry__() => Context.AppHost.Services;

        /// <summary>
        /// The context this instance was made in.
        /// </summary>
        public NodeContext __GetContext__() => Context;

        public IVLTypeInfo GetVLType() => __GetAppHost__().TypeRegistry.GetTypeInfo(GetType());

        protected abstract IVLObject __With__(IReadOnlyDictionary<string, object> values);

        protected abstract object __ReadProperty__(string key);

        IVLTypeInfo IVLObject.Type => GetVLType();

        object IVLObject.ReadProperty(string key) => __ReadProperty__(key);

        IVLObject IVLObject.With(IReadOnlyDictionary<string, object> values) => __With__(values);
    }

    /// <summary>
    /// Base of the classes generated from patches, closed over the class itself.
    /// </summary>
    [Serializable]
    public abstract class PatchedObject<T> : PatchedObject
    {
        protected PatchedObject()
        {
        }

        protected PatchedObject(NodeContext context, uint identity) : base(context, identity)
        {
        }

        protected PatchedObject(T other) : base((PatchedObject)(object)other)
        {
        }

        protected PatchedObject(PatchedObject other) : base(other)
        {
        }
    }
}
