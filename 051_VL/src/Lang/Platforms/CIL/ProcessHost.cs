/*
 * Hosts a process plugin as a process definition symbol. Its operations are wrapped lazily in
 * OperationHost instances. When a node of the process is expanded, it becomes one managed slot
 * plus one operation-call node per operation, in operation order. State is passed between those
 * calls through pads bound to the slot: each state output creates a new pad, and later state
 * inputs link to the most recent one. The node's regular pins move onto the first operation node
 * that names them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.Cci;

using VL.Model;
using VL.MutableModel;
using VL.Lang.Symbols;
using VL.Core.Symbols;

namespace VL.Lang.Platforms.CIL
{
    class ProcessHost : RegionHost, IProcessDefinitionSymbol
    {
        readonly IProcessPlugin FPlugin;
        /// <summary>
        /// Cached result of GetOperations, filled on the first read of Operations.
        /// </summary>
        ImmutableArray<IOperationDefinitionSymbol> FOperations;

        public ProcessHost(ModuleSymbolSource symbolSource, IProcessPlugin plugin) : base(symbolSource, plugin)
        {
            FPlugin = plugin;
        }

        public override bool IsPlaceholder => true;

        public IConcreteTypeSymbol StateType => FPlugin.StateType;

        public ImmutableArray<IOperationDefinitionSymbol> Operations => FOperations.CacheNoLock(GetOperations);

        public override IEnumerable<IPatch> InnerPatches => Enumerable.Empty<IPatch>();

        IEnumerable<IOperationDefinitionSymbol> GetOperations()
        {
            foreach (var op in FPlugin.Operations)
            {
                yield return new OperationHost(FSymbolSource, op);
            }
        }

        public override IEnumerable<IElement> Expand(IScope scope, IPatch patch, INode node, Wiring wiring)
        {
            // If the plugin reports any error, the node expands to nothing at all, not even the
            // slot.
            if (FPlugin.Messages.Any(m => m.Severity == MessageSeverity.Error))
            {
                yield break;
            }

            // Every state pad created below is bound to this slot. The slot takes the host's name
            // and the node's hot-swap id for tracing.
            var slot = new Slot(patch, Name) { IsManaged = true, TracingId = node.HotSwapId };
            yield return slot;

            Pad latestState = null;
            IPin userStatePin = null;

            // Keeps each pin of the node on at most one operation node. If two operations share a
            // pin name, only the first of them gets the pin.
            var consumedPins = new HashSet<IPin>();
            foreach (var operation in Operations)
            {
                var fragment = new Node(new ChoiceBasedNodeReference(operation, ElementKind.OperationCallFlag), patch) { TracingId = node.TracingId };

                foreach (var input in operation.Inputs)
                {
                    if (input.IsState)
                    {
                        // A state input that comes before any state output gets a fresh pad with
                        // nothing written into it.
                        if (latestState is null)
                        {
                            latestState = new Pad(ElementKind.PadWithoutValueBox, patch) { Slot = slot };
                            yield return latestState;
                        }

                        var pin = new Pin(ElementKind.StateInputPin, fragment, input.Name);
                        fragment.Children.Add(pin);
                        yield return new Link(patch, latestState, pin) { IsReference = true };
                    }
                    else
                    {
                        var pin = node.Inputs.FirstOrDefault(p => p.Name == input.Name);
                        if (pin != null && consumedPins.Add(pin))
                            fragment.Children.Add(pin);
                    }
                }

                // Add "ByPass"
                if (operation.SupportsByPass(DocSymbols))
                {
                    // The bypass is the node input named after the operation itself. It becomes
                    // the fragment's Apply pin, keeping its value and tracing id, and the wiring
                    // moves its links to the new pin.
                    var byPass = node.Inputs.FirstOrDefault(p => p.Name == operation.Name);
                    if (byPass != null && consumedPins.Add(byPass))
                    {
                        var byPassPin = new Pin(ElementKind.ApplyPin, fragment, "Apply") 
                        { 
                            TracingId = byPass.TracingId,
                            Value = byPass.Value
                        };
                        fragment.Children.Add(byPassPin);
                        wiring.Rewire(byPass, byPassPin);
                    }
                }

                foreach (var output in operation.Outputs)
                {
                    if (output.IsState)
                    {
                        // Each state output replaces the latest pad. With operations Create then
                        // Update, Update's state input links to the pad written by Create, and a
                        // third operation would read Update's pad.
                        latestState = new Pad(ElementKind.PadWithoutValueBox, patch) { Slot = slot };
                        yield return latestState;

                        var pin = new Pin(ElementKind.StateOutputPin, fragment, output.Name);
                        if (userStatePin != null)
                            pin.TracingId = userStatePin.TracingId;
                        fragment.Children.Add(pin);
                        yield return new Link(patch, pin, latestState) { IsReference = true };
                    }
                    else
                    {
                        var pin = node.Outputs.FirstOrDefault(p => p.Name == output.Name);
                        if (pin != null && consumedPins.Add(pin))
                            fragment.Children.Add(pin);
                    }
                }

                // The fragment is yielded after the pads and links that refer to it.
                yield return fragment;
            }
            
            // Make sure state link remains valid
            if (userStatePin != null && consumedPins.Add(userStatePin) && latestState != null)
            {
                wiring.Rewire(userStatePin, latestState);
            }
        }
    }
}
