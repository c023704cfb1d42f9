/*
 * Connects a compiled, dynamically loaded program to the editor. It writes pad values into static
 * fields of the loaded types, and it turns runtime trace events into per-sample streams of values
 * and node timings. Value and timing requests go through PatchTrace.ListenTo: subscribing switches
 * tracing on for a patch, and disposing switches it off, so each sample opens a fresh listener and
 * drops the previous one. Symbols are tied to loaded types through the CCI mapper and the
 * reflection mapper that the constructor hands to the base class. Field values of a live instance
 * are read by walking it with FieldValueCollector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using VL.Lang.Model;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;
using VL.Lang.Symbols.Generic;
using VL.Lang.Platforms.CIL.CodeGen;
using VL.Lang.Platforms.CIL.Native;
using System.Reflection;
using Microsoft.Cci.ReflectionEmitter;

using static VL.Lang.Platforms.CIL.Utils;
using System.Runtime.CompilerServices;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci.NewILToCodeModel;
using VL.Lang.Platforms.CIL.Cci;
using Microsoft.Cci;
using System.Reflection.Emit;
using VL.Lang.Platforms.CIL.Cci.NativeRuntime;
using System.Diagnostics;
using VL.Lang.Platforms.CIL.LocalCci;

#pragma warning disable CS0436 // Type conflicts with imported type
using Microsoft.Cci.PdbReader.Symbols;
#pragma warning restore CS0436 // Type conflicts with imported type

using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Collections;
using VL.Lang.Platforms.CIL.Runtime;

namespace VL.Lang.Platforms.CIL
{
    public class DynamicReflectionCompilation : ReflectionCompilation
    {
        /// <summary>
        /// The CCI-level compilation this object wraps; its inner Compilation holds the symbol
        /// types searched by SetValue, GetValue, GetTimings and GetBakedTypes.
        /// </summary>
        public readonly CciCompilation Compilation;
        private readonly DynamicLoader loader;

        public override void SetValue(VL.Lang.Model.VLPad vlPad, IValue value)
        {
            // Every constant reachable from any operation's patch through DeepConstants is written
            // if its code element is this pad, not just the first match; operations without a
            // patch are skipped.
            foreach (var constant in Compilation.Compilation.Types
                .SelectMany(t => t.OperationDefinitions)
                .Where(o => o.Patch != null)
                .SelectMany(o => o.Patch.DeepConstants())
                .Where(c => c.CodeElement == vlPad))
            {
                var field = GetField(constant);
                if (field == null)
                {
                    Trace.TraceWarning("Failed to set value of constant {0}. Couldn't find static field in reflection compilation.", constant);
                    continue;
                }

                // The editor value is converted to a runtime object for each matching constant and
                // written to a static field, so SetValue gets a null target.
                var v = Marshal(value);
                field.SetValue(null, v);

                // The declaring type's Debug flag is turned on after the write. Types without a
                // public static Debug field are left as they are.
                field.DeclaringType.GetField("Debug", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, true);
            }
        }

        /// <summary>
        /// Each sampler tick yields a TimingData per baked node of the given node, measured
        /// separately for each thread that raises trace events.
        /// </summary>
        public IObservable<TimingData> GetTimings<T>(IObservable<T> sampler, NodeInNode node)
        {
            var dataFlowNodes = Compilation.Compilation.GetBakedNodes(node);
            // There is one inner stream per baked node, and Merge interleaves them so every baked
            // copy of the node reports.
            return dataFlowNodes
                .Select(bakedNode =>
                {
                    var patch = bakedNode.Owner;
                    PatchAndDataflowHelpers.GetContainingTypeDefinition(node);

                    // Each tick starts a new listener and Switch disposes the previous one, so at
                    // most one listener per baked node stays subscribed and its trace counter is
                    // lowered again; Take(1) ends a listener after its first timing.
                    return sampler.Select(_ =>
                    {
                        return PatchTrace.ListenTo(this, patch)
                            .Where(e => e.PrimaryLabel == patch.PrimaryLabel && e.PatchLabel == patch.SecondaryLabel)
                            .GroupBy(e => Thread.CurrentThread)
                            .SelectMany(group =>
                            {
                                // TimeInterval runs before the node filter, so the interval is the
                                // gap since the previous event of this patch on the same thread,
                                // e.g. the preceding node's event, not since the previous matching
                                // node event.
                                return group
                                .TimeInterval()
                                .Where(e => e.Value.Kind == PatchTrace.Kind.Node && e.Value.SecondaryLabel == bakedNode.SecondaryLabel)
                                .Select(e => new TimingData(group.Key, e.Value.Instance, node, bakedNode, e.Interval));
                            })
                            .Take(1);
                    })
                    .Switch();
                })
                .Merge();
        }

        /// <summary>
        /// Resolves a data hub to a stream of its values by the first case that applies, in this
        /// order: nothing, a constant, a field read from the instance, a fixed default, or a traced
        /// value per sampler tick.
        /// </summary>
        public IObservable<IValue> GetValue<T>(IObservable<T> sampler, IValue instance, VL.Lang.Symbols.DataHub hub)
        {
            if (hub == null || hub.IsUnused)
                return Observable.Empty<IValue>();

            // A sink with a connection shows the value of the hub feeding it; only the first
            // connection is followed.
            if (hub.IsSink && hub.Connections.Count > 0)
                hub = hub.Connections[0].DataSource;

            // A constant yields its default value once and ignores the sampler.
            if (hub is VL.Lang.Symbols.Constant)
                return Observable.Return(hub.DefaultValue);

            // Our invariant at this point: There is a one to one mapping between data hubs before and after post compilation.
            var postCompilation = this.Compilation.Compilation;
            var preCompilation = postCompilation.PreCompilation;

            // Special handling of our fields
            if (hub.FieldInOwnersState != null && instance != null)
            {
                // Fields are read straight from the live instance on every tick instead of through
                // tracing, and ticks where no value is found are dropped.
                return sampler
                    .Select(a => GetFirstField(hub.FieldInOwnersState))
                    .Where(v => v != null);

                // Tries each baked counterpart of the field in turn and returns the first non-null
                // value found in the instance's value graph, or null if none holds one.
                IValue GetFirstField(ProductTypeField field)
                {
                    // Note: following might be a lot of dispatching, especially if value is an array
                    foreach (var f in postCompilation.GetBakedFields(field))
                    {
                        var visitor = new FieldValueCollector(f);
                        instance.Dispatch(visitor);
                        var first = visitor.Values.FirstOrDefault();
                        if (first != null)
                            return first;
                    }
                    return null;
                }
            }

            // Now hook up to the tracing infrastructure of the runtime
            var bakedHub = postCompilation.GetBakedHubs(hub).FirstOrDefault();
            // Only the first baked hub is used; a hub with no baked counterpart produces no
            // values.
            if (bakedHub == null)
                return Observable.Empty<IValue>();

            // A baked sink yields once: its default value, or the default of its type when it has
            // none.
            if (bakedHub.IsSink)
                return Observable.Return(bakedHub.DefaultValue ?? Values.Default(bakedHub.Type));

            // Hub events of the containing patch are filtered to this hub's two labels and
            // marshalled to the hub's concrete type; Switch and Take(1) keep one listener per
            // tick, as in GetTimings.
            return sampler
                .Select(_ =>
                    PatchTrace.ListenTo(this, bakedHub.ContainingPatch)
                    .Where(e => 
                        e.PrimaryLabel == bakedHub.PrimaryLabel
                        && e.SecondaryLabel == bakedHub.SecondaryLabel
                        && e.Kind == PatchTrace.Kind.Hub)
                    .Select(e => Marshal(e.Value, (ConcreteType)bakedHub.Type))
                    .Take(1))
                .Switch();
        }

        /// <summary>
        /// Collects the value of one field from every product value of the field's containing type
        /// met while walking a value, descending into nested fields and array elements.
        /// </summary>
        class FieldValueCollector : ValueVisitor<bool>
        {
            readonly ProductTypeField Field;
            public readonly List<IValue> Values = new List<IValue>();

            public FieldValueCollector(ProductTypeField field)
            {
                this.Field = field;
            }

            /// <summary>
            /// Dispatches each child in order and stops at the first one whose visit returns true;
            /// both callers ignore the result.
            /// </summary>
            private bool Visit(IEnumerable<IValue> values)
            {
                foreach (var v in values)
                {
                    if (v.Dispatch(this))
                        return true;
                }

                return false;
            }

            public override bool Visit(IProductValue value)
            {
                // Only values whose type equals the field's containing type hold the field; all
                // others are just descended into.
                if (value.Type == Field.ContainingType)
                {
                    var val = value.GetFieldValue(Field);
                    Values.Add(val);
                }

                Visit(value.Fields);

                return base.Visit(value);
            }

            public override bool Visit(IArrayValue value)
            {
                Visit(value.Values);

                return base.Visit(value);
            }
        }

        /// <summary>
        /// The base class receives the compilation's CCI mapper and the loader's reflection mapper,
        /// which together lead from a symbol type to its loaded System.Type.
        /// </summary>
        public DynamicReflectionCompilation(Platform platform, CciCompilation cciCompilation, DynamicLoader loader, Dictionary<System.Type, VL.Lang.Symbols.Type> typeMap)
            : base(platform, cciCompilation.CciMapper, loader.Mapper, typeMap)
        {
            this.Compilation = cciCompilation;
            this.loader = loader;
        }

        /// <summary>
        /// Every concrete type whose source is the given patch; a patch may match several types or
        /// none.
        /// </summary>
        public override IEnumerable<ConcreteType> GetBakedTypes(VLPatch vlType)
        {
            return Compilation.Compilation.Types.Where(t => t.Source == vlType);
        }

        public override string EmitSource(VLPatch vlType)
        {
            return Compilation.EmitSource(vlType);
        }
    }
}
