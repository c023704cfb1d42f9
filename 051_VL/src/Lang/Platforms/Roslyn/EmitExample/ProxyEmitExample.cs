/*
 * Shows the shape of a generated class whose instances are always handed out behind a proxy. The
 * static Create and CreateDefault ask the current Particle factory for a new implementation
 * wrapped in a Proxy, then call the matching lifecycle method through that proxy. A Proxy forwards
 * every lifecycle call to its target. When the target returns itself, the same proxy is returned;
 * when it returns another instance, that instance gets a new Proxy. Factory subclasses such as
 * ParticleFactory can supply another implementation type by overriding New and GetTargetType.
 */
using System;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    internal interface IAdaptiveCreateDefault<T>
    {
        void CreateDefault(out T value);
    }

    // Either
    abstract partial class Particle<T>
    {
        /// <summary>
        /// Update returns the instance to keep using, which may be a different object than the one
        /// called.
        /// </summary>
        public abstract Particle<T> Update();

        public abstract void Dispose();
    }

    // Or
    internal sealed class ParticleFactory<T> : Particle<T>.Factory
    {
        /// <summary>
        /// Wraps ParticleImpl1 instead of the nested Impl, so this factory switches the
        /// implementation while callers keep getting a Proxy.
        /// </summary>
        public override Particle<T> New<AdM>(NodeContext nodeContext, uint id)
            where AdM : default
        {
            return new Particle<T>.Proxy(this, new ParticleImpl1<T, AdM>(nodeContext, id));
        }

        /// <summary>
        /// Reports the open generic definition, leaving its type arguments unbound.
        /// </summary>
        public override Type GetTargetType() => typeof(ParticleImpl1<,>);
    }

    // Or
    internal sealed class ParticleImpl1<T, AdC> : Particle<T>
        where AdC : IAdaptiveCreateDefault<T>
    {
        public ParticleImpl1(NodeContext nodeContext, uint id) : base(nodeContext, id)
        {
        }

        public override Particle<T> __Create__<AdM>()
        {
            return this;
        }

        public override Particle<T> __CreateDefault__()
        {
            return this;
        }

        public override Particle<T> Update()
        {
            return this;
        }

        public override void Dispose()
        {

        }
    }

    internal abstract partial class Particle<T> : VLObject, IDisposable
    {
        /// <summary>
        /// Static in a generic class, so each closed Particle&lt;T&gt; has its own cached default
        /// instance.
        /// </summary>
        private static Particle<T> __DEFAULT__;

        #region Factory
        // Unter diese Schnittstellen fallen alle Implementations-Spezifischen Member, welche in den Descs nicht auftauchen.

        public sealed class Proxy : Particle<T>, IProxy
        {
            [NonSerialized]
            ProxyFactory factory;
            Particle<T> target;
            bool isDisposed;

            /// <summary>
            /// The proxy takes its context and identity from the target, and the target's __SELF__
            /// is set to point back at the proxy before the proxy is registered with the factory.
            /// </summary>
            public Proxy(ProxyFactory factory, Particle<T> target)
                : base(target.Context, target.Identity)
            {
                this.target = target;
                target.__SELF__ = this;
                factory.Register(this);
            }

            IVLObject IProxy.Target
            {
                get { return target; }
                // The setter casts, so assigning an object that is not a Particle<T> throws
                // InvalidCastException.
                set { target = (Particle<T>)value; }
            }

            ProxyFactory IProxy.Factory
            {
                get { return factory; }
                set { factory = value; }
            }

            bool IProxy.IsDisposed
            {
                get { return isDisposed; }
            }

            // Hier sitzt die AdM Spezifikation beim Factory, nicht mehr bei den einzelnen Creates. Einfache, konsequente Struktur im Descriptor -> Compiler hat mehr Spielraum für Optim.
            public override Particle<T> __Create__<AdM>()
            {
                return WithTarget(target.__Create__<AdM>());
            }

            public override Particle<T> __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }

            public override Particle<T> Update()
            {
                return WithTarget(target.Update());
            }

            public override void Dispose()
            {
                // The disposed flag is set only after the target's Dispose returns, so it stays
                // false if that call throws.
                target.Dispose();
                isDisposed = true;
            }

            /// <summary>
            /// Keeps one proxy for as long as the target keeps returning itself, so references to
            /// the proxy stay valid. A new target gets a new proxy.
            /// </summary>
            Particle<T> WithTarget(Particle<T> value)
            {
                if (!ReferenceEquals(value, target))
                    return new Proxy(factory, value);
                else
                    return this;
            }
        }

        // Generate for each targeted implementation
        // currently there is no constructor that takes VL Proxies
        sealed class Impl<AdC> : Particle<T>
            where AdC : IAdaptiveCreateDefault<T>
        {
            public class Private
            {
                public Private() { }
            }

            /// <summary>
            /// The optional Private parameter does not affect construction; the body only forwards
            /// context and id to the base constructor.
            /// </summary>
            public Impl(NodeContext nodeContext, uint id, Private x = default)
                : base(nodeContext, id)
            {
            }

            public override Particle<T> __Create__<AdM>()
            {
                return this;
            }

            public override Particle<T> __CreateDefault__()
            {
                return this;
            }

            public override Particle<T> Update()
            {
                return this;
            }

            public override void Dispose()
            {

            }
        }

        /// <summary>
        /// The default factory: New wraps the nested Impl, and Wrap puts a Proxy around an existing
        /// Particle&lt;T&gt;.
        /// </summary>
        public class Factory : ProxyFactory<Factory>
        {
            // Source wird AdodeManagment vorgeschaltet
            public virtual Particle<T> New<AdM>(NodeContext nodeContext, uint id)
                where AdM : IAdaptiveCreateDefault<T>
            {
                return new Proxy(this, new Impl<AdM>(nodeContext, id));
            }

            public override IProxy Wrap(object target)
            {
                // Throws InvalidCastException when the target is not a Particle<T>.
                return new Proxy(this, (Particle<T>)target);
            }

            public override Type GetTargetType() => typeof(Impl<>);
        }
        #endregion

        #region Statics
        /// <summary>
        /// Every call makes a new identity and a new proxied instance, then returns the result of
        /// __Create__ on it.
        /// </summary>
        public static Particle<T> Create<AdM>(NodeContext nodeContext)
            where AdM : IAdaptiveCreateDefault<T>
        {
            var factory = ProxyFactory<Factory>.Current;
            return factory.New<AdM>(nodeContext, NewIdentity()).__Create__<AdM>();
        }

        public static Particle<T> CreateDefault<AdM>()
            where AdM : IAdaptiveCreateDefault<T>
        {
            Particle<T> __Compute__()
            {
                var factory = ProxyFactory<Factory>.Current;
                return factory.New<AdM>(NodeContext.Default, NewIdentity()).__CreateDefault__();
            }

            // The first result is cached per T, not per AdM, so later calls with another AdM get
            // back the instance built for the first one.
            return __DEFAULT__ ??= __Compute__();
        }
        #endregion

        protected Particle(NodeContext nodeContext, uint id)
            : base(nodeContext, id)
        {

        }

        /// <summary>
        /// Set by the Proxy constructor to the proxy that wraps this instance.
        /// </summary>
        [NonSerialized]
        protected Particle<T> __SELF__;
        public abstract Particle<T> __Create__<AdM>() where AdM : IAdaptiveCreateDefault<T>;
        public abstract Particle<T> __CreateDefault__();
    }
}
