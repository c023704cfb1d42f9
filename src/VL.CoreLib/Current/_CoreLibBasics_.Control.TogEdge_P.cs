/*
 * Wraps the inherited TogEdge so that creation and Update hand callers a TogEdge_P instead of the
 * base type. Both factories start with an Old_Value of false.
 */
using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// The current generation's name of 061's TogEdge (TogEdge_GJoUlOOEtqiM4g67HVecyr): its callers keep the
    /// returned instance typed as TogEdge_P.
    /// </summary>
    [global::System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "TogEdge")]
    [VL.Core.CompilerServices.NameAttribute("TogEdge")]
    public sealed class TogEdge_P : TogEdge_GJoUlOOEtqiM4g67HVecyr, global::System.IDisposable
    {
        TogEdge_P(NodeContext context, uint identity, bool Old_Value) : base(context, identity, Old_Value)
        {
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static new TogEdge_P Create(NodeContext Node_Context) => new TogEdge_P(Node_Context, NewIdentity(), false);

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static new TogEdge_P CreateDefault() => new TogEdge_P(NodeContext.Default, NewIdentity(), false);

        public new TogEdge_P Update(bool Value, out bool Up_Edge, out bool Down_Edge)
        {
            var updated = base.Update(Value, out Up_Edge, out Down_Edge);
            // When the base returns a different instance, its Old_Value moves into a new TogEdge_P
            // with the same context and identity, which keeps the returned type; an unchanged
            // result returns this.
            return updated == this ? this : new TogEdge_P(Context, Identity, updated.Old_Value);
        }

        public void Dispose()
        {
        }
    }
}
