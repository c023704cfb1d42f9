/*
 * Upgrades documents from older format versions. Each ConverterBase subclass takes an immutable
 * Document and returns either the same instance or a rewritten copy, using the model's
 * UpdateDescendents and ReplaceDescendent helpers to rebuild the tree. Some converters swap
 * choices on references in place instead. FromDoc88 keeps a category stack in a field, shared
 * between its per-compound callback and a scope-closing callback, so a single Convert call must
 * finish before the next one starts. FromDoc93 also has a static pass over raw XML that turns
 * JSON-encoded pin, pad and slot values into plain strings or child elements.
 */
using System.Diagnostics;
using System.Xml.Linq;

using ImmutableObjectGraph;

using Microsoft.CodeAnalysis;

using Newtonsoft.Json.Linq;

using VL.AppServices;
using VL.Core;

#nullable enable

namespace VL.Model.Internal
{
    /// <summary>
    /// Best effort: this is hard to detect and only works for auto connected patches (VL.DevLib looker is one).
    /// </summary>
    class FromDoc60_ForwardPinToAutoConnect : ConverterBase
    {
        public FromDoc60_ForwardPinToAutoConnect(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        /// <summary>
        /// Visits every Node under the document and swaps in whatever the per-node Convert returns.
        /// </summary>
        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Node>(Convert);
        }

        /// <summary>
        /// Only operation definitions are rewritten. It works on the red (navigable) form so that
        /// upstream and downstream pins can be followed, and it returns a green node.
        /// </summary>
        private Node Convert(Node node, Compound _)
        {
            if (node.NodeReference is { Kind: var kind } && kind.IsAnyOperationDefinition())
            {
                return ConvertDefinitionByCreatingNewSignaturePins(node.CreateRed() as VL.Model.Node);
            }
            return node;
        }

        /// <summary>
        /// Variant that moves each unconnected pin of an auto-connected node into the patch
        /// signature and removes that pin from its node. It then writes the trimmed nodes back into
        /// the patch before setting the new pin list.
        /// </summary>
        static Node ConvertDefinitionByMovingPinsIntoSignature(VL.Model.Node definition)
        {
            var patch = definition.SinglePatch;
            var addedPins = new HashSet<Pin>();
            var signaturePins = new List<Pin>();
            var autoConnectedNodes = new List<Node>();

            foreach (var node in patch.ActualChildren.OfType<VL.Model.Node>())
            {
                // Nested definitions and nodes without AutoConnect keep their pins.
                if (!node.IsAnyDefinition && node.AutoConnect)
                {
                    var greenNode = node.Green;
                    foreach (var pin in node.Pins)
                    {
                        if (pin.IsConnected)
                        {
                            // For a connected pin, the pin on the other side of the link is taken.
                            // It only counts if it already belongs to the patch.
                            var patchInputPin = pin.IsInput ? pin.GetUpstreamPin() : pin.GetDownstreamPin();
                            if (patchInputPin != null && patchInputPin.IsPinInPatch)
                            {
                                addedPins.Add(patchInputPin.Green);
                                signaturePins.Add(patchInputPin.Green);
                            }
                        }
                        else
                        {
                            // An unconnected "Apply" pin is dropped from the node but never
                            // becomes a signature pin.
                            if (pin.Name != "Apply")
                            {
                                signaturePins.Add(pin.Green);
                            }
                            greenNode = greenNode.RemoveChild(pin.Green);
                        }
                    }
                    autoConnectedNodes.Add(greenNode);
                }
            }

            // Patch pins not already claimed through a connection are appended after the collected
            // ones, in their existing order.
            foreach (var pin in patch.Pins)
            {
                if (!addedPins.Contains(pin.Green))
                    signaturePins.Add(pin.Green);
            }

            var patchGreen = patch.Green;
            foreach (var node in autoConnectedNodes)
                patchGreen = patchGreen.ReplaceDescendent(node) as Patch;

            // Turning off X sorting keeps the pins in the list order built above.
            patchGreen = patchGreen
                .WithSortPinsByX(false)
                .WithPins(signaturePins);

            // Re-roots the changed patch and walks back up to the rebuilt definition, so the
            // caller gets the definition's new green node.
            return patch
                .WithGreen(patchGreen)
                .GetNewAncestor<VL.Model.Node>(definition)
                .Green;
        }

