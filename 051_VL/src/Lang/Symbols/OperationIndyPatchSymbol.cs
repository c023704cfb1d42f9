/*
 * Independent patch implementing a region operation. It takes its name from that operation, is a
 * default root without a parent node, and never reports itself unused. For CreateDefault and
 * RegisterServices it supplies a fixed patch description. Each description is built once and kept
 * in a static field shared by all instances. RegisterServices also gets errors when it has more
 * than one input or any output.
 */
using Microsoft.CodeAnalysis;
using System.Linq;
using VL.Core.Utils;
using VL.Model;
using VL.MutableModel;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// An indy sub-patch of an operation.
    /// </summary>
    sealed class OperationIndyPatchSymbol : IndyPatchSymbol
    {
        public OperationIndyPatchSymbol(
            DocSymbols document, 
            RegionOperationDefinitionSymbol parent, 
            IPatch? patch)
            : base(document, parent, patch, null)
        {
        }

        public new RegionOperationDefinitionSymbol Parent => (FParent as RegionOperationDefinitionSymbol)!;

        public override string? Name => Parent.Name;

        public override PatchedNodeSymbol? ParentNode => null;

        public override bool IsNameRequired => false;

        public override bool IsRoot => true;

        public override bool IsDefault => true;

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            if (Parent.Name == "RegisterServices")
            {
                // The first input is allowed. Each further input, for example the second and third
                // of three, gets its own error.
                if (Inputs.Length > 1)
                {
                    foreach (var pin in Inputs.Skip(1))
                        context.ReportRange(pin.GeneratePinMessages(MessageSeverity.Error, "The RegisterServices operation must have one input only."));
                }
                foreach (var pin in Outputs)
                {
                    context.ReportRange(pin.GeneratePinMessages(MessageSeverity.Error, "The RegisterServices operation must have no outputs."));
                }
            }
        }

        protected override bool GetIsUnused() => false; // can't tell - it depends if its parent is live

        /// <summary>
        /// Lazily created once and then shared across all instances, so every CreateDefault or
        /// RegisterServices operation reuses the same description object.
        /// </summary>
        static IPatch? createDefaultPatchDescription;
        static IPatch? registerServicesPatchDescription;

        protected override IPatch? GetPatchDescription()
        {
            // For own operations the patch description are fixed
            if (Parent.IsCreateDefault)
            {
                // CreateDefault is checked first, so it wins if the parent also carries the
                // RegisterServices name.
                return GetCreateDefaultPatchDescription();
            }
            if (Parent.Name == "RegisterServices")
            {
                return GetRegisterServicestPatchDescription();
            }
            // Any other operation gets no fixed description.
            return null;


            IPatch GetCreateDefaultPatchDescription()
            {
                if (createDefaultPatchDescription is not null)
                {
                    return createDefaultPatchDescription;
                }
                // The fixed CreateDefault description holds exactly one output pin, named Output,
                // with pins aligned by index and SupportsPins off.
                var patch = new Patch(ElementKind.IndependentPatchFlag, null, null)
                {
                    AlignPinsByIndex = true,
                    SupportsPins = false,
                };
                var outputPin = new Pin(ElementKind.OutputPin, patch, "Output");
                patch.Children.Add(outputPin);
                return createDefaultPatchDescription = patch;
            }


            IPatch GetRegisterServicestPatchDescription()
            {
                if (registerServicesPatchDescription is not null)
                {
                    return registerServicesPatchDescription;
                }
                var patch = new Patch(ElementKind.IndependentPatchFlag, null, null)
                {
                    AlignPinsByIndex = true,
                    SupportsPins = false,
                };
                // The RegisterServices description mirrors this with a single Input pin and no
                // output, matching the pin rules checked in CollectMessages.
                var inputPin = new Pin(ElementKind.InputPin, patch, "Input");
                patch.Children.Add(inputPin);
                return registerServicesPatchDescription = patch;
            }
        }
    }
}
