using System.Linq;
using VL.AppServices.CompilerServices.CustomRegion;

namespace VL.Lang.Symbols
{
    public static class CustomRegionAttributeExtensions
    {
        /// <summary>
        /// The [CustomRegion] a delegate input or a region's state type carries, rebuilt from its symbol attribute (the
        /// constructor's NodeOrRegionChoice and the named settings; a patched pin names them with "_CompileTime", see
        /// PatchedPinDefinitionSymbol.GetAttributes); null when the symbol has none.
        /// </summary>
        public static CustomRegionAttribute GetCustomRegionAttribute(this ISymbol symbol)
        {
            var attributeType = IPlatformTypes.Instance?.CustomRegionAttribute;
            var data = symbol?.Attributes.FirstOrDefault(a => a.AttributeClass != null && a.AttributeClass.Equals(attributeType));
            if (data is null)
                return null;

            var attribute = new CustomRegionAttribute();
            if (data.ConstructorArguments.Length > 0)
                attribute.NodeOrRegionChoice = data.GetConstructorArgumentOrDefault<NodeOrRegionChoice>(0);
            if (data.TryGetNamedArgument<NodeOrRegionChoice>("NodeOrRegionChoice_CompileTime", out var choice)
                || data.TryGetNamedArgument(nameof(CustomRegionAttribute.NodeOrRegionChoice), out choice))
                attribute.NodeOrRegionChoice = choice;
            if (data.TryGetNamedArgument<SupportedBorderControlPoints>("SupportedBorderControlPointsSpecified_CompileTime", out var borderControlPoints)
                || data.TryGetNamedArgument(nameof(CustomRegionAttribute.SupportedBorderControlPoints), out borderControlPoints))
                attribute.SupportedBorderControlPoints = borderControlPoints;
            if (data.TryGetNamedArgument<string>(nameof(CustomRegionAttribute.TypeConstraint), out var typeConstraint))
                attribute.TypeConstraint = typeConstraint;
            return attribute;
        }
    }
}
