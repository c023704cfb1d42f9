/*
 * Presents another live property through the same interface but rejects every change: each getter
 * and Get method forwards to the wrapped instance, while each setter and Set method throws
 * NotSupportedException without touching it. IsWritable is fixed at false, so callers can check it
 * before trying a write. The wrapper holds no state beyond the wrapped reference, so values read
 * through it follow the wrapped property as that property changes.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.EditorAttributes;
using VL.Lang.PublicAPI;
using VL.Lib.Collections;

namespace VL.CSharp.Lang.Descriptions;

/// <summary>
/// Wraps another live property and marks it as read only. 
/// That way the <see cref="LiveTypeWatcher"/> doesn't need to be aware of non-public members.
/// </summary>
sealed class ReadOnlyLiveProperty : ILiveProperty
{
    /// <summary>
    /// The only state in this class; every forwarded read goes to it, and nothing here replaces it
    /// after construction.
    /// </summary>
    readonly ILiveProperty _implementation;

    /// <summary>
    /// The argument is stored as given with no null check, so a null implementation fails only
    /// later, on the first forwarded read.
    /// </summary>
    public ReadOnlyLiveProperty(ILiveProperty implementation)
    {
        _implementation = implementation;
    }

    /// <summary>
    /// Overrides the access.
    /// </summary>
    public bool IsWritable => false;

    public string Name 
    { 
        get => _implementation.Name;
        // Rejecting the rename leaves the wrapped property unchanged; the same throwing setter
        // pattern repeats for every settable member below.
        set => throw new System.NotSupportedException();
    }

    public string TypeAnnotation 
    { 
        get => _implementation.TypeAnnotation;
        set => throw new System.NotSupportedException();
    }

    public IVLPropertyInfo LatestVLPropertyInfo => _implementation.LatestVLPropertyInfo;

    public bool AllowsDefault => _implementation.AllowsDefault;

    /// <summary>
    /// Defaults, like min, max and tagged values, can still be read through the wrapper; only the
    /// matching Set methods throw.
    /// </summary>
    public IOptional GetDefault(Type type, NodeContext nodeContext) => _implementation.GetDefault(type, nodeContext);
    
    public void SetDefault(IOptional value, Type type, NodeContext nodeContext) => throw new System.NotSupportedException();

    public bool CanBePublished 
    { 
        get => _implementation.CanBePublished;
        set => throw new System.NotSupportedException();
    }

    public bool Browsable 
    { 
        get => _implementation.Browsable;
        set => throw new System.NotSupportedException();
    }

    public string Label 
    { 
        get => _implementation.Label;
        set => throw new System.NotSupportedException();
    }

    public string Description 
    { 
        get => _implementation.Description;
        set => throw new System.NotSupportedException();
    }

    public Optional<WidgetType> WidgetType 
    { 
        get => _implementation.WidgetType;
        set => throw new System.NotSupportedException();
    }

    public Optional<int> Order 
    { 
        get => _implementation.Order;
        set => throw new System.NotSupportedException();
    }

    public Spread<string> Tags 
    { 
        get => _implementation.Tags; 
        set => throw new System.NotSupportedException();
    }

    public ImmutableDictionary<string, string> CustomMetaData 
    { 
        get => _implementation.CustomMetaData; 
        set => throw new System.NotSupportedException();
    }

    public bool AllowsMinMax => _implementation.AllowsMinMax;

    public IOptional GetMin(Type type) => _implementation.GetMin(type);

    public void SetMin(IOptional value, Type type) => throw new System.NotSupportedException();

    public IOptional GetMax(Type type) => _implementation.GetMax(type);

    public void SetMax(IOptional value, Type type) => throw new System.NotSupportedException();

    public bool AllowsTaggedValues => _implementation.AllowsTaggedValues;

    /// <summary>
    /// Forwards with the same key and type argument, so the result is whatever the wrapped property
    /// returns for that pair.
    /// </summary>
    public new Optional<T> GetTaggedValue<T>(string key) => _implementation.GetTaggedValue<T>(key);

    public new void SetTaggedValue<T>(string key, Optional<T> value) => throw new System.NotSupportedException();

    public bool IsReadOnly 
    { 
        get => false; 
        set => throw new System.NotSupportedException(); 
    }

    public bool DontSerialize 
    { 
        get => _implementation.DontSerialize; 
        set => throw new System.NotSupportedException(); 
    }

    /// <summary>
    /// IsPath has no setter in the interface, so it is only forwarded; IsDirectory and FileFilter
    /// are settable there and therefore throw here.
    /// </summary>
    public bool IsPath => _implementation.IsPath;

    public Optional<bool> IsDirectory 
    { 
        get => _implementation.IsDirectory; 
        set => throw new System.NotSupportedException();
    }

    public Optional<string> FileFilter 
    { 
        get => _implementation.FileFilter; 
        set => throw new System.NotSupportedException(); 
    }
}
