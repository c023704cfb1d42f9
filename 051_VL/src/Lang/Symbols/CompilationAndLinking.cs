/*
 * Declares the symbol contracts for compound symbols, data hubs, pins and nodes. The static
 * Defaults classes hold the bodies that implementers forward to for members they do not define
 * themselves. GetSymbol lets any compound symbol look up a child by its tracing id. ExecutionGraph
 * carries the symbols in execution order and any cyclic paths that were found. GetMessages turns
 * each cyclic path into one group of error messages, with one message per link on the cycle.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core.Diagnostics;
using VL.Model;
using VL.Lang.Symbols;

using VL.Core;
using VL.Core.Utils;
using System.Collections.Generic;
using System;
using VL.Lang.Properties;
using VL.Lang.PublicAPI;
using System.Diagnostics.CodeAnalysis;

#nullable enable

namespace VL.Lang.Symbols
{
    public interface ICompoundSymbol : ISymbol
    {
        ImmutableArray<ISymbol> Symbols { get; }

        ImmutableArray<IPatchSymbol> Patches { get; }
    }

    public static class CompoundSymbolExtensions
    {
        /// <summary>
        /// The extension block lets GetSymbol be called as if it were an instance member on any
        /// ICompoundSymbol.
        /// </summary>
        extension(ICompoundSymbol compound)
        {
            // Scans Symbols in order and returns the first symbol whose TracingId matches. If
            // several symbols share an id, the earliest one wins. An empty array or no match gives
            // null.
            public ISymbol? GetSymbol(uint id)
            {
                foreach (var s in compound.Symbols)
                {
                    if (s.TracingId == id)
                        return s;
                }
                return null;
            }
        }
    }

    public interface IDataHubSymbol : INamedSymbol
    {
        CompileTimeValue Value { get; }

        CompileTimeValue DefaultValue { get; }

        bool CanBeSink { get; }

        bool CanBeSource { get; }

        bool IsSynchronous { get; }

        bool IsConnected { get; }

        bool IsUserConnected { get; }

        ITypeSymbol SourceType { get; }

        ITypeSymbol SinkType { get; }

        IPatchSymbol SourcePatch { get; }

        IPatchSymbol SinkPatch { get; }

        ImmutableArray<ILinkSymbol> IncomingLinks { get; }

        ImmutableArray<ILinkSymbol> OutgoingLinks { get; }

        string? FragmentId { get; }

        IDataHub Element { get; }
    }

    /// <summary>
    /// The default bodies of IDataHubSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IDataHubSymbolDefaults
    {
        /// <summary>
        /// The default treats every connection as a user connection, so IsUserConnected simply
        /// mirrors IsConnected.
        /// </summary>
        public static bool IsUserConnected(IDataHubSymbol self) => self.IsConnected;
    }

    public interface IPinSymbol : IDataHubSymbol, IInfo
    {
        bool IsInput { get; }

        bool IsOutput { get; }

        bool IsState { get; }

        bool IsPinGroupPin { get; }

        ITypeSymbol Type { get; }

        bool IsVisible { get; }

        IPinDefinitionSymbol Definition { get; }

        PinVisibility Visibility { get; }

        PinExpositionMode Exposition { get; }
    }

    /// <summary>
    /// The default bodies of IPinSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IPinSymbolDefaults
    {
        /// <summary>
        /// The default computes visibility through PatchAndDataflowHelpers each time it is asked,
        /// instead of storing it.
        /// </summary>
        public static bool IsVisible(IPinSymbol self) => PatchAndDataflowHelpers.GetIsVisible(self);
    }

    public interface INodeSymbol : ICompoundSymbol, INamedSymbol, ITaggedInfo
    {
        bool IsAtomic { get; }

        bool IsRegion { get; }

        internal bool Skip { get; }

        INode Element { get; }

        IPatchSymbol TopPatch { get; }

        INodeDefinitionSymbol NodeDefinition { get; }

        IEnumerable<IPinSymbol> Pins { get; }

        IEnumerable<ILinkSymbol> IngoingLinks { get; }

        ImmutableArray<IPinSymbol> Inputs { get; }

        ImmutableArray<IPinSymbol> Outputs { get; }

        ImmutableArray<IFragmentSymbol> Fragments { get; }

        IEnumerable<IBorderControlPointSymbol> ControlPoints { get; }

        IEnumerable<IBorderControlPointSymbol> InputControlPoints { get; }

        IEnumerable<IBorderControlPointSymbol> OutputControlPoints { get; }
    }

    public class ExecutionGraph
    {
        /// <summary>
        /// The shared empty graph starts with both arrays empty, so GetMessages yields nothing for
        /// it.
        /// </summary>
        public static readonly ExecutionGraph Empty = new ExecutionGraph();

        /// <summary>
        /// Both fields start as Empty rather than default, so foreach over them works before they
        /// are assigned.
        /// </summary>
        public ImmutableArray<ISymbol> SymbolsInExecutionOrder = ImmutableArray<ISymbol>.Empty;
        public ImmutableArray<PatchAndDataflowHelpers.Path> CyclicPaths = ImmutableArray<PatchAndDataflowHelpers.Path>.Empty;

        /// <summary>
        /// The list stays writable inside ExecutionGraph, while callers see only a read-only
        /// collection.
        /// </summary>
        private class GraphWithMessage : IGraphWithMessage
        {
            IReadOnlyCollection<Message> IGraphWithMessage.Messages => Messages;

            public List<Message> Messages = new List<Message>();
        }

        /// <summary>
        /// Lazily yields one message group per cyclic path. Each walk starts at the path's
        /// DownStreamPath and keeps following DownStreamPath until it reaches the path's own link.
        /// Example: for a path on link L1 whose downstream chain is L2, L3, L1, errors are added
        /// for L2, then L3, then L1. The walk then stops.
        /// </summary>
        public IEnumerable<IGraphWithMessage> GetMessages()
        {
            foreach (var cyclicPath in CyclicPaths)
            {
                var link = cyclicPath.Link;
                var messages = new GraphWithMessage();
                var downstream = cyclicPath.DownStreamPath;
                while (true)
                {
                    messages.Messages.Add(downstream.Link.CreateMessage(MessageSeverity.Error, M.CycleDetectedWhat, M.CycleDetectedWhy, M.CycleDetectedHow));
                    // The stop test compares identity, so the chain must lead back to this exact
                    // link object for the loop to end.
                    if (ReferenceEquals(link, downstream.Link))
                        break;
                    downstream = downstream.DownStreamPath;
                }
                yield return messages;
            }
        }
    }
}
