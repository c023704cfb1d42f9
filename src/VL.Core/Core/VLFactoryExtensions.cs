using System;

namespace VL.Core
{
    public static class VLFactoryExtensions
    {
        /// <summary>
        /// The service of the given kind registered for the value's type (e.g. its viewer), or null when there is no
        /// value, none is registered or creating it fails (the failure is reported, not thrown).
        /// </summary>
        public static TService CreateServiceSafe<TService>(this IVLFactory factory, object value) where TService : class
        {
            if (value is null)
                return null;
            try
            {
                return factory.GetServiceFactory(value.GetType(), typeof(TService))?.Invoke(value) as TService;
            }
            catch (Exception e)
            {
                RuntimeGraph.ReportException(e);
                return null;
            }
        }
    }
}
