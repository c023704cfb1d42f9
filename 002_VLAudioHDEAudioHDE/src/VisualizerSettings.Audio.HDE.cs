/*
 * Holds seven audio-visualizer settings (channel, bin count, window function, smoothing, dB range,
 * display mode and scale mode) as a VL object whose node context is marked immutable. Create
 * stamps the context, builds a fresh instance with a new identity and fills it through __Create__,
 * while CreateDefault builds a zeroed instance once and caches it in a static. Split and the
 * single-value accessors copy fields out to output pins and hand back the same instance so it can
 * flow onward. Key-based updates go through __With__ and __WITH__, which return this when nothing
 * changed and otherwise a modified copy. __ReadProperty__ serves reads by field name.
 */
namespace _VL_Audio_HDE_.Audio.HDE;

[VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "EUi0xZleLarIS1UuDKdEA3")]
[System.Serializable()]
[VL.Core.CompilerServices.NameAttribute("VisualizerSettings")]
public sealed class VisualizerSettings_R : VL.Core.PatchedObject<VisualizerSettings_R>, System.IDisposable
{
    /// <summary>
    /// Thread-static, so each thread tracks only the default instance it is building itself; a
    /// re-entrant CreateDefault on the same thread is routed to ReportRecursive instead of
    /// recursing.
    /// </summary>
    [System.ThreadStaticAttribute()]
    static VisualizerSettings_R __instanceBeingConstructed__;
    
    /// <summary>
    /// Lazily filled by CreateDefault and then handed to every later caller, so all of them share
    /// one object.
    /// </summary>
    static VisualizerSettings_R __DEFAULT__;
    
