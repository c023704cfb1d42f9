/*
 * Derives a process's pin definition symbols from the pins of its fragments. Each extension method
 * walks every fragment's inputs or outputs in order and skips state pins. It emits one
 * PinDefinitionSymbol per distinct name, so a name shared by several fragments yields a single pin
 * backed by the first fragment pin that used it. Both methods are lazy iterators, so each
 * enumeration builds fresh symbols and a fresh name set.
 */
using VL.Lang.Symbols;
using VL.Lang.Signals;
using System;
using VL.Model;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Lang.Compiler
{
    class PreCompiler
    {
    }

    static class Helpers
    {
        internal static IEnumerable<IPinDefinitionSymbol> CreateProcessInputs(this IProcessDefinitionSymbol process)
        {
            // Holds the names already emitted. For example, inputs named 'Input' on fragments
            // Create and Update give one pin, and its FragmentPin is the one from Create.
            var existingPinNames = new HashSet<NameAndVersion>();
            foreach (var fragment in process.Fragments)
            {
                foreach (var input in fragment.Inputs)
                {
                    if (input.IsState)
                        continue;

                    // An apply pin takes its fragment's name, so the apply pin of fragment
                    // 'Update' becomes a pin named 'Update'.
                    var pinName = input.IsApplyPin() ? fragment.Name : input.Name;
                    if (existingPinNames.Add(pinName))
                        yield return new PinDefinitionSymbol(process, input.Kind, (string)pinName, input.Type)
                        {
                            DefaultValue = input.DefaultValue,
                            FragmentPin = input,
                            IsUnused = input.IsUnused,
                            Visibility = input.Visibility,
                        };
                }
            }
        }

        internal static IEnumerable<IPinDefinitionSymbol> CreateProcessOutputs(this IProcessDefinitionSymbol process, bool hasStateOutput)
        {
            var existingPinNames = new HashSet<NameAndVersion>();
            if (hasStateOutput)
            {
                // 'Output' is reserved first, so any fragment output also named 'Output' is
                // skipped in favour of the state output, which is typed as the process's
                // containing type.
                existingPinNames.Add("Output");
                yield return new PinDefinitionSymbol(
                    process, 
                    ElementKind.StateOutputPin,
                    "Output", 
                    process.ContainingType);
            }
            foreach (var fragment in process.Fragments)
            {
                foreach (var output in fragment.Outputs)
                {
                    if (output.IsState)
                        continue;

                    var pinName = output.Name;
                    if (existingPinNames.Add(pinName))
                        yield return new PinDefinitionSymbol(process, output.Kind, (string)pinName, output.Type)
                        {
                            FragmentPin = output,
                            IsUnused = output.IsUnused,
                            Visibility = output.Visibility,
                        };
                }
            }
        }
    }
}