        /// <summary>
        /// Variant used by Convert. It leaves the auto-connected nodes untouched and gives the
        /// patch fresh signature pins named after their unconnected pins.
        /// </summary>
        static Node ConvertDefinitionByCreatingNewSignaturePins(VL.Model.Node definition)
        {
            var patch = definition.SinglePatch;
            var addedPins = new HashSet<Pin>();
            var signaturePins = new List<Pin>();

            foreach (var node in patch.ActualChildren.OfType<VL.Model.Node>())
            {
                if (!node.IsAnyDefinition && node.AutoConnect)
                {
                    foreach (var pin in node.Pins)
                    {
                        if (pin.IsConnected)
                        {
                            // A connected pin reuses the existing patch pin it links to. addedPins
                            // stops that pin from being appended a second time by the final loop.
                            var patchInputPin = pin.IsInput ? pin.GetUpstreamPin() : pin.GetDownstreamPin();
                            if (patchInputPin != null && patchInputPin.IsPinInPatch)
                            {
                                addedPins.Add(patchInputPin.Green);
                                signaturePins.Add(patchInputPin.Green);
                            }
                        }
                        else if (pin.Name != "Apply")
                        {
                            // An unconnected pin is skipped when the patch already has an input or
                            // output of the same name and direction. For example, an unconnected
                            // input "Count" adds nothing if the patch already has an input
                            // "Count".
                            if (pin.IsInput)
                            {
                                if (patch.Inputs.Any(p => p.Name == pin.Name))
                                    continue;
                            }
                            else
                            {
                                if (patch.Outputs.Any(p => p.Name == pin.Name))
                                    continue;
                            }

                            // Create new pin
                            var newPin = Pin.Create(
                                pin.Name,
                                pin.IsInput ? ElementKind.InputPin : ElementKind.OutputPin);
                            // The new pin has only a name and a kind. Its type and other settings
                            // are left to Pin.Create.
                            signaturePins.Add(newPin);
                        }
                    }
                }
            }

            foreach (var pin in patch.Pins)
            {
                if (!addedPins.Contains(pin.Green))
                    signaturePins.Add(pin.Green);
            }

            var newPatchGreen = patch.Green;
            newPatchGreen = newPatchGreen
                .WithSortPinsByX(false)
                .WithPins(signaturePins);

            return patch
                .WithGreen(newPatchGreen)
                .GetNewAncestor<VL.Model.Node>(definition)
                .Green;
        }
    }

    /// <summary>
    /// Returns the document unchanged.
    /// </summary>
    class FromDoc62 : ConverterBase
    {
        public FromDoc62(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc;
        }
    }

    /// <summary>
    /// Appends ".dll" to the first assembly reference of every type and node reference.
    /// </summary>
    class FromDoc63_TweakAssemblyReference : ConverterBase
    {
        public FromDoc63_TweakAssemblyReference(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            // The dynamic cast picks the most specific ConvertElement overload at runtime.
            // Elements of other kinds fall back to the Element overload and pass through
            // unchanged.
            return doc.UpdateDescendents<Document, Element>((x, mom) => (Element)ConvertElement((dynamic)x), null);
        }

        Element ConvertElement(Element e)
        {
            return e;
        }

        Element ConvertElement(Slot slot)
        {
            // The reference object is changed in place, so the element itself is returned as is.
            ConvertReference((TypeReference)slot.TypeAnnotation);
            return slot;
        }

        Element ConvertElement(Pad pad)
        {
            ConvertReference((TypeReference)pad.TypeAnnotation);
            return pad;
        }

        Element ConvertElement(Pin pin)
        {
            ConvertReference((TypeReference)pin.TypeAnnotation);
            return pin;
        }

        Element ConvertElement(ControlPoint cp)
        {
            ConvertReference((TypeReference)cp.TypeAnnotation);
            return cp;
        }

        /// <summary>
        /// Nodes carry several references: the node reference, the type annotation and each
        /// implemented interface. All of them are converted.
        /// </summary>
        Node ConvertElement(Node node)
        {
            ConvertReference(node.NodeReference);
            ConvertReference(node.TypeAnnotation);
            foreach (var i in node.Interfaces)
                ConvertReference(i);
            return node;
        }

        /// <summary>
        /// Only the first AssemblyReference choice is handled. For example, a choice named "Foo" is
        /// replaced by one named "Foo.dll", and LastDependency becomes "Foo.dll". A null reference
        /// or one without an assembly choice is left alone.
        /// </summary>
        static void ConvertReference(ChoiceBasedReference? symbolRef)
        {
            if (symbolRef != null)
            {
                var ar = symbolRef.Choices.OfType<AssemblyReference>().FirstOrDefault();
                if (ar != null)
                {
                    symbolRef.LastDependency = ar.Name + ".dll";
                    symbolRef.RemoveChoice(ar);
                    symbolRef.AddChoice(new AssemblyReference(ar.Name + ".dll"));
                }
            }
        }
    }

