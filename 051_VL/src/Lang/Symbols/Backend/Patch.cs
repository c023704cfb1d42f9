/*
 * Holds the contents of one patch (inlets, outlets, constants, nodes and referenced sources) plus
 * the region or operation it belongs to. The containing operation comes from Operation when that
 * is set and from the region otherwise, and the containing type follows from that operation.
 * DeepNodes flattens nested regions into a single sequence of operation applications.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    public class Patch : PatchSymbol
    {
        // The region that's represented - could be also null in case the patch belongs to an OperationDefinition
        public Region Region;

        // The operation that's represented - only valid in case the patch has no region
        public OperationDefinition Operation;

        public List<DataHub> ReferencedSources = new List<DataHub>();
        public List<Constant> Constants = new List<Constant>();
        public List<Pad> Inlets = new List<Pad>();
        public List<Pad> Outlets = new List<Pad>();
        public List<Node> Nodes = new List<Node>();

        public Patch() : base("Patch")
        {
        }

        /// <summary>
        /// Appends the other patch's lists to this one's instead of replacing them, so copying into
        /// a non-empty patch accumulates entries. Region and Operation are overwritten, and the
        /// inherited CodeElement is left unchanged.
        /// </summary>
        public void Copy(Patch patch)
        {
            ReferencedSources.AddRange(patch.ReferencedSources);
            Constants.AddRange(patch.Constants);
            Inlets.AddRange(patch.Inlets);
            Outlets.AddRange(patch.Outlets);
            Nodes.AddRange(patch.Nodes);
            Region = patch.Region;
            Operation = patch.Operation;
        }

        public override OperationDefinition ContainingOperation
        {
            get { return Operation != null ? Operation : Region?.ContainingOperation; }
        }

        public override ConcreteType ContainingType
        {
            get { return ContainingOperation != null ? ContainingOperation.ContainingType : null; }
        }

        public override void Dispatch(IPatchVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            if (Operation != null)
                return string.Format("Patch of '{0}'", Operation);
            if (Region != null)
                return string.Format("Patch of '{0}'", Region);
            return "Patch";
        }

        /// <summary>
        /// Lazy and depth-first: each region node is replaced by the nodes of all its patches,
        /// recursively, so region nodes themselves never appear in the result.
        /// </summary>
        public IEnumerable<OperationApplication> DeepNodes()
        {
            foreach (var n in Nodes)
            {
                var c = n as Region;
                if (c != null)
                {
                    foreach (var o in c.Patches().SelectMany(patch => patch.DeepNodes()))
                        yield return o;
                }
                else
                    yield return n as OperationApplication;
            }
        }
    }
}
