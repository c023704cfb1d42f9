/*
 * Gives every symbol in each new type's operation patches a pair of labels and later finds a
 * symbol again from such a pair. The primary label is the type's UniqueID and the secondary label
 * is a running counter. GenerateLabels walks each type's operation patches with a LabelGenerator.
 * FindSymbolByLabel picks the type by its UniqueID and searches its patches with a LabelFinder,
 * which compares only the secondary label.
 */
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    static class Helpers
    {
        public static void GenerateLabels(this PostCompilation compilation)
        {
            foreach (var type in compilation.AllNewTypes)
            {
                var primaryLabel = type.UniqueID;
                // Numbering starts at 1 for each type and carries on across that type's operation
                // patches instead of restarting. If the first patch gives labels 1 to 3, the next
                // patch starts at 4.
                var currentLabel = 1;
                foreach (var operation in type.OperationDefinitions)
                {
                    var patch = operation.Patch;
                    if (patch != null)
                    {
                        var labelGenerator = new LabelGenerator(primaryLabel, currentLabel);
                        labelGenerator.Traverse(patch);
                        // The counter is read back from the generator so that the next patch of
                        // the same type continues the sequence.
                        currentLabel = labelGenerator.CurrentLabel;
                    }
                }
            }
        }
        
        public static PatchSymbol FindSymbolByLabel(this PostCompilation compilation, int primaryLabel, int label)
        {
            // This searches AllTypes, while labels are only generated for AllNewTypes. The method
            // returns null when no type has this UniqueID.
            var type = compilation.AllTypes.FirstOrDefault(t => t.UniqueID == primaryLabel);
            if (type == null)
            {
                return null;
            }
            
            foreach (var operation in type.OperationDefinitions)
            {
                var patch = operation.Patch;
                if (patch != null)
                {
                    var labelFinder = new LabelFinder(label);
                    labelFinder.Traverse(patch);
                    // The first patch that holds a match wins. Null is returned when no operation
                    // patch of the type holds the label.
                    if (labelFinder.Result != null)
                        return labelFinder.Result;
                }
            }
            return null;
        }

        class LabelGenerator : PatchTraverser
        {
            public readonly int PrimaryLabel;
            public int CurrentLabel;

            public LabelGenerator(int primaryLabel, int label)
            {
                PrimaryLabel = primaryLabel;
                CurrentLabel = label;
                TraverseIntoRegions = true;
                TraversePins = true;
            }

            public override void TraverseChildren(PatchSymbol symbol)
            {
                symbol.PrimaryLabel = PrimaryLabel;
                // Post-increment gives the symbol the current value and moves the counter on, and
                // GenerateLabels reads the moved counter afterwards.
                symbol.SecondaryLabel = CurrentLabel++;
                base.TraverseChildren(symbol);
            }
        }

        class LabelFinder : PatchTraverser
        {
            readonly int Label;
            public PatchSymbol Result;

            public LabelFinder(int label)
            {
                Label = label;
                TraverseIntoRegions = true;
                TraversePins = true;
            }

            public override void TraverseChildren(PatchSymbol symbol)
            {
                // Only the secondary label is compared, because the caller has already fixed the
                // primary label by choosing the type. On a match the symbol is recorded, traversal
                // is asked to stop, and the base traversal into its children is skipped.
                if (symbol.SecondaryLabel == Label)
                {
                    Result = symbol;
                    StopTraversal = true;
                }
                else
                {
                    base.TraverseChildren(symbol);
                }
            }
        }
    }
}