    /// <summary>
    /// Strips assembly references from type and node references, using the same dynamic dispatch
    /// over element kinds as the ".dll" converter.
    /// </summary>
    class FromDoc67_GetRidOfAssemblyReference : ConverterBase
    {
        public FromDoc67_GetRidOfAssemblyReference(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Element>((x, mom) => (Element)ConvertElement((dynamic)x), null);
        }

        Element ConvertElement(Element e)
        {
            return e;
        }

        Element ConvertElement(Slot slot)
        {
            ConvertReference((TypeReference)slot.TypeAnnotation);
            return slot;
        }

        Element ConvertElement(Pad pad)
        {
            ConvertReference((TypeReference)pad.TypeAnnotation);
            return pad;
        }

        Element ConvertElement(Pin pin)
        {
            ConvertReference((TypeReference)pin.TypeAnnotation);
            return pin;
        }

        Element ConvertElement(ControlPoint cp)
        {
            ConvertReference((TypeReference)cp.TypeAnnotation);
            return cp;
        }

        Node ConvertElement(Node node)
        {
            ConvertReference(node.NodeReference);
            ConvertReference(node.TypeAnnotation);
            foreach (var i in node.Interfaces)
                ConvertReference(i);
            return node;
        }

        static void ConvertReference(ChoiceBasedReference? symbolRef)
        {
            // YieldChoices is lazy, so the filtering and the nested pin-type conversion below run
            // while SetChoices enumerates it.
            if (symbolRef != null)
                symbolRef.SetChoices(YieldChoices(symbolRef));
        }

