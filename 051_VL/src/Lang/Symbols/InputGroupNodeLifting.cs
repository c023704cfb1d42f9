/*
 * Adds extra numbered inputs to nodes shaped like a binary operation, one for each such pin the
 * user has defined. IsApplicable checks the shape, FilterPins appends the extra pins found among
 * the user's inputs, and IsApplied recognizes an application by its pin names alone. No patches or
 * type constraints are produced.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    class InputGroupNodeLifting : INodeLifting
    {
        public VL.Model.ControlPointKind GetSupportedBorderControlPoints(INodeDefinitionSymbol definition, IPlatformTypes platformTypes) => VL.Model.ControlPointKind.None;

        public string Name => "Input Group";

        /// <summary>
        /// Only nodes with exactly two inputs and one output qualify, with neither input already in
        /// a pin group. The output type must also be assignable to the first input's type.
        /// </summary>
        public bool IsApplicable(INodeDefinitionSymbol definition)
        {
            var outputs = definition.Outputs;
            if (outputs.Length != 1)
                return false;

            var inputs = definition.Inputs;
            if (inputs.Length != 2)
                return false;

            if (inputs.Any(p => p.PinGroupKind != PinGroupKind.None))
                return false;

            // First input and output types must match
            var firstInput = inputs[0];
            var firstOutput = outputs[0];
            if (!TypesMatch(firstInput, firstOutput))
                return false;

            return true;
        }

        public void AddIfApplicable(INodeDefinitionSymbol definition, ImmutableArray<INodeLifting>.Builder alreadyApplicable)
        {
            if (IsApplicable(definition))
                alreadyApplicable.Add(this);
        }

        /// <summary>
        /// The decision rests on pin names only. If the definition's last input already ends in 2,
        /// the application needs a third input ending in 3. Otherwise the input named like that
        /// last input must be directly followed by one with the suffix space 2, so Input followed
        /// by Input 2 counts.
        /// </summary>
        public bool IsApplied(INodeDefinitionSymbol definition, Model.INode application)
        {
            var inputs = application.Inputs;
            if (inputs.Length < 2)
                return false;

            var patchedLastOldInput = definition.Inputs.Last();
            if (patchedLastOldInput.Name.EndsWith("2"))
            {
                return inputs.Length > 2 && inputs[2].Name.EndsWith("3");
            }

            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i].Name == patchedLastOldInput.Name)
                {
                    return inputs.ElementAtOrDefault(i + 1)?.Name == (patchedLastOldInput.Name + " 2");
                }
            }

            return false;
        }

        public void FilterPins(IPlatformTypes platformTypes, INodeDefinitionSymbol definition, Dictionary<string, PatchedNodePinSymbol> userInputs, Dictionary<string, PatchedNodePinSymbol> userOutputs, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            var input = inputs.Last();
            var name = input.GetPinGroupName();

            // Create as many pins based on the number of user defined pins
            for (var i = 2; i < short.MaxValue; i++)
            {
                var newPinName = $"{name} {i}";
                if (input.Name == newPinName)
                    continue;

                if (userInputs.ContainsKey(newPinName))
                {
                    inputs = inputs.Add(new Mutable.PinDefinitionSymbol(input.Parent, Model.ElementKind.AccumPinGroupPin, newPinName, input.Type)
                    {
                        Value = input.DefaultValue,
                        FragmentId = definition.Name
                    });
                }
                else
                    break;
            }
        }

        public IEnumerable<Model.IPatch> GetPatchDescriptions(INodeDefinitionSymbol definition, Model.INode application)
        {
            return Enumerable.Empty<Model.IPatch>();
        }

        public IEnumerable<TypeConstraint> GetConstraints(BuildContext context, PatchedNodeSymbol node)
        {
            return Enumerable.Empty<TypeConstraint>();
        }

        /// <summary>
        /// The direction runs from output to input: the output type must be assignable to the first
        /// input's type.
        /// </summary>
        static bool TypesMatch(IPinDefinitionSymbol firstInput, IPinDefinitionSymbol firstOutput)
        {
            return firstOutput.Type.IsAssignableTo(firstInput.Type);
        }
    }
}