    /// <summary>
    /// The seven public fields hold the settings, and nothing in this class checks their ranges, so
    /// any int or float given to Create is stored unchanged.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "QAbVp8WxRDqNvNsJ2nSlYO")]
    public int AudioChannel;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "D6n8UimHUdLPQpvNVOfb1y")]
    public int BinCount;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NE1PUb4PSojQJcgMaZKQbB")]
    public int DisplayMode;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "JmqWWR1kCXfNqHveOxzNLw")]
    public int ScaleMode;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "KjqsZDjoKeNMcp9e7kic4Y")]
    public int WindowFunction;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "IkT0yTrLP38L7j4IjM8Zj1")]
    public float Smoothing;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NnYrVYpgNgLLOUa5saVgUT")]
    public float DBRange;
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LRDRGOJqV3iO2r26NOW2KH")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.CreateNewAttribute()]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static VisualizerSettings_R Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.PinAttribute(Name = "AudioChannel")] int AudioChannel_In, [VL.Core.Import.PinAttribute(Name = "BinCount")] int BinCount_In, [VL.Core.Import.PinAttribute(Name = "WindowFunction")] int WindowFunction_In, [VL.Core.Import.PinAttribute(Name = "Smoothing")] float Smoothing_In, [VL.Core.Import.PinAttribute(Name = "DBRange")] float DBRange_In, [VL.Core.Import.PinAttribute(Name = "DisplayMode")] int DisplayMode_In, [VL.Core.Import.PinAttribute(Name = "ScaleMode")] int ScaleMode_In) {
        // Reassigns the parameter so the instance is built with a context tagged with this type's
        // definition ids and flagged immutable.
        Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "EUi0xZleLarIS1UuDKdEA3").WithIsImmutable(true);
        // Each call takes a new identity, so two Create calls with identical values still yield
        // two distinct objects.
        var __state__ = new VisualizerSettings_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
        return __state__.__Create__(Node_Context, AudioChannel_In, BinCount_In, WindowFunction_In, Smoothing_In, DBRange_In, DisplayMode_In, ScaleMode_In);
    }
    
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
    [VL.Core.CompilerServices.CreateDefaultAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute()]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public static VisualizerSettings_R CreateDefault() {
        // The first call computes and stores the default, and later calls return the stored
        // object. Because the fields are public, writing to the returned object changes what every
        // later caller of CreateDefault receives.
        return __DEFAULT__ ?? (__DEFAULT__ = __COMPUTE__());

        VisualizerSettings_R __COMPUTE__() {
            // A non-null marker means a default is already being built on this thread, and the
            // half-built instance is passed to ReportRecursive.
            if ((__instanceBeingConstructed__ is object) != false) {
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            }
            try {
                // No context is passed in, so the root context is used with the same definition
                // ids and immutable flag as Create. The right-hand side is fully evaluated before
                // its result is stored in the thread-static and returned.
                return __instanceBeingConstructed__ = new VisualizerSettings_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "EUi0xZleLarIS1UuDKdEA3").WithIsImmutable(true), VL.Core.PatchedObject.NewIdentity()).__CreateDefault__();
            }
            finally {
                // Clears the marker whether construction returned or threw, so a later call on
                // this thread is not mistaken for recursion.
                __instanceBeingConstructed__ = null;
            }
        }
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LUEqvGoLN9sNXQ45iP6QnN")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R Split([VL.Core.Import.PinAttribute(Name = "AudioChannel")] out int AudioChannel_Out, [VL.Core.Import.PinAttribute(Name = "BinCount")] out int BinCount_Out, [VL.Core.Import.PinAttribute(Name = "WindowFunction")] out int WindowFunction_Out, [VL.Core.Import.PinAttribute(Name = "Smoothing")] out float Smoothing_Out, [VL.Core.Import.PinAttribute(Name = "DBRange")] out float DBRange_Out, [VL.Core.Import.PinAttribute(Name = "DisplayMode")] out int DisplayMode_Out, [VL.Core.Import.PinAttribute(Name = "ScaleMode")] out int ScaleMode_Out) {
        var __state__ = this;
        var __0 = __state__.AudioChannel;
        var __1 = __state__.BinCount;
        var __2 = __state__.WindowFunction;
        var __3 = __state__.Smoothing;
        var __4 = __state__.DBRange;
        var __6 = __state__.DisplayMode;
        var __8 = __state__.ScaleMode;
        // The second round of temporaries copies values one-to-one with no conversion. For
        // example, Smoothing 0.5f comes out of Smoothing_Out as 0.5f.
        var __5 = __0;
        var __7 = __1;
        var __9 = __2;
        var __10 = __3;
        var __11 = __4;
        var __12 = __6;
        var __13 = __8;
        AudioChannel_Out = __5;
        BinCount_Out = __7;
        WindowFunction_Out = __9;
        Smoothing_Out = __10;
        DBRange_Out = __11;
        DisplayMode_Out = __12;
        ScaleMode_Out = __13;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "N9HbBoVWR0HLfakSXXd99s")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetScaleMode() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "QabJuHJvuBdQJGBvxkJvId")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("ScaleMode")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R ScaleMode_([VL.Core.Import.PinAttribute(Name = "ScaleMode")] out int ScaleMode_Out) {
        var __state__ = this;
        var __0 = __state__.ScaleMode;
        var __1 = __0;
        ScaleMode_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "L9nNrG6rnYSMwgANCppzQx")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetDisplayMode() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FG2IDrxm5M5Lo5xJu4qdbz")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("DisplayMode")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R DisplayMode_([VL.Core.Import.PinAttribute(Name = "DisplayMode")] out int DisplayMode_Out) {
        var __state__ = this;
        var __0 = __state__.DisplayMode;
        var __1 = __0;
        DisplayMode_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "NtnLoCsiD64M5YlEMIcAyJ")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetBufferSize() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "OoOdiauENS3PRr1WzxQ63W")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R BufferSize([VL.Core.Import.PinAttribute(Name = "BinCount")] out int BinCount_Out) {
        var __state__ = this;
        var __0 = __state__.BinCount;
        var __1 = __0;
        BinCount_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "HEItB4BY2aNMleRFDMgWZ1")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetAudioChannel() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "BYxXjemV6lsP9HkPSL34Jm")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("AudioChannel")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R AudioChannel_([VL.Core.Import.PinAttribute(Name = "AudioChannel")] out int AudioChannel_Out) {
        var __state__ = this;
        var __0 = __state__.AudioChannel;
        var __1 = __0;
        AudioChannel_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "O5CepaWWp9uQByNEjOvgJD")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetWindowFunction() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RRM6g4Q53qMMQewRppVtc5")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("WindowFunction")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R WindowFunction_([VL.Core.Import.PinAttribute(Name = "WindowFunction")] out int WindowFunction_Out) {
        var __state__ = this;
        var __0 = __state__.WindowFunction;
        var __1 = __0;
        WindowFunction_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Ca5G20b58vTM54h0puADQD")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetSmoothing() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "IDWnxGTaztyO5QKQ56jj6E")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("Smoothing")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R Smoothing_([VL.Core.Import.PinAttribute(Name = "Smoothing")] out float Smoothing_Out) {
        var __state__ = this;
        var __0 = __state__.Smoothing;
        var __1 = __0;
        Smoothing_Out = __1;
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "VQtGyvRMX8RPwu7nfj07l4")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R SetDBRange() {
        return this;
    }
    
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RBxlsjna1PNP2G01Hd2hBN")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
    [VL.Core.CompilerServices.NameAttribute("DBRange")]
    [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
    public VisualizerSettings_R DBRange_([VL.Core.Import.PinAttribute(Name = "DBRange")] out float DBRange_Out) {
        var __state__ = this;
        var __0 = __state__.DBRange;
        var __1 = __0;
        DBRange_Out = __1;
        return this;
    }
    
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context, [VL.Core.Import.PinAttribute(Name = "AudioChannel")] int AudioChannel_In, [VL.Core.Import.PinAttribute(Name = "BinCount")] int BinCount_In, [VL.Core.Import.PinAttribute(Name = "WindowFunction")] int WindowFunction_In, [VL.Core.Import.PinAttribute(Name = "Smoothing")] float Smoothing_In, [VL.Core.Import.PinAttribute(Name = "DBRange")] float DBRange_In, [VL.Core.Import.PinAttribute(Name = "DisplayMode")] int DisplayMode_In, [VL.Core.Import.PinAttribute(Name = "ScaleMode")] int ScaleMode_In) {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
        // runaway nested construction fails with a catchable exception instead of a stack
        // overflow.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var __state__ = this;
        // Writes the fields of this in place. That is why Create calls it only on an instance it
        // has just constructed, never on one that is already shared.
        this.AudioChannel = AudioChannel_In;
        this.BinCount = BinCount_In;
        this.WindowFunction = WindowFunction_In;
        this.Smoothing = Smoothing_In;
        this.DBRange = DBRange_In;
        this.DisplayMode = DisplayMode_In;
        this.ScaleMode = ScaleMode_In;
        return __state__;
    }
    
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
    [return: VL.Core.Import.PinAttribute(IsState = true)]
    public VisualizerSettings_R __CreateDefault__() {
        var __state__ = this;
        // Resets every setting to zero (0 for the ints, 0f for the floats). This zeroed object is
        // what CreateDefault caches.
        AudioChannel = default(int);
        BinCount = default(int);
        DisplayMode = default(int);
        ScaleMode = default(int);
        WindowFunction = default(int);
        Smoothing = default(float);
        DBRange = default(float);
        return __state__;
    }
    
    /// <summary>
    /// Holds no resources, so there is nothing to release.
    /// </summary>
    public void Dispose() {
    }

    void System.IDisposable.Dispose() {
        // MakeCurrentIfNone makes this object's app host current only when no host is current. The
        // using scope then ends that frame after Dispose returns, even if Dispose throws.
        using (var __frame__ = __GetAppHost__().MakeCurrentIfNone()) {
            Dispose();
        }
    }
    
    /// <summary>
    /// Leaves every setting at its type default and does not pass a context or identity to the base
    /// class.
    /// </summary>
    public VisualizerSettings_R() {
    }
    
    /// <summary>
    /// Passes context and identity to the base class without setting any field. Create and
    /// CreateDefault fill the fields afterwards.
    /// </summary>
    public VisualizerSettings_R(VL.Core.NodeContext context, uint identity) : 
            base(context, identity) {
    }
    
    /// <summary>
    /// Copies all seven settings from other. Any new setting has to be added here, in __WITH__,
    /// __With__, __ReadProperty__, __Create__, __CreateDefault__ and Split, or copies will silently
    /// drop it.
    /// </summary>
    public VisualizerSettings_R(VisualizerSettings_R other) : 
            base(other) {
        this.AudioChannel = other.AudioChannel;
        this.BinCount = other.BinCount;
        this.DisplayMode = other.DisplayMode;
        this.ScaleMode = other.ScaleMode;
        this.WindowFunction = other.WindowFunction;
        this.Smoothing = other.Smoothing;
        this.DBRange = other.DBRange;
    }
    
    protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) {
        // For each field, GetValueOrExisting takes the dictionary's value when its key is present
        // and otherwise the current field value. For example, {"BinCount": 512} on an instance
        // with BinCount 256 feeds 512 for BinCount and the existing values for the other six. The
        // keys must match the names spelled here.
        return this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "AudioChannel", ref AudioChannel), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "BinCount", ref BinCount), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "DisplayMode", ref DisplayMode), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "ScaleMode", ref ScaleMode), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "WindowFunction", ref WindowFunction), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Smoothing", ref Smoothing), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "DBRange", ref DBRange));
    }
    
    internal VisualizerSettings_R __WITH__(int AudioChannel, int BinCount, int DisplayMode, int ScaleMode, int WindowFunction, float Smoothing, float DBRange) {
        var __state__ = this;
        // All seven values are compared. If every one is equal, this is returned and nothing is
        // allocated. Otherwise the copy constructor clones this and the initializer overwrites all
        // seven fields, leaving the original untouched. For example, changing BinCount from 256 to
        // 512 gives a new object with 512 while the old one keeps 256. Floats are compared with
        // ==, so a NaN Smoothing or DBRange never counts as equal and always produces a new copy.
        return AudioChannel == this.AudioChannel && BinCount == this.BinCount && DisplayMode == this.DisplayMode && ScaleMode == this.ScaleMode && WindowFunction == this.WindowFunction && Smoothing == this.Smoothing && DBRange == this.DBRange ? __state__ : new VisualizerSettings_R(this) {
            AudioChannel = AudioChannel, 
            BinCount = BinCount, 
            DisplayMode = DisplayMode, 
            ScaleMode = ScaleMode, 
            WindowFunction = WindowFunction, 
            Smoothing = Smoothing, 
            DBRange = DBRange
        };
    }
    
    protected override object __ReadProperty__(string key) {
        // Compares the key against each field name with ordinal string equality and returns the
        // matching value boxed. A key that matches none, including one that differs only in case,
        // returns null.
        return key == "AudioChannel" ? AudioChannel : key == "BinCount" ? BinCount : key == "DisplayMode" ? DisplayMode : key == "ScaleMode" ? ScaleMode : key == "WindowFunction" ? WindowFunction : key == "Smoothing" ? Smoothing : key == "DBRange" ? DBRange : null;
    }
}
