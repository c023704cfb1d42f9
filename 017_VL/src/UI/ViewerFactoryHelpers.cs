using System;
using VL.Core;

namespace VL.UI
{
    /// <summary>
    /// Registers viewers under both their typed and untyped service interfaces.
    /// </summary>
    public static class ViewerFactoryHelpers
    {
        /// <summary>
        /// Registers the given viewer and also all viewers derived from it (including IValueViewer).
        /// </summary>
        public static IVLFactory RegisterViewer<TForType>(this IVLFactory factory, Func<IValueViewer<TForType>> create)
        {
            // More specific version
            factory.RegisterService(typeof(TForType), typeof(IValueViewer<TForType>), v => create());
            // Delegates to specific version
            factory.RegisterService(typeof(TForType), typeof(IValueViewer), v => new ValueViewerDelegator<TForType>(create()));
            // Each registration calls create per request, so the typed and untyped viewers never
            // share an instance. Returning the factory allows chaining.
            return factory;
        }

        /// <summary>
        /// Registers the given viewer and also all viewers derived from it (including IValueViewer).
        /// </summary>
        public static IVLFactory RegisterElementViewer<TForType>(this IVLFactory factory, Func<IElementViewer<TForType>> create)
        {
            // More specific version
            factory.RegisterService(typeof(TForType), typeof(IElementViewer<TForType>), v => create());
            // Delegates to specific version
            factory.RegisterService(typeof(TForType), typeof(IElementViewer), v => new ElementViewerDelegator<TForType>(create()));
            return factory;
        }

        /// <summary>
        /// The element viewer registered for the value's type with the factory of the host the services belong to,
        /// or null.
        /// </summary>
        public static IElementViewer GetElementViewer(ServiceRegistry services, object value)
        {
            return services.Owner?.Factory.CreateServiceSafe<IElementViewer>(value);
        }

        /// <summary>
        /// Adapts a typed viewer to the untyped interface. The value is cast to T, so a value of
        /// another type throws InvalidCastException, and a null throws when T is a value type.
        /// </summary>
        public class ValueViewerDelegator<T> : IValueViewer, IDisposable
        {
            private IValueViewer<T> valueViewer;

            public ValueViewerDelegator(IValueViewer<T> valueViewer)
            {
                this.valueViewer = valueViewer ?? throw new ArgumentNullException(nameof(valueViewer));
            }

            /// <summary>
            /// Disposal is forwarded only when the wrapped viewer implements IDisposable.
            /// </summary>
            public void Dispose()
            {
                (valueViewer as IDisposable)?.Dispose();
            }

            public void ReportChildren(object value, ViewerContext context)
            {
                valueViewer.ReportChildren((T)value, context);
            }

            public void Update(object value, ViewerContext context, out IWidget viewer)
            {
                valueViewer.Update((T)value, context, out viewer);
            }
        }

        /// <summary>
        /// Same adapter for element viewers, with the same cast and disposal rules.
        /// </summary>
        public class ElementViewerDelegator<T> : IElementViewer, IDisposable
        {
            private IElementViewer<T> elementViewer;

            public ElementViewerDelegator(IElementViewer<T> elementViewer)
            {
                this.elementViewer = elementViewer ?? throw new ArgumentNullException(nameof(elementViewer));
            }

            public void Dispose()
            {
                (elementViewer as IDisposable)?.Dispose();
            }

            public void Update(object value, ViewerContext context, out IWidgetView viewer)
            {
                elementViewer.Update((T)value, context, out viewer);
            }
        }
    }
}
