using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Implements input group lifting
    /// </summary>
    sealed class InputGroupLifting : BaseLifting<InputGroupLifting>, IDelegatingNodeDefinition
    {
        /// <summary>
        /// Decides whether a node may be repeated over its second input's pin group; it needs
        /// exactly one output and exactly two definition inputs, and it returns false on the first
        /// rule that fails.
        /// </summary>
        public static bool Applies(INodeDefinitionSymbol definition, Model.INode node, bool allowTrivialLifting, bool checkTypes)
        {
            // Never lift region nodes
            if (node.Kind.IsAnyRegion())
                return false;

            // Don't lift process nodes
            if (definition is IProcessDefinitionSymbol)
                return false;

            // Do not lift process hosts either
            if (definition.UninstantiateAndUnforward() is Platforms.ProcessHost)
                return false;

            // Lift patches that have one output
            var outputs = definition.Outputs;
            // Only one output can be fed back into the first input, which is why any other output
            // count rules lifting out.
            if (outputs.Length != 1)
                return false;

            // ... exactly two inputs
            var inputs = definition.Inputs;
            if (inputs.Length != 2)
                return false;

            // The first input carries the running value, so it has to be a required, visible
            // input.
            var firstInput = inputs[0];

            // ... is not optional
            if (firstInput.Visibility == Model.PinVisibility.Optional)
                return false;

            // ... and is not hidden "Node Context" pin
            if (firstInput.Visibility == Model.PinVisibility.Hidden && firstInput.Name == "Node Context")
                return false;

            // ... and is not mark as a group pin
            if (inputs.Any(p => p.PinGroupKind != PinGroupKind.Default))
                return false;

            // The "Apply" pin is left out of every pin comparison below, since it does not count
            // as a given input.
            var givenInputs = node.Inputs.Where(p => p.Name != "Apply");

            // the first pin must not be vanilla (automatically created by the node)
            if (!allowTrivialLifting
                && firstInput.Visibility == PinVisibility.Normal 
                && givenInputs.Count() == inputs.Length)
                return false;

            // The first input and the first output must have the same type so that the system can wire them up
            if (checkTypes && !TypesMatch(outputs, firstInput))
                return false;

            var pinGroup = inputs[1];
            var pinGroupName = pinGroup.GetPinGroupName();

            // Any input past the first two has to belong to the second input's pin group; one
            // foreign pin stops the lifting.
            var restGiven = node.Inputs
                .Skip(2)
                .Where(p => p.Name != "Apply");

            // allowTrivialLifting might come useful when creating ProcessNodes out of these lifted patches
            if (allowTrivialLifting)
            {
                // Go this route if the pin group pins are not yet there

                // Only a given pin group pin means that something should be lifted
                if (!restGiven.All(p => p.GetPinGroupName() == pinGroupName))
                    return false;
            }
            else
            {
                // If allowTrivialLifting is false and only the pins of the definition are given there is nothing to lift
                var specifiedPinNames = givenInputs
                    .Select(p => p.Name)
                    .SequenceEqual(inputs.Select(p => p.Name));
                // When the node shows exactly the definition's own pins, in the same order, no
                // group pin was added and there is nothing to repeat.
                if (specifiedPinNames)
                    return false;

                // Only a given pin group pin means that something should be lifted
                if (!restGiven.All(p => p.GetPinGroupName() == pinGroupName))
                    return false;
            }

            // allowTrivialLifting also lets a node through that holds only its definition pins,
            // which is the case when no group pins exist yet.
            return true;
        }

        // Must be same or some type the output derives from
        static bool TypesMatch(ImmutableArray<IPinDefinitionSymbol> outputs, IPinDefinitionSymbol firstInput)
        {
            // The output type has to be the first input's type or derive from it, so each step's
            // result can become the next step's first input.
            return outputs[0].Type.HasSuperType_Ungeneric_NotBound(firstInput.Type);
        }

        /// <summary>
        /// Region nodes are turned away here as well, so a caller that skips Applies still cannot
        /// wrap a region.
        /// </summary>
        public InputGroupLifting(IPlatformTypes platformTypes, INodeReferenceSymbol reference, Model.INode node) : base(platformTypes)
        {
            if (node.Kind.IsAnyRegion())
                throw new ArgumentException("Input group lifting can't be applied to regions.", nameof(node));

            LiftedReference = reference;
            LiftedNode = node;
        }

        public Model.INode LiftedNode { get; }

        public override INodeReferenceSymbol LiftedReference { get; }

        /// <summary>
        /// Built lazily on first access and cached without a lock; when two threads race, each may
        /// build the array and one result is kept.
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> FInputs;
        public override ImmutableArray<IPinDefinitionSymbol> Inputs => 
            InterlockedHelper.CacheNoLock(ref FInputs, CreateInputs);

        /// <summary>
        /// Null until first asked, then fixed; the lifted definition's types are checked only once
        /// for each instance.
        /// </summary>
        private bool? FTypesDontMatch;

        /// <summary>
        /// A lifting whose types fail to match counts as unused even when checkTypes was false in
        /// Applies.
        /// </summary>
        public override bool IsUnused => base.IsUnused || TypesDontMatch;

        private bool TypesDontMatch
        {
            get
            {
                bool GetTypesDontMatch()
                {
                    var definition = LiftedDefinition;
                    // A definition with no inputs counts as matching, which keeps
                    // GetTypesDontMatch from throwing.
                    var firstInput = definition.Inputs.ElementAtOrDefault(0);
                    if (firstInput != null)
                    {
                        return !TypesMatch(definition.Outputs, firstInput);
                    }
                    return false;
                }
                return FTypesDontMatch ?? (FTypesDontMatch = GetTypesDontMatch()).Value;
            }
        }

        /// <summary>
        /// Order of the yielded pins: the first input if visible, then the group pin, then a
        /// synthetic " 2" pin if the first input is hidden, then the node's own pins in their
        /// order, and last any definition inputs not yet yielded. The set of names keeps every name
        /// unique.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            var inputs = LiftedDefinition.Inputs;
            var firstInput = inputs[0];
            var pinGroup = inputs[1];
            var pinGroupName = pinGroup.GetPinGroupName();

            // Do not yield duplicated pins
            var names = new HashSet<string>();

            // Yield the first pin
            if (names.Add(firstInput.Name))
            {
                if (firstInput.Visibility == PinVisibility.Normal)
                {
                    yield return firstInput;
                }
            }

            // Yield then the virtual pin so that it shows up right after the first visible pin
            if (names.Add(pinGroup.Name))
            {
                yield return pinGroup;
            }

            // If the first pin is hidden yield a second pin of the group
            if (firstInput.Visibility == PinVisibility.Hidden)
            {
                // For a group pin named "Input" this gives "Input 2", so a node whose first input
                // is hidden still shows two group pins.
                var name = pinGroup.Name + " 2";

                if (names.Add(name))
                {
                    yield return new PinGroupPinDefinition(this, pinGroup, name);
                }
            }

            // Yield the rest of the given pins
            foreach (var userPin in LiftedNode.Inputs.Skip(2))
            {
                // A plain prefix match, so every user pin whose name starts with the group name
                // becomes a copy of the group pin.
                if (userPin.Name.StartsWith(pinGroupName) && names.Add(userPin.Name))
                {
                    yield return new PinGroupPinDefinition(this, pinGroup, userPin.Name);

                    continue;
                }

                // Yield the original pin definition
                var actualPin = inputs.FirstOrDefault(p => p.Name == userPin.Name);
                if (actualPin != null)
                {
                    if (names.Add(actualPin.Name))
                        yield return actualPin;
                }
            }

            // Yield all unhandled actual pins of the patch
            foreach (var p in LiftedDefinition.Inputs)
            {
                if (names.Add(p.Name))
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Falls back to the unlifted definition while the node has fewer pins than the lifted
        /// signature wants.
        /// </summary>
        public INodeDefinitionSymbol DelegateTo(IScope scope, Model.INode node, INodeDefinitionSymbol expandingNodeDefinition)
        {
            if (node.Inputs.Length < Inputs.Length)
                return LiftedDefinition;

            if (node.Outputs.Length < Outputs.Length)
                return LiftedDefinition;

            return this;
        }

        public override bool Equals(InputGroupLifting other)
        {
            return other != null
                && this.LiftedDefinition.Equals(other.LiftedDefinition)
                && this.LiftedNode.Equals(other.LiftedNode);
        }

        /// <summary>
        /// A synthetic pin for one group member; it takes everything but its name from the real
        /// group pin and never has a parameter modifier.
        /// </summary>
        class PinGroupPinDefinition : VirtualPinDefinitionSymbol
        {
            readonly IPinDefinitionSymbol FActualPin;

            public PinGroupPinDefinition(InputGroupLifting parent, IPinDefinitionSymbol actualPin, string name) : base(parent)
            {
                FActualPin = actualPin;
                Name = name;
            }

            public override Model.IElement Element => FActualPin.Element;

            public override INodeDefinitionSymbol ContainingNode => Parent as InputGroupLifting;

            public override ElementKind Kind => FActualPin.Kind;

            public override string Name { get; }

            public override ITypeSymbol Type => FActualPin.Type;

            public override PinVisibility Visibility => FActualPin.Visibility;

            public override ICompileTimeValueSymbol DefaultValue => FActualPin.DefaultValue;

            public override PinExpositionMode Exposition => FActualPin.Exposition;

            public override ParameterModifier Modifier => ParameterModifier.None;
        }
    }
}
