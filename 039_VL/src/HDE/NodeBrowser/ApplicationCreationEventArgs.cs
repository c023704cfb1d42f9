/*
 * Event data pairing a node reference with a patch; both are readonly fields set once in the
 * constructor.
 */
using System;
using VL.Model;

namespace VL.HDE.NodeBrowser
{
    public class ApplicationCreationEventArgs : EventArgs
    {
        public readonly NodeReference NodeReference;

        public readonly Patch Patch;

        /// <summary>
        /// Stores both arguments as given, with no null checks.
        /// </summary>
        public ApplicationCreationEventArgs(NodeReference nodeReference, Patch patch)
        {
            NodeReference = nodeReference;
            Patch = patch;
        }
    }
}
