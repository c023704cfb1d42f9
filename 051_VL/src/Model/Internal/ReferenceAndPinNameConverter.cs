/*
 * Applies a table of source-to-target NodeDescription pairs to every element of a document.
 * Convert walks all descendants and uses dynamic dispatch to pick the ConvertElement overload for
 * each element's runtime type. Nodes have their node reference and interfaces rewritten and their
 * pins renamed; slots, pads, pins and control points have their type annotation rewritten;
 * dependencies are relocated through DependencyRenamings. ConvertReference does the matching and
 * mutates references in place, returning the targets it applied.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model.Internal
{
    class ReferenceAndPinNameConverter : ConverterBase
    {
        /// <summary>
        /// Every matching pair is applied, and each later entry is tested against the reference as
        /// already rewritten by earlier ones.
        /// </summary>
        ImmutableDictionary<NodeDescription, NodeDescription> Changes;
        public System.Func<Document, bool> Validator;
        public ImmutableDictionary<string, string> DependencyRenamings { get; set; } = ImmutableDictionary<string, string>.Empty;

        public ReferenceAndPinNameConverter(System.Version version, ImmutableDictionary<string, System.Type> typeMap, ImmutableDictionary<NodeDescription, NodeDescription> changes) : base(version, typeMap)
        {
            Changes = changes;
        }

        internal override Document Convert(Document doc)
        {
            // With no Validator the conversion always runs; otherwise the document passes through
            // untouched when it returns false.
            if (Validator is null || Validator(doc))
            {
                // The dynamic cast lets the most specific ConvertElement overload be chosen at run
                // time; elements without their own overload reach the Element fallback and come
                // back unchanged.
                return doc.UpdateDescendents<Document, Element>(
                    (c, p) => ConvertElement((dynamic)c),
                    null);
            }
            return doc;
        }

        dynamic ConvertElement(Element e)
        {
            return e;
        }

        dynamic ConvertElement(Node node)
        {
            var hasChanges = false;
            // Each applied target with pin renamings renames matching pins; each pin takes the
            // first renaming whose key matches it, e.g. a renaming from "Input" to "Value" renames
            // pin Input. Because node is reassigned, later targets see pins already renamed.
            foreach (var value in ConvertReference(node.NodeReference, node))
            {
                if (value.PinRenamings != null)
                {
                    var children = new List<Element>();
                    foreach (var child in node.Children)
                    {
                        Element newChild = child;
                        if (child is Pin pin)
                        {
                            foreach (var renaming in value.PinRenamings)
                            {
                                if (renaming.Key.Matches(pin))
                                {
                                    hasChanges = true;
                                    newChild = pin.WithName(renaming.Value.Name);
                                    break;
                                }
                            }
                        }
                        children.Add(newChild);
                    }
                    if (hasChanges)
                        node = node.WithChildren(children);
                }
            }

            // The returned list is ignored here because ConvertReference already rewrote each
            // interface reference in place.
            foreach (var intf in node.Interfaces)
            {
                ConvertReference(intf, node);
            }

            return node;
        }

        dynamic ConvertElement(Dependency dependency)
        {
            if (DependencyRenamings.TryGetValue(dependency.Location, out var newLocation))
                return dependency.WithLocation(newLocation);

            return dependency;
        }

        dynamic ConvertElement(Node47 node)
        {
            var hasChanges = false;
            // Unlike the Node overload, this returns after the first applied target that has pin
            // renamings, so any later targets' renamings are not used.
            foreach (var value in ConvertReference(node.NodeReference, node))
            {
                if (value.PinRenamings != null)
                {
                    var children = new List<Element>();
                    foreach (var child in node.Children)
                    {
                        Element newChild = child;
                        if (child is Pin pin)
                        {
                            foreach (var renaming in value.PinRenamings)
                            {
                                if (renaming.Key.Matches(pin))
                                {
                                    hasChanges = true;
                                    newChild = pin.WithName(renaming.Value.Name);
                                    break;
                                }
                            }
                        }
                        children.Add(newChild);
                    }
                    if (hasChanges)
                        return node.WithChildren(children);
                    return node;
                }
            }

            return node;
        }

        dynamic ConvertElement(Slot slot)
        {
            // Annotations that aren't TypeReference become null, and ConvertReference returns at
            // once; the slot itself is returned because the change happens inside its reference.
            ConvertReference(slot.TypeAnnotation as TypeReference, slot);

            return slot;
        }

        dynamic ConvertElement(Pad pad)
        {
            ConvertReference(pad.TypeAnnotation as TypeReference, pad);

            return pad;
        }

        dynamic ConvertElement(Pin pin)
        {
            ConvertReference(pin.TypeAnnotation as TypeReference, pin);

            return pin;
        }

        dynamic ConvertElement(ControlPoint cp)
        {
            ConvertReference(cp.TypeAnnotation as TypeReference, cp);

            return cp;
        }

        List<NodeDescription> ConvertReference(ChoiceBasedReference reference, Element element)
        {
            // Gives null rather than an empty list when there is no reference.
            if (reference == null)
                return null;

            var isNode = reference is ChoiceBasedNodeReference;
            var foundChanges = new List<NodeDescription>();
            foreach (var value in Changes)
            {
                // For node references the target's name and Cat are used directly; for type
                // references the target Cat's TypeName and TypeCat are used, so target cat "A.B.C"
                // renames a type to C and sets its category to FullName "A.B".
                var nameAndVersion = isNode ? value.Value.NameAndVersion : value.Value.CategoryDescription.TypeName;
                var cat = isNode ? value.Value.CategoryDescription : value.Value.CategoryDescription.TypeCat;

                if (value.Key.Matches(reference, element))
                {
                    if (nameAndVersion != null)
                        reference.Name = (NameAndVersion)nameAndVersion;

                    // A null Cat skips the step; NoOp makes no change.
                    cat?.ModifyReference(reference);

                    if (value.Value.PackageID != null)
                        reference.LastDependency = value.Value.PackageID;

                    var oldKind = value.Key.Kind;
                    var newKind = value.Value.Kind;
                    // The kind is remapped only when both source and target state one; only Choice
                    // instances carrying the old kind are replaced, and each keeps its name.
                    if (oldKind != null && newKind != null)
                    {
                        reference.SetChoices(reference.Choices.Select(c =>
                        {
                            if (c is Choice && c.Kind == oldKind)
                            {
                                return new Choice((ElementKind)newKind, ((Choice)c).Name);
                            }
                            else
                            {
                                return c;
                            }
                        }));
                    }

                    // Removes the pin choices that match the source's pin descriptions before any
                    // target pins are added.
                    if (value.Key.PinChoices is ImmutableArray<PinDescription> oldPinChoices && !oldPinChoices.IsDefault)
                    {
                        reference.SetChoices(reference.Choices.RemoveAll(c => c is PinReference pinRef && oldPinChoices.Any(oc => oc.Matches(pinRef))));
                    }

                    if (value.Value.PinChoices is ImmutableArray<PinDescription> newPinChoices && !newPinChoices.IsDefault)
                    {
                        // Target pin choices replace all pin references; a description without
                        // kind flags becomes an InputPin.
                        var choices = reference.Choices.RemoveAll(c => c is PinReference);
                        foreach (var pd in newPinChoices)
                        {
                            choices = choices.Add(new PinReference(pd.Name) { Kind = pd.NeededKindFlags ?? ElementKind.InputPin, DataTypeReference = pd.TypeReference });
                        }
                        reference.SetChoices(choices);
                    }

                    // The Node overloads read this list to find the pin renamings to apply.
                    foundChanges.Add(value.Value);
                }
            }
            return foundChanges;
        }
    }
}
