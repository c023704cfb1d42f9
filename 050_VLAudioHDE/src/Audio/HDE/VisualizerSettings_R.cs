/*
 * Holds seven visualizer settings as one value-like VL record: audio channel, bin count, window
 * function, smoothing, dB range, display mode and scale mode. Create tags a node context, builds
 * an instance and fills it through __Create__. CreateDefault builds a single all-zero instance
 * once and caches it. Split and the single-field output methods read the fields and pass the same
 * instance on. __With__ and __WITH__ give a changed copy only when a value actually differs, and
 * __ReadProperty__ exposes each field by its string key.
 */
using System;
using System.Collections.Generic;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;

namespace _VL_Audio_HDE_.Audio.HDE
{
    /// <summary>
    /// The PatchedObject base supplies the context and identity passed through the constructors.
    /// The copy constructor, __WITH__ and __ReadProperty__ must each list all seven fields, so
    /// adding a field means updating all three plus __Create__, __CreateDefault__ and Split.
    /// </summary>
    [Serializable]
    [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "EUi0xZleLarIS1UuDKdEA3", Name = "VisualizerSettings")]
    [Name("VisualizerSettings")]
    public sealed class VisualizerSettings_R : PatchedObject<VisualizerSettings_R>, IDisposable
    {
        /// <summary>
        /// Set only inside the try block of CreateDefault, and only on the thread doing the
        /// construction. While it is non-null, a nested CreateDefault on the same thread is
        /// reported as recursive instead of starting another build.
        /// </summary>
        [ThreadStatic]
        private static VisualizerSettings_R __instanceBeingConstructed__;

        /// <summary>
        /// The cached result of the first CreateDefault call, returned by every later call. It is
        /// not thread-static, so all threads share one default instance.
        /// </summary>
        private static VisualizerSettings_R __DEFAULT__;

        /// <summary>
        /// Create VisualizerSettings.
        /// </summary>
        [CreateNew]
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LRDRGOJqV3iO2r26NOW2KH", Name = "Create")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public static VisualizerSettings_R Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context, [Pin(Name = "AudioChannel")] int AudioChannel_In, [Pin(Name = "BinCount")] int BinCount_In, [Pin(Name = "WindowFunction")] int WindowFunction_In, [Pin(Name = "Smoothing")] float Smoothing_In, [Pin(Name = "DBRange")] float DBRange_In, [Pin(Name = "DisplayMode")] int DisplayMode_In, [Pin(Name = "ScaleMode")] int ScaleMode_In)
        {
            // The definition ids and the immutable flag are applied to the context before
            // construction, so the new instance carries them from its constructor onward.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "EUi0xZleLarIS1UuDKdEA3").WithIsImmutable(true);
            var node = new VisualizerSettings_R(Node_Context, NewIdentity());
            // __Create__ stores the seven inputs unchanged and returns the same object, so Create
            // returns the node it just built.
            return node.__Create__(Node_Context, AudioChannel_In, BinCount_In, WindowFunction_In, Smoothing_In, DBRange_In, DisplayMode_In, ScaleMode_In);
        }

        /// <summary>
        /// Takes no inputs and uses NodeContext.CurrentRoot as its context. The result is cached in
        /// __DEFAULT__, so the first caller's root context is the one kept.
        /// </summary>
        [CreateDefault]
        [Element(Name = "CreateDefault")]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public static VisualizerSettings_R CreateDefault()
        {
            VisualizerSettings_R __COMPUTE__()
            {
                // A non-null marker means this thread is already inside the build below. The
                // half-built instance goes to CompilationHelper.ReportRecursive instead of being
                // constructed again.
                if (__instanceBeingConstructed__ != null)
                {
                    return CompilationHelper.ReportRecursive<VisualizerSettings_R>(__instanceBeingConstructed__);
                }

                // The marker is stored in a field rather than a local so that a nested call can
                // see it through the check above.
                try
                {
                    var __identity__ = NewIdentity();
                    __instanceBeingConstructed__ = new VisualizerSettings_R(NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "EUi0xZleLarIS1UuDKdEA3").WithIsImmutable(true), __identity__);
                    return __instanceBeingConstructed__.__CreateDefault__();
                }
                finally
                {
                    // Cleared even when the constructor or __CreateDefault__ throws. Without this,
                    // every later call on this thread would be treated as recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
            // __COMPUTE__ runs only while the cache is null. After the first successful build, the
            // same object is returned with no new identity.
            return __DEFAULT__ ?? (__DEFAULT__ = __COMPUTE__());
        }
        
        /// <summary>
        /// Unwraps the internals of VisualizerSettings so that they can be used outside of the node.
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LUEqvGoLN9sNXQ45iP6QnN", Name = "Split")]
        [ShowCategory(true)]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R Split([Pin(Name = "AudioChannel")] out int AudioChannel_Out, [Pin(Name = "BinCount")] out int BinCount_Out, [Pin(Name = "WindowFunction")] out int WindowFunction_Out, [Pin(Name = "Smoothing")] out float Smoothing_Out, [Pin(Name = "DBRange")] out float DBRange_Out, [Pin(Name = "DisplayMode")] out int DisplayMode_Out, [Pin(Name = "ScaleMode")] out int ScaleMode_Out)
        {
            // Copies all seven fields to the out pins in one call. Returning this lets the record
            // keep flowing through the patch unchanged.
            AudioChannel_Out = AudioChannel;
            BinCount_Out = BinCount;
            WindowFunction_Out = WindowFunction;
            Smoothing_Out = Smoothing;
            DBRange_Out = DBRange;
            DisplayMode_Out = DisplayMode;
            ScaleMode_Out = ScaleMode;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "N9HbBoVWR0HLfakSXXd99s", Name = "SetScaleMode")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetScaleMode()
        {
            return this;
        }

        /// <summary>
        /// Outputs ScaleMode
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "QabJuHJvuBdQJGBvxkJvId", Name = "ScaleMode")]
        [ShowCategory(true)]
        [Name("ScaleMode")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R ScaleMode_([Pin(Name = "ScaleMode")] out int ScaleMode_Out)
        {
            // Reads one field only; the other single-field outputs below follow the same pattern.
            ScaleMode_Out = ScaleMode;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "L9nNrG6rnYSMwgANCppzQx", Name = "SetDisplayMode")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetDisplayMode()
        {
            return this;
        }

        /// <summary>
        /// Outputs DisplayMode
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FG2IDrxm5M5Lo5xJu4qdbz", Name = "DisplayMode")]
        [ShowCategory(true)]
        [Name("DisplayMode")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R DisplayMode_([Pin(Name = "DisplayMode")] out int DisplayMode_Out)
        {
            DisplayMode_Out = DisplayMode;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NtnLoCsiD64M5YlEMIcAyJ", Name = "SetBufferSize")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetBufferSize()
        {
            return this;
        }

        /// <summary>
        /// Outputs BufferSize
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "OoOdiauENS3PRr1WzxQ63W", Name = "BufferSize")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R BufferSize([Pin(Name = "BinCount")] out int BinCount_Out)
        {
            // The node is named BufferSize, but its value comes from the BinCount field and its
            // pin is labelled BinCount.
            BinCount_Out = BinCount;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "HEItB4BY2aNMleRFDMgWZ1", Name = "SetAudioChannel")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetAudioChannel()
        {
            return this;
        }

        /// <summary>
        /// Outputs AudioChannel
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "BYxXjemV6lsP9HkPSL34Jm", Name = "AudioChannel")]
        [ShowCategory(true)]
        [Name("AudioChannel")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R AudioChannel_([Pin(Name = "AudioChannel")] out int AudioChannel_Out)
        {
            AudioChannel_Out = AudioChannel;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "O5CepaWWp9uQByNEjOvgJD", Name = "SetWindowFunction")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetWindowFunction()
        {
            return this;
        }

        /// <summary>
        /// Outputs WindowFunction
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RRM6g4Q53qMMQewRppVtc5", Name = "WindowFunction")]
        [ShowCategory(true)]
        [Name("WindowFunction")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R WindowFunction_([Pin(Name = "WindowFunction")] out int WindowFunction_Out)
        {
            WindowFunction_Out = WindowFunction;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Ca5G20b58vTM54h0puADQD", Name = "SetSmoothing")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetSmoothing()
        {
            return this;
        }

        /// <summary>
        /// Outputs Smoothing
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "IDWnxGTaztyO5QKQ56jj6E", Name = "Smoothing")]
        [ShowCategory(true)]
        [Name("Smoothing")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R Smoothing_([Pin(Name = "Smoothing")] out float Smoothing_Out)
        {
            Smoothing_Out = Smoothing;
            return this;
        }

        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "VQtGyvRMX8RPwu7nfj07l4", Name = "SetDBRange")]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R SetDBRange()
        {
            return this;
        }

        /// <summary>
        /// Outputs DBRange
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RBxlsjna1PNP2G01Hd2hBN", Name = "DBRange")]
        [ShowCategory(true)]
        [Name("DBRange")]
        [return: Pin(Visibility = PinVisibility.Optional, IsState = true)]
        public VisualizerSettings_R DBRange_([Pin(Name = "DBRange")] out float DBRange_Out)
        {
            DBRange_Out = DBRange;
            return this;
        }
        
        [return: Pin(IsState = true)]
        public VisualizerSettings_R __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context, [Pin(Name = "AudioChannel")] int AudioChannel_In, [Pin(Name = "BinCount")] int BinCount_In, [Pin(Name = "WindowFunction")] int WindowFunction_In, [Pin(Name = "Smoothing")] float Smoothing_In, [Pin(Name = "DBRange")] float DBRange_In, [Pin(Name = "DisplayMode")] int DisplayMode_In, [Pin(Name = "ScaleMode")] int ScaleMode_In)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up, rather
            // than overflowing during deeply nested construction.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var _out = this;
            // No range checks are made. For example, a BinCount_In of -1 or a Smoothing_In of 5 is
            // stored as given.
            AudioChannel = AudioChannel_In;
            BinCount = BinCount_In;
            WindowFunction = WindowFunction_In;
            Smoothing = Smoothing_In;
            DBRange = DBRange_In;
            DisplayMode = DisplayMode_In;
            ScaleMode = ScaleMode_In;
            return _out;
        }
        
        [Smell(SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public VisualizerSettings_R __CreateDefault__()
        {
            var _out = this;
            // Every field becomes zero, so the cached default has AudioChannel 0, BinCount 0,
            // Smoothing 0f and DBRange 0f.
            AudioChannel = default (int);
            BinCount = default (int);
            DisplayMode = default (int);
            ScaleMode = default (int);
            WindowFunction = default (int);
            Smoothing = default (float);
            DBRange = default (float);
            return _out;
        }
        
        /// <summary>
        /// Audio channel index
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "QAbVp8WxRDqNvNsJ2nSlYO", Name = "AudioChannel")]
        public int AudioChannel;
        
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "D6n8UimHUdLPQpvNVOfb1y", Name = "BinCount")]
        public int BinCount;
        
        /// <summary>
        /// Display mode index
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NE1PUb4PSojQJcgMaZKQbB", Name = "DisplayMode")]
        public int DisplayMode;
        
        /// <summary>
        /// Scale mode index
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "JmqWWR1kCXfNqHveOxzNLw", Name = "ScaleMode")]
        public int ScaleMode;
        
        /// <summary>
        /// Window function index
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "KjqsZDjoKeNMcp9e7kic4Y", Name = "WindowFunction")]
        public int WindowFunction;

        /// <summary>
        /// Smoothing amount
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "IkT0yTrLP38L7j4IjM8Zj1", Name = "Smoothing")]
        public float Smoothing;
        
        /// <summary>
        /// dB range
        /// </summary>
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NnYrVYpgNgLLOUa5saVgUT", Name = "DBRange")]
        public float DBRange;

        /// <summary>
        /// The record holds no resources, so this has nothing to release. The explicit interface
        /// version below wraps it in an app-host scope.
        /// </summary>
        public void Dispose()
        {
        }

        void System.IDisposable.Dispose()
        {
            // MakeCurrentIfNone makes this object's app host current only when no host is current
            // already. The using block ends that scope once Dispose returns.
            using (__GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        /// <summary>
        /// Leaves all seven fields at zero and passes nothing to the base constructor.
        /// </summary>
        public VisualizerSettings_R()
        {
        }
        
        public VisualizerSettings_R(NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// base(other) carries over the base state, then the seven fields are copied one by one.
        /// __WITH__ relies on this to start a changed copy from the current values.
        /// </summary>
        public VisualizerSettings_R(VisualizerSettings_R other) : base(other)
        {
            AudioChannel = other.AudioChannel;
            BinCount = other.BinCount;
            DisplayMode = other.DisplayMode;
            ScaleMode = other.ScaleMode;
            WindowFunction = other.WindowFunction;
            Smoothing = other.Smoothing;
            DBRange = other.DBRange;
        }

        /// <summary>
        /// For each field, GetValueOrExisting takes the dictionary entry under the field's name if
        /// one is present, else the current value. For example, {"Smoothing": 0.5f} on a record
        /// with Smoothing 0.2f passes 0.5f for Smoothing and the six current values for the rest.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            => __WITH__(
                CompilationHelper.GetValueOrExisting<int>(values, "AudioChannel", ref AudioChannel), 
                CompilationHelper.GetValueOrExisting<int>(values, "BinCount", ref BinCount), 
                CompilationHelper.GetValueOrExisting<int>(values, "DisplayMode", ref DisplayMode), 
                CompilationHelper.GetValueOrExisting<int>(values, "ScaleMode", ref ScaleMode), 
                CompilationHelper.GetValueOrExisting<int>(values, "WindowFunction", ref WindowFunction), 
                CompilationHelper.GetValueOrExisting<float>(values, "Smoothing", ref Smoothing), 
                CompilationHelper.GetValueOrExisting<float>(values, "DBRange", ref DBRange));

        internal VisualizerSettings_R __WITH__(int AudioChannel, int BinCount, int DisplayMode, int ScaleMode, int WindowFunction, float Smoothing, float DBRange)
        {
            var _this = this;
            // When all seven values equal the current ones, the same instance is returned and
            // nothing is allocated. Otherwise a copy is made and all seven fields are set. Because
            // float comparison treats NaN as unequal to itself, a NaN Smoothing or DBRange always
            // produces a new copy.
            var _out = (AudioChannel == this.AudioChannel && BinCount == this.BinCount && DisplayMode == this.DisplayMode && ScaleMode == this.ScaleMode && WindowFunction == this.WindowFunction && Smoothing == this.Smoothing && DBRange == this.DBRange) ? _this : new VisualizerSettings_R(this)
            {
                AudioChannel = AudioChannel,
                BinCount = BinCount,
                DisplayMode = DisplayMode,
                ScaleMode = ScaleMode,
                WindowFunction = WindowFunction,
                Smoothing = Smoothing,
                DBRange = DBRange
            };
            return _out;
        }
        
        /// <summary>
        /// Matches the key by exact string equality against the seven field names and returns the
        /// field's value boxed as object.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            if (key == "AudioChannel")
                return AudioChannel;

            if (key == "BinCount")
                return BinCount;

            if (key == "DisplayMode")
                return DisplayMode;

            if (key == "ScaleMode")
                return ScaleMode;

            if (key == "WindowFunction")
                return WindowFunction;

            if (key == "Smoothing")
                return Smoothing;

            if (key == "DBRange")
                return DBRange;

            // Any key that is not one of the seven names, including a difference in letter case,
            // gives null.
            return null;
        }
    }
}
