/*
 * Reference to a node definition, built on the bundle reference. The main choice is the single
 * node-kind Choice; higher-order choices add rules on top of it: HigherOrderNode accepts any node,
 * while a region choice needs a function-typed input.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class NodeReference : BundleSymbolReference<NodeDefinition>
    {
        public NodeReference()
        {
        }

        public NodeReference(string name, string version, ChoiceKind kind = ChoiceKind.AnyNode)
        {
            // This Choice becomes the main one, because the new instance has none yet.
            AddChoice(new Choice(kind, name, version));
        }

        public NodeReference(NodeReference other)
            : base(other)
        {
        }

        public override object Clone()
        {
            return new NodeReference(this);
        }

        public bool IsRegion
        {
            get { return Choices.Any(c => c.Kind == ChoiceKind.HigherOrderRegion); }
        }

        public bool HasNodeOrRegionInfo
        {
            get { return Choices.Any(c => c.Kind.IsHigherOrderKindDecision()); }
        }

        protected override Choice FetchMainChoice()
        {
            // SingleOrDefault throws when more than one node-kind Choice is present, so a
            // reference may hold at most one.
            return Choices.OfType<Choice>().SingleOrDefault(c => c.Kind.IsNode()) ?? DummyChoice;
        }

        protected override bool KindMatches(NodeDefinition node)
        {
            return Kind == ChoiceKind.Unset
                || Kind == ChoiceKind.AnyNode
                || Kind == NodeReferenceDecisions.GetSymbolKind(node);
        }

        protected override bool MatchesChoice(IChoice c, NodeDefinition node)
        {
            if (c.Kind.IsHigherOrderKindDecision())
            {
                // HigherOrderNode accepts every node; any other higher-order decision demands at
                // least one input whose type is a FuncType.
                if (c.Kind == ChoiceKind.HigherOrderNode)
                    return true;
                else
                    return node.Inputs.Any(i => i.Type is FuncType);
            }
                
            return base.MatchesChoice(c, node);
        }
    }
}
