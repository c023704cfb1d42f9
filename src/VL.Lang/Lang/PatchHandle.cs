using VL.Core;

namespace VL.Lang
{
    /// <summary>
    /// Says which running instance of a patch an editor view shows: the patch alone (a code handle),
    /// the node path of an instance in the running program, and, once that instance got pushed, the
    /// identity of the object itself. Handles are immutable; the refining methods return new ones.
    /// </summary>
    public sealed class PatchHandle
    {
        public PatchHandle(uint patchId)
            : this(patchId, NodePath.Default, 0)
        {
        }

        public PatchHandle(NodePath nodePath)
            : this(0, nodePath, 0)
        {
        }

        private PatchHandle(uint patchId, NodePath nodePath, uint objectIdentity)
        {
            PatchId = patchId;
            NodePath = nodePath;
            ObjectIdentity = objectIdentity;
        }

        public uint PatchId { get; }

        public NodePath NodePath { get; }

        /// <summary>
        /// The identity of the object of the instance (0 while no instance is attached).
        /// </summary>
        public uint ObjectIdentity { get; }

        /// <summary>
        /// Has a node path, but no object attached (yet).
        /// </summary>
        public bool IsCodePathHandle => !NodePath.IsDefault && ObjectIdentity == 0;

        public bool IsCodePathOrInstanceHandle => !NodePath.IsDefault;

        /// <summary>
        /// The handle of the process node with that id inside this instance; null when this handle
        /// has no node path to descend from.
        /// </summary>
        public PatchHandle TryMoveIntoProcessNodeWithId(UniqueId nodeId)
        {
            if (NodePath.IsDefault)
                return null;
            return new PatchHandle(NodePath.Push(nodeId));
        }

        /// <summary>
        /// An instance of a patch got pushed: when it is the one this handle points to, the refined
        /// handle carries its object.
        /// </summary>
        public bool GotRefined(uint patchId, NodePath nodePath, IVLObject instance, out PatchHandle refined)
        {
            if (!NodePath.IsDefault && NodePath == nodePath && (PatchId == 0 || PatchId == patchId) && instance != null)
            {
                refined = new PatchHandle(patchId, nodePath, instance.Identity);
                return true;
            }
            refined = null;
            return false;
        }

        /// <summary>
        /// The same place without the object (the instance went away, the node path stays).
        /// </summary>
        public PatchHandle ForgetObjectIdentity() => new PatchHandle(PatchId, NodePath, 0);

        public override string ToString() => NodePath.IsDefault ? $"Patch {PatchId}" : $"{NodePath} ({ObjectIdentity})";
    }
}
