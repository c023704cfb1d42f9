/*
 * Publishes one node description, FFTQueueShader, through the single Default instance. Each node
 * made from it has four input pins and one output pin that holds the node itself, so drawing that
 * output runs the description's delegate on the current input values. The delegate treats the
 * texture's float data as four values per texel. It scrolls the data down by one row and then
 * fills the top row from the buffer's float values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using global::Stride.Core.Mathematics;
using global::Stride.Graphics;
using global::Stride.Rendering;
using Buffer = global::Stride.Graphics.Buffer;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Stride.Rendering.ComputeEffect;

namespace VL.Stride.Rendering
{
    /// <summary>
    /// Stand-in for the engine's compute shader nodes (category Stride.Rendering.ComputeShaders), which
    /// the engine compiles from shader files for the GPU. There is no GPU here: each shader the
    /// libraries use is done on the CPU when its renderer draws.
    /// FFTQueueShader (inputs Dispatcher, Thread Group Count, Buffer, Texture; output the renderer):
    /// the texture keeps a history of spectra, one per row; each draw moves the rows one down and
    /// writes the buffer's values into the top row (grey levels, opaque).
    /// </summary>
    public sealed class ComputeShaderNodeFactory : IVLNodeDescriptionFactory
    {
        /// <summary>
        /// The constructor is private, so this is the only instance; the VL.Stride initializer
        /// registers it with the node factory registry.
        /// </summary>
        public static readonly ComputeShaderNodeFactory Default = new ComputeShaderNodeFactory();

        readonly List<IVLNodeDescription> descriptions = new List<IVLNodeDescription>();

        ComputeShaderNodeFactory()
        {
            // The order of these types fixes the pin indices that DrawFFTQueue reads: index 2 is
            // the buffer and index 3 is the texture.
            descriptions.Add(new Description(this, "FFTQueueShader", "Stride.Rendering.ComputeShaders",
                new[] { typeof(IComputeEffectDispatcher), typeof(Int3), typeof(Buffer), typeof(Texture) }, DrawFFTQueue));
        }

        public string Id => "VL.Stride.ComputeShaders";

        public IReadOnlyList<IVLNodeDescription> NodeDescriptions => descriptions;

        /// <summary>
        /// The description list is built once in the constructor and this observable never fires,
        /// so hosts always see this one node.
        /// </summary>
        public IObservable<object> Invalidated => Observable.Never<object>();

        public IVLNodeDescriptionFactory ForPath(string path) => null;

        static void DrawFFTQueue(IVLPin[] inputs)
        {
            var buffer = inputs[2].BoxedValue as Buffer;
            var texture = inputs[3].BoxedValue as Texture;
            // A missing or empty texture leaves nothing to draw; a missing buffer is handled below
            // as all zeros.
            if (texture is null || texture.Width == 0 || texture.Height == 0)
                return;
            var data = texture.Data;
            // There are four floats per texel, so one row of a texture 4 texels wide is 16 floats.
            var row = texture.Width * 4;
            // Shifts everything down one row and drops the last row; Array.Copy handles the
            // overlap, so with width 4 float 0 lands at 16 and float 16 at 32. With a single row
            // the count is zero, and only the top row is rewritten.
            Array.Copy(data, 0, data, row, data.Length - row);
            // Only float[] buffer data is read; anything else, or no buffer, gives an empty array.
            var values = buffer?.Data as float[] ?? new float[0];
            for (int x = 0; x < texture.Width; x++)
            {
                // Texels past the end of the values become black, and values past the texture
                // width are dropped.
                var v = x < values.Length ? values[x] : 0f;
                // Red, green and blue take the same value, which gives a grey level; alpha is then
                // set to opaque.
                data[x * 4] = data[x * 4 + 1] = data[x * 4 + 2] = v;
                data[x * 4 + 3] = 1f;
            }
        }

        sealed class PinDescription : IVLPinDescription
        {
            public PinDescription(string name, Type type)
            {
                Name = name;
                Type = type;
            }

            public string Name { get; }
            public Type Type { get; }
            public object DefaultValue => null;
        }

        sealed class Pin : IVLPin
        {
            public object BoxedValue { get; set; }
        }

        sealed class Description : IVLNodeDescription
        {
            readonly Type[] inputTypes;
            readonly Action<IVLPin[]> draw;

            public Description(IVLNodeDescriptionFactory factory, string name, string category, Type[] inputTypes, Action<IVLPin[]> draw)
            {
                Factory = factory;
                Name = name;
                Category = category;
                this.inputTypes = inputTypes;
                this.draw = draw;
            }

            public IVLNodeDescriptionFactory Factory { get; }
            public string Name { get; }
            public string Category { get; }
            public bool Fragmented => false;
            /// <summary>
            /// Pins are named Input 1 to Input 4 by position, and a new array is built on each
            /// access.
            /// </summary>
            public IReadOnlyList<IVLPinDescription> Inputs => inputTypes.Select((t, i) => (IVLPinDescription)new PinDescription("Input " + (i + 1), t)).ToArray();
            public IReadOnlyList<IVLPinDescription> Outputs => new IVLPinDescription[] { new PinDescription("Output", typeof(IGraphicsRendererBase)) };
            public IEnumerable<Message> Messages => Enumerable.Empty<Message>();
            public string FilePath => null;
            public Func<bool> OpenEditorAction => null;
            public IObservable<object> Invalidated => Observable.Never<object>();

            /// <summary>
            /// Every instance shares this description's delegate; only the number of input pins is
            /// passed in.
            /// </summary>
            public IVLNode CreateInstance(NodeContext context) => new Node(context, inputTypes.Length, draw);
        }

        /// <summary>A shader node: its pins; its output is the renderer that runs the shader on the inputs.</summary>
        sealed class Node : IVLNode, IGraphicsRendererBase
        {
            readonly Action<IVLPin[]> draw;

            public Node(NodeContext context, int inputCount, Action<IVLPin[]> draw)
            {
                Context = context;
                Inputs = Enumerable.Range(0, inputCount).Select(_ => (IVLPin)new Pin()).ToArray();
                // The output pin holds the node itself as the renderer, so a scheduler drawing the
                // output runs the shader.
                Outputs = new IVLPin[] { new Pin { BoxedValue = this } };
                this.draw = draw;
            }

            public NodeContext Context { get; }
            public uint Identity => 0;
            public IVLTypeInfo Type => null;
            public IVLPin[] Inputs { get; }
            public IVLPin[] Outputs { get; }

            public void Update()
            {
            }

            /// <summary>
            /// Reads the input pins only at draw time, so values set after Update are still seen.
            /// </summary>
            public void Draw() => draw(Inputs);

            public object ReadProperty(string key) => null;

            public IVLObject With(IReadOnlyDictionary<string, object> values) => this;

            public void Dispose()
            {
            }
        }
    }
}
