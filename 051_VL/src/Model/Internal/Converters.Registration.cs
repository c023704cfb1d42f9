/*
 * Assembles, in the static constructor of Converters, the ordered list of converters that bring
 * documents saved under older versions forward, with one registration per version value. Most
 * entries are ReferenceAndPinNameConverter instances. Each gets a table that maps an old node
 * description (a name and a category, and at times pins, an element kind, a pin choice or a
 * filter) to its replacement. The other entries are dedicated classes that receive only a version
 * and the type map. Two values are threaded through the sequence. The types map is replaced at two
 * points, so later converters see other Patch and Node types. The renames dictionary stays empty,
 * so each table holds only its own entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;

namespace VL.Model.Internal
{
    public static partial class Converters
    {
        /// <summary>
        /// The runtime runs this constructor once, when it initializes Converters. Every
        /// registration below executes in source order, and the position of each Add call is the
        /// position of that converter in the list. An exception thrown anywhere in here, for
        /// example a duplicate key in one of the immutable dictionaries, surfaces as a
        /// TypeInitializationException for the whole class rather than as a missing entry.
        /// </summary>
        static Converters()
        {
            // This is the filter for the Serialize and Deserialize renames registered under
            // Version(2023, 5, 3, 282). It ignores the reference and is true only when the element
            // is a Node with an input whose Name equals "Input". The comparison is string ==, so
            // it is ordinal and case-sensitive, and a pin named "input" would not count. Any other
            // kind of element fails the filter.
            bool HasContextInputPin(ChoiceBasedReference reference, Element element)
            {
                // The type pattern also acts as the null check: a null element is not a Node, so
                // it falls through to false without touching Inputs.
                if (element is Node node)
                    return node.Inputs.Any(p => p.Name == "Input");
                return false;
            }

            // This is the filter for the ColorIn rename near the end. It looks only at the
            // reference's categories and ignores the element, which is taken only so that it fits
            // the Func<ChoiceBasedReference, Element, bool> shape that From expects. A reference
            // with no categories yields false, because Any over an empty sequence is false.
            bool IsShaderFXCategory(ChoiceBasedReference reference, Element element)
            {
                // The match is whole-string equality on the dotted form. A category whose
                // DotSeparatedString is longer than "ShaderFX", such as one with a further segment
                // appended after a dot, does not satisfy it.
                return reference.Categories.Any(k => k.DotSeparatedString == "ShaderFX");
            }

            // This is a shorthand for NodeDescription.From, and every argument after the category
            // is optional. Strings are passed for the category throughout, so Cat converts
            // implicitly from string, while the Cat.From, Cat.Containing and Cat.DropThese calls
            // build patterns whose matching lives in Cat. A null name is accepted and used in many
            // category-only entries.
            NodeDescription From(string name, Cat category, string document = null, ElementKind? kind = null, Func<ChoiceBasedReference, Element, bool> filter = null)
                => NodeDescription.From(name, category, document, kind, filter);

            // It builds a target description through the six-argument NodeDescription.To overload,
            // with null in the fourth and sixth positions. Callers supply an optional pin map,
            // normally built by Pins, and an optional element kind. Null for the name, the
            // category or both is common on this side.
            NodeDescription To(string name, Cat category, ImmutableDictionary<PinDescription, PinDescription> pins = null, ElementKind? kind = null)
                => NodeDescription.To(name, category, pins, null, kind, null);

            // This is the target form for a single pin rename. fromPin becomes PinDescription.From
            // with no element kind, and toPin becomes PinDescription.To; both go to the
            // seven-argument NodeDescription.To overload with its three trailing arguments null.
            // For example, ToRenamingPin(null, null, "Output", "Result") names no new node or
            // category and carries only the pin pair Output to Result.
            NodeDescription ToRenamingPin(string name, Cat category, string fromPin, string toPin)
                => NodeDescription.To(name, category, PinDescription.From(fromPin, null), PinDescription.To(toPin), null, null, null);

            // This builds a source pin descriptor. The optional kind lets two pins that share a
            // name be told apart, as in the OneEuroFiter entry, where Value as an InputPin and
            // Value as an OutputPin map to different new names.
            PinDescription Pin(string name, ElementKind? kind = null) => PinDescription.From(name, kind);

            // It turns (source pin, new name) tuples into the immutable map that To expects, and
            // with no arguments the map is empty. Two different source pins may share one new
            // name, as the FSPickler entry does by sending both Value and Serialized Value to
            // Input. Listing the same source pin twice with different new names makes
            // ImmutableDictionary.Add throw, which aborts the whole class initialization.
            ImmutableDictionary<PinDescription, PinDescription> Pins(params (PinDescription From, string To)[] pinRenames)
            {
                // The map uses the default equality comparer, so finding a source pin relies on
                // PinDescription's own Equals and GetHashCode.
                var pins = ImmutableDictionary.Create<PinDescription, PinDescription>();
                // Add returns a new dictionary and leaves the old one as it was, so the result is
                // reassigned on every pass. Without the assignment the method would return the
                // empty map it started with.
                foreach (var (from, to) in pinRenames)
                    pins = pins.Add(from, PinDescription.To(to));
                return pins;
            }

            // This is the empty base for every rename table. It is never reassigned, so each
            // renames.Add(...) chain below starts from empty. A converter therefore holds exactly
            // the pairs written in its own call, and earlier pairs are not carried into later
            // converters. The Version(2023, 5, 3, 184) registration passes renames as it is, which
            // gives that converter an empty table.
            var renames = ImmutableDictionary.Create<NodeDescription, NodeDescription>();

            // A fresh List is assigned here, and every following Add appends to it. Converters
            // never reorder themselves in this file, so the list order is the order of the calls
            // below.
            Converter = new List<ConverterBase>();

            // This maps the keys "Patch" and "Node" to the CLR types the converters receive. The
            // first map pairs Patch38 with Node47. ImmutableDictionary.SetItem returns a new map
            // instead of changing this one, so each converter keeps whatever map was current when
            // it was constructed, even after types is reassigned later.
            var types = ImmutableDictionary.Create<string, Type>()
                .SetItem("Patch", typeof(Patch38))
                .SetItem("Node", typeof(Node47));

            // The GetObsoleteVersion(38) converter is the only one that receives the earliest map,
            // with Patch38 and Node47, and it gets no rename table.
            Converter.Add(new FromDoc38(GetObsoleteVersion(38), types));

            // From here on, "Patch" resolves to Patch47 while "Node" stays Node47. Only converters
            // constructed after this point receive the new map. Traced through:
            // GetObsoleteVersion(38) sees Patch38, GetObsoleteVersion(39) through
            // GetObsoleteVersion(47) see Patch47, and later converters see the map set further
            // down.
            types = types.SetItem("Patch", typeof(Patch47));

            // A plain ConverterBase gets nothing but the version and the type map. The same bare
            // pattern recurs for GetObsoleteVersion(49) and GetObsoleteVersion(55).
            Converter.Add(new ConverterBase(GetObsoleteVersion(39), types));

            // This is the first rename table, and it shows three shapes of pair. In one, both
            // names are null and only the categories differ, as with Math.Float32.Special and
            // Math.Float32. In another, the target name is null and only the category differs, as
            // with ToSpread. In the last, the target category is null and only the name differs,
            // as with Limiter and Throttle. A FrameBased variant is listed as its own pair,
            // because its name differs from the plain one.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(40), types, renames
                .Add(From(null, "Math.Float32.Special"), To(null, "Math.Float32"))
                .Add(From(null, "Math.Float64.Special"), To(null, "Math.Float64"))
                .Add(From("ToSpread", "Collections.SpreadGenerators"), To(null, "Collections.Spread"))
                .Add(From("Limiter", "Control"), To("Throttle", null))
                .Add(From("Limiter (FrameBased)", "Control"), To("Throttle (FrameBased)", null))));

            // FromDoc41 gets only the version and the Patch47/Node47 map. Whatever it changes is
            // decided inside that class.
            Converter.Add(new FromDoc41(GetObsoleteVersion(41), types));

            // This table mixes moves into Adaptive with pin-only entries. Four Reflect sources
            // from different categories all target Confine in Adaptive, so several keys may share
            // one value. The Float32 and Float64 variants of Clamp, Min, Max and Abs are listed
            // separately, because the source category is part of each key. Each ToRenamingPin
            // entry carries only Output to Result.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(42), types, renames
                .Add(From("Reflect", "Adaptive"), To("Confine", "Adaptive"))
                .Add(From("Reflect", "2D"), To("Confine", "Adaptive"))
                .Add(From("Reflect", "3D"), To("Confine", "Adaptive"))
                .Add(From("Reflect", "Math.Ranges"), To("Confine", "Adaptive"))
                .Add(From("Clamp", "Primitive.Float32"), To("Clamp", "Adaptive"))
                .Add(From("Clamp", "Primitive.Float64"), To("Clamp", "Adaptive"))
                .Add(From("Clamp (UnitRange)", "Primitive.Float32"), To("Clamp (UnitRange)", "Adaptive"))
                .Add(From("Clamp (UnitRange)", "Primitive.Float64"), To("Clamp (UnitRange)", "Adaptive"))
                .Add(From("Min", "Primitive.Float32"), To("Min", "Adaptive"))
                .Add(From("Min", "Primitive.Float64"), To("Min", "Adaptive"))
                .Add(From("Max", "Primitive.Float32"), To("Max", "Adaptive"))
                .Add(From("Max", "Primitive.Float64"), To("Max", "Adaptive"))
                .Add(From("Abs", "Primitive.Float32"), To("Abs", "Adaptive"))
                .Add(From("Abs", "Primitive.Float64"), To("Abs", "Adaptive"))
                .Add(From("IsNaN", null), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("All", "2D.Vector2"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("All", "3D.Vector3"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("All", "3D.Vector4"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("Any", "2D.Vector2"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("Any", "3D.Vector3"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("Any", "3D.Vector4"), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("Simplex", null), ToRenamingPin(null, null, "Output", "Result"))
                .Add(From("Simplex (Scalar)", null), ToRenamingPin(null, null, "Output", "Result"))));

            // This table combines category moves, System conversion renames and two pin-only
            // Color.RGBA entries. The subtraction entry renames two pins at once through Pins,
            // turning Left into Input and Right into Input 2. The multiplication entry uses
            // ToRenamingPin for a pair that differs only in letter case, from "input 2" to "Input
            // 2".
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(43), types, renames
                .Add(From(null, "Test"), To(null, "Basics.Test"))
                .Add(From(null, "Resources"), To(null, "Basics.Resources"))
                .Add(From("DoubleToInt64Bits", "System"), To("Float64ToInt64Bits", "System"))
                .Add(From("Int64BitsToDouble", "System"), To("Int64BitsToFloat64", "System"))
                .Add(From("ToSingle", "System"), To("ToFloat32", "System"))
                .Add(From("ToDouble", "System"), To("ToFloat64", "System"))
                .Add(From("GetBytes (Single)", "System"), To("GetBytes (Float32)", "System"))
                .Add(From("GetBytes (Double)", "System"), To("GetBytes (Float64)", "System"))
                .Add(From("ToString", "System"), To("ToString (Hex)", "System"))
                .Add(From("ToString (Byte[] Int32)", "System"), To("ToString (Hex Index)", "System"))
                .Add(From("ToString (Byte[] Int32 Int32)", "System"), To("ToString (Hex Index Length)", "System"))
                .Add(From("-", "Color.RGBA"), To(null, null, Pins((Pin("Left"), "Input"), (Pin("Right"), "Input 2"))))
                .Add(From("*", "Color.RGBA"), ToRenamingPin(null, null, "input 2", "Input 2"))
                .Add(From("Quantize", "Math"), To("Quantize", "Adaptive"))));

            // Each Animation.Time entry changes three things in one target: the node name, its
            // category (now Animation) and one pin. For example, Now in Animation.Time becomes
            // CurrentTime in Animation, with its pin Now renamed to Current Time. The LFO entry
            // keeps the name and category strings as they were and only renames New Cycle to On
            // New Cycle.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(44), types, renames
                .Add(From(null, "Text.StringSplitOptions"), To(null, "Primitive.String.StringSplitOptions"))
                .Add(From(null, "Text.StringComparison"), To(null, "Primitive.String.StringComparison"))
                .Add(From("Now", "Animation.Time"), ToRenamingPin("CurrentTime", "Animation", "Now", "Current Time"))
                .Add(From("CurrentFrame", "Animation.Time"), ToRenamingPin("CurrentFrameTime", "Animation", "Current Frame", "Current Frame Time"))
                .Add(From("LFO", "Animation"), ToRenamingPin("LFO", "Animation", "New Cycle", "On New Cycle"))));

            // FromDoc45 receives the version and the Patch47/Node47 map and no rename table.
            Converter.Add(new FromDoc45(GetObsoleteVersion(45), types));

            // Apply nodes become Invoke nodes in per-arity delegate categories. The zero-argument
            // forms need only one pin change, Delegate to Input, so ToRenamingPin suffices. The
            // one- and two-argument forms need Pins, because their old Input pins become Arg, or
            // Arg 1 and Arg 2, while Delegate also takes the name Input. The Color.RGBA entries in
            // the same table chain names: FromHSL (Floats) maps to FromHSL, and FromHSL maps to
            // FromHSL (Vector4).
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(46), types, renames
                .Add(From("Apply (0 => 0)", "Control.Delegation"), ToRenamingPin("Invoke", "Primitive.Delegate (0 -> 0)", "Delegate", "Input"))
                .Add(From("Apply (0 => 1)", "Control.Delegation"), ToRenamingPin("Invoke", "Primitive.Delegate (0 -> 1)", "Delegate", "Input"))
                .Add(From("Apply (1 => 0)", "Control.Delegation"), To("Invoke", "Primitive.Delegate (1 -> 0)",
                    Pins((Pin("Input"), "Arg"), (Pin("Delegate"), "Input"))))
                .Add(From("Apply (1 => 1)", "Control.Delegation"), To("Invoke", "Primitive.Delegate (1 -> 1)",
                    Pins((Pin("Input"), "Arg"), (Pin("Delegate"), "Input"))))
                .Add(From("Apply (2 => 0)", "Control.Delegation"), To("Invoke", "Primitive.Delegate (2 -> 0)",
                    Pins((Pin("Input"), "Arg 1"), (Pin("Input 2"), "Arg 2"), (Pin("Delegate"), "Input"))))
                .Add(From("Apply (2 => 1)", "Control.Delegation"), To("Invoke", "Primitive.Delegate (2 -> 1)",
                    Pins((Pin("Input"), "Arg 1"), (Pin("Input 2"), "Arg 2"), (Pin("Delegate"), "Input"))))
                .Add(From(null, "IO.Raw"), To(null, "IO.Stream"))
                .Add(From("ToRaw (Byte)", null), To("ToStream (Byte)", null))
                .Add(From("FromSRGB", "Color.RGBA"), To("SRGBToRGB", "Color.RGBA"))
                .Add(From("FromHSL (Floats)", "Color.RGBA"), To("FromHSL", "Color.RGBA"))
                .Add(From("FromHSL", "Color.RGBA"), To("FromHSL (Vector4)", "Color.RGBA"))
                .Add(From("FromHSV (Floats)", "Color.RGBA"), To("FromHSV", "Color.RGBA"))
                .Add(From("FromHSV", "Color.RGBA"), To("FromHSV (Vector4)", "Color.RGBA"))
                .Add(From("FromXYZ", "Color.RGBA"), To("FromXYZ (Vector4)", "Color.RGBA"))
                .Add(From("FromYUV", "Color.RGBA"), To("FromYUV (Vector4)", "Color.RGBA"))
                .Add(From("FromHCY", "Color.RGBA"), To("FromHCY (Vector4)", "Color.RGBA"))
                .Add(From("ToSRGB", "Color.RGBA"), To("RGBToSRGB", "Color.RGBA"))
                .Add(From("ToHSL", "Color.RGBA"), To("ToHSL (Vector4)", "Color.RGBA"))
                .Add(From("ToHSV", "Color.RGBA"), To("ToHSV (Vector4)", "Color.RGBA"))
                .Add(From("ToXYZ", "Color.RGBA"), To("ToXYZ (Vector4)", "Color.RGBA"))
                .Add(From("ToYUV", "Color.RGBA"), To("ToYUV (Vector4)", "Color.RGBA"))
                .Add(From("ToHCY", "Color.RGBA"), To("ToHCY (Vector4)", "Color.RGBA"))
                .Add(From("Create", "Math.Ranges.Range"), To("Range (Join)", "Math.Ranges.Range"))
                .Add(From("FromCenterWidth", "Math.Ranges.Range"), To("Range (Join Center Width)", "Math.Ranges.Range"))
                .Add(From("FromPoints", null), To("FromPointCloud", null))
                .Add(From("Create (Array)", "3D.Matrix"), To("Matrix (Join Array)", "3D.Matrix"))
                .Add(From("Viewport (Join XYWH)", null), To("Viewport (Join)", null))
                .Add(From("Viewport (Join XYWH Depth)", null), To("Viewport (Join Depth)", null))
                .Add(From("FromVector4", "Color.RGBA"), To("RGBA (Join Vector4)", "Color.RGBA"))
                .Add(From("SwitchInput", "Control"), To("Switch", "Control"))
                .Add(From("Simplex", "2D"), To("Simplex", "2D.Vector2"))
                .Add(From("Simplex (Scalar)", "2D"), To("Simplex (Scalar)", "2D.Vector2"))
                .Add(From("Simplex", "3D"), To("Simplex", "3D.Vector3"))
                .Add(From("Simplex (Scalar)", "3D"), To("Simplex (Scalar)", "3D.Vector3"))
                .Add(From("Simplex", "4D"), To("Simplex", "3D.Vector4"))
                .Add(From("S+H", "Control"), ToRenamingPin("S+H", "Control", "SetValue", "Sample"))));

            // FromDoc47 is the last converter constructed with the Patch47/Node47 map.
            Converter.Add(new FromDoc47(GetObsoleteVersion(47), types));

            // This switches both keys to the current Patch and Node types. Every converter from
            // GetObsoleteVersion(48) onward, including all those built with explicit Version
            // values, receives this map, because types is not reassigned again.
            types = types.SetItem("Patch", typeof(Patch)).SetItem("Node", typeof(Node));

            // Category moves drop SpreadGenerators, both with and without the Collections prefix.
            // Each GetBytes overload gets its own type-specific name, with null categories on both
            // sides. The quaternion entries drop the Cycles tag and rename pins, for example X, Y
            // and Z to Pitch, Yaw and Roll. The Angle entry without Cycles keeps the node and
            // renames only its Angle pin to Result.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(48), types, renames
                .Add(From(null, "Collections.SpreadGenerators"), To(null, "Collections.Spread"))
                .Add(From(null, "SpreadGenerators"), To(null, "Spread"))
                .Add(From("GetBytes (Float64)", null), To("GetFloat64Bytes", null))
                .Add(From("GetBytes (Float32)", null), To("GetFloat32Bytes", null))
                .Add(From("GetBytes (Int64)", null), To("GetInt64Bytes", null))
                .Add(From("GetBytes (Int32)", null), To("GetInt32Bytes", null))
                .Add(From("GetBytes (Int16)", null), To("GetInt16Bytes", null))
                .Add(From("GetBytes (UInt64)", null), To("GetUInt64Bytes", null))
                .Add(From("GetBytes (UInt32)", null), To("GetUInt32Bytes", null))
                .Add(From("GetBytes (UInt16)", null), To("GetUInt16Bytes", null))
                .Add(From("GetBytes (Char)", null), To("GetCharBytes", null))
                .Add(From("GetBytes (Boolean)", null), To("GetBooleanBytes", null))
                .Add(From("Sin (Cycles)", null), To("SineWave", null))
                .Add(From("Angle (Cycles)", "3D.Quaternion"), To("Angle", "3D.Quaternion", Pins((Pin("Angle"), "Result"))))
                .Add(From("Angle", "3D.Quaternion"), To(null, null, Pins((Pin("Angle"), "Result"))))
                .Add(From("Rotation (Cycles)", "3D.Quaternion"), To("Rotation", "3D.Quaternion",
                    Pins((Pin("X"), "Pitch"), (Pin("Y"), "Yaw"), (Pin("Z"), "Roll"))))
                .Add(From("Rotation (Cycles Vector3)", "3D.Quaternion"), To("Rotation (Vector3)", "3D.Quaternion",
                    Pins((Pin("Rotation"), "Pitch Yaw Roll"))))
                .Add(From("RotationAxis (Cycles)", "3D.Quaternion"), To("RotationAxis", "3D.Quaternion"))));

            // The map pairs opaque ulong keys with the ElementKind that the GetObsoleteVersion(50)
            // converter receives. Several keys share a kind: OperationNode, ForLoop and
            // ForEachLoop each appear twice. The map is built before the GetObsoleteVersion(49)
            // registration, but only the FixChoiceKindConverter two registrations down gets it.
            // Repeating a key with a different kind would throw during initialization.
            var choiceKinds = ImmutableDictionary.Create<ulong, ElementKind>()
                .Add(10376293541461622784ul, ElementKind.OperationNode)
                .Add(2305843012233592832ul, ElementKind.ClassDefinition)
                .Add(2305843011696721920ul, ElementKind.ContainerDefinition)
                .Add(2305843012770463744ul, ElementKind.RecordDefinition)
                .Add(1152921504606851072ul, ElementKind.ProcessNode)
                .Add(1297036696977670144ul, ElementKind.If)
                .Add(1297036701272637440ul, ElementKind.Delegate)
                .Add(1297036692682711040ul, ElementKind.OperationNode)
                .Add(1585267086014283776ul, ElementKind.ForLoop)
                .Add(1585267103194152960ul, ElementKind.ForEachLoop)
                .Add(2161727838317707264ul, ElementKind.ForLoop)
                .Add(2161727855497576448ul, ElementKind.ForEachLoop)
                .Add(2305843013508669440ul, ElementKind.OperationDefinition);

            // This is another bare ConverterBase, which gets only the current Patch/Node map.
            Converter.Add(new ConverterBase(GetObsoleteVersion(49), types));

            // This converter receives the choiceKinds table built above. The second
            // FixChoiceKindConverter, registered for GetObsoleteVersion(69), gets its own inline
            // table and does not share this one.
            Converter.Add(new FixChoiceKindConverter(GetObsoleteVersion(50), types, choiceKinds));

            Converter.Add(new FromDoc51(GetObsoleteVersion(51), types));

            // The table has a single pair, Loop in Primitive renamed to Repeat in the same
            // category.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(52), types, renames
                .Add(From("Loop", "Primitive"), To("Repeat", "Primitive"))));

            // RegionBorderFix gets only the version and the map. Any table it needs lives inside
            // that class.
            Converter.Add(new RegionBorderFix(GetObsoleteVersion(53), types));

            // The counter nodes leave Animation.FrameBased and take a "(Generic)" name with a null
            // target category. BoolToValue moves to Primitive.Boolean as ToValue. The later
            // GetObsoleteVersion(81) table keys on BoolToValue in Control again and gives it
            // another target, so the two tables are independent.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(54), types, renames
                .Add(From("Counter", "Animation.FrameBased"), To("Counter (Generic)", null))
                .Add(From("CounterWrap", "Animation.FrameBased"), To("CounterWrap (Generic)", null))
                .Add(From("CounterMirror", "Animation.FrameBased"), To("CounterMirror (Generic)", null))
                .Add(From("CounterClamp", "Animation.FrameBased"), To("CounterClamp (Generic)", null))
                .Add(From("BoolToValue", "Control"), To("ToValue", "Primitive.Boolean"))
                .Add(From("BoolToValue (Typed)", "Control"), To("ToValue (Typed)", "Primitive.Boolean"))));

            Converter.Add(new ConverterBase(GetObsoleteVersion(55), types));

            // The dedicated converters from here to GetObsoleteVersion(63) each receive only a
            // version and the current map, so every structural change they make is defined in
            // their own classes.
            Converter.Add(new FromDoc56_IfRegionConverter(GetObsoleteVersion(56), types));

            Converter.Add(new FromDoc57(GetObsoleteVersion(57), types));

            Converter.Add(new FromDoc58(GetObsoleteVersion(58), types));

            // This pin-only entry renames Result to Success on TryParse in IO.Net.IPAddress. The
            // target name and category are null.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(59), types, renames
                .Add(From("TryParse", "IO.Net.IPAddress"), To(null, null, Pins((Pin("Result"), "Success"))))));

            Converter.Add(new FromDoc60_ForwardPinToAutoConnect(GetObsoleteVersion(60), types));

            // The two device Notifications entries are keyed on different categories, mouse and
            // keyboard, so they coexist under one node name. Each renames its device-specific pin
            // to plain Notifications.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(61), types, renames
                .Add(From("Notifications", "IO.Mouse.MouseDevice"), To(null, null, Pins((Pin("Mouse Notifications"), "Notifications"))))
                .Add(From("Notifications", "IO.Keyboard.KeyboardDevice"), To(null, null, Pins((Pin("Key Notifications"), "Notifications"))))));

            Converter.Add(new FromDoc62(GetObsoleteVersion(62), types));

            Converter.Add(new FromDoc63_TweakAssemblyReference(GetObsoleteVersion(63), types));

            // The same FromDoc67_GetRidOfAssemblyReference class is constructed three times, for
            // GetObsoleteVersion(64), (67) and (68). Each call yields a separate instance with its
            // own version.
            Converter.Add(new FromDoc67_GetRidOfAssemblyReference(GetObsoleteVersion(64), types));

            // This pin-only entry renames Initialize to Reset on TypeWriter in Text.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(65), types, renames
                .Add(From("TypeWriter", "Text"), To(null, null, Pins((Pin("Initialize"), "Reset"))))));

            // AsyncTask and AsyncLoop move from Parallel to Reactive. The GetObsoleteVersion(75)
            // table keys on AsyncTask in Reactive, which is this entry's target category, and
            // renames its Restart pin to Trigger.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(66), types, renames
                .Add(From("AsyncTask", "Parallel"), To(null, "Reactive"))
                .Add(From("AsyncLoop", "Parallel"), To(null, "Reactive"))));

            Converter.Add(new FromDoc67_GetRidOfAssemblyReference(GetObsoleteVersion(67), types));

            Converter.Add(new FromDoc67_GetRidOfAssemblyReference(GetObsoleteVersion(68), types));

            // This is an inline kind table with nine opaque keys. Three keys map to
            // ApplicationFlag, five to ApplicationStatefulRegion and one to ApplicationRegion. It
            // is passed straight into the constructor and not kept in a local.
            Converter.Add(new FixChoiceKindConverter(GetObsoleteVersion(69), types, ImmutableDictionary.Create<ulong, ElementKind>()
                .Add(1441151880758558720ul, ElementKind.ApplicationFlag)
                .Add(288230376151711744ul, ElementKind.ApplicationFlag)
                .Add(10664523917613334528ul, ElementKind.ApplicationFlag)
                .Add(15420325124116578304ul, ElementKind.ApplicationStatefulRegion)
                .Add(360287970189639680ul, ElementKind.ApplicationStatefulRegion)
                .Add(15564440316487401472ul, ElementKind.ApplicationStatefulRegion)
                .Add(15564440320782368768ul, ElementKind.ApplicationRegion)
                .Add(16068843487637798912ul, ElementKind.ApplicationStatefulRegion)
                .Add(16068843504817668096ul, ElementKind.ApplicationStatefulRegion)));

            // AddProxiesToLoopPinsConverter is registered here and again for
            // GetObsoleteVersion(89), as two separate instances.
            Converter.Add(new AddProxiesToLoopPinsConverter(GetObsoleteVersion(70), types));

            // Lerp in Color.RGBA becomes LerpRGBA with a null target category. The
            // GetObsoleteVersion(76) table holds the reverse pair, keyed on LerpRGBA in
            // Color.RGBA, which maps it back to Lerp.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(71), types, renames
                .Add(From("Lerp", "Color.RGBA"), To("LerpRGBA", null))));

            // The Project family becomes Select in each category where it appears. The
            // OneEuroFiter entry tells its two Value pins apart by ElementKind: the input becomes
            // Goto Position and the output becomes Position. The Position and ClientArea entries
            // from the gesture, touch and mouse notification categories all target
            // NotificationWithPosition.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(72), types, renames
                .Add(From(null, "Runtime.Serialization"), To(null, "System.Serialization"))
                .Add(From("Cons", "Collections.Sequence"), To("Cons", "Collections.Spread"))
                .Add(From("Project", "Collections.Sequence"), To("Select", "Collections.Sequence"))
                .Add(From("Project", "Basics.Resources"), To("Select", "Basics.Resources"))
                .Add(From("Project", "Reactive"), To("Select", "Reactive"))
                .Add(From("Project", "Reactive.Observable"), To("Select", "Reactive.Observable"))
                .Add(From("Project (Many)", "Collections.Sequence"), To("Select (Many)", "Collections.Sequence"))
                .Add(From("Project (Many)", "Collections.Spread"), To("Select (Many)", "Collections.Spread"))
                .Add(From("Project (Many)", "Reactive"), To("Select (Many)", "Reactive"))
                .Add(From("Project (Many)", "Reactive.Observable"), To("Select (Many)", "Reactive.Observable"))
                .Add(From("Project (Two)", "Basics.Resources"), To("Select (Two)", "Basics.Resources"))
                .Add(From("Project (Three)", "Basics.Resources"), To("Select (Three)", "Basics.Resources"))
                .Add(From("Project (Four)", "Basics.Resources"), To("Select (Four)", "Basics.Resources"))
                .Add(From("Using (Project)", "Basics.Resources"), To("Using (Select)", "Basics.Resources"))
                .Add(From("OneEuroFiter", "Animation"), To(null, null,
                    Pins((Pin("Value", ElementKind.InputPin), "Goto Position"), (Pin("Value", ElementKind.OutputPin), "Position"))))
                .Add(From("Damper", "Animation"), To(null, null, Pins((Pin("Goal"), "Goto Position"))))
                .Add(From("Oscillator", "Animation"), To(null, null, Pins((Pin("Goal"), "Goto Position"))))
                .Add(From("Filter", "Animation"), To(null, null, Pins((Pin("Value"), "Position"))))
                .Add(From("Position", "IO.Gesture.GestureNotification"), To(null, "IO.Notifications.NotificationWithPosition"))
                .Add(From("ClientArea", "IO.Gesture.GestureNotification"), To(null, "IO.Notifications.NotificationWithPosition"))
                .Add(From("Position", "IO.Touch.TouchNotification"), To(null, "IO.Notifications.NotificationWithPosition"))
                .Add(From("ClientArea", "IO.Touch.TouchNotification"), To(null, "IO.Notifications.NotificationWithPosition"))
                .Add(From("Position", "IO.Mouse.MouseNotification"), To(null, "IO.Notifications.NotificationWithPosition"))
                .Add(From("ClientArea", "IO.Mouse.MouseNotification"), To(null, "IO.Notifications.NotificationWithPosition"))));

            // This pin-only entry renames Normalized Position to Position In Projection on
            // MouseState in IO.Mouse.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(73), types, renames
                .Add(From("MouseState", "IO.Mouse"), To(null, null, Pins((Pin("Normalized Position"), "Position In Projection"))))));

            // This pin map is shared by the three ToImage entries below, which rename Data to
            // Input and Output to Result. Sharing is possible because ImmutableDictionary cannot
            // be changed after it is built.
            var imagePins = Pins((Pin("Data"), "Input"), (Pin("Output"), "Result"));

            // The description builders become ToImage, ToBufferDescription or
            // ToRawBufferDescription. The target category is the one of the input they take, such
            // as Collections.Array, Collections.Spread, Primitive.IntPtr or IO.Stream. Stride
            // variants keep a "(Stride)" suffix in both source and target names. Only the three
            // ToImage entries carry pin renames.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(74), types, renames
                .Add(From("FromArray", "FENROLIO.DirectX.DynamicTextureDescription"), To("ToImage", "Collections.Array", imagePins))
                .Add(From("FromSpread", "FENROLIO.DirectX.DynamicTextureDescription"), To("ToImage", "Collections.Spread", imagePins))
                .Add(From("FromBitmap", "FENROLIO.DirectX.DynamicTextureDescription"), To("ToImage", "System.Drawing.Bitmap", imagePins))
                .Add(From(null, "FENROLIO.DirectX.TextureDescriptionFormat"), To(null, "Basics.Imaging.PixelFormat"))
                .Add(From("FromArray", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription", "Collections.Array"))
                .Add(From("FromArray (Stride)", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription (Stride)", "Collections.Array"))
                .Add(From("FromSpread", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription", "Collections.Spread"))
                .Add(From("FromSpread (Stride)", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription (Stride)", "Collections.Spread"))
                .Add(From("FromIntPtr", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription", "Primitive.IntPtr"))
                .Add(From("FromIntPtr (Stride)", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription (Stride)", "Primitive.IntPtr"))
                .Add(From("FromStream", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription", "IO.Stream"))
                .Add(From("FromStream (Stride)", "FENROLIO.DirectX.DynamicBufferDescription"), To("ToBufferDescription (Stride)", "IO.Stream"))
                .Add(From("FromArray", "FENROLIO.DirectX.DynamicRawBufferDescription"), To("ToRawBufferDescription", "Collections.Array"))
                .Add(From("FromSpread", "FENROLIO.DirectX.DynamicRawBufferDescription"), To("ToRawBufferDescription", "Collections.Spread"))
                .Add(From("FromIntPtr", "FENROLIO.DirectX.DynamicRawBufferDescription"), To("ToRawBufferDescription", "Primitive.IntPtr"))
                .Add(From("FromStream", "FENROLIO.DirectX.DynamicRawBufferDescription"), To("ToRawBufferDescription", "IO.Stream"))));

            // This pin-only entry renames Restart to Trigger on AsyncTask, keyed on the Reactive
            // category that the GetObsoleteVersion(66) table moved it into.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(75), types, renames
                .Add(From("AsyncTask", "Reactive"), To(null, null, Pins((Pin("Restart"), "Trigger"))))));

            // LerpRGBA returns to Lerp in Color.RGBA. The cyclic math operators receive word
            // names, such as "- (Cyclic)" becoming SubtractCyclic, with null target categories.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(76), types, renames
                .Add(From("LerpRGBA", "Color.RGBA"), To("Lerp", "Color.RGBA"))
                .Add(From("Lerp (Cyclic)", "Math"), To("LerpCyclic", null))
                .Add(From("- (Cyclic)", "Math"), To("SubtractCyclic", null))
                .Add(From("= (Cyclic)", "Math"), To("EqualsCyclic", null))));

            // The source element kind narrows the match to Cache in Primitive declared as
            // ApplicationStatefulRegion. The target keeps a null name and category and names
            // ProcessStatefulRegion as the new kind. The GetObsoleteVersion(95) table repeats this
            // with a null source category.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(77), types, renames
                .Add(From("Cache", "Primitive", kind: ElementKind.ApplicationStatefulRegion), To(null, null, kind: ElementKind.ProcessStatefulRegion))));

            // This pin-only entry renames Output 2 to Output on OSCBundle (Join) in IO.OSC.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(78), types, renames
                .Add(From("OSCBundle (Join)", "IO.OSC"), To(null, null, Pins((Pin("Output 2"), "Output"))))));

            Converter.Add(new FromDoc79(GetObsoleteVersion(79), types));

            // The byte and bit helpers in System move to System.BitsAndBytes with null target
            // names. The final seven pairs use Cat patterns instead of plain strings.
            // Cat.From("Adaptive", true) and Cat.Containing for Adaptive, Advanced, Experimental,
            // Hidden, Internal and Obsolete each map to a Cat.DropThese target with the same word.
            // How these patterns match is defined by Cat.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(80), types, renames
                .Add(From("Int64BitsToFloat64", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("Float64ToInt64Bits", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetBooleanBytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetFloat32Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetFloat64Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetInt16Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetInt32Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetInt64Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetUInt16Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetUInt32Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetUInt64Bytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("GetCharBytes", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("IsLittleEndian", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToBoolean", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToChar", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToFloat32", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToFloat64", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToInt16", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToInt32", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToInt64", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToString (Hex Index Length)", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToString (Hex Index)", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToString (Hex)", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToUInt16", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToUInt32", "System"), To(null, "System.BitsAndBytes"))
                .Add(From("ToUInt64", "System"), To(null, "System.BitsAndBytes"))
                .Add(From(null, Cat.From("Adaptive", true)), To(null, Cat.DropThese("Adaptive")))
                .Add(From(null, Cat.Containing("Adaptive")), To(null, Cat.DropThese("Adaptive")))
                .Add(From(null, Cat.Containing("Advanced")), To(null, Cat.DropThese("Advanced")))
                .Add(From(null, Cat.Containing("Experimental")), To(null, Cat.DropThese("Experimental")))
                .Add(From(null, Cat.Containing("Hidden")), To(null, Cat.DropThese("Hidden")))
                .Add(From(null, Cat.Containing("Internal")), To(null, Cat.DropThese("Internal")))
                .Add(From(null, Cat.Containing("Obsolete")), To(null, Cat.DropThese("Obsolete")))));

            // This is the largest table. It holds namespace-style category moves, for example
            // Collections.Array to Collections.Mutable.MutableArray. There are eighteen Invoke
            // entries, one per delegate shape from (0 -> 0) to (8 -> 1), moving into
            // Primitive.Delegates. Camera and editor nodes move into Editors.2D and Editors.3D.
            // The HashSet and Color.RGBA queries rename Output to Result. The mouse and key
            // notification tests use Cat.From(..., false) sources and move to IO.Notifications,
            // renaming their pins to Result.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(81), types, renames
                .Add(From(null, "Control.Delegation"), To(null, "Control"))
                .Add(From(null, "Basics.Test"), To(null, "System.Test"))
                .Add(From(null, "XML.Dev"), To(null, "System.XML"))
                .Add(From(null, "XML"), To(null, "System.XML"))
                .Add(From(null, "IO.Midi.Dev"), To(null, "IO.Midi"))
                .Add(From(null, "IO.Utilities"), To(null, "IO.Tokenizer"))
                .Add(From(null, "Basics.Resources"), To(null, "System.Resources"))
                .Add(From(null, "Basics.Resources.Resource"), To(null, "System.Resources.Provider"))
                .Add(From(null, "Basics.Resources.IConnectableResourceProvider"), To(null, "System.Resources.ConnectableProvider"))
                .Add(From(null, "Basics.Imaging"), To(null, "Graphics.Imaging"))
                .Add(From(null, "System.Reactive.Linq"), To(null, "Reactive.Observable"))
                .Add(From(null, "Primitive.Proxies"), To(null, "Primitive.Delegates.Proxies"))
                .Add(From("Invoke", "Primitive.Delegate (0 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (0 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (0 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (0 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (1 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (1 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (1 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (1 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (2 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (2 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (2 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (2 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (3 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (3 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (3 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (3 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (4 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (4 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (4 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (4 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (5 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (5 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (5 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (5 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (6 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (6 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (6 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (6 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (7 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (7 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (7 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (7 -> 1)"))
                .Add(From("Invoke", "Primitive.Delegate (8 -> 0)"), To("Invoke", "Primitive.Delegates.Delegate (8 -> 0)"))
                .Add(From("Invoke", "Primitive.Delegate (8 -> 1)"), To("Invoke", "Primitive.Delegates.Delegate (8 -> 1)"))
                .Add(From(null, "Collections.List"), To(null, "Collections.Interfaces.IReadOnlyList"))
                .Add(From(null, "Collections.Abstract"), To(null, "Collections.Interfaces"))
                .Add(From(null, "Collections.Spread.SpreadBuilder"), To(null, "Collections.Builder.SpreadBuilder"))
                .Add(From(null, "Collections.Dictionary.Builder"), To(null, "Collections.Builder.DictionaryBuilder"))
                .Add(From(null, "Collections.HashSet.Builder"), To(null, "Collections.Builder.HashSetBuilder"))
                .Add(From(null, "Collections.Buffer"), To(null, "Collections.Interfaces.IBuffer"))
                .Add(From(null, "Collections.NonGeneric.Collection"), To(null, "Collections.Interfaces.ICollection (NonGeneric)"))
                .Add(From(null, "Collections.Sequence (UnTyped)"), To(null, "Collections.Interfaces.Sequence (NonGeneric)"))
                .Add(From(null, "Collections.DynamicEnumDefinition"), To(null, "Primitive.DynamicEnumDefinition"))
                .Add(From(null, "Collections.ManualDynamicEnumDefinition"), To(null, "Primitive.ManualDynamicEnumDefinition"))
                .Add(From(null, "Collections.Array"), To(null, "Collections.Mutable.MutableArray"))
                .Add(From(null, "Collections.KeyValuePair"), To(null, "Collections.Common.KeyValuePair"))
                .Add(From(null, "Collections.CustomEqualityComparer"), To(null, "Collections.Common.CustomEqualityComparer"))
                .Add(From("Camera", "2D.Transform"), To("Camera", "Editors.2D"))
                .Add(From("Join", "Editors.CameraState (2d)"), To("Join", "Editors.2D.CameraState"))
                .Add(From("Split", "Editors.CameraState (2d)"), To("Split", "Editors.2D.CameraState"))
                .Add(From(null, "Editors.CameraState2d"), To(null, "Editors.2D.CameraState"))
                .Add(From("Camera", "3D.Transform"), To("Camera", "Editors.3D"))
                .Add(From("Join", "Editors.CameraState (3d)"), To("Join", "Editors.3D.CameraState"))
                .Add(From("Split", "Editors.CameraState (3d)"), To("Split", "Editors.3D.CameraState"))
                .Add(From(null, "Editors.CameraState3d"), To(null, "Editors.3D.CameraState"))
                .Add(From("BezierEditorControls", "Editors.Bezier"), To("BezierEditorControls", "Editors"))
                .Add(From("Reader (2d)", "Editors.Bezier"), To("Reader (Bezier 2d)", "Editors"))
                .Add(From("Reader (3d)", "Editors.Bezier"), To("Reader (Bezier 3d)", "Editors"))
                .Add(From("Writer", "Editors.Bezier"), To("Writer (Bezier)", "Editors"))
                .Add(From("BoolToValue", "Control"), To("BoolToValue", "System.Conversion"))
                .Add(From("BoolToValue (Typed)", "Control"), To("BoolToValue (Typed)", "System.Conversion"))
                .Add(From("Contains", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("IsProperSubsetOf", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("IsProperSupersetOf", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("IsSubsetOf", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("IsSupersetOf", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("Overlaps", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("SetEquals", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("TryGetValue", "Collections.HashSet"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("Distance", "Color.RGBA"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("DistanceSquared", "Color.RGBA"), To(null, null, Pins((Pin("Output"), "Result"))))
                .Add(From("IsMouseDown", Cat.From("IO.Mouse.MouseNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Mouse Down"), "Result"))))
                .Add(From("IsMouseUp", Cat.From("IO.Mouse.MouseNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Mouse Up"), "Result"))))
                .Add(From("IsMouseMove", Cat.From("IO.Mouse.MouseNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Mouse Move"), "Result"))))
                .Add(From("IsMouseWheel", Cat.From("IO.Mouse.MouseNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Mouse Wheel"), "Result"))))
                .Add(From("IsMouseClick", Cat.From("IO.Mouse.MouseNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Mouse Click"), "Result"))))
                .Add(From("IsKeyDown", Cat.From("IO.Keyboard.KeyNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Key Down"), "Result"))))
                .Add(From("IsKeyUp", Cat.From("IO.Keyboard.KeyNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Key Up"), "Result"))))
                .Add(From("IsKeyPress", Cat.From("IO.Keyboard.KeyNotification", false)), To(null, "IO.Notifications", Pins((Pin("Is Key Press"), "Result"))))));

            // ConvertHidden and ConvertDestroy receive only the version and the map.
            Converter.Add(new ConvertHidden(GetObsoleteVersion(82), types));

            Converter.Add(new ConvertDestroy(GetObsoleteVersion(83), types));

            // Destroy becomes Dispose with null categories, and the Primitive.Disposable category
            // becomes Primitive.IDisposable.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(84), types, renames
                .Add(From("Destroy", null), To("Dispose", null))
                .Add(From(null, "Primitive.Disposable"), To(null, "Primitive.IDisposable"))));

            // The 2D.Rectangle nodes get new names within their category. The edge-based join and
            // split receive "Edges" names, and the scale and plain join or split variants gain a
            // "1" tag.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(85), types, renames
                .Add(From("Rectangle (Join Left Right Top Bottom)", "2D.Rectangle"), To("Rectangle (Join Edges)", "2D.Rectangle"))
                .Add(From("Rectangle (Split Left Right Top Bottom)", "2D.Rectangle"), To("Split (Edges)", "2D.Rectangle"))
                .Add(From("GetCorners", "2D.Rectangle"), To("Corners", "2D.Rectangle"))
                .Add(From("* (Scale)", "2D.Rectangle"), To("* (Scale 1)", "2D.Rectangle"))
                .Add(From("/ (Scale)", "2D.Rectangle"), To("/ (Scale 1)", "2D.Rectangle"))
                .Add(From("Scale", "2D.Rectangle"), To("Scale (1)", "2D.Rectangle"))
                .Add(From("Rectangle (Join)", "2D.Rectangle"), To("Rectangle (Join 1)", "2D.Rectangle"))
                .Add(From("Rectangle (Split)", "2D.Rectangle"), To("Rectangle (Split 1)", "2D.Rectangle"))));

            // The file reader and writer nodes gain a "1" tag in IO. The NoErrorHandling variants
            // pass null categories on both sides.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(86), types, renames
                .Add(From("File", "IO"), To("File (1)", "IO"))
                .Add(From("File (NoSharing)", "IO"), To("File (NoSharing 1)", "IO"))
                .Add(From("FileReader", "IO"), To("FileReader (1)", "IO"))
                .Add(From("FileReader (String)", "IO"), To("FileReader (String 1)", "IO"))
                .Add(From("FileReader (XML)", "IO"), To("FileReader (XML 1)", "IO"))
                .Add(From("FileReader (JSON)", "IO"), To("FileReader (JSON 1)", "IO"))
                .Add(From("FileReader (XML NoErrorHandling)", null), To("FileReader (XML NoErrorHandling 1)", null))
                .Add(From("FileReader (JSON NoErrorHandling)", null), To("FileReader (JSON NoErrorHandling 1)", null))
                .Add(From("FileWriter", "IO"), To("FileWriter (1)", "IO"))
                .Add(From("FileWriter (String)", "IO"), To("FileWriter (String 1)", "IO"))
                .Add(From("FileWriter (XML)", "IO"), To("FileWriter (XML 1)", "IO"))
                .Add(From("FileWriter (JSON)", "IO"), To("FileWriter (JSON 1)", "IO"))
                .Add(From("FileWriter (XML NoErrorHandling)", null), To("FileWriter (XML NoErrorHandling 1)", null))
                .Add(From("FileWriter (JSON NoErrorHandling)", null), To("FileWriter (JSON NoErrorHandling 1)", null))));

            // The spread generators gain a Create prefix. Only LinearSpread and RandomSpread also
            // rename their Result pin to Output.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(87), types, renames
                .Add(From("I", "Collections.Spread"), To("CreateISpread", "Collections.Spread"))
                .Add(From("LinearSpread", "Collections.Spread"), To("CreateLinearSpread", "Collections.Spread", Pins((Pin("Result"), "Output"))))
                .Add(From("CircleSpread", "Collections.Spread"), To("CreateCircleSpread", "Collections.Spread"))
                .Add(From("RandomSpread", "Collections.Spread"), To("CreateRandomSpread", "Collections.Spread", Pins((Pin("Result"), "Output"))))
                .Add(From("RandomSpread (2D)", "Collections.Spread"), To("CreateRandomSpread (2D)", "Collections.Spread"))
                .Add(From("RandomSpread (3D)", "Collections.Spread"), To("CreateRandomSpread (3D)", "Collections.Spread"))
                .Add(From("RectangleSpread", "Collections.Spread"), To("CreateRectangleSpread", "Collections.Spread"))
                .Add(From("RoundRectSpread", "Collections.Spread"), To("CreateRoundRectSpread", "Collections.Spread"))
                .Add(From("StarSpread", "Collections.Spread"), To("CreateStarSpread", "Collections.Spread"))
                .Add(From("SpiralSpread", "Collections.Spread"), To("CreateSpiralSpread", "Collections.Spread"))));

            // FromDoc88_CanvasesAndCategories is followed by the second
            // AddProxiesToLoopPinsConverter instance.
            Converter.Add(new FromDoc88_CanvasesAndCategories(GetObsoleteVersion(88), types));

            Converter.Add(new AddProxiesToLoopPinsConverter(GetObsoleteVersion(89), types));

            // The sequence conversions become FromSequence nodes in the category of their result
            // type. The ToHashSet entry also renames Source to Input and Output to Result.
            // System.Serialization moves to System.Serialization.Volatile. The Math.Bezier helpers
            // move to Math.BezierSegment with null target names.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(90), types, renames
                .Add(From("ToImmutableDictionary", "Collections.Dictionary"), To("FromSequence", null))
                .Add(From("ToImmutableHashSet", "Collections.HashSet"), To("FromSequence", null))
                .Add(From("ToArray", Cat.From("Collections.Sequence", false)), To("FromSequence", "Collections.Mutable.MutableArray"))
                .Add(From("ToDictionary", Cat.From("Collections.Sequence", false)), To("FromSequence", "Collections.Dictionary"))
                .Add(From("ToDictionary (Element Selector)", Cat.From("Collections.Sequence", false)), To("FromSequence (ElementSelector)", "Collections.Dictionary"))
                .Add(From("ToHashSet", Cat.From("Collections.Sequence", false)), To("FromSequence", "Collections.HashSet",
                    Pins((Pin("Source"), "Input"), (Pin("Output"), "Result"))))
                .Add(From("ToSpread", Cat.From("Collections.Sequence", false)), To("FromSequence", "Collections.Spread"))
                .Add(From(null, "System.Serialization"), To(null, "System.Serialization.Volatile"))
                .Add(From("Prepend2", "Math.BezierPatch"), To("Prepend", "Math.BezierPatch"))
                .Add(From("Append", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("BezierSegmentLength", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("BezierSegmentsFromBezierKnots", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("BezierSegmentSpread", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Connect", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Join", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Lerp", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("NearestPointOnBezierSegment", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Prepend", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Sample", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Slice", "Math.Bezier"), To(null, "Math.BezierSegment"))
                .Add(From("Split", "Math.Bezier"), To(null, "Math.BezierSegment"))));

            // The single-item constructors become FromValue in their own categories. The Stack and
            // Queue entries also rename Item to Input.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(91), types, renames
                .Add(From("ToSpread", "Collections.Spread"), To("FromValue", "Collections.Spread"))
                .Add(From("ToSpreadBuilder", "Collections.SpreadBuilder"), To("FromValue", "Collections.SpreadBuilder"))
                .Add(From("ToSequence", "Collections.Sequence"), To("FromValue", "Collections.Sequence"))
                .Add(From("ToStack", "Collections.Stack"), To("FromValue", "Collections.Stack", Pins((Pin("Item"), "Input"))))
                .Add(From("FromItem", "Collections.Queue"), To("FromValue", "Collections.Queue", Pins((Pin("Item"), "Input"))))));

            // GetPairedSpreads becomes GetPairedSpreadsSwapped, Watcher becomes FileWatcher, and
            // the XML reader and writer nodes gain an "XDocument" tag. All targets here have a
            // null category.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(92), types, renames
                .Add(From("GetPairedSpreads", "Collections.Sequence"), To("GetPairedSpreadsSwapped", null))
                .Add(From("Watcher", "IO"), To("FileWatcher", null))
                .Add(From("XMLReader", "System.XML"), To("XMLReader (XDocument)", null))
                .Add(From("XMLWriter", "System.XML"), To("XMLWriter (XDocument)", null))
                .Add(From("XMLReader (Reactive)", "System.XML"), To("XMLReader (XDocument Reactive)", null))
                .Add(From("XMLWriter (Reactive)", "System.XML"), To("XMLWriter (XDocument Reactive)", null))));

            // FromDoc93 receives only the version and the current map.
            Converter.Add(new FromDoc93(GetObsoleteVersion(93), types));

            // Alongside the one-pair table, HTP in Control to Max in Math, this converter gets a
            // dependency rename through the object initializer.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(94), types, renames
                .Add(From("HTP", "Control"), To("Max", "Math")))
            {
                // This is a one-entry map from an old dependency name to a new one. What the
                // converter does with it is defined in ReferenceAndPinNameConverter.
                DependencyRenamings = ImmutableDictionary.Create<string, string>().Add("VL.ZXing", "VL.QRCode")
            });

            // This repeats the Cache kind change, but with a null source category instead of
            // Primitive.
            Converter.Add(new ReferenceAndPinNameConverter(GetObsoleteVersion(95), types, renames
                .Add(From("Cache", null, kind: ElementKind.ApplicationStatefulRegion), To(null, null, kind: ElementKind.ProcessStatefulRegion))));

            // FromDoc96 and FromDoc96_RootOutwards are registered as consecutive converters, for
            // GetObsoleteVersion(96) and (97).
            Converter.Add(new FromDoc96(GetObsoleteVersion(96), types));

            Converter.Add(new FromDoc96_RootOutwards(GetObsoleteVersion(97), types));

            // From here on, versions are given as explicit Version(major, minor, build, revision)
            // values instead of through GetObsoleteVersion.
            Converter.Add(new _2019_1_0_53_IOBoxBounds(new Version(2019, 1, 0, 53), types));

            // The same Skia layer node name appears twice per shape, once with WithPinChoice on a
            // Bounds input pin and once with WithoutPinChoice. Both map to the "(Bounds)" variant.
            // Circle is the exception: it chooses its target by pin, so a Circle input leads to
            // Circle (Circle). The key's equality has to include the pin choice, or these pairs
            // would collide in ImmutableDictionary.Add.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2019, 1, 0, 563), types, renames
                .Add(From("Rectangle", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("Rectangle (Bounds)", null))
                .Add(From("Rectangle", "Graphics.Skia.Layers").WithoutPinChoice(), To("Rectangle (Bounds)", null))
                .Add(From("RoundRectangle", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("RoundRectangle (Bounds)", null))
                .Add(From("RoundRectangle", "Graphics.Skia.Layers").WithoutPinChoice(), To("RoundRectangle (Bounds)", null))
                .Add(From("DrawSVG", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("DrawSVG (Bounds)", null))
                .Add(From("DrawSVG", "Graphics.Skia.Layers").WithoutPinChoice(), To("DrawSVG (Bounds)", null))
                .Add(From("DrawImage", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("DrawImage (Bounds)", null))
                .Add(From("DrawImage", "Graphics.Skia.Layers").WithoutPinChoice(), To("DrawImage (Bounds)", null))
                .Add(From("Circle", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("Circle (Bounds)", null))
                .Add(From("Circle", "Graphics.Skia.Layers").WithPinChoice(Pin("Circle", ElementKind.InputPin)), To("Circle (Circle)", null))
                .Add(From("Oval", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("Oval (Bounds)", null))
                .Add(From("Oval", "Graphics.Skia.Layers").WithoutPinChoice(), To("Oval (Bounds)", null))
                .Add(From("Text", "Graphics.Skia.Layers.Text").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("Text (Bounds)", null))
                .Add(From("Text", "Graphics.Skia.Layers.Text").WithoutPinChoice(), To("Text (Bounds)", null))
                .Add(From("Segment", "Graphics.Skia.Layers").WithPinChoice(Pin("Bounds", ElementKind.InputPin)), To("Segment (Bounds)", null))
                .Add(From("Segment", "Graphics.Skia.Layers").WithoutPinChoice(), To("Segment (Bounds)", null))));

            // Only Switch in Control without a pin choice is matched. It becomes Switch (Boolean),
            // with False renamed to Input and True renamed to Input 2.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2019, 1, 0, 641), types, renames
                .Add(From("Switch", "Control").WithoutPinChoice(), To("Switch (Boolean)", "Control",
                    Pins((Pin("False"), "Input"), (Pin("True"), "Input 2"))))));

            // _2019_1_0_978_DuplicateAppFix receives only its Version and the map.
            Converter.Add(new _2019_1_0_978_DuplicateAppFix(new Version(2019, 1, 0, 978), types));

            // Stopwatch is kept under a "(Old)" name. ToString (Hex) in Byte keeps its name and
            // category strings, matches only without a pin choice, and renames Value to Input.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2019, 2, 0, 351), types, renames
                .Add(From("Stopwatch", "Animation"), To("Stopwatch (Old)", "Animation"))
                .Add(From("ToString (Hex)", "Byte").WithoutPinChoice(), To("ToString (Hex)", "Byte", Pins((Pin("Value"), "Input"))))));

            // FromGeographic in 3D is kept under a "(Old)" name.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2020, 1, 0, 30), types, renames
                .Add(From("FromGeographic", "3D"), To("FromGeographic (Old)", "3D"))));

            // The two package upgrade converters each receive only a Version and the map.
            Converter.Add(new _2020_1_4_PackageUpgrade(new Version(2020, 1, 4, 0), types));

            // The JSON helpers and Parse in System.XML gain an "XDocument" tag, with null target
            // categories.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2020, 3, 0, 58), types, renames
                .Add(From("JSONReader", "System.XML"), To("JSONReader (XDocument)", null))
                .Add(From("JSONWriter", "System.XML"), To("JSONWriter (XDocument)", null))
                .Add(From("JSONReader (Reactive)", "System.XML"), To("JSONReader (XDocument Reactive)", null))
                .Add(From("JSONWriter (Reactive)", "System.XML"), To("JSONWriter (XDocument Reactive)", null))
                .Add(From("Parse", "System.XML"), To("Parse (XDocument)", null))
                .Add(From("ParseJSON", "System.XML"), To("ParseJSON (XDocument)", null))));

            Converter.Add(new _2020_3_0_PackageUpgrade(new Version(2020, 3, 0, 0), types));

            // The (string)null cast selects the NameAndVersion constructor overload that takes a
            // string second argument. Without it, a bare null could not pick between overloads.
            var intType = new TypeReference(new NameAndVersion("Integer32", "Unsigned"), ElementKind.TypeFlag);
            // This is a Stack type reference whose single type argument is intType. Both
            // references serve only as pin types in the next table.
            var stackType = new TypeReference(new NameAndVersion("Stack", (string)null), ElementKind.TypeFlag) { TypeArguments = ImmutableArray.Create<ITypeSymbolReference>(intType) };

            // These entries place the pin choice on the target side. Each keeps the node and names
            // the pin, its direction and its type: a typed "Node Id", "Node" or "Node ID" input,
            // or a Stack input or output.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 138), types, renames
                .Add(From("ModifyPinGroup", "VL.ISolution"), To(null, null).WithPinChoice(new PinDescription("Node Id", ElementKind.InputPin, intType)))
                .Add(From("SetPinValue", "VL.ISolution"), To(null, null).WithPinChoice(new PinDescription("Node", ElementKind.InputPin, intType)))
                .Add(From("SetPinValue (OrFurtherOutwards)", "VL.ISolution"), To(null, null).WithPinChoice(new PinDescription("Stack", ElementKind.InputPin, stackType)))
                .Add(From("Stack", "System.Reflection.NodePath"), To(null, null).WithPinChoice(new PinDescription("Stack", ElementKind.OutputPin, stackType)))
                .Add(From("ShowPatchOfNode", "VL.Session"), To(null, null).WithPinChoice(new PinDescription("Node ID", ElementKind.InputPin, intType)))
                .Add(From("CloseDocumentOfNode", "VL.Session"), To(null, null).WithPinChoice(new PinDescription("Node ID", ElementKind.InputPin, intType)))));

            // The Spout texture nodes in Stride.Textures.Spout become SpoutSender and
            // SpoutReceiver. The Advanced sender gains a "SharedTexture" tag.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 177), types, renames
                .Add(From("SendSpoutTexture", "Stride.Textures.Spout"), To("SpoutSender", null))
                .Add(From("ReceiveSpoutTexture", "Stride.Textures.Spout"), To("SpoutReceiver", null))
                .Add(From("SpoutSender (Advanced)", "Stride.Textures.Spout"), To("SpoutSender (SharedTexture Advanced)", null))));

            // RemoveEmptyAndHiddenCreateDefault and, two registrations later,
            // RemoveNotAnnotatedDefaultValues receive only a Version and the map.
            Converter.Add(new RemoveEmptyAndHiddenCreateDefault(new Version(2021, 4, 0, 190), types));

            // The targets in this group of small tables keep a null category and change only the
            // name, for example DynamicMesh becoming DynamicMesh (Old).
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 196), types, renames
                .Add(From("DynamicMesh", "Stride.Models.Meshes"), To("DynamicMesh (Old)", null))));

            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 224), types, renames
                .Add(From("Renderer (OffScreen Accelerated)", "Graphics.Skia"), To("Renderer (OffScreen)", null))));

            Converter.Add(new RemoveNotAnnotatedDefaultValues(new Version(2021, 4, 0, 333), types));

            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 408), types, renames
                .Add(From("Resize", "Graphics.Skia.Imaging"), To("Resize (1)", null))));

            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 422), types, renames
                .Add(From("Serialize (Bson)", "System.Serialization.Volatile.Advanced"), To("Serialize (Bson Obsolete)", null))
                .Add(From("Deserialize (Bson)", "System.Serialization.Volatile.Advanced"), To("Deserialize (Bson Obsolete)", null))));

            // The first pair adds a third argument to From, the string "CoreLibBasics.vl", for a
            // category pattern built with Cat.Containing. In the other two pairs, ManageProcess
            // becomes ManageProcess (1 Output) and ManageProcess (New) takes over the plain name.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 0, 621), types, renames
                .Add(From(null, Cat.Containing("ManageProcess"), "CoreLibBasics.vl"), To(null, "Primitive.ManageProcess (1 Output)"))
                .Add(From("ManageProcess", "Primitive"), To("ManageProcess (1 Output)", null))
                .Add(From("ManageProcess (New)", "Primitive"), To("ManageProcess", null))));

            // Try gains "(1 Output)". Comment moves from Fuse.Core.Base to Fuse.Core.Util.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 2, 700), types, renames
                .Add(From("Try", "Control"), To("Try (1 Output)", null))
                .Add(From("Comment", "Fuse.Core.Base"), To("Comment", "Fuse.Core.Util"))));

            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 6, 808), types, renames
                .Add(From("SkiaTexture", "Stride.Rendering"), To("SkiaTexture", "Stride.Textures.Source"))));

            // This is the first of three steps for one node family. S becomes S (Channel Is No
            // String) here. Next it becomes S (ObjectChannel), and the Version(2024, 6, 0, 262)
            // table finally maps that name to Send (Global Key).
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 7, 839), types, renames
                .Add(From("S", "Primitive"), To("S (Channel Is No String)", "Primitive"))));

            // R gets the same ObjectChannel name as S. The Version(2024, 6, 0, 262) table keys on
            // both names again.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 4, 7, 878), types, renames
                .Add(From("S (Channel Is No String)", "Primitive"), To("S (ObjectChannel)", "Primitive"))
                .Add(From("R", "Primitive"), To("R (ObjectChannel)", "Primitive"))));

            // RemoveWinFormsEnumAnnotations receives only its Version and the map.
            Converter.Add(new RemoveWinFormsEnumAnnotations(new Version(2022, 5, 0, 5), types));

            // Each target names a pin that has a null type, except TryParse in System.Int32. That
            // entry types its S input as a String TypeReference and uses the same (string)null
            // overload selection as above.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2022, 5, 0, 0), types, renames
                .Add(From("GetValues", "System.Enum"), To(null, null).WithPinChoice(new PinDescription("Enum Type", ElementKind.InputPin, null)))
                .Add(From("GetNames", "System.Enum"), To(null, null).WithPinChoice(new PinDescription("Enum Type", ElementKind.InputPin, null)))
                .Add(From("TryCreate", "System.Uri"), To(null, null).WithPinChoice(new PinDescription("Uri Kind", ElementKind.InputPin, null)))
                .Add(From("Write", "System.IO.MemoryStream"), To(null, null).WithPinChoice(new PinDescription("Count", ElementKind.InputPin, null)))
                .Add(From("TryParse", "System.Int32"), To(null, null).WithPinChoice(new PinDescription("S", ElementKind.InputPin,
                    new TypeReference(new NameAndVersion("String", (string)null), ElementKind.TypeFlag))))));

            // AddRoundedRect becomes AddRoundRect. Join and Split for tuples of two to eight
            // items, seven entries each, all collapse onto one target name, Tuple (Create) or
            // Tuple (Split).
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2021, 5, 0, 313), types, renames
                .Add(From("AddRoundedRect", null), To("AddRoundRect", null))
                .Add(From("Join", "Primitive.Tuple (2 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (3 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (4 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (5 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (6 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (7 Items)"), To("Tuple (Create)", null))
                .Add(From("Join", "Primitive.Tuple (8 Items)"), To("Tuple (Create)", null))
                .Add(From("Split", "Primitive.Tuple (2 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (3 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (4 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (5 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (6 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (7 Items)"), To("Tuple (Split)", null))
                .Add(From("Split", "Primitive.Tuple (8 Items)"), To("Tuple (Split)", null))));

            // FixLastSymbolSourceConverter receives only its Version and the map.
            Converter.Add(new FixLastSymbolSourceConverter(new Version(2022, 5, 0, 400), types));

            // The Skia and IO.Mouse entries both rename WheelDelta to Wheel State without touching
            // the node.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2022, 5, 0, 490), types, renames
                .Add(From("Mouse", "Graphics.Skia.IO"), ToRenamingPin(null, null, "WheelDelta", "Wheel State"))
                .Add(From("MouseState", "IO.Mouse"), ToRenamingPin(null, null, "WheelDelta", "Wheel State"))));

            // RemoveVLLangDependencies receives only its Version and the map.
            Converter.Add(new RemoveVLLangDependencies(new Version(2022, 5, 0, 617), types));

            // The relative texture utilities take a "(UV)" name. The Insert nodes move from
            // Stride.Textures.Mixer to Stride.Textures.Utils.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2022, 5, 0, 701), types, renames
                .Add(From("Crop (Relative)", "Stride.Textures.Utils"), To("Crop (UV)", null))
                .Add(From("Pipet (Relative)", "Stride.Textures.Utils"), To("Pipet (UV)", null))
                .Add(From("Insert", "Stride.Textures.Mixer"), To("Insert", "Stride.Textures.Utils"))
                .Add(From("Insert (UV)", "Stride.Textures.Mixer"), To("Insert (UV)", "Stride.Textures.Utils"))));

            // This pin-only entry renames Fullscreen Window Style to Style on ImGui in
            // Graphics.Skia.Layer.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 2, 21), types, renames
                .Add(From("ImGui", "Graphics.Skia.Layer"), To(null, null, Pins((Pin("Fullscreen Window Style"), "Style"))))));

            // The unmodified renames is passed here, so this converter's table is empty and its
            // only payload is the dependency rename set in the initializer.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 3, 184), types, renames)
            {
                DependencyRenamings = ImmutableDictionary.Create<string, string>().Add("VL.Video.MediaFoundation", "VL.Video")
            });

            // Both ADSRSettings entries rename a pin spelled "Releae Curve" to Release Curve.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 3, 243), types, renames
                .Add(From("Create", "Animation.ADSRSettings"), ToRenamingPin(null, null, "Releae Curve", "Release Curve"))
                .Add(From("Split", "Animation.ADSRSettings"), ToRenamingPin(null, null, "Releae Curve", "Release Curve"))));

            // This converter and the rename converter after it are built with the same Version
            // value. This one is added first, so it sits ahead of the other in the list.
            Converter.Add(new AddFSPicklerDependencyConverter(new Version(2023, 5, 3, 282), types));

            // The Serialize and Deserialize pairs carry HasContextInputPin as a filter, so they
            // apply only to nodes that have an "Input" pin. The whole
            // System.Serialization.Volatile category moves to Serialization.FSPickler, and both
            // input pins, Value and Serialized Value, are renamed to Input.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 3, 282), types, renames
                .Add(From("Serialize", "System.Serialization", filter: HasContextInputPin), To("Serialize", "System.Serialization.SerializationContext"))
                .Add(From("Deserialize", "System.Serialization", filter: HasContextInputPin), To("Deserialize", "System.Serialization.SerializationContext"))
                .Add(From(null, "System.Serialization.Volatile"), To(null, "Serialization.FSPickler",
                    Pins((Pin("Value", ElementKind.InputPin), "Input"), (Pin("Serialized Value", ElementKind.InputPin), "Input"))))));

            // This pin-only entry, matched by name and InputPin kind, renames Is Selected to
            // Selected Channel on MenuItem in ImGui.Widgets.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 3, 341), types, renames
                .Add(From("MenuItem", "ImGui.Widgets"), To(null, null, Pins((Pin("Is Selected", ElementKind.InputPin), "Selected Channel"))))));

            // AddTextureFXDependencyConverter receives only its Version and the map.
            Converter.Add(new AddTextureFXDependencyConverter(new Version(2023, 5, 3, 346), types));

            // The source category is null, so the ColorIn pair is narrowed by the
            // IsShaderFXCategory filter instead. It moves the node to Stride.Materials.Inputs.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2023, 5, 3, 427), types, renames
                .Add(From("ColorIn", null, filter: IsShaderFXCategory), To(null, "Stride.Materials.Inputs"))));

            // The session API category moves to HDE.API. One GetSelectedElementsInActiveCanvas
            // entry from VL.Session is also moved there explicitly.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 0, 53), types, renames
                .Add(From(null, "VL.Lang.PublicAPI.Session"), To(null, "HDE.API"))
                .Add(From("GetSelectedElementsInActiveCanvas", "VL.Session"), To(null, "HDE.API"))));

            // Random in each listed category becomes Random (FromTo). The Vector3, Vector4 and
            // RGBA sources are written with a trailing space inside the category string, and they
            // are matched with that string exactly as given.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 0, 246), types, renames
                .Add(From("Random", "Math"), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Float32"), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Float64"), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Integer32"), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Vector2"), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Vector3 "), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.Vector4 "), To("Random (FromTo)", null))
                .Add(From("Random", "Primitive.RGBA "), To("Random (FromTo)", null))));

            // The scoped and channel nodes become Send or Receive in Local, Global or Global Key
            // forms, with null target categories. The pin entries use the InputPin kind: Key or
            // Channel becomes Name for the string-named forms, and Channel becomes Key for the
            // ObjectChannel forms.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 0, 262), types, renames
                .Add(From("ScopedValues", "Control"), To("Send (Local)", null))
                .Add(From("R (Scoped)", "Control"), To("Receive (Local)", null, Pins((Pin("Key", ElementKind.InputPin), "Name"))))
                .Add(From("R (Scoped Anonymous)", "Control"), To("Receive (Local)", null))
                .Add(From("S", "Primitive"), To("Send (Global)", null, Pins((Pin("Channel", ElementKind.InputPin), "Name"))))
                .Add(From("R", "Primitive"), To("Receive (Global)", null, Pins((Pin("Channel", ElementKind.InputPin), "Name"))))
                .Add(From("S (ObjectChannel)", "Primitive"), To("Send (Global Key)", null, Pins((Pin("Channel", ElementKind.InputPin), "Key"))))
                .Add(From("R (ObjectChannel)", "Primitive"), To("Receive (Global Key)", null, Pins((Pin("Channel", ElementKind.InputPin), "Key"))))));

            // The four Global Send and Receive nodes, keyed on Primitive as their source category,
            // move to Control while keeping their names.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 0, 276), types, renames
                .Add(From("Send (Global)", "Primitive"), To(null, "Control"))
                .Add(From("Receive (Global)", "Primitive"), To(null, "Control"))
                .Add(From("Send (Global Key)", "Primitive"), To(null, "Control"))
                .Add(From("Receive (Global Key)", "Primitive"), To(null, "Control"))));

            // ImGui in Graphics.Skia.Layer is kept under "ImGui (Version 1)". The initializer then
            // attaches a document predicate.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 6, 4), types, renames
                .Add(From("ImGui", "Graphics.Skia.Layer"), To("ImGui (Version 1)", null)))
            {
                // The predicate is true only when the document's file name contains the given
                // substring. string.Contains(string) compares ordinally, so the letter case must
                // match. How the converter uses Validator is defined in
                // ReferenceAndPinNameConverter.
                Validator = doc => doc.GetFileName().Contains("Kairos")
            });

            // MonoFlop (FrameBased) in Control takes a "Version 1" name.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2024, 6, 6, 26), types, renames
                .Add(From("MonoFlop (FrameBased)", "Control"), To("MonoFlop (FrameBased Version 1)", null))));

            Converter.Add(new ReferenceAndPinNameConverter(new Version(2025, 7, 0, 237), types, renames
                .Add(From("GetFIllPath", "Graphics.Skia.Paint"), To("GetFillPath", null))));

            // Format in Primitive.String is kept under "Format (Version 1)".
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2025, 7, 0, 377), types, renames
                .Add(From("Format", "Primitive.String"), To("Format (Version 1)", null))));

            // FixImGuiInputTextFlagsAnnotations receives only its Version and the map.
            Converter.Add(new FixImGuiInputTextFlagsAnnotations(new Version(2025, 7, 0, 375), types));

            // BindingType moves from the Reactive ChannelHub category to the Application one. The
            // Binding nodes for Redis and OSCQuery, told apart by category, receive distinct
            // BindTo names.
            Converter.Add(new ReferenceAndPinNameConverter(new Version(2025, 7, 0, 419), types, renames
                .Add(From(null, "Reactive.ChannelHub.Modules.BindingType"), To(null, "Application.ChannelHub.Modules.BindingType"))
                .Add(From("Binding", "IO.Redis"), To("BindToRedis", null))
                .Add(From("Binding", "IO.OSCQuery"), To("BindToOSCQuery", null))));
        }
    }
}
