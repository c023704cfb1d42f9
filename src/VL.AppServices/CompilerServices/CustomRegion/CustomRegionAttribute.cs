using System;

namespace VL.AppServices.CompilerServices.CustomRegion
{
    /// <summary>
    /// Describes the custom region a delegate input or an IRegion implementation stands for: whether it
    /// is offered as node or region, which border control points it supports, and the type its control
    /// points are constrained to (a closed type string).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class CustomRegionAttribute : Attribute
    {
        public CustomRegionAttribute()
        {
        }

        public CustomRegionAttribute(NodeOrRegionChoice nodeOrRegionChoice)
        {
            NodeOrRegionChoice = nodeOrRegionChoice;
        }

        public NodeOrRegionChoice NodeOrRegionChoice { get; set; } = NodeOrRegionChoice.Region;

        public SupportedBorderControlPoints SupportedBorderControlPoints { get; set; } = SupportedBorderControlPoints.Border;

        public string TypeConstraint { get; set; }
    }
}
