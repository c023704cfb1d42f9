/*
 * Keeps per-instance state for a TUIO object node. Each Update passes the incoming position
 * through ToTUIOPoint__3D with the input range, then feeds the result to a MotionArgs tracker for
 * velocity and acceleration, and feeds the angle to an AngularMotionArgs tracker for rotation
 * velocity and acceleration. The output record is rebuilt only when any of those eight values
 * changed. The two trackers and the cache are the only state; Create or CreateDefault must fill
 * the trackers before Update, which calls them without null checks. In an immutable node context a
 * state change yields a new instance instead of mutating this one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Reactive;
using VL.Core.Import;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;


#pragma warning disable 109

namespace _VL_IO_TUIO_.IO.TUIO
{
using CacheInputs = System.ValueTuple<int, int, Stride.Core.Mathematics.Vector3, float, Stride.Core.Mathematics.Vector3, float, float, System.ValueTuple<float>>;
using CacheType = VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<int, int, Stride.Core.Mathematics.Vector3, float, Stride.Core.Mathematics.Vector3, float, float, System.ValueTuple<float>>, System.ValueTuple<_VL_IO_TUIO_.IO.TUIO.TUIOObject__25D_R>>;

[System.Serializable]
[VL.AppServices.CompilerServices.Element(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "D9uI6cEdZ7RTf3VOaIJuex", Name = "TUIOObject (25D)")]
[VL.Core.CompilerServices.NameAttribute("TUIOObject (25D)")]
[VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
#pragma warning disable 1591
public sealed class TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb : VL.Core.PatchedObject<TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb>, IDisposable
{
#pragma warning restore 1591

    /// <summary>
    /// Per-thread marker of the instance CreateDefault is currently building, so a nested
    /// CreateDefault call on the same thread can be detected.
    /// </summary>
    [System.ThreadStatic]
    private static TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb __instanceBeingConstructed__;

#pragma warning disable 1591
    [VL.Core.CompilerServices.CreateNew]
    [VL.AppServices.CompilerServices.Element(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "QOG2reABdYEMo0GfaKBIMU", Name = "Create")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.Pin(IsState = true)]
#pragma warning restore 1591
    public static TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb Create
    (
        [VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)]
        VL.Core.NodeContext Node_Context
    )
    {
        // Stamps the context with this definition's ids before construction; __Create__ derives
        // both trackers' subcontexts from this stamped context.
        Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "D9uI6cEdZ7RTf3VOaIJuex");
        return new TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(Node_Context, VL.Core.PatchedObject.NewIdentity()).__Create__(Node_Context);
    }

#pragma warning disable 1591
    [VL.Core.CompilerServices.CreateDefault]
    [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.Pin(IsState = true)]
#pragma warning restore 1591
    public static TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb CreateDefault()
    {
        // A non-null marker means CreateDefault was re-entered on this thread before the outer
        // call finished, so the recursion is reported instead of building another instance.
        if (__instanceBeingConstructed__ != null)
        {
            return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
        }
        
        try
        {
            return (__instanceBeingConstructed__ = new TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(
                VL.Core.NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "D9uI6cEdZ7RTf3VOaIJuex"),
                VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
        }
        finally
        {
            // Cleared in finally so that a throwing construction does not leave later calls on
            // this thread looking recursive.
            __instanceBeingConstructed__ = null;
        }
    }

#pragma warning disable 1591
    [VL.AppServices.CompilerServices.Element(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "IRSGauL4byXOCDFVqOWKpx", Name = "Update")]
    [VL.Core.CompilerServices.ShowCategory(true)]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.Pin(Name = "State Output", IsState = true)]
#pragma warning restore 1591
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb Update
    (
        [VL.Core.Import.Pin(Name = "Session ID")] int Session_ID_In,
        [VL.Core.Import.Pin(Name = "Class ID")] int Class_ID_In,
        [VL.Core.Import.Pin(Name = "Position")] Stride.Core.Mathematics.Vector3 Position_In,
        [VL.Core.Import.Pin(Name = "Angle")] float Angle_In,
        [VL.AppServices.CompilerServices.SerializedDefaultValue("-1, -1", false)]
        [VL.Core.Import.Pin(Name = "Input Minimum")] Stride.Core.Mathematics.Vector3 Input_Minimum_In,
        [VL.AppServices.CompilerServices.SerializedDefaultValue("1, 1", false)]
        [VL.Core.Import.Pin(Name = "Input Maximum")] Stride.Core.Mathematics.Vector3 Input_Maximum_In,
        [VL.Core.Import.Pin(Name = "Output")] out TUIOObject__25D_R Output_Out
    )
    {
        var nodeContext = base.__GetContext__();
        var sessionId = Session_ID_In;
        var classId = Class_ID_In;
        var position = Position_In;
        var inputMinimum = Input_Minimum_In;
        var inputMaximum = Input_Maximum_In;
        Stride.Core.Mathematics.Vector3 tuioPosition;
        // The trackers below receive this converted position, not the raw Position input, so
        // velocity and acceleration are in the converted space.
        _Operations_.ToTUIOPoint__3D(position, inputMinimum, inputMaximum, out tuioPosition);
        var angle = Angle_In;

        var motionArgs = __p_JmuKQqKhavnOq1Kvy87ANo;
        Stride.Core.Mathematics.Vector3 velocity;
        float motionAcceleration;
        // Update returns the tracker state to keep; it is held locally and only written back at
        // the end, so an immutable context can still compare it with the old field.
        motionArgs = motionArgs.Update<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(tuioPosition, out velocity, out motionAcceleration);

        // The raw angle drives the angular tracker; no range conversion is applied to it.
        var angleForRotation = Angle_In;
        var angularMotionArgs = __p_UKwP8ApIjQPPQ6C7U2ucJZ;
        float rotationVelocity, rotationAcceleration;
        angularMotionArgs = angularMotionArgs.Update(angleForRotation, out rotationVelocity, out rotationAcceleration);

        // The cache is null after __Create__ or __CreateDefault__, so the first Update builds one
        // seeded with a default output record.
        var cache = __cache_CQ4nLUYgHtELQXXE48wbt3;
        if (cache == null)
        {
            cache = new CacheType(System.ValueTuple.Create(TUIOObject__25D_R.CreateDefault()));
        }
        // The eight values that decide whether the output changes. A ValueTuple holds at most
        // seven items directly, so rotation acceleration sits in a nested one-item tuple as the
        // eighth.
        var cacheInputs = new CacheInputs(sessionId, classId, tuioPosition, angle, velocity, rotationVelocity, motionAcceleration, new System.ValueTuple<float>(rotationAcceleration));
        var cacheOutputs = cache.Outputs;
        // Example: if every input matches the last call except the angle going from 0.5 to 0.6, a
        // new record is created. Otherwise the stored record is returned again.
        if (cache.InputsChanged(cacheInputs))
        {
            cacheOutputs = System.ValueTuple.Create(TUIOObject__25D_R.Create(
                nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "CiDHPYi6vb0F5L4MGqKzxJ"),
                sessionId, classId, tuioPosition, angle, velocity, rotationVelocity, motionAcceleration, rotationAcceleration));
            // Update can return a different cache object, so the returned one replaces the local
            // and is what gets stored.
            cache = cache.Update(cacheInputs, nodeContext.IsImmutable, false, (object)null, cacheOutputs);
        }
        else
        {
            // Unchanged inputs only record this call; the previously built output stays current.
            cache.Update(cacheInputs, nodeContext.IsImmutable, false);
        }
        Output_Out = cacheOutputs.Item1;

        var result = this;
        // Immutable contexts must not see existing instances change, so state goes into a copy
        // instead of into this.
        if (base.__GetContext__().IsImmutable)
        {
            // A copy is made only if at least one of the three state values differs from what this
            // instance holds; otherwise this instance itself is returned.
            if (!(object.Equals(motionArgs, __p_JmuKQqKhavnOq1Kvy87ANo)
                && object.Equals(angularMotionArgs, __p_UKwP8ApIjQPPQ6C7U2ucJZ)
                && object.Equals(cache, __cache_CQ4nLUYgHtELQXXE48wbt3)))
            {
                result = new TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(this);
                result.__p_JmuKQqKhavnOq1Kvy87ANo = motionArgs;
                result.__p_UKwP8ApIjQPPQ6C7U2ucJZ = angularMotionArgs;
                result.__cache_CQ4nLUYgHtELQXXE48wbt3 = cache;
            }
        }
        else
        {
            // Mutable context: the new tracker states and cache overwrite the fields and this same
            // instance is returned.
            __p_JmuKQqKhavnOq1Kvy87ANo = motionArgs;
            __p_UKwP8ApIjQPPQ6C7U2ucJZ = angularMotionArgs;
            __cache_CQ4nLUYgHtELQXXE48wbt3 = cache;
        }
        return result;
    }

#pragma warning disable 1591
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.Pin(IsState = true)]
#pragma warning restore 1591
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb __Create__
    (
        [VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)]
        VL.Core.NodeContext Node_Context
    )
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if
        // construction nests too deeply.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        var nodeContext_2_2 = Node_Context;
        // Each tracker gets its own subcontext from the stamped context, keyed by its element id.
        var _6__adaptive_47_12 = MotionArgs_P<Stride.Core.Mathematics.Vector3>.Create<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(nodeContext_2_2.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "JmdGEsHefvsGh0Lrk37UXd"));
        var _5__adaptive_47_12 = AngularMotionArgs_P.Create(nodeContext_2_2.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "UKvP1KmWkLSTD6C5K8fyQJ"));
        __p_JmuKQqKhavnOq1Kvy87ANo = _6__adaptive_47_12;
        __p_UKwP8ApIjQPPQ6C7U2ucJZ = _5__adaptive_47_12;
        // Left null on purpose; the first Update creates the cache.
        __cache_CQ4nLUYgHtELQXXE48wbt3 = null;
        return this;
    }

#pragma warning disable 1591
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    [return: VL.Core.Import.Pin(IsState = true)]
#pragma warning restore 1591
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb __CreateDefault__
    (
    )
    {
        // Default construction uses no node context, so the trackers come from their own
        // CreateDefault methods.
        __p_JmuKQqKhavnOq1Kvy87ANo = MotionArgs_P<Stride.Core.Mathematics.Vector3>.CreateDefault<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>();
        __p_UKwP8ApIjQPPQ6C7U2ucJZ = AngularMotionArgs_P.CreateDefault();
        __cache_CQ4nLUYgHtELQXXE48wbt3 = null;
        return this;
    }

    public void Dispose()
    {
        try
        {
        }
        finally
        {
            // The empty try places all three releases in a finally block; the cache is released
            // after both trackers.
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_UKwP8ApIjQPPQ6C7U2ucJZ);
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_JmuKQqKhavnOq1Kvy87ANo);
            VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__cache_CQ4nLUYgHtELQXXE48wbt3);
        }
    }
    void IDisposable.Dispose()
    {
        // Makes this object's app host current if none is, so Dispose runs with a host available.
        using (base.__GetAppHost__().MakeCurrentIfNone())
        {
            Dispose();
        }
    }

    /// <summary>
    /// Leaves all three fields null; Create or CreateDefault must run before Update.
    /// </summary>
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb()
    {
    }
    
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(VL.Core.NodeContext context, uint identity) : base(context, identity) 
    {
    }
    
    /// <summary>
    /// Takes over the three state fields of other; Update and __WITH__ use this to build the copy
    /// returned in immutable contexts.
    /// </summary>
    public TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb other) : base(other)
    {
        this.__p_JmuKQqKhavnOq1Kvy87ANo = other.__p_JmuKQqKhavnOq1Kvy87ANo;
        this.__p_UKwP8ApIjQPPQ6C7U2ucJZ = other.__p_UKwP8ApIjQPPQ6C7U2ucJZ;
        this.__cache_CQ4nLUYgHtELQXXE48wbt3 = other.__cache_CQ4nLUYgHtELQXXE48wbt3;
    }
    
    protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
    {
        // The two tracker keys are the persistent ids in the fields' element attributes, not the
        // field names. A key missing from values keeps the current field value.
        return __WITH__(
            VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_JmdGEsHefvsGh0Lrk37UXd", ref this.__p_JmuKQqKhavnOq1Kvy87ANo),
            VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_UKvP1KmWkLSTD6C5K8fyQJ", ref this.__p_UKwP8ApIjQPPQ6C7U2ucJZ),
            VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__cache_CQ4nLUYgHtELQXXE48wbt3", ref this.__cache_CQ4nLUYgHtELQXXE48wbt3));
    }
    
    internal TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb __WITH__(
        MotionArgs_P<Stride.Core.Mathematics.Vector3> __p_JmuKQqKhavnOq1Kvy87ANo, 
        AngularMotionArgs_P __p_UKwP8ApIjQPPQ6C7U2ucJZ, 
        CacheType __cache_CQ4nLUYgHtELQXXE48wbt3)
    {
        TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb __result__ = this;
        // Same copy-or-mutate rule as in Update, applied to the three supplied values.
        if (base.__GetContext__().IsImmutable)
        {
            if (object.Equals(__p_JmuKQqKhavnOq1Kvy87ANo, this.__p_JmuKQqKhavnOq1Kvy87ANo) 
                && object.Equals(__p_UKwP8ApIjQPPQ6C7U2ucJZ, this.__p_UKwP8ApIjQPPQ6C7U2ucJZ) 
                && object.Equals(__cache_CQ4nLUYgHtELQXXE48wbt3, this.__cache_CQ4nLUYgHtELQXXE48wbt3))
            {
                // Nothing differs, so the existing instance is returned without copying.
                return __result__;
            }
            __result__ = new TUIOObject__25D_D9iM1sPmL0GOz3TLiSAcmb(this);
            __result__.__p_JmuKQqKhavnOq1Kvy87ANo = __p_JmuKQqKhavnOq1Kvy87ANo;
            __result__.__p_UKwP8ApIjQPPQ6C7U2ucJZ = __p_UKwP8ApIjQPPQ6C7U2ucJZ;
            __result__.__cache_CQ4nLUYgHtELQXXE48wbt3 = __cache_CQ4nLUYgHtELQXXE48wbt3;
            return __result__;
        }
        // Mutable context: fields are overwritten in place and this instance is returned.
        this.__p_JmuKQqKhavnOq1Kvy87ANo = __p_JmuKQqKhavnOq1Kvy87ANo;
        this.__p_UKwP8ApIjQPPQ6C7U2ucJZ = __p_UKwP8ApIjQPPQ6C7U2ucJZ;
        this.__cache_CQ4nLUYgHtELQXXE48wbt3 = __cache_CQ4nLUYgHtELQXXE48wbt3;
        return __result__;
    }

    protected override object
    __ReadProperty__(string key)
    {
        // Accepts the same keys as __With__.
        if (key == "__p_JmdGEsHefvsGh0Lrk37UXd")
        {
            return __p_JmuKQqKhavnOq1Kvy87ANo;
        }
        if (key == "__p_UKvP1KmWkLSTD6C5K8fyQJ")
        {
            return __p_UKwP8ApIjQPPQ6C7U2ucJZ;
        }
        if (key == "__cache_CQ4nLUYgHtELQXXE48wbt3")
        {
            return __cache_CQ4nLUYgHtELQXXE48wbt3;
        }
        // Any other key yields null.
        return default;
    }
    
    #pragma warning disable 1591
    /// <summary>
    /// Position tracker state, replaced on every Update with the value its Update returned.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "JmdGEsHefvsGh0Lrk37UXd", Name = "MotionArgs", IsManaged = true, IsAutoGenerated = true)]
    #pragma warning restore 1591
    public MotionArgs_P<Stride.Core.Mathematics.Vector3> __p_JmuKQqKhavnOq1Kvy87ANo;

    #pragma warning disable 1591
    /// <summary>
    /// Angle tracker state, replaced on every Update with the value its Update returned.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "UKvP1KmWkLSTD6C5K8fyQJ", Name = "AngularMotionArgs", IsManaged = true, IsAutoGenerated = true)]
    #pragma warning restore 1591
    public AngularMotionArgs_P __p_UKwP8ApIjQPPQ6C7U2ucJZ;

    #pragma warning disable 1591
    /// <summary>
    /// Last inputs and output record; null until the first Update.
    /// </summary>
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "CQ4nLUYgHtELQXXE48wbt3", Name = "Cache", IsManaged = true, IsAutoGenerated = true)]
    #pragma warning restore 1591
    public CacheType __cache_CQ4nLUYgHtELQXXE48wbt3;

}
}
