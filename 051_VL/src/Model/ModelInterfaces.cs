/*
 * Declares the read-only interfaces of the document model: documents, canvases, compounds, data
 * hubs, control points, dependencies and attribute data. Compounds hold ordered children and find
 * descendents by numeric id, and documents and canvases build on them. Control points extend data
 * hubs with an alignment and bounds. The commentable and editable interfaces never set a value;
 * their With methods return an element of type TElement instead. Canvas base offsets live on
 * ICanvas as static extension members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;

namespace VL.Model
{
    public interface IAssemblyDependency : IFileDependency
    {
        string ResolvedAssemblyFile { get; }
    }

    public interface IAttributeArgument
    {
        string Name { get; }
        bool IsEnabled { get; }
        TypeReference Type { get; }
        CompileTimeValue Value { get; }
    }

    public interface IAttributeData
    {
        TypeReference TypeReference { get; }
        ImmutableArray<IAttributeArgument> Arguments { get; }
        ImmutableArray<IAttributeArgument> NamedArguments { get; }
    }

    public static class CanvasOffsets
    {
        // net48 has no static interface members: the canvas's base offsets as extension members of the same name.
        extension(ICanvas)
        {
            // Each read returns the constant, which is 200 horizontally and 100 vertically; no
            // state is kept.
            public static int BaseOffsetX => 200;
            public static int BaseOffsetY => 100;
        }
    }

    public interface ICanvas : ICompound, IHasBounds
    {

        string Name { get; }
        VL.Lang.Symbols.Category ManualCategory { get; }
        CanvasType CanvasType { get; }
    }

    /// <summary>
    /// TElement is covariant, so a commentable of a derived element type can serve as one of its
    /// base type.
    /// </summary>
    public interface ICommentable<out TElement>
    {
        string Comment { get; }
        TElement WithComment(string value);
    }

    public interface ICompound : IElement
    {
        ImmutableArray<IElement> Children { get; }
        /// <summary>
        /// Takes a uint id and returns an IElement from this compound's tree.
        /// </summary>
        IElement GetDescendent(uint id);
    }

    public interface IContainerReference : IChoice, ICloneable
    {
        string DotSeparatedString { get; }
    }

    public interface IControlPoint : IDataHub, IHasBounds
    {
        Alignment Alignment { get; }
    }

    public interface IDataHub : IElement
    {
        string Name { get; }
        ITypeSymbolReference TypeAnnotation { get; }
        CompileTimeValue Value { get; }
    }

    public interface IDependency : IElement
    {
        bool IsForward { get; }
        bool IsFriend { get; }
        string Location { get; }
    }

    public interface IDocument : ICompound
    {
        string FilePath { get; }
        IPatch Patch { get; }
        ICanvas Canvas { get; }
        /// <summary>
        /// Its name says it is the entry point that is not empty; the definition is implied rather
        /// than declared.
        /// </summary>
        INodeDefinition NonEmptyImplicitEntryPoint { get; }
        bool IsPreCompiled { get; }
    }

    /// <summary>
    /// The covariant TElement lets the With methods of a derived element type fit an IEditableInfo
    /// of a base type.
    /// </summary>
    public interface IEditableInfo<out TElement> : IInfo
    {
        TElement WithSummary(string value);
        TElement WithRemarks(string value);
    }

    public interface IEditableTaggedInfo<out TElement> : IEditableInfo<TElement>, ITaggedInfo
    {
        /// <summary>
        /// Takes any sequence of strings and returns the element with those tags, in the same way
        /// as the other With methods.
        /// </summary>
        TElement WithTags(IEnumerable<string> value);
    }
}
