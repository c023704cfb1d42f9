/*
 * Describes every VL.ImGui node to VL and makes its instances. The private constructor has each
 * node group register through Node, whose NodeBuilder collects pins in call order and adds a
 * Description on Add. CreateInstance gives each instance fresh pins and the shared update
 * delegate. That delegate reads and writes pins by index through In and Out, so the indices must
 * follow the order in which the pins were declared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.Diagnostics;

namespace VL.ImGui.Nodes
{
    /// <summary>
    /// The node factory of VL.ImGui: the widget, command, query, styling and primitive nodes that patches create
    /// by name and category (CompilationHelper.CreateNodeById), each with its pins in the order the callers write
    /// and read them.
    /// </summary>
    public sealed class ImGuiNodeFactory : IVLNodeDescriptionFactory
    {
        /// <summary>
        /// Registration runs in the constructor during static initialisation, so the list is
        /// complete before any caller can read Default.
        /// </summary>
        public static readonly ImGuiNodeFactory Default = new ImGuiNodeFactory();

        readonly List<IVLNodeDescription> descriptions = new List<IVLNodeDescription>();

        ImGuiNodeFactory()
        {
            // The order of these calls fixes the order of NodeDescriptions: widget nodes come
            // first and primitive nodes last.
            WidgetNodes.Register(this);
            CommandNodes.Register(this);
            QueryNodes.Register(this);
            StylingNodes.Register(this);
            PrimitiveNodes.Register(this);
        }

        public string Id => "VL.ImGui";

        public IReadOnlyList<IVLNodeDescription> NodeDescriptions => descriptions;

        /// <summary>
        /// Observable.Never never fires, since the node set does not change after construction.
        /// </summary>
        public IObservable<object> Invalidated => Observable.Never<object>();

        public IVLNodeDescriptionFactory ForPath(string path) => null;

        internal NodeBuilder Node(string name, string category, Action<Node> update) => new NodeBuilder(this, name, category, update);

        internal sealed class NodeBuilder
        {
            readonly ImGuiNodeFactory factory;
            readonly string name, category;
            readonly Action<Node> update;
            readonly List<PinDescription> inputs = new List<PinDescription>();
            readonly List<PinDescription> outputs = new List<PinDescription>();

            public NodeBuilder(ImGuiNodeFactory factory, string name, string category, Action<Node> update)
            {
                this.factory = factory;
                this.name = name;
                this.category = category;
                this.update = update;
            }

            /// <summary>
            /// The default becomes both the described default and the starting value of each new
            /// pin, so Spacing starts at -1 in every SameLine.
            /// </summary>
            public NodeBuilder In<T>(string pinName, T defaultValue = default)
            {
                // The pin is made by a closure, so each instance gets its own Pin<T> instead of
                // sharing one.
                inputs.Add(new PinDescription(pinName, typeof(T), defaultValue, () => new Pin<T>(defaultValue)));
                return this;
            }

            public NodeBuilder Out<T>(string pinName)
            {
                outputs.Add(new PinDescription(pinName, typeof(T), default(T), () => new Pin<T>(default)));
                return this;
            }

            /// <summary>
            /// The lists are copied to arrays, so later In or Out calls on the same builder leave
            /// the added description unchanged. A builder without Add is never registered.
            /// </summary>
            public void Add() => factory.descriptions.Add(new Description(factory, name, category, inputs.ToArray(), outputs.ToArray(), update));
        }

        sealed class PinDescription : IVLPinDescription
        {
            public PinDescription(string name, Type type, object defaultValue, Func<IVLPin> create)
            {
                Name = name;
                Type = type;
                DefaultValue = defaultValue;
                Create = create;
            }

            public string Name { get; }
            public Type Type { get; }
            public object DefaultValue { get; }
            public Func<IVLPin> Create { get; }
        }

        sealed class Description : IVLNodeDescription
        {
            readonly PinDescription[] inputs, outputs;
            readonly Action<Node> update;

            public Description(IVLNodeDescriptionFactory factory, string name, string category, PinDescription[] inputs, PinDescription[] outputs, Action<Node> update)
            {
                Factory = factory;
                Name = name;
                Category = category;
                this.inputs = inputs;
                this.outputs = outputs;
                this.update = update;
            }

            public IVLNodeDescriptionFactory Factory { get; }
            public string Name { get; }
            public string Category { get; }
            public bool Fragmented => false;
            public IReadOnlyList<IVLPinDescription> Inputs => inputs;
            public IReadOnlyList<IVLPinDescription> Outputs => outputs;
            public IEnumerable<Message> Messages => Enumerable.Empty<Message>();
            public string FilePath => null;
            public Func<bool> OpenEditorAction => null;
            public IObservable<object> Invalidated => Observable.Never<object>();

            public IVLNode CreateInstance(NodeContext context)
            {
                // Pins are created in declaration order for each instance, so input 1 of SameLine
                // is always Offset From Start X.
                return new Node(context, inputs.Select(p => p.Create()).ToArray(), outputs.Select(p => p.Create()).ToArray(), update);
            }
        }
    }

    /// <summary>A pin of a node: holds a value of its type (a boxed null gives the default).</summary>
    sealed class Pin<T> : IVLPin<T>
    {
        public Pin(T value) => Value = value;

        public T Value { get; set; }

        public object BoxedValue
        {
            get => Value;
            // A boxed null becomes default(T); any other value must be a T, or the cast throws.
            set => Value = value is null ? default : (T)value;
        }
    }

    /// <summary>An instance of a VL.ImGui node: its pins and its update.</summary>
    sealed class Node : IVLNode
    {
        readonly Action<Node> update;

        public Node(NodeContext context, IVLPin[] inputs, IVLPin[] outputs, Action<Node> update)
        {
            Context = context;
            Inputs = inputs;
            Outputs = outputs;
            this.update = update;
            // Each instance takes a new process-wide id once, at creation; because it stays fixed,
            // its labels keep the same ImGui id across frames.
            WidgetId = VL.ImGui.Context.NewWidgetId();
        }

        public NodeContext Context { get; }
        public uint Identity => (uint)WidgetId;
        public IVLTypeInfo Type => null;
        public IVLPin[] Inputs { get; }
        public IVLPin[] Outputs { get; }

        /// <summary>Appended to labels ("label##id"), so two nodes with one label are two ImGui items.</summary>
        public int WidgetId { get; }

        /// <summary>Whatever a widget keeps between frames (e.g. the last value it reported).</summary>
        public object State;

        /// <summary>
        /// The pin is cast to Pin&lt;T&gt;, so T must be exactly the declared pin type, as in
        /// In&lt;float&gt;(1) on SameLine; any other T throws InvalidCastException.
        /// </summary>
        public T In<T>(int index) => ((Pin<T>)Inputs[index]).Value;

        public void Out<T>(int index, T value) => ((Pin<T>)Outputs[index]).Value = value;

        /// <summary>
        /// For WidgetId 7, Label("Go") gives "Go##7": ImGui shows "Go" and builds the id from the
        /// whole string.
        /// </summary>
        public string Label(string label) => (label ?? "") + "##" + WidgetId;

        /// <summary>
        /// Runs the shared update delegate with this instance, which supplies its own pins and
        /// State.
        /// </summary>
        public void Update() => update(this);

        public object ReadProperty(string key) => null;

        public IVLObject With(IReadOnlyDictionary<string, object> values) => this;

        public void Dispose()
        {
        }
    }
}
