/*
 * Rebuilds one named pin group on one side of a node. Add collects the group's pins in call order,
 * creating pins the node lacks. Commit then splices them into the node's pin list where the group
 * used to start and returns the solution that contains the changed node. The protected constructor
 * leaves every field unset, for subclasses that override Add and Commit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    public class PinGroupBuilder
    {
        readonly bool isInput;
        readonly string pinGroup;
        readonly ImmutableArray<Pin>.Builder builder;
        readonly Node node;

        internal PinGroupBuilder(Node node, string pinGroup, bool isInput)
        {
            this.node = node;
            // Null, empty or whitespace-only group names are rejected.
            if (string.IsNullOrWhiteSpace(pinGroup))
                throw new ArgumentException("Must not be empty.", nameof(pinGroup));
            this.pinGroup = pinGroup;
            this.isInput = isInput;
            builder = ImmutableArray.CreateBuilder<Pin>();
        }

        /// <summary>
        /// For builders that record the calls to replay them later.
        /// </summary>
        protected PinGroupBuilder()
        {
        }

        public virtual void Add(string name, string type)
        {
            // With no node, or when GetOrAddPin yields null, nothing is recorded. A null type
            // string leaves the pin without a type annotation.
            var pin = node?.GetOrAddPin(name, isInput)
                ?.WithPinGroupName(pinGroup)
                ?.WithTypeAnnotation(type != null ? TypeReferenceHelpers.FromClosedTypeString(type) : null);
            if (pin != null)
                builder.Add(pin);
        }

        public virtual ISolution Commit()
        {
            var node = this.node;
            // Without a node there is nothing to change, so the session's current solution comes
            // back as it is.
            if (node is null)
                return VLSession.Instance.CurrentSolution;

            var originalPins = isInput ? node.Inputs : node.Outputs;

            // Remove now unused pins that are connected
            foreach (var p in originalPins)
            {
                // A group pin that was not re-added is dropped unless it is connected. A connected
                // pin is kept, moved out of the group and placed after the new group pins.
                if (p.PinGroupName == pinGroup && builder.None(np => np.Name == p.Name))
                {
                    if (p.IsConnected)
                        builder.Add(p.WithPinGroupName(null));
                }
            }
            // Compared by identity, so an original pin is skipped later only when that very object
            // was added to the builder.
            var pinsInGroup = builder.ToHashSet(Comparers.ByIdentity);
            var allPins = new List<Pin>();
            int i = 0;

            // First add stuff that is outside of pin group which is before the pin group
            for (; i < originalPins.Length; i++)
            {
                var p = originalPins[i];
                if (p.PinGroupName == pinGroup)
                    break;
                if (!pinsInGroup.Contains(p))
                    allPins.Add(p);
            }

            // Then all the pins in that group
            allPins.AddRange(builder);

            // Then add stuff that's after the group
            for (; i < originalPins.Length; i++)
            {
                var p = originalPins[i];
                if (p.PinGroupName != pinGroup)
                {
                    if (!pinsInGroup.Contains(p))
                        allPins.Add(p);
                }
            }

            // WithPins takes the full pin list, so the pins of the other side are added back
            // unchanged, with inputs before outputs.
            if (isInput)
                allPins.AddRange(node.Outputs);
            else
                allPins.InsertRange(0, node.Inputs);

            return node.WithPins(allPins).Solution;
        }
    }
}