        /// <summary>
        /// Keeps the choices in order but drops every AssemblyReference and every full-name
        /// category reference after the first one.
        /// </summary>
        static IEnumerable<IChoice> YieldChoices(ChoiceBasedReference symbolRef)
        {
            string? fullCatName = null;
            foreach (var o in symbolRef.Choices)
            {
                switch (o)
                {
                    case FullNameCategoryReference fullNameReference:
                        // fullCatName only acts as a "first one already seen" flag. Its text is
                        // not used later.
                        if (fullCatName != null)
                            continue; // default to the full name
                        yield return o;
                        fullCatName = fullNameReference.DotSeparatedString;
                        break;
                    case AssemblyReference:
                        continue;
                    // For a pin reference, the assembly choice of its data type is also removed,
                    // recursively, before the pin reference itself is kept.
                    case PinReference pinReference:
                        // Also throw away assembly reference of data type reference
                        if (pinReference.DataTypeReference is TypeReference tr)
                            FromDoc67_GetRidOfAssemblyReference.ConvertReference(tr);
                        yield return o;
                        break;
                    default:
                        yield return o;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Removes some top-level NuGet dependencies from the document.
    /// </summary>
    class FromDoc79 : ConverterBase
    {
        public FromDoc79(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            var newDeps = new List<Element>();
            bool removed = false;
            foreach (var e in doc.Children)
            {
                if (ThrowAway(e))
                    removed = true;
                else
                    newDeps.Add(e);
            }

            // The document is only rebuilt when something was actually removed. Otherwise the same
            // instance is returned.
            return removed ? doc.WithChildren(newDeps) : doc;
        }

        bool ThrowAway(Element e)
        {
            if (e is NugetDependency nd)
            {
                var pkgName = nd.Location;
                // Matches on Location, and the comparison is exact and case sensitive.
                return pkgName == "VL.Core" || pkgName == "VL.CoreLib.Experimental" || pkgName == "VL.DevLib";
            }

            return false;
        }
    }

    /// <summary>
    /// Assigns a CanvasType to each canvas and clears category settings that repeat the category
    /// already in effect.
    /// </summary>
    class FromDoc88_CanvasesAndCategories : ConverterBase
    {
        /// <summary>
        /// Each entry records the full category of an open scope and the identity of the canvas or
        /// definition that opened it. It is set up anew on every Convert call.
        /// </summary>
        Stack<Cat> catStack = null!;

        public FromDoc88_CanvasesAndCategories(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            // A document without a canvas is returned unchanged.
            if (doc.Canvas is Canvas canvas)
            {
                canvas = canvas.WithCanvasType(CanvasType.FullCategory);
                catStack = new Stack<Cat>();
                // The root canvas opens the outermost scope, with its own category (possibly null)
                // and identity. The closing callback therefore pops it once the whole canvas has
                // been visited.
                catStack.Push(Cat.FromFullCategory(canvas.Category?.FullName, canvas.Identity));

                // The first callback may push a scope. The second one pops it when the compound
                // whose identity sits on top of the stack is left, so nested scopes unwind in
                // order.
                canvas = canvas.UpdateDescendents<Canvas, Compound>(Convert, c =>
                {
                    // Pop the category if end of scope
                    if (c.Identity == catStack.Peek().Id)
                        catStack.Pop();
                    return c;
                });

                // The rebuilt canvas is put back into the document, matched by identity.
                return (doc.ReplaceDescendent(canvas) as Document)!;
            }

            return doc;
        }

        /// <summary>
        /// Decides each compound's role from the category at the top of the stack. Only compounds
        /// that open a new scope push onto it.
        /// </summary>
        Compound Convert(Compound compound, Compound parent)
        {
            switch (compound)
            {
                case Canvas canvas:
                    if (canvas.Category != null)
                    {
                        // An explicit category equal to the current one opens no new scope, so
                        // nothing is pushed.
                        if (canvas.Category.FullName == catStack.Peek().FullCat)
                        {
                            // If category set and canvas has the same category set, then ...
                            if (canvas.Name.IsNullOrWhitespace())
                                return canvas.WithCanvasType(CanvasType.FullCategory); // ... it it is a full category

                            canvas = canvas.WithCategory(null);
                            return canvas.WithCanvasType(CanvasType.Group); // ... if it has name, then it is also a group
                        }

                        // A different explicit category starts a new scope, taken verbatim rather
                        // than relative to the parent.
                        catStack.Push(Cat.FromFullCategory(canvas.Category.FullName, canvas.Identity));
                        return canvas.WithCanvasType(CanvasType.FullCategory); // ... otherwise it is a full category
                    }
                    else
                    {
                        // An unnamed canvas without a category is only a visual group and keeps
                        // the current scope.
                        if (canvas.Name.IsNullOrWhitespace())
                            return canvas.WithCanvasType(CanvasType.Group);

                        // A named canvas extends the current category by its name. For example,
                        // current "Foo" and name "Bar" give "Foo.Bar", and that is pushed for its
                        // children.
                        var fullCat = catStack.Peek().FullCat + "." + canvas.Name;
                        catStack.Push(Cat.FromFullCategory(fullCat, canvas.Identity));
                        return canvas.WithCanvasType(CanvasType.Category);
                    }

                case Node node:
                    // Opening category scope?
                    if (node.Kind.IsAnyDefinition())
                    {
                        // Does this canvases category matter?
                        if (node.Category?.FullName is { } && node.Name is { })
                        {
                            // Remove the category dot
                            if (node.Category.FullName == catStack.Peek().FullCat)
                                node = node.WithCategory(null);

                            // The pushed scope is always the current category plus the
                            // definition's name, even when the definition set a different
                            // category. For example, a definition named "Baz" inside "Foo" pushes
                            // "Foo.Baz".
                            var fullCat = catStack.Peek().FullCat + "." + (string)node.Name.Value;
                            catStack.Push(Cat.FromFullCategory(fullCat, node.Identity));
                        }
                    }
                    return node;
            }

            return compound;
        }

        /// <summary>
        /// One stack entry. The null-forgiving assignment lets a null category be stored.
        /// </summary>
        struct Cat
        {
            public static Cat FromFullCategory(string? fc, ElementId id)
            {
                return new Cat { FullCat = fc!, Id = id };
            }

            public string FullCat;
            public ElementId Id;
        }
    }


    /// <summary>
    /// Drops deleted NuGet packages from the document model, and on the XML side rewrites
    /// JSON-encoded values.
    /// </summary>
    class FromDoc93 : ConverterBase
    {
        static readonly System.Collections.Generic.HashSet<string> deletedPackages = new System.Collections.Generic.HashSet<string>()
        {
            "VL.CoreLib.Standalone",
            "VL.CoreLib.Experimental",
            "VL.DevLib"
        };

        public FromDoc93(Version version, System.Collections.Immutable.ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        /// <summary>
        /// Filters by PackageId. Dependencies that are not NuGet dependencies are always kept.
        /// </summary>
        internal override Document Convert(Document doc)
        {
            return doc.WithDependencies(doc.Dependencies.Where(d =>
            {
                if (d is NugetDependency nd)
                    return !deletedPackages.Contains(nd.PackageId);

                return true;
            }));
        }

        /// <summary>
        /// Works on the raw XML tree, looking at every descendant element and not only direct
        /// children.
        /// </summary>
        public static void Convert(XElement doc)
        {
            foreach (var el in doc.Descendants())
            {
                ConvertElement(el);
            }
        }

        /// <summary>
        /// Pins store their value in DefaultValue, while pads and slots use Value. Other elements
        /// are left alone.
        /// </summary>
        private static void ConvertElement(XElement e)
        {
            var name = e.Name.LocalName;
            if (name == "Pin")
            {
                Convert(e, e.Attribute("DefaultValue"));
            }
            if (name == "Pad")
            {
                Convert(e, e.Attribute("Value"));
            }
            if (name == "Slot")
            {
                Convert(e, e.Attribute("Value"));
            }
        }

        /// <summary>
        /// A missing attribute is skipped.
        /// </summary>
        private static void Convert(XElement element, XAttribute? attr)
        {
            if (attr == null)
            {
                return;
            }
            try
            {
                // Parsing fails on text that is not valid JSON. The catch block only traces the
                // error, so such an attribute stays exactly as it was.
                var data = Convert(JToken.Parse(attr.Value));
                // A string result replaces the attribute text.
                if (data is string str)
                {
                    attr.Value = str;
                }
                else
                {
                    // Any other result replaces the attribute with a child element of the same
                    // local name in the property namespace. For a JSON null the result is null, so
                    // that element is empty.
                    attr.Remove();
                    element.Add(new XElement(SerializationNames.PropertyNamespace + attr.Name.LocalName, data));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }

        }

        /// <summary>
        /// Maps a parsed JSON value to either a string or an array of XElements. Nested values are
        /// converted recursively.
        /// </summary>
        private static object? Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    {
                        var obj = (JObject)token;
                        // Objects are recognized by their first property name. Any unrecognized
                        // shape falls through to its JSON text.
                        if (obj.HasValues && obj.First is JProperty first)
                        {
                            switch (first.Name)
                            {
                                case "Red":
                                    // Every property value is joined with ", ". For example,
                                    // {"Red":1,"Green":0.5,"Blue":0,"Alpha":1} becomes "1, 0.5, 0,
                                    // 1".
                                    return string.Join(", ", obj.Children<JProperty>().Select(p => p.Value.ToString()));
                                case "_path":
                                    return first.Value.ToString();
                                case "FValue":
                                    return first.Value.ToString();
                                case "x":
                                    // Only an object whose first property is "x" and last is
                                    // "height" is flattened. For example,
                                    // {"x":0,"y":0,"width":10,"height":5} becomes "0, 0, 10, 5".
                                    if ((obj.Last as JProperty)?.Name == "height")
                                        return string.Join(", ", obj.Children<JProperty>().Select(p => p.Value.ToString()));
                                    break;
                            }
                        }
                        return token.ToString();
                    }
                case JTokenType.Array:
                    {
                        var array = (JArray)token;
                        if (array.Count > 0)
                        {
                            // Only the first element's type is checked to choose the flat form for
                            // the whole array.
                            var firstElementType = array[0].Type;
                            if (firstElementType == JTokenType.Integer ||
                                firstElementType == JTokenType.Float ||
                                firstElementType == JTokenType.Boolean)
                            {
                                // Primitive arrays are joined with a bare comma, so [1,2,3]
                                // becomes "1,2,3".
                                return string.Join(",", array.Select(t => Convert(t)));
                            }

                            // Any other array becomes one Item element per entry. A nested array
                            // therefore produces nested Item elements.
                            return array.Select(t => (object?)new XElement("Item", Convert(t))).ToArray();
                        }
                        // An empty array becomes an empty string, so the attribute is kept with
                        // empty text.
                        return string.Empty;
                    }
                case JTokenType.Constructor:
                    {
                        var ctr = (JConstructor)token;
                        // A "vec" constructor becomes its arguments' text joined with ", ". Any
                        // other constructor keeps its JSON text.
                        if (ctr.Name == "vec")
                            return string.Join(", ", ctr.Select(t => t.ToString()));
                        return token.ToString();
                    }
                case JTokenType.Boolean:
                case JTokenType.Integer:
                case JTokenType.Float:
                case JTokenType.String:
                    return token.ToString();
                case JTokenType.Null:
                    // Null is the one case that returns null. The caller turns it into an empty
                    // child element.
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
