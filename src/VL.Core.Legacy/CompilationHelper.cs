using System;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// The helpers the older code generation calls by the name VL.Core.CompilationHelper (the
    /// current one calls VL.AppServices.CompilationHelper, to which these hand on).
    /// </summary>
    public static class CompilationHelper
    {
        /// <summary>
        /// The default value of a type as a node output: default(T).
        /// </summary>
        public static T DEFAULT<T>() => default(T);

        /// <summary>
        /// Disposes the value if it is disposable; an exception it throws is logged, not passed on.
        /// </summary>
        public static void SafeDispose<T>(T value) => VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(value);

        public static T Deserialize<T>(string serialized) => VL.AppServices.CompilationHelper.Deserialize<T>(serialized);

        public static T Deserialize<T>(string serialized, bool isXml, string documentId, string elementId)
            => VL.AppServices.CompilationHelper.Deserialize<T>(serialized, isXml, documentId, elementId);

        public static T DeserializeString<T>(string serialized) => VL.AppServices.CompilationHelper.Deserialize<T>(serialized);

        public static T GetValueOrExisting<T>(IReadOnlyDictionary<string, object> values, string key, ref T existing)
            => VL.AppServices.CompilationHelper.GetValueOrExisting(values, key, ref existing);

        /// <summary>
        /// Records where the files of the calling library's package are found (a relative path is
        /// taken from the folder of the calling library).
        /// </summary>
        public static void RegisterPath(IVLFactory factory, string path)
        {
            var baseDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);
            var fullPath = System.IO.Path.IsPathRooted(path) || string.IsNullOrEmpty(baseDir) ? path : System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, path));
            VL.AppServices.CompilationHelper.RegisterPath(factory, null, fullPath);
        }
    }
}
