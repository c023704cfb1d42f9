using CommandLine;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.FlowAnalysis;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Controls whether an adaptive node picks an implementation on its own.
    /// </summary>
    public enum AdaptiveChooseMode
    {
        AutoChoose,
        /// <summary>
        /// Chooses automatically only when the candidate has no smells.
        /// </summary>
        AutoChooseWhenNotSmelly,
        Dont
    }

    public enum AdaptiveResultTrouble
    {
        CouldntMatchPinTypes, Other
    }

    /// <summary>
    /// Marks a type that wraps another as optional or nullable.
    /// </summary>
    public enum SpecialType
    {
        None,
        Optional,
        Nullable
    }

    /// <summary>
    /// Flags that record why a type constraint exists; one constraint can combine several reasons.
    /// </summary>
    [Flags]
    public enum ConstraintReason
    {
        Unspecified = 0,

        /// <summary>
        /// Constraints from user links or annotations carry the Fixable bit, so they can be told
        /// apart from ones the compiler derives.
        /// </summary>
        UserLink = Fixable | 1,
        UserAnnotation = Fixable | 2,

        TypeParameterConstraint = 4,
        DelegateOutput = 8,
        Lifting = 16,
        InterfaceImplementation = 32,
        PinGroup = 64,
        PadRefersToSlot = 128,
        /// <summary>
        /// A type the user typed as an expression (the node browser's type filter); 256 is the
        /// single bit the other reasons left free.
        /// </summary>
        Expression = 256,
        IndexOrBreak = 512,
        BorderCP = 1024,
        InputOnAdaptiveNode = 2048,
        OutputOnAdaptiveNode = 4096,
        ProcessNodeState = 8192,
        CreateDefaultOutput = 16384,
        RegisterServicesInput = 32768,
        LinkToProxy = 65536,
        FeedbackLink = 131072,
        InvisiblePin = 262144,

        /// <summary>
        /// Bits 27 to 30 are bookkeeping markers, kept well above the individual reasons.
        /// </summary>
        Explosion = 1 << 27,

        TryingToGetErrorOnFixableElement = 1 << 28,
        StemsFromManyConstraints = 1 << 29,
        Cloned = 1 << 30,

        /// <summary>
        /// The sign bit; unchecked is needed because 0x80000000 does not fit in a positive int.
        /// </summary>
        Fixable = unchecked((int)0x80000000),
    }

    public enum ParameterModifier
    {
        None = 0,
        @in = 1,
        @out = 2,
        @ref = 4,
        @return = 8,
        @this = 16,
        refreadonly = 32,
        /// <summary>The names callers use for @out and None.</summary>
        Out = @out,
        Default = None
    }

    public enum MemberType
    {
        None,
        Field,
        FieldGetter,
        FieldSetter,
        Constructor,
        Method,
        Operator,
        Property,
        PropertySetter,
        PropertyGetter,
        Indexer,
        IndexerGetter,
        IndexerSetter,
        EventBridge,
        Plugin
    }

    /// <summary>
    /// Describes whether the interfaces represents a program.
    /// </summary>
    public enum RunMode
    {
        Stopped, Paused, Running, Stepping,
        /// <summary>Paused without the user asking (shown like Paused).</summary>
        CasualPaused,
        /// <summary>The editor's names: Design is editing with no program running, Live a running one.</summary>
        Design = Stopped,
        Live = Running
    }

    public enum AttributeArgumentKind
    {
        Primitive, Enum, Type, Array
    }

    /// <summary>
    /// Orders the relations from looser to stricter.
    /// </summary>
    public enum TypeConstraintRelation
    {
        Subtype,
        
        /// <summary>
        /// Requires equality only for value types and acts as a subtype relation otherwise.
        /// </summary>
        EqualIfValueType,

        Equal
    }

    /// <summary>
    /// Records how much a patch change affects callers; Signature is the broader change.
    /// </summary>
    enum ChangeType
    {
        None,
        Patch, // If only expressions were changed in a patch
        Signature // If pins were changed in a patch
    }
}

