/*
 * Converts audio settings to and from a small XML tree. Serialize writes a Settings root that
 * holds one Driver element, with Name, SampleRate, InputChannels, OutputChannels and
 * WASAPIInputName children. Deserialize reads those same values back with XPath queries and builds
 * a fresh AudioSettings_R from them. The names used for writing and the XPath strings used for
 * reading sit in separate static string fields, so the two sides stay compatible only while those
 * fields keep naming the same elements and attributes. Deserialize restores only the persisted
 * values; lists, extra counts, flags and text are filled from fixed values in the code.
 */
namespace _VL_Audio_UI_.Audio.SettingsUI.Config;

public static class _Operations_
{

    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "SwqKTTPhhKSLwx3Wf9jPZh", Name = "Deserialize")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
    public static void Deserialize(
        [VL.Core.Import.PinAttribute(Name = "Input")] System.Xml.Linq.XNode Input_In,
        [VL.Core.Import.PinAttribute(Name = "Output")] out _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R Output_Out)
    {
        // The root context is taken first because the settings record is created under a
        // subcontext derived from it further down.
        var rootContext = VL.Core.NodeContext.CurrentRoot;
        // The driver path is absolute, and all the other paths are relative. They are evaluated
        // against the Driver element selected by that first query, so every later read depends on
        // driverElement.
        var driverPath = __slot_Gm8U8siJPDBOL4hPWg2hJg;
        var sampleRatePath = __slot_R4WFucS0HVXLRK8qv4SC9E;
        var inputCountPath = __slot_K2Z4mfEGIalNAKspBbXjVj;
        var inputOffsetPath = __slot_AhoDkzOQrheQQAa55nfilY;
        var outputCountPath = __slot_CDK0x8a94IANvmbnEamQc9;
        var outputOffsetPath = __slot_I9RXUiHwafpO8ubq55Upza;
        var wasapiInputPath = __slot_CgFta1kD4DtM2ydTOZBo9y;
        var namePath = __slot_KIHg49PquCSOcOCoF5EGrY;
        // Selects the single Driver element under Settings; each value below is queried from this
        // element, not from the whole input.
        _VL_Xml_.System.XML._Operations_.XPathSelectElement(Input_In, driverPath, out var driverElement);
        // Name and SampleRate are stored as element text, so they are read with XPathGetValue. The
        // channel values further down are stored as attributes and use XPathGetAttributeValue
        // instead.
        _VL_Xml_.System.XML._Operations_.XPathGetValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, namePath, out var driverName, out var driverNameFound);
        _VL_Xml_.System.XML._Operations_.XPathGetValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, sampleRatePath, out var sampleRateText, out var sampleRateFound);
        // Turns the element text into an integer, for example "48000" becomes 48000, which is the
        // value passed to Create.
        _CoreLibBasics_.Primitive.Integer32._Operations_.TryParse(sampleRateText, out var sampleRateParsed, out var sampleRate);
        // For a stored element InputChannels with Count="2", the path "InputChannels/@Count"
        // yields the text "2", which the next line parses to 2; offsets and output values follow
        // the same pattern.
        _VL_Xml_.System.XML._Operations_.XPathGetAttributeValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, inputCountPath, out var inputCountText, out var inputCountFound);
        _CoreLibBasics_.Primitive.Integer32._Operations_.TryParse(inputCountText, out var inputCountParsed, out var inputCount);
        _VL_Xml_.System.XML._Operations_.XPathGetAttributeValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, inputOffsetPath, out var inputOffsetText, out var inputOffsetFound);
        _CoreLibBasics_.Primitive.Integer32._Operations_.TryParse(inputOffsetText, out var inputOffsetParsed, out var inputOffset);
        _VL_Xml_.System.XML._Operations_.XPathGetAttributeValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, outputCountPath, out var outputCountText, out var outputCountFound);
        _CoreLibBasics_.Primitive.Integer32._Operations_.TryParse(outputCountText, out var outputCountParsed, out var outputCount);
        _VL_Xml_.System.XML._Operations_.XPathGetAttributeValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, outputOffsetPath, out var outputOffsetText, out var outputOffsetFound);
        _CoreLibBasics_.Primitive.Integer32._Operations_.TryParse(outputOffsetText, out var outputOffsetParsed, out var outputOffset);
        // The WASAPI input name stays a string and is handed to Create unparsed.
        _VL_Xml_.System.XML._Operations_.XPathGetValue<System.Xml.Linq.XElement, string, __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9>(driverElement, wasapiInputPath, out var wasapiInputName, out var wasapiInputFound);
        // Derives a child node context from the root using two fixed ids; Create receives it as
        // its first argument.
        var settingsContext = rootContext.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "RPoUThTOHgGPrsWbytfgHM");
        // None of the values from here to enabledFlag is stored in the XML. The flags start false,
        // the lists are the shared empty static spreads, the extra counts are 0, the extra text is
        // empty and enabled is true.
        var driverFlag = false;
        var driverList = __v_Ty9RB7sz6wyOW68LYhzGdK;
        var sampleRateList = __v_Ej60af0MbvBNX01nlEhtM0;
        var sampleRateExtra = 0;
        var inputExtra = 0;
        var outputExtra = 0;
        var wasapiFlag = false;
        var wasapiInputList = __v_CQC9mquNnF7O1LUbe9a3H3;
        var wasapiInputFlag = false;
        var extraText = "";
        var enabledFlag = true;
        // Arguments are positional, so their order must match Create's parameters: driver values,
        // then sample rate values, then input and output count, offset and extra, then the WASAPI
        // values, extra text and enabled flag.
        var settings = _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R.Create(settingsContext, driverName, driverFlag, driverList, sampleRate, sampleRateList, sampleRateExtra, inputCount, inputOffset, inputExtra, outputCount, outputOffset, outputExtra, wasapiFlag, wasapiInputList, wasapiInputName, wasapiInputFlag, extraText, enabledFlag);
        Output_Out = settings;
    }

    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "GL7N1YKiwyeMQM7m834uJE", Name = "Serialize")]
    [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
    public static void Serialize(
        [VL.Core.Import.PinAttribute(Name = "Input")] _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R Input_In,
        [VL.Core.Import.PinAttribute(Name = "Result")] out System.Xml.Linq.XElement Result_Out)
    {
        // The three caches start null on every call, so each builder below begins with no earlier
        // spread to reuse.
        VL.Lib.Collections.Spread<System.Xml.Linq.XAttribute> outputAttributesCache = null;
        VL.Lib.Collections.Spread<System.Xml.Linq.XElement> driverChildrenCache = null;
        VL.Lib.Collections.Spread<System.Xml.Linq.XElement> settingsChildrenCache = null;
        // These are element and attribute names, not paths; they must match the XPath strings
        // Deserialize uses, or a written file will not read back.
        var driverElementName = __slot_TRlSk7RQ6FBN8UD57VqMBE;
        var nameElementName = __slot_Ny6NIdT35EVPF5froQ4aZR;
        var sampleRateElementName = __slot_GEIJMexeImSPWBHHiLiW7s;
        var inputCountAttributeName = __slot_TDT0Q6vJ9MGPTkmtwDUl2G;
        var inputOffsetAttributeName = __slot_HM12MiybD6oO6ptoI1DdO1;
        var inputChannelsElementName = __slot_ASYuBHJv8L1MBHWZBcUwCw;
        var outputCountAttributeName = __slot_HL2B0H07pfaOOv3N5atQZV;
        var outputOffsetAttributeName = __slot_RlO2fVh4BLsMJqIr3eegJf;
        var outputChannelsElementName = __slot_C67dvP0RJ6BN67T66tSkYZ;
        var wasapiInputElementName = __slot_IjLCXru9xluPZGtj2McG9R;
        var settingsElementName = __slot_Rllss2cxqEpN4ZWkRCNJx8;

        // Only the name and its default flag are written; the driver list that Driver_ also yields
        // is not persisted.
        Input_In.Driver_(out var driverName, out var driverIsDefault, out var driverList);
        // SwitchDefault combines the name with its default flag into the text stored in the Name
        // element, and Deserialize later reads that text back as the driver name.
        _VL_Audio_UI_.Audio.SettingsUI._Operations_.SwitchDefault(driverName, driverIsDefault, out var driverValue);
        // Empty attribute and child sequences leave the Name element holding only its text.
        var nameAttributes = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XAttribute>();
        var nameChildren = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XElement>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(nameElementName, driverValue, nameAttributes, nameChildren, out var nameElement);

        // Of the many outputs of Split, this method writes only the sample rate and the input and
        // output count and offset.
        Input_In.Split(out var splitDriver, out var splitDriverList, out var sampleRate, out var splitSampleRateList, out var splitIndex, out var inputCount, out var inputOffset, out var splitList1, out var splitList2, out var outputCount, out var outputOffset, out var splitList3, out var splitList4, out var splitFlag1, out var splitText, out var splitFlag2);
        // An integer such as 44100 becomes the text "44100", which Deserialize's TryParse turns
        // back into the number.
        _CoreLibBasics_.Primitive.Object._Operations_.ToString(sampleRate, out var sampleRateText);
        var sampleRateAttributes = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XAttribute>();
        var sampleRateChildren = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XElement>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(sampleRateElementName, sampleRateText, sampleRateAttributes, sampleRateChildren, out var sampleRateElement);

        // Count and offset are stored as attributes. For example, count 2 and offset 0 give
        // Count="2" and Offset="0" on InputChannels, the exact shape that "InputChannels/@Count"
        // and "InputChannels/@Offset" query.
        _CoreLibBasics_.Primitive.Object._Operations_.ToString(inputCount, out var inputCountText);
        _VL_Xml_.System.XML._Operations_.XAttribute_Join(inputCountAttributeName, inputCountText, out var inputCountAttribute);
        _CoreLibBasics_.Primitive.Object._Operations_.ToString(inputOffset, out var inputOffsetText);
        _VL_Xml_.System.XML._Operations_.XAttribute_Join(inputOffsetAttributeName, inputOffsetText, out var inputOffsetAttribute);
        // The builder is sized for exactly two attributes; Commit turns the two added items into a
        // spread, which Cons passes on unchanged as the attribute list.
        var inputAttributesBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<System.Xml.Linq.XAttribute>(default(VL.Lib.Collections.Spread<System.Xml.Linq.XAttribute>), 2);
        inputAttributesBuilder.Add(inputCountAttribute);
        inputAttributesBuilder.Add(inputOffsetAttribute);
        _VL_Collections_.Collections.Spread._Operations_.Cons<System.Xml.Linq.XAttribute>(inputAttributesBuilder.Commit(), out var inputAttributes);
        // The channel elements get empty text, because all their data lives in the two attributes.
        var inputChannelsText = "";
        var inputChannelsChildren = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XElement>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(inputChannelsElementName, inputChannelsText, inputAttributes, inputChannelsChildren, out var inputChannelsElement);

        _CoreLibBasics_.Primitive.Object._Operations_.ToString(outputCount, out var outputCountText);
        _VL_Xml_.System.XML._Operations_.XAttribute_Join(outputCountAttributeName, outputCountText, out var outputCountAttribute);
        _CoreLibBasics_.Primitive.Object._Operations_.ToString(outputOffset, out var outputOffsetText);
        _VL_Xml_.System.XML._Operations_.XAttribute_Join(outputOffsetAttributeName, outputOffsetText, out var outputOffsetAttribute);
        // Same construction as the input channels, using the output count and offset under the
        // OutputChannels name.
        var outputAttributesBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<System.Xml.Linq.XAttribute>(outputAttributesCache, 2);
        outputAttributesBuilder.Add(outputCountAttribute);
        outputAttributesBuilder.Add(outputOffsetAttribute);
        _VL_Collections_.Collections.Spread._Operations_.Cons<System.Xml.Linq.XAttribute>(outputAttributesBuilder.Commit(), out var outputAttributes);
        var outputChannelsText = "";
        var outputChannelsChildren = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XElement>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(outputChannelsElementName, outputChannelsText, outputAttributes, outputChannelsChildren, out var outputChannelsElement);

        // The WASAPI input device goes through the same default-switching step as the driver name,
        // and its list is not written either.
        Input_In.WASAPIInputDevice(out var wasapiInputName, out var wasapiInputIsDefault, out var wasapiInputList);
        _VL_Audio_UI_.Audio.SettingsUI._Operations_.SwitchDefault(wasapiInputName, wasapiInputIsDefault, out var wasapiInputValue);
        var wasapiInputAttributes = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XAttribute>();
        var wasapiInputChildren = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XElement>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(wasapiInputElementName, wasapiInputValue, wasapiInputAttributes, wasapiInputChildren, out var wasapiInputElement);

        // The five children are added in this order, which fixes their order in the written
        // document. Deserialize finds each one by name, so reordering them would not affect
        // reading.
        var driverChildrenBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<System.Xml.Linq.XElement>(driverChildrenCache, 5);
        driverChildrenBuilder.Add(nameElement);
        driverChildrenBuilder.Add(sampleRateElement);
        driverChildrenBuilder.Add(inputChannelsElement);
        driverChildrenBuilder.Add(outputChannelsElement);
        driverChildrenBuilder.Add(wasapiInputElement);
        _VL_Collections_.Collections.Spread._Operations_.Cons<System.Xml.Linq.XElement>(driverChildrenBuilder.Commit(), out var driverChildren);
        var driverText = "";
        var driverAttributes = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XAttribute>();
        // Driver has no text and no attributes of its own; it only groups the five children.
        _VL_Xml_.System.XML._Operations_.XElement_Join(driverElementName, driverText, driverAttributes, driverChildren, out var driverElement);

        // Settings wraps the single Driver element, which produces the Settings/Driver nesting
        // that Deserialize's absolute path expects.
        var settingsChildrenBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<System.Xml.Linq.XElement>(settingsChildrenCache, 1);
        settingsChildrenBuilder.Add(driverElement);
        _VL_Collections_.Collections.Spread._Operations_.Cons<System.Xml.Linq.XElement>(settingsChildrenBuilder.Commit(), out var settingsChildren);
        var settingsText = "";
        var settingsAttributes = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<System.Xml.Linq.XAttribute>();
        _VL_Xml_.System.XML._Operations_.XElement_Join(settingsElementName, settingsText, settingsAttributes, settingsChildren, out var settingsElement);
        // The returned element is the Settings root with the whole tree below it.
        Result_Out = settingsElement;
    }

    /// <summary>
    /// Absolute path to the Driver element; every other read path in Deserialize is relative to the
    /// element it selects.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Gm8U8siJPDBOL4hPWg2hJg", Name = "__slot_Gm8U8siJPDBOL4hPWg2hJg", IsAutoGenerated = true)]
    public static string __slot_Gm8U8siJPDBOL4hPWg2hJg = "/Settings/Driver";
    /// <summary>
    /// Relative path whose element text holds the sample rate; it must match the element name
    /// Serialize writes.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "R4WFucS0HVXLRK8qv4SC9E", Name = "__slot_R4WFucS0HVXLRK8qv4SC9E", IsAutoGenerated = true)]
    public static string __slot_R4WFucS0HVXLRK8qv4SC9E = "SampleRate";
    /// <summary>
    /// The @ step selects an attribute of InputChannels rather than a child element, which is why
    /// these values are read with XPathGetAttributeValue.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "K2Z4mfEGIalNAKspBbXjVj", Name = "__slot_K2Z4mfEGIalNAKspBbXjVj", IsAutoGenerated = true)]
    public static string __slot_K2Z4mfEGIalNAKspBbXjVj = "InputChannels/@Count";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "AhoDkzOQrheQQAa55nfilY", Name = "__slot_AhoDkzOQrheQQAa55nfilY", IsAutoGenerated = true)]
    public static string __slot_AhoDkzOQrheQQAa55nfilY = "InputChannels/@Offset";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "CDK0x8a94IANvmbnEamQc9", Name = "__slot_CDK0x8a94IANvmbnEamQc9", IsAutoGenerated = true)]
    public static string __slot_CDK0x8a94IANvmbnEamQc9 = "OutputChannels/@Count";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "I9RXUiHwafpO8ubq55Upza", Name = "__slot_I9RXUiHwafpO8ubq55Upza", IsAutoGenerated = true)]
    public static string __slot_I9RXUiHwafpO8ubq55Upza = "OutputChannels/@Offset";
    /// <summary>
    /// Read path for the WASAPI input name; it must stay identical to the element name Serialize
    /// writes.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "CgFta1kD4DtM2ydTOZBo9y", Name = "__slot_CgFta1kD4DtM2ydTOZBo9y", IsAutoGenerated = true)]
    public static string __slot_CgFta1kD4DtM2ydTOZBo9y = "WASAPIInputName";
    /// <summary>
    /// Relative path to the driver name text, evaluated against the Driver element.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "KIHg49PquCSOcOCoF5EGrY", Name = "__slot_KIHg49PquCSOcOCoF5EGrY", IsAutoGenerated = true)]
    public static string __slot_KIHg49PquCSOcOCoF5EGrY = "Name";
    /// <summary>
    /// Shared empty spreads passed to Create as the driver, sample rate and WASAPI lists, since
    /// none of these lists is read from the XML.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Ty9RB7sz6wyOW68LYhzGdK", Name = "Driver List", IsAutoGenerated = true)]
    public static VL.Lib.Collections.Spread<string> __v_Ty9RB7sz6wyOW68LYhzGdK = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Ej60af0MbvBNX01nlEhtM0", Name = "SampleRate List", IsAutoGenerated = true)]
    public static VL.Lib.Collections.Spread<string> __v_Ej60af0MbvBNX01nlEhtM0 = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "CQC9mquNnF7O1LUbe9a3H3", Name = "WASAPI Input Devices List", IsAutoGenerated = true)]
    public static VL.Lib.Collections.Spread<string> __v_CQC9mquNnF7O1LUbe9a3H3 = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
    /// <summary>
    /// From here on, the fields are names Serialize uses to build elements and attributes; each
    /// must stay equal to the matching part of the read paths above.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "TRlSk7RQ6FBN8UD57VqMBE", Name = "__slot_TRlSk7RQ6FBN8UD57VqMBE", IsAutoGenerated = true)]
    public static string __slot_TRlSk7RQ6FBN8UD57VqMBE = "Driver";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Ny6NIdT35EVPF5froQ4aZR", Name = "__slot_Ny6NIdT35EVPF5froQ4aZR", IsAutoGenerated = true)]
    public static string __slot_Ny6NIdT35EVPF5froQ4aZR = "Name";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "GEIJMexeImSPWBHHiLiW7s", Name = "__slot_GEIJMexeImSPWBHHiLiW7s", IsAutoGenerated = true)]
    public static string __slot_GEIJMexeImSPWBHHiLiW7s = "SampleRate";
    /// <summary>
    /// Count and Offset are used as attribute names on both InputChannels and OutputChannels, each
    /// through its own field.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "TDT0Q6vJ9MGPTkmtwDUl2G", Name = "__slot_TDT0Q6vJ9MGPTkmtwDUl2G", IsAutoGenerated = true)]
    public static string __slot_TDT0Q6vJ9MGPTkmtwDUl2G = "Count";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "HM12MiybD6oO6ptoI1DdO1", Name = "__slot_HM12MiybD6oO6ptoI1DdO1", IsAutoGenerated = true)]
    public static string __slot_HM12MiybD6oO6ptoI1DdO1 = "Offset";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "ASYuBHJv8L1MBHWZBcUwCw", Name = "__slot_ASYuBHJv8L1MBHWZBcUwCw", IsAutoGenerated = true)]
    public static string __slot_ASYuBHJv8L1MBHWZBcUwCw = "InputChannels";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "HL2B0H07pfaOOv3N5atQZV", Name = "__slot_HL2B0H07pfaOOv3N5atQZV", IsAutoGenerated = true)]
    public static string __slot_HL2B0H07pfaOOv3N5atQZV = "Count";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "RlO2fVh4BLsMJqIr3eegJf", Name = "__slot_RlO2fVh4BLsMJqIr3eegJf", IsAutoGenerated = true)]
    public static string __slot_RlO2fVh4BLsMJqIr3eegJf = "Offset";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "C67dvP0RJ6BN67T66tSkYZ", Name = "__slot_C67dvP0RJ6BN67T66tSkYZ", IsAutoGenerated = true)]
    public static string __slot_C67dvP0RJ6BN67T66tSkYZ = "OutputChannels";
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "IjLCXru9xluPZGtj2McG9R", Name = "__slot_IjLCXru9xluPZGtj2McG9R", IsAutoGenerated = true)]
    public static string __slot_IjLCXru9xluPZGtj2McG9R = "WASAPIInputName";
    /// <summary>
    /// Name of the root element; it must match the first step of the absolute read path
    /// "/Settings/Driver".
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Rllss2cxqEpN4ZWkRCNJx8", Name = "__slot_Rllss2cxqEpN4ZWkRCNJx8", IsAutoGenerated = true)]
    public static string __slot_Rllss2cxqEpN4ZWkRCNJx8 = "Settings";
}
