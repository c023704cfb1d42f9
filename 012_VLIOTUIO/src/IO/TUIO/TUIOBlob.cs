/*
 * Turns per-frame blob inputs (session id, position, angle, size, area) into a TUIOBlob_R record,
 * smoothing position and angle through two motion-state fields and keeping the previous record
 * while the cache reports unchanged inputs. Create or CreateDefault builds an instance and runs
 * __Create__ or __CreateDefault__ to set Motion and AngularMotion and clear Cache, after which
 * Update is called repeatedly. Update reads the three state fields into locals, advances them, and
 * then either writes them back in place or, under an immutable context where any of them changed,
 * returns a copy holding the new values. __With__, __WITH__ and __ReadProperty__ expose the same
 * three fields by string key, and Dispose releases them.
 */
#pragma warning disable 1591
using _VL_IO_TUIO_.IO.TUIO;
using System;
using Stride.Core.Mathematics;


namespace _VL_IO_TUIO_.IO.TUIO {
    
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "UWAlEoGmYgfF3JVGeMjYlN", Name = "TUIOBlob")]
    [VL.Core.CompilerServices.NameAttribute("TUIOBlob")]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
    public sealed class TUIOBlob : 
        VL.Core.PatchedObject<TUIOBlob>, 
        System.IDisposable
    {
        /// <summary>
        /// Being ThreadStatic, each thread has its own slot, so the recursion check in
        /// CreateDefault only sees construction running on the calling thread.
        /// </summary>
        [ThreadStatic]
        private static TUIOBlob __instanceBeingConstructed__;
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "J0kTLGOqHhiMmLLQl2Gkob", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOBlob Create(
                    [VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Stamps the context with this definition's ids before construction, so the
            // sub-contexts made in __Create__ derive from it.
            Node_Context = Node_Context.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "UWAlEoGmYgfF3JVGeMjYlN");
            var process = new TUIOBlob(Node_Context, NewIdentity());
            // __Create__ returns the same object, so Create hands back the newly constructed
            // instance with its state filled in.
            return process.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static TUIOBlob CreateDefault()
        {
            // A non-null slot means a CreateDefault for this type is already running on this
            // thread, so the in-progress instance goes to ReportRecursive instead of nesting
            // again.
            if (__instanceBeingConstructed__ != null)
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            try
            {
                // The instance is stored in the slot before __CreateDefault__ runs, so any nested
                // CreateDefault call during that run sees it.
                return (__instanceBeingConstructed__ = new TUIOBlob(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("AZ908mWZ2z6L9D48TsQ9JW", "UWAlEoGmYgfF3JVGeMjYlN"), NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Cleared even when construction throws, so a later call is not mistaken for
                // recursion.
                __instanceBeingConstructed__ = null;
            }
        }
        
        #region Node
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "OVVL4oVH300NJpPKnMtn7o", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true,Name="State Output")]
        public TUIOBlob Update([VL.Core.Import.PinAttribute(Name="Session ID")] int Session_ID_In,
                                [VL.Core.Import.PinAttribute(Name="Position")] Vector2 Position_In,
                                [VL.Core.Import.PinAttribute(Name="Angle")] float Angle_In,
                                [VL.Core.Import.PinAttribute(Name="Size")] Vector2 Size_In,
                                [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("-1, -1", false), VL.Core.Import.PinAttribute(Name="Input Minimum")] Vector2 Input_Minimum_In,
                                [VL.Core.Import.PinAttribute(Name="Area")] float Area_In,
                                [VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("1, 1", false), VL.Core.Import.PinAttribute(Name="Input Maximum")] Vector2 Input_Maximum_In,
                    [VL.Core.Import.PinAttribute(Name="Output")] out TUIOBlob_R Output_Out)
        {
            var context = __GetContext__();
            Vector2 point;
            // Only the mapped point, not the raw Position, feeds the smoothing, the cache key and
            // the record; the range pins default to -1,-1 and 1,1.
            _Operations_.ToTUIOPoint(Position_In, Input_Minimum_In, Input_Maximum_In, out point);
            // State is advanced on local copies; the fields are written only at the end, depending
            // on whether the context is immutable.
            var motion = Motion;
            Vector2 smoothedPosition;
            float positionVelocity;
            motion = motion.@Update<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(point, out smoothedPosition, out positionVelocity);
            var angularMotion = AngularMotion;
            float smoothedAngle;
            float angleVelocity;
            // Angle smoothing runs independently of position smoothing and takes the raw Angle
            // input.
            angularMotion = angularMotion.@Update(Angle_In, out smoothedAngle, out angleVelocity);
            var mutated = false;
            var cache = Cache;
            
            // Cache is null after __Create__ or __CreateDefault__, so the first Update builds a
            // manager seeded with a default record as its outputs.
            if (cache == null)
            {
                cache = new VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<int, Vector2, float, Vector2, float, Vector2, float, System.ValueTuple<float, float>>, System.ValueTuple<TUIOBlob_R>>(System.ValueTuple.Create<TUIOBlob_R>(TUIOBlob_R.CreateDefault()));
            } 
            
            // The key puts the two velocities into a nested pair as the eighth element; it also
            // holds the smoothed values and velocities, so a still-settling smoother changes the
            // key even when the raw inputs repeat.
            var inputs = new System.ValueTuple<int, Vector2, float, Vector2, float, Vector2, float, System.ValueTuple<float, float>>(Session_ID_In, point, Angle_In, Size_In, Area_In, smoothedPosition, smoothedAngle, new System.ValueTuple<float, float>(positionVelocity, angleVelocity));
            
            // Starts from the cached outputs, so an unchanged key returns the previous record.
            var outputs = cache.Outputs;
            
            if (cache.InputsChanged(inputs))
            {
                // A new record is built only for a changed key, with a sub-context under a fixed
                // id.
                var record = TUIOBlob_R.Create(context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "JRuI6Vi4E52IPIjcxaKlCz"), Session_ID_In, point, Angle_In, Size_In, Area_In, smoothedPosition, smoothedAngle, positionVelocity, angleVelocity);
                
                outputs = System.ValueTuple.Create(record);
                // The manager returned here replaces the local cache, which the equality check
                // below compares against the Cache field.
                cache = cache.Update(inputs, context.IsImmutable, mutated, null, outputs);
            } 
            else
            {
                // With an unchanged key the local cache keeps its reference, so it still equals
                // Cache below.
                cache.Update(inputs, context.IsImmutable, mutated);
            }
            
            Output_Out = outputs.Item1;
            var result = this;
            // Under an immutable context this instance is never modified: if all three locals
            // equal the fields, this is returned; if any differs, a copy gets all three new
            // values.
            if (__GetContext__().IsImmutable)
            {
                if (!(object.Equals(motion, Motion) && 
                      object.Equals(angularMotion, AngularMotion) && 
                      object.Equals(cache, Cache)))
                {
                    var __mutatedResult__ = new TUIOBlob(this);
                    __mutatedResult__.Motion = motion;
                    __mutatedResult__.AngularMotion = angularMotion;
                    __mutatedResult__.Cache = cache;
                    result = __mutatedResult__;
                }
            }
            else
            {
                // Under a mutable context the fields are overwritten and this same instance is
                // returned.
                Motion = motion;
                AngularMotion = angularMotion;
                Cache = cache;
            }
            return result;
        }
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob __Create__(
                    [VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // stopping deep nested construction before it overflows.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The sub-context ids match the PersistentIds declared on the Motion and AngularMotion
            // fields.
            var motion = MotionArgs_P<Vector2>.@Create<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "JQbGDfB3md7CAK1xVednVT"));
            var angularMotion = AngularMotionArgs_P.@Create(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Dp0mUl5lbCuCv4Ay795w9i"));
            Motion = motion;
            AngularMotion = angularMotion;
            // Clearing Cache makes the next Update build a fresh manager.
            Cache = null;
            return this;
        }
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public TUIOBlob __CreateDefault__()
        {
            // Same state setup as __Create__, but with the default factories, which take no
            // context.
            Motion = MotionArgs_P<Vector2>.@CreateDefault<__AdaptiveImplementations__AZ908mWZ2z6L9D48TsQ9JW>();
            AngularMotion = AngularMotionArgs_P.@CreateDefault();
            Cache = null;
            return this;
        }
        
        #endregion Node
        
        #region Dispose
        public void Dispose()
        {
            try
            { 
            }
            finally
            {
                // The three managed fields are passed in turn to ShieldedDisposeForManagedFields
                // from the finally block.
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(AngularMotion);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(Motion);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(Cache);
            }
        }
    
        void System.IDisposable.Dispose()
        {
            // The frame from the app host's MakeCurrentIfNone is disposed after the public Dispose
            // returns.
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        #endregion Dispose
    
        /// <summary>
        /// Smoothing state for the mapped position, replaced by the value Update returns each call.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "MotionArgs", PersistentId = "JQbGDfB3md7CAK1xVednVT", IsAutoGenerated = true, IsManaged = true)]
        public MotionArgs_P<Vector2> Motion;
        
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "AngularMotionArgs", PersistentId = "Dp0mUl5lbCuCv4Ay795w9i", IsAutoGenerated = true, IsManaged = true)]
        public AngularMotionArgs_P AngularMotion;
        
        
        /// <summary>
        /// The key and output tuple types must stay identical to those used in Update, __With__ and
        /// __WITH__.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", Name = "Cache", PersistentId = "QovasQ6ThThN5sdl5zbieW", IsAutoGenerated = true, IsManaged = true)]
        public VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<int, Vector2, float, Vector2, float, Vector2, float, System.ValueTuple<float, float>>, System.ValueTuple<TUIOBlob_R>> Cache;
        
        
        public TUIOBlob()
        : base()
        {
        }
        
        public TUIOBlob(VL.Core.NodeContext context, uint identity)
        : base(context, identity)
        {
        }
        
        /// <summary>
        /// Copies the three field references into the new instance; Update and __WITH__ use it to
        /// build a modified instance under an immutable context.
        /// </summary>
        public TUIOBlob(TUIOBlob other)
        : base(other)
        {
            Motion = other.Motion;
            AngularMotion = other.AngularMotion;
            Cache = other.Cache;
        }
        
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> valueByPropertyName)
        {
            // Each key matches one in __ReadProperty__; the current field is passed by ref to
            // GetValueOrExisting alongside the dictionary, and the three results go to __WITH__.
            return __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<MotionArgs_P<Vector2>>(valueByPropertyName, "__p_JQbGDfB3md7CAK1xVednVT", ref Motion),
                            VL.AppServices.CompilationHelper.GetValueOrExisting<AngularMotionArgs_P>(valueByPropertyName, "__p_Dp0mUl5lbCuCv4Ay795w9i", ref AngularMotion),
                            VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<int, Vector2, float, Vector2, float, Vector2, float, System.ValueTuple<float, float>>, System.ValueTuple<TUIOBlob_R>>>(valueByPropertyName, "__cache_QovasQ6ThThN5sdl5zbieW", ref Cache));
        }
        
        internal TUIOBlob __WITH__(MotionArgs_P<Vector2> motion,
                           AngularMotionArgs_P angularMotion,
                           VL.AppServices.CompilerServices.Intrinsics.CacheManager<System.ValueTuple<int, Vector2, float, Vector2, float, Vector2, float, System.ValueTuple<float, float>>, System.ValueTuple<TUIOBlob_R>> cache)
        { 
            var @this = this;
            // Applies the same rule as the end of Update: copy on change under an immutable
            // context, in-place assignment otherwise.
            if (__GetContext__().IsImmutable)
            {
                if (!(object.Equals(motion, this.Motion) &&
                      object.Equals(angularMotion, this.AngularMotion) &&
                      object.Equals(cache, this.Cache)))
                {
                    var __mutatedResult__ = new TUIOBlob(this);
                    __mutatedResult__.Motion = motion;
                    __mutatedResult__.AngularMotion = angularMotion;
                    __mutatedResult__.Cache = cache;
                    @this = __mutatedResult__;
                }
            }
            else
            {
                this.Motion = motion;
                this.AngularMotion = angularMotion;
                this.Cache = cache;
            }
            return @this;
        }
        
        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
            case "__p_JQbGDfB3md7CAK1xVednVT":
                return Motion;
            case "__p_Dp0mUl5lbCuCv4Ay795w9i":
                return AngularMotion;
            case "__cache_QovasQ6ThThN5sdl5zbieW":
                return Cache;
            }
            // An unrecognized key yields null.
            return default;
        }
    }
    #pragma warning restore 1591
}