namespace VL.Model
{
    public enum Alignment
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        /// <summary>Not on a border (a link point): the name callers use for None.</summary>
        Z = None,
        /// <summary>The region bars' names: Start (Upper) is the top border, End the bottom one.</summary>
        Start = Top,
        Upper = Top,
        End = Bottom
    }

    public enum CanvasType
    {
        Group,
        Category,
        FullCategory,
        Folder,
        /// <summary>No type: a value of its own that no canvas has (DocSymbols gives every other canvas its symbol, which
        /// the canvas's pads and nodes look theirs up through).</summary>
        Default,
        /// <summary>
        /// The editor's names of the three kinds (a canvas of another value throws where the
        /// category is computed): Normal, Patch a group; Partition, Process a category of its
        /// own name; FullPath, Definition, Hidden a canvas named by its full category.
        /// </summary>
        Normal = Group,
        Patch = Group,
        Partition = Category,
        Process = Category,
        FullPath = FullCategory,
        Definition = FullCategory,
        Hidden = FullCategory
    }

    /// <summary>
    /// Values match the control point entries of ElementKind, e.g. Accumulator =
    /// AccumulatorControlPoint = 0x120001, so the two can be cast between.
    /// </summary>
    public enum ControlPointKind : ulong
    {
        None = 0,
        Accumulator = 0x120001,
        Splicer = 0x120002,
        Border = 0x120010,
        Simple = 0x120004,
        /// <summary>
        /// The editor's names: region bars for splicers (repeat behaviour), accumulators and
        /// variadic border points; Default is a region that supports none.
        /// </summary>
        SpreadAndCopyFromBehind = Splicer,
        RepeatBehavior = Splicer,
        AccumulateToBehind = Accumulator,
        BorderVariadic = Border,
        Default = None,
        /// <summary>
        /// Ctrl+Shift (ShortCut) and Ctrl (Input) link ends on a patch border; bits of their own,
        /// which the regions' supported kinds (Border, Accumulator, Splicer) never include.
        /// </summary>
        ShortCut = 0x120020,
        Input = 0x120040,
    }

    public enum CursorStyle
    {
        None,
        Automatic,
        /// <summary>A hand cursor over an overlay; Default (None) is no cursor of its own.</summary>
        HandRelative,
        Default = None
    }

    public enum HelpPriority
    {
        High,
        Low,
        /// <summary>A help flag the user set on a node.</summary>
        Custom
    }

    /// <summary>
    /// One bit per changed property, so several changes combine into one ulong.
    /// </summary>
    [Flags]
    public enum ElementChangedProperties : ulong
    {
        None,

        /// <summary>
        /// Either INode.Type, EmbeddedNodeType.Value or the pin classifier (FilePin vs. NormalPin vs. EntityPin etc.)
        /// </summary>
        Type                = 1u << 0,

        /// <summary>
        /// Means: the sibling order changes.
        /// </summary>
        PositionUnderParent = 1u << 1,

        /// <summary>
        /// When dragging a canvas or node an element can get a new parent.
        /// </summary>
        Parent              = 1u << 2,
        // When this is set, the element cannot be kept alive.

        SerializedId        = 1u << 3,
        MergeId             = 1u << 4,
        Session             = 1u << 5,
        LibPaths            = 1u << 6,
        FilePath            = 1u << 7,
        Version             = 1u << 8,

        Info                = 1u << 9,
        Location            = 1u << 10,
        IsForward           = 1u << 11,
        Name                = 1u << 12,

        Position            = 1u << 13,
        DefaultCategory     = 1u << 14,
        Ids                 = 1u << 15,
        IsHidden            = 1u << 16,
        IsFeedback          = 1u << 17,
        Category            = 1u << 18,
        ParticipatingElements = 1u << 19,
        IsGeneric           = 1u << 20,
        IsFragment          = 1u << 21,

        HasStateOutput      = 1u << 22,
        Interfaces          = 1u << 23,
        NodeReference       = 1u << 24,
        Bounds              = 1u << 25,
        ExposePins          = 1u << 26,
        NameOfOperation     = 1u << 27,
        Comment             = 1u << 28,

        Alignment           = 1u << 29,
        TypeAnnotation      = 1u << 30,
        /// <summary>
        /// From bit 31 upward, shifts must use 1ul; 1u &lt;&lt; 32 would wrap back to bit 0.
        /// </summary>
        Kind                = 1u << 31,

        DefaultValue        = 1ul << 32,
        SlotId              = 1ul << 33,

        ShowValueBox        = 1ul << 34,
        ValueBoxSettings    = 1ul << 35,

        Value               = 1ul << 36,

        IsIOBox             = 1ul  << 37,

        Attributes          = 1ul << 38,
        TouchCount          = 1ul << 39,
        Summary             = 1ul << 40,
        Remarks             = 1ul << 41,
        Tags                = 1ul << 42,
        ExplicitBounds      = 1ul << 43,
        Exposition          = 1ul << 44,
        PinKind             = 1ul << 45,
        Visibility          = 1ul << 46,

        /// <summary>
        /// From bit 47 on, flags of element kinds that never meet in one element share bits
        /// (a ulong has too few bits for one each): nodes (and the solution, a node) own 47-55,
        /// patches, documents, canvases, fragments and dependencies reuse them.
        /// </summary>
        AutoConnect                     = 1ul << 47,
        Aspects                         = 1ul << 48,
        StructureOfTypeDefinition       = 1ul << 49,
        ShowCategoryOfNodeDefinition    = 1ul << 50,
        ForwardAllNodesOfTypeDefinition = 1ul << 51,
        HelpFocus                       = 1ul << 52,
        LockFileResolver                = 1ul << 53,
        PackageIds                      = 1ul << 54,
        PackageCompiler                 = 1ul << 55,

        ExplicitTypeParameters = 1ul << 47,
        IsDebug                = 1ul << 48,
        SortPinsByX            = 1ul << 49,

        ModifiedByConverter    = 1ul << 47,
        IsPreCompiled          = 1ul << 48,
        IsPartOfIgnoredPackage = 1ul << 49,
        Authors                = 1ul << 50,
        Credits                = 1ul << 51,
        LicenseUrl             = 1ul << 52,
        ProjectUrl             = 1ul << 53,

        BordersChecked         = 1ul << 47,
        CanvasType             = 1ul << 48,

        Patch                  = 1ul << 47,
        Enabled                = 1ul << 48,
        IsDefault              = 1ul << 49,

        OriginalLocation       = 1ul << 47,
        IsFriend               = 1ul << 48,
        ResolvedAssemblyFile   = 1ul << 49,
        Package                = 1ul << 50,
        PackageResolveError    = 1ul << 51,
        PackageRestoreMessages = 1ul << 52,

        /// <summary>
        /// Every bit from 0 to 55 set; raise the shift when adding a flag after PackageCompiler.
        /// </summary>
        All = (1ul << 56) - 1,
    }

    /// <summary>
    /// Bit-packed element category: the low 32 bits (SymbolMask) describe types, data hubs, patches
    /// and so on, and the high bits mark nodes, regions and definitions.
    /// </summary>
    [Flags]
    public enum ElementKind : ulong
    {
        None = 0,
        SymbolMask = 0xFFFFFFFF,
        OperationOrProcessMask = 0x18000,

        /// <summary>
        /// Every type kind has bit 31 set; the bits below it refine the type, e.g. Int32Type
        /// 0xCC000009 = type, immutable and primitive flags plus integer bits plus ordinal 9.
        /// </summary>
        TypeFlag = 0x80000000,
        ImmutableTypeFlag = 0xC0000000,
        MutableTypeFlag = 0xA0000000,
        ContainerTypeFlag = 0x90000000,
        PrimitiveTypeFlag = 0x88000000,
        IntegerTypeFlag = 0x84000000,
        RealTypeFlag = 0x82000000,
        VectorTypeFlag = 0x91000000,
        ColorTypeFlag = 0x90000010,
        InterfaceTypeFlag = 0x90800000,

        ContainerType = 0x90000000,
        ClassType = 0xB0000000,
        RecordType = 0xD0000000,
        EnumType = 0xC0000080,
        ArrayType = 0xA0000040,
        FuncType = 0xC0000020,
        MutableInterfaceType = 0xB0800000,
        ImmutableInterfaceType = 0xD0800000,
        TypeParameter = 0x80000100,

        VoidType = 0xC8000000,
        StringType = 0xC8000012,
        CharType = 0xC8000004,
        BooleanType = 0xC8000003,
        SByteType = 0xCC000005,
        ByteType = 0xCC000006,
        Int16Type = 0xCC000007,
        UInt16Type = 0xCC000008,
        Int32Type = 0xCC000009,
        UInt32Type = 0xCC00000A,
        Int64Type = 0xCC00000B,
        UInt64Type = 0xCC00000C,
        Float32Type = 0xCA00000D,
        Float64Type = 0xCA00000E,
        Vector2Type = 0xD1000001,
        Vector3Type = 0xD1000002,
        Vector4Type = 0xD1000004,
        ColorRGBAType = 0xD0000010,
        Int8Type = SByteType,
        UInt8Type = ByteType,

        /// <summary>
        /// Document and Solution use the region bits plus a small ordinal and do not follow the
        /// type layout.
        /// </summary>
        Document = 0xC000000000000001,
        Solution = 0xC000000000000002,
        Package = 0x400000,

        CategoryFlag = 0x200000,
        Category = 0x200001,
        FullCategory = 0x200002,
        AssemblyCategory = 0x200005,

        /// <summary>
        /// Data hubs share 0x100000, and the next bits give pin, pad/field or control point, e.g.
        /// InputPin 0x180001 = data hub | pin | 1.
        /// </summary>
        DatahubFlag = 0x100000,
        PinFlag = 0x80000,
        PadOrFieldFlag = 0x40000,
        ControlPointFlag = 0x20000,

        InputPin = 0x180001,
        OutputPin = 0x180002,
        StatePin = 0x180004,
        StateInputPin = 0x180005,
        StateOutputPin = 0x180006,
        ApplyPin = IOBox | InputPin,
        EnabledPin = 0x180011,
        AccumPinGroupPin = 0x180021,
        Signature = 0x180041,
        /// <summary>The object an instance operation works on is its state: Input | ThisPin = StateInputPin.</summary>
        ThisPin = StatePin,
        InputPinFlag = InputPin,
        OutputPinFlag = OutputPin,
        Input = InputPin,
        Output = OutputPin,

        PadWithoutValueBox = 0x140001,
        PadWithValueBox = 0x140002,
        AnonymousFlag = 0x4,
        AnonymousPad = 0x140005,

        AccumulatorControlPoint = 0x120001,
        SplicerControlPoint = 0x120002,
        SimpleControlPoint = 0x120004,
        ProxyControlPoint = 0x120008,
        BorderControlPoint = 0x120010,

        OperationFlag = 0x10000,
        ProcessFlag = 0x8000,
        PatchFlag = 0x4000,
        /// <summary>
        /// The patch kinds share PatchFlag, and PatchMask 0x7800 isolates them.
        /// </summary>
        MasterPatchFlag = 0x6000,
        SubPatchFlag = 0x5000,
        IndependentPatchFlag = 0x4800,
        PatchMask = 0x7800,
        SlotFlag = 0x400,
        Canvas = 0x200,
        Overlay = 0x100,
        GenericFlag = 0x80,

        NodeFlag = 0x8000000000000000,
        RegionFlag = 0xC000000000000000,
        StatefulRegion = 0xC200000000000000,
        DefinitionFlag = 0x2000000000000000,
        ApplicationFlag = 0x1000000000000000,

        /// <summary>
        /// Definitions combine node, region and definition bits with the kind's type bits in the
        /// low half, e.g. ClassDefinition ends in ClassType 0xB0000000.
        /// </summary>
        OperationDefinition = 0xE000000100010000,
        EnumDefinition = 0xE0000000C0000080,
        RecordDefinition = 0xE2000000D0000000,
        ClassDefinition = 0xE2000000B0000000,
        InterfaceDefinition = 0xE200000090800000,
        ProcessDefinition = 0x2000000000008000,
        ContainerDefinition = 0xE200000090000000,
        ForwardDefinition = 0xE2000000A0000000,
        ForwardRecordDefinition = 0xE2000000C0000000,

        OperationCallFlag = 0x1800000000010000,
        ProcessAppFlag = 0x1000000000008000,
        AtomicAppFlag = 0x0800000000000000,
        HasMasterPatchFlag = 0x0200000000000000,

        /// <summary>
        /// Calls combine NodeFlag with the call flag, e.g. OperationNode = NodeFlag |
        /// OperationCallFlag.
        /// </summary>
        OperationNode = 0x9800000000010000,
        OperationRegion = 0xD800000000010000,
        OperationStatefulRegion = 0xDA00000000010000,
        ProcessNode = 0x9000000000008000,
        ProcessRegion = 0xD000000000008000,
        ProcessStatefulRegion = 0xD200000000008000,
        ApplicationRegion = 0xD000000000000000,
        ApplicationStatefulRegion = 0xD200000000000000,

        AssemblyFlag = 0x0080000000000000,

        [Obsolete("Not used anymore.")]
        AdaptiveFlag = 0x0400000000000000,
        [Obsolete("Not used anymore.")]
        AdaptiveAppFlag = 0x1400000000000000,
        [Obsolete("Not used anymore.")]
        AdaptiveNode = 0x9400000000000000,
        [Obsolete("Not used anymore.")]
        AdaptiveRegion = 0xD600000000000000,
        [Obsolete("Not used anymore.")]
        LoopFlag = 0x0500000000000000,
        [Obsolete("Not used anymore.")]
        If = 0xD800000100000000,
        [Obsolete("Not used anymore.")]
        Delegate = 0xD800000200000000,
        [Obsolete("Not used anymore.")]
        ForLoop = 0xDF00000400000000,
        [Obsolete("Not used anymore.")]
        ForEachLoop = 0xDF00000800000000,

        /// <summary>
        /// The names the editor tests elements and choices under. Most name a value above: a node
        /// or region decision (Node, CreatesPatch: regions and definitions own patches), a
        /// definition (Operation, Process, Class, Record, Forward, PatchBasedNode: the process-like
        /// definitions with Create/Update patches; class, record and interface definitions carry
        /// its bits), a call (OperationCall, RegionCall: the call of a packed operation or
        /// process), a data hub (Pin, PinCreator: a choice with a pin kind creates that pin;
        /// InputPinGroup and OutputPinGroup are plain pin kinds, since the resolver matches a pin
        /// choice by HasFlag against the pins' kinds).
        /// </summary>
        Node = NodeFlag,
        CreatesPatch = RegionFlag,
        Operation = OperationDefinition,
        Process = ProcessDefinition,
        Class = ClassDefinition,
        Record = RecordDefinition,
        Forward = ForwardDefinition,
        PatchBasedNode = ContainerDefinition,
        OperationCall = OperationNode,
        RegionCall = ProcessNode,
        Patch = PatchFlag,
        Scalable = Canvas,
        Generic = GenericFlag,
        AssemblySource = AssemblyFlag,
        Pin = DatahubFlag | PinFlag,
        PinCreator = Pin,
        InputPinGroup = InputPin,
        OutputPinGroup = OutputPin,
        /// <summary>The input pin a pin choice creates together with its proxy.</summary>
        InputPad = InputPin,
        /// <summary>
        /// Type and browser-ranking names: every type kind carries TypeFlag (Platform draws a
        /// choice as a type category); namespaces are full categories, projects packages.
        /// </summary>
        Type = TypeFlag,
        TypeDefinition = TypeFlag,
        Platform = TypeFlag,
        Namespace = FullCategory,
        Project = Package,
        ContentProject = Package,
        Function = OperationFlag,
        VariableSpecification = PadOrFieldFlag,
        SpecAndImpl = DefinitionFlag,
        NodeCategoryPrimitive = Category,
        NodeCategoryCategory = CategoryFlag,
        /// <summary>A choice that stands for no element (the IO box sub-type choices).</summary>
        Unused = None,

        /// <summary>
        /// IOBox (bit 51: the low bits belong to the type kinds, e.g. Int32Type 0xCC000009) marks a choice that places a pad (Pad: a pad of a named slot; PadNode: a
        /// new pad); pin choices, which the browser also offers as overload choices, lack it. An
        /// Apply pin is an IO box connector: ApplyPin = IOBox | Connector. DirectPins marks the
        /// process definitions whose operations' Apply pins a node shows.
        /// </summary>
        IOBox = 1ul << 51,
        Connector = InputPin,
        DirectPins = ProcessFlag,
        Pad = IOBox | DatahubFlag | PadOrFieldFlag,
        PadNode = IOBox | PadWithoutValueBox,

        /// <summary>
        /// From bit 37 to 50: flags of the node browser's own choices and of node choices; no
        /// element of a document carries them, so HasFlag tests on elements never see them.
        /// </summary>
        Slider = 1ul << 37,
        Trigger = 1ul << 38,
        /// <summary>The applications a node choice supports (application kinds: ApplicationFlag, so a node choice built from an
        /// operation or process symbol is the reference's main choice); New (ProcessAppSupportMask) offers them all.</summary>
        NodeAppApplication = ApplicationFlag | (1ul << 39),
        NodeCoreApplication = ApplicationFlag | (1ul << 40),
        NodeViewerApplication = ApplicationFlag | (1ul << 41),
        ProcessAppSupportMask = NodeAppApplication | NodeCoreApplication | NodeViewerApplication,
        NodeFromResolvedImplementation = 1ul << 42,
        IgnoreForCachingOperations = 1ul << 43,
        Branchable = 1ul << 44,
        /// <summary>An enum definition whose entries combine as flags.</summary>
        EnumSetDefinition = EnumDefinition | (1ul << 45),
        LocalPackage = Package | (1ul << 46),
        SolutionPackage = Package | (1ul << 47),
        /// <summary>
        /// Canvas creation choices: Region (the group, also RegionCreator) and HiddenCategory (a
        /// category canvas named by its full category; the Category and Category (Global)
        /// choices) carry bit 49, which category references (FullCategory) lack, so picking a
        /// category still drills into it. CategoryModifiers is that bit.
        /// </summary>
        Region = CategoryFlag | (1ul << 49),
        RegionCreator = Region,
        AdaptiveTypeCategory = Region,
        CategoryCategory = FullCategory,
        CategoryGlobal = FullCategory,
        HiddenCategory = FullCategory | Region,
        CategoryModifiers = 1ul << 49,
        Root = 1ul << 50,
        /// <summary>The new node choice: a container definition applied as a process.</summary>
        NewNode = ContainerDefinition | ProcessAppFlag,
    }
}
