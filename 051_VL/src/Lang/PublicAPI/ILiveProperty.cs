/*
 * Declares a property's editable description: name, type annotation, editor metadata such as
 * label, widget, order and tags, value bounds, defaults and file path options. Most members come
 * as getter and setter pairs or Get and Set method pairs, and the Allows flags report whether the
 * default, min/max or tagged value methods apply. Writability is reported through IsWritable,
 * while readability comes from an extension member that always answers true.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using VL.Core;
using VL.Core.EditorAttributes;
using VL.Core.Import;
using VL.Lib.Collections;

namespace VL.Lang.PublicAPI
{
    public interface ILiveProperty 
    {
        string Name { get; set; }

        string TypeAnnotation { get; set; }

        IVLPropertyInfo LatestVLPropertyInfo { get; }

        bool AllowsDefault { get; }

        IOptional GetDefault(Type type, NodeContext nodeContext);

        void SetDefault(IOptional value, Type type, NodeContext nodeContext);

        bool CanBePublished { get; set; }

        bool Browsable { get; set; }

        string Label { get; set; }

        string Description { get; set; }

        Optional<WidgetType> WidgetType { get; set; }

        Optional<int> Order { get; set; }

        Spread<string> Tags { get; set; }

        ImmutableDictionary<string, string> CustomMetaData { get; set; }

        bool AllowsMinMax { get; }

        IOptional GetMin(Type type);

        void SetMin(IOptional value, Type type);

        IOptional GetMax(Type type);

        void SetMax(IOptional value, Type type);

        bool AllowsTaggedValues { get; }

        Optional<T> GetTaggedValue<T>(string key);

        void SetTaggedValue<T>(string key, Optional<T> value);

        bool IsReadOnly { get; set; }

        bool DontSerialize { get; set; }

        bool IsPath { get; }

        Optional<bool> IsDirectory { get; set; }

        Optional<string> FileFilter { get; set; }

        /// <summary>
        /// Implementations that reject changes answer false (reading is always possible, see IsReadable).
        /// </summary>
        bool IsWritable { get; }
    }

    public static class LivePropertyExtensions
    {
        /// <summary>
        /// An extension block makes IsReadable read like a property on any ILiveProperty, and
        /// because it touches no instance member it answers true even for a null reference.
        /// </summary>
        extension(ILiveProperty property)
        {
            public bool IsReadable => true;
        }
    }
}
