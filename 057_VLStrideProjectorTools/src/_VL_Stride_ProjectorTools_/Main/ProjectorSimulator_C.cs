/*
 * Models a projector in a Stride scene as a spot light that casts a texture, held as a mutable
 * Impl behind a Proxy that Factory builds. __Create__ builds the Stride pieces once: a light
 * component inside a named entity, a spot light node, a ProjectorSpotLightHelper_C, and a default
 * texture loaded through a game host. SetupLight turns projector inputs (pose, lens offsets,
 * aspect, throw ratio, far plane) into a cached view-projection, entity pose and cone angle, and
 * writes them to the spot light; SetShadow and SetupProjectiveTexture fill its shadow and texture
 * pins. Update runs each frame: it applies the cached pose to the entity and refreshes the helper.
 * When the OpenControl change flag fires, it also calls, with default arguments, any setup method
 * that has not yet run, then returns the entity and the view-projection.
 */
namespace _VL_Stride_ProjectorTools_.Main
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using VL.Core;
    using VL.Core.CompilerServices;
    using VL.Lib.Collections;
    using VL.Lib.Primitive;
    using VL.Lib.Primitive.CacheRegion;
    
    #pragma warning disable CA2213
    #pragma warning disable IDE0079
    #pragma warning disable IDE0060
    #pragma warning disable CS8019
    /// <summary>
    /// Abstract surface shared by Impl and Proxy. Every operation returns the instance to keep
    /// using. Callers should store that return value, because Proxy.WithTarget hands back a new
    /// wrapper whenever the inner Impl comes back as a different object.
    /// </summary>
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 279999u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "F1XqWPGQAgBNpMW1j5douN")]
    public abstract class ProjectorSimulator_C : VL.Core.VLObject, System.IDisposable
    {
        /// <summary>
        /// Set by the Proxy constructor to the proxy that wraps this Impl, and null before that.
        /// Impl.Update sends its one-time default calls to SetupLight, SetShadow and
        /// SetupProjectiveTexture through this field, so an Impl has to be reached through a Proxy,
        /// as Factory.New arranges.
        /// </summary>
        protected ProjectorSimulator_C __SELF__;
        
        /// <summary>
        /// Builds the live Stride objects. Create calls it through the proxy right after
        /// Factory.New has made a blank Impl.
        /// </summary>
        public abstract ProjectorSimulator_C __Create__(VL.Core.NodeContext Node_Context);
        
        /// <summary>
        /// Per-frame step. Both outputs come from the frustum cached by the most recent SetupLight
        /// call whose inputs differed from the call before. Show_Helper_In only gates the helper's
        /// visibility, together with Enabled.
        /// </summary>
        public abstract ProjectorSimulator_C Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Show_Helper_In, out Stride.Engine.Entity Entity_Out, out Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out);
        
        public abstract ProjectorSimulator_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enabled_In);
        
        public abstract ProjectorSimulator_C SetName(string Name_In);
        
        public abstract ProjectorSimulator_C SetComponent(VL.Lib.Collections.Spread<Stride.Engine.EntityComponent> Component_In);
        
        public abstract ProjectorSimulator_C SetEntities(VL.Lib.Collections.Spread<Stride.Engine.Entity> Children_In);
        
        /// <summary>
        /// Aspect_Ratio_In, Throw_Ratio_In and Far_Plane_In all act as divisors in Impl.SetupLight.
        /// A zero in any of them gives float infinities or NaN in the translation, the projection
        /// distance or the cone angle, not an exception.
        /// </summary>
        public abstract ProjectorSimulator_C SetupLight([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1, 1, 1", false)] Stride.Core.Mathematics.Color4 Color_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Intensity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("5", false)] float Range_In, Stride.Core.Mathematics.Matrix View_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Offset_X_In, float Shift_X_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0.5", false)] float Offset_Y_In, float Shift_Y_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Aspect_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Throw_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Far_Plane_In);
        
        /// <summary>
        /// A Shadow_In that is not assigned, with Enable_Default_Shadow_In true, makes Impl build
        /// its own PCF shadow map. With the flag false, Shadow_In is passed on as given.
        /// </summary>
        public abstract ProjectorSimulator_C SetShadow(Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enable_Default_Shadow_In);
        
        /// <summary>
        /// When Projective_Texture_In is not assigned, Impl falls back to the texture that
        /// __Create__ loaded from DefaultTexturePath.
        /// </summary>
        public abstract ProjectorSimulator_C SetupProjectiveTexture([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1", false)] Stride.Core.Mathematics.Vector2 UVScale_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0, 0", false)] Stride.Core.Mathematics.Vector2 UVOffset_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Mip_Map_Scale_In, Stride.Graphics.Texture Projective_Texture_In, Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In);
        
        /// <summary>
        /// Resets every field to a default but creates no nodes, entity, game host or texture. This
        /// is the path CreateDefault takes, unlike Create, which runs __Create__.
        /// </summary>
        public abstract ProjectorSimulator_C __CreateDefault__();
        
        public abstract void Dispose();
        
        public ProjectorSimulator_C(VL.Core.NodeContext context, uint identity) : 
            base(context, identity)
        {
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static ProjectorSimulator_C Create(VL.Core.NodeContext Node_Context)
        {
            // The context is made mutable so that every Impl.__WITH__ call takes its
            // overwrite-in-place branch and returns this. The proxy's target then stays the same
            // object across calls, and WithTarget keeps returning the same proxy.
            Node_Context = Node_Context.WithIsImmutable(false);
            // The factory is read from ProxyFactory<Factory>.Current at call time, so whichever
            // factory is current builds the instance. New wraps a blank Impl in a Proxy, and
            // __Create__ is sent through that proxy, so __SELF__ is already set when the Impl
            // builds its objects.
            return VL.Core.ProxyFactory<ProjectorSimulator_C.Factory>.Current.Value.New(Node_Context, VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static ProjectorSimulator_C CreateDefault()
        {
            // No context is passed in here, so the ambient NodeContext.Current is used, made
            // mutable for the same reason as in Create.
            VL.Core.NodeContext context = VL.Core.NodeContext.Current.WithIsImmutable(false);
            return VL.Core.ProxyFactory<ProjectorSimulator_C.Factory>.Current.Value.New(context, VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }
        
        /// <summary>
        /// Explicit IDisposable entry point. It makes this object's context current first, so that
        /// the abstract Dispose, and the nested disposals it triggers, run with that context as the
        /// current one.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            this.__GetContext__().MakeCurrent();
            this.Dispose();
        }
        
        /// <summary>
        /// Concrete state holder. The __slot_ fields carry values from SetupLight, SetShadow and
        /// SetupProjectiveTexture to later Update calls. The three bool slots record which of those
        /// methods has already run, so that Update's defaults do not overwrite values the caller
        /// set.
        /// </summary>
        [System.Serializable]
        [VL.Core.CompilerServices.PrivateImplAttribute]
        private sealed class Impl : global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C
        {
            /// <summary>
            /// Copied into Enabled by __Create__, so a newly created projector starts enabled
            /// unless this static is changed first.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280201u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "ULVEvZfFlVxPceZcWooSn8")]
            public static bool DefaultEnabled = true;
            
            /// <summary>
            /// Name given to the entity when __Create__ builds it. SetName can replace it later.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280202u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "NuikxKuUFcwOrDgTljTxLW")]
            public static string DefaultName = "Projector Simulator";
            
            /// <summary>
            /// Set by SetupLight from Color_In and passed to the helper's Update every frame. It
            /// starts as the RGBA default until SetupLight runs.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280253u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "M0XJpBQ5AOIMdeZ1Nl9jVF")]
            public Stride.Core.Mathematics.Color4 LightColor;
            
            /// <summary>
            /// Asset path that __Create__ hands to LoadAsset. The loaded texture becomes
            /// Default_Texture, the fallback used by SetupProjectiveTexture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280261u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "P6DdZ6FFR7MQPynVFS2q7F")]
            public static string DefaultTexturePath = "Textures/wimp";
            
            /// <summary>
            /// Set to DefaultLightSetupEnabled at the end of every SetupLight call. Update's
            /// default light setup runs only while this is false, so one explicit SetupLight call,
            /// made before the change flag fires, keeps the caller's values.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280304u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "UgGcBnD59OmMCK48eauV0e")]
            public bool __slot_UgGcBnD59OmMCK48eauV0e;
            
            [VL.Core.ElementAttribute(TracingId = 280305u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RoSLttYtEQbOAzNlu0lGth")]
            public static bool DefaultLightSetupEnabled = true;
            
            /// <summary>
            /// Set to DefaultShadowEnabled by SetShadow. While it is false, Update may call
            /// SetShadow with a null shadow and the default-shadow flag on.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280322u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MFPrLWRkOXLOaxw1QcO8s5")]
            public bool __slot_MFPrLWRkOXLOaxw1QcO8s5;
            
            [VL.Core.ElementAttribute(TracingId = 280323u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "VKdp6zbVkAKOOhHsBbFES6")]
            public static bool DefaultShadowEnabled = true;
            
            /// <summary>
            /// Set to DefaultProjectiveTextureEnabled by SetupProjectiveTexture. While it is false,
            /// Update may call that method with defaults, which makes the light use
            /// Default_Texture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280343u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "EOtU4FMqtseLT1Q1rtbsMv")]
            public bool __slot_EOtU4FMqtseLT1Q1rtbsMv;
            
            [VL.Core.ElementAttribute(TracingId = 280344u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KvY2mKgI57fPRcSvaLSqav")]
            public static bool DefaultProjectiveTextureEnabled = true;
            
            /// <summary>
            /// Full cone angle in cycles, from the last SetupLight run, read from the cache whether
            /// or not it was recomputed.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280353u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "GuRToSnER3pL4VVM15txkf")]
            public float __slot_GuRToSnER3pL4VVM15txkf;
            
            /// <summary>
            /// Width in cycles around the cone angle. SetupLight subtracts half of it for LightSpot
            /// input 3 and adds half for input 4.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280354u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CF2AemYnzm9PHXAmdLq2p6")]
            public static float SpotAngleSpread;
            
            /// <summary>
            /// Written to LightSpot input 10 on every Update, so any value set elsewhere on that
            /// pin is overwritten each frame.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280355u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Fjnn2LnPoZINAlkfyL2Vwb")]
            public static float DefaultSpotSetting;
            
            /// <summary>
            /// View_In from the last SetupLight call, passed unchanged to the helper on every
            /// Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280357u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SrAdyPTndoRLtqPvErjMg1")]
            public Stride.Core.Mathematics.Matrix __slot_SrAdyPTndoRLtqPvErjMg1;
            
            /// <summary>
            /// The view-projection that Update last read from the cache, the same value it returns
            /// through Projector_Frustum_ViewProjection_Out.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280358u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CEB5t3KYtP4PQ204eZquLv")]
            public Stride.Core.Mathematics.Matrix __slot_CEB5t3KYtP4PQ204eZquLv;
            
            /// <summary>
            /// Applied to the entity and ANDed with Show_Helper_In on every Update. SetEnabled
            /// changes it together with LightComponent input 2.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280199u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "DTibDljKuZCOJ4MVfhZz9p")]
            public bool Enabled;
            
            [VL.Core.ElementAttribute(TracingId = 280263u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SowO12q3lBSQWs3SzClTup", Name = "Default Texture")]
            public Stride.Graphics.Texture Default_Texture;
            
            /// <summary>
            /// One-element spread holding the LightComponent read from the LightComponent node in
            /// __Create__. It supplies the entity's component list.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 1303039486u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "VplwHiL3nAvNUWuSgBPcGyVASsXh2V6dCMKLdESTlsRu", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<Stride.Engine.LightComponent> __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy;
            
            [VL.Core.ElementAttribute(TracingId = 280002u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "U6Zi3BdfQdVIvBS0Rt9PJp", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity_U6Td4GgbZlIOaTS8Zr1OUe;
            
            /// <summary>
            /// LightComponent node. Input 0 receives the LightSpot output on every Update, input 1
            /// takes Intensity_In from SetupLight, and input 2 takes the flag from SetEnabled.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280018u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "J9xUUebJeZZMdImu814Cr7", IsManaged = true, IsAutoGenerated = true, NodeName = "LightComponent", NodeCategory = "Stride.Lights.Advanced")]
            public VL.Core.IVLNode __node_J9xUUebJeZZMdImu814Cr7;
            
            /// <summary>
            /// LightSpot node, created in __Create__. SetupLight, SetShadow and
            /// SetupProjectiveTexture each write their own set of its numbered inputs, and Update
            /// writes input 10 and reads output 0.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280026u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "T1vcBetbfeKP2V8WFXYbgx", IsManaged = true, IsAutoGenerated = true, NodeName = "LightSpot", NodeCategory = "Stride.Lights.Advanced.LightTypes")]
            public VL.Core.IVLNode __node_T1vcBetbfeKP2V8WFXYbgx;
            
            /// <summary>
            /// Cache keyed by the eight SetupLight frustum inputs. The eighth, Far_Plane_In, sits
            /// in a nested ValueTuple&lt;float&gt; because a ValueTuple holds seven items plus a
            /// rest tuple. The outputs are the view-projection, the cone angle in cycles, and the
            /// entity pose.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280042u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SawaccE113PPQQtReQpsrq", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)> __cache_SawaccE113PPQQtReQpsrq;
            
            [VL.Core.ElementAttribute(TracingId = 280203u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SnFlxrZQ4IEMkTchsH71zE", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowMapNodes ShadowMapState;
            
            [VL.Core.ElementAttribute(TracingId = 280239u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CVDvPgVea0uJUcyoHVaO5x", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f;
            
            [VL.Core.ElementAttribute(TracingId = 280251u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Gnq298eXqBVQr2epJ8HP6C", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K;
            
            [VL.Core.ElementAttribute(TracingId = 280254u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "P8WN7Xl2HjOUYltQFpkTbV", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Games_.Stride.Utils.GameHost Game_P8VL7Ah8QbHQKytETmuNdS;
            
            [VL.Core.ElementAttribute(TracingId = 280276u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Bo8zD1Qer3tJ5HnKRc6tbA", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.OpenControl OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE;
            
            /// <summary>
            /// Stays null until Update's default light setup first runs, and holds the state object
            /// after that. The two __if_ fields below follow the same pattern for shadow and
            /// texture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280279u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Lc9YgO401ywNc4O1gbZhiS", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.SetupLightState SetupLightNode;
            
            [VL.Core.ElementAttribute(TracingId = 280306u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "LVinnnUwOxYPWE3rYaq9z3", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowState __if_LVinnnUwOxYPWE3rYaq9z3;
            
            [VL.Core.ElementAttribute(TracingId = 280324u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MAwPUBaNgdoLmBenQEDe16", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ProjectiveTextureState __if_MAwPUBaNgdoLmBenQEDe16;
            
            /// <summary>
            /// Colour that Update passes to the default SetupLight call. It matches the serialized
            /// default of Color_In.
            /// </summary>
            private static Stride.Core.Mathematics.Color4 DefaultSetupColor = VL.Core.CompilationHelper.DeserializeString<Stride.Core.Mathematics.Color4>("1, 1, 1, 1");
            
            /// <summary>
            /// Matrix default used as View_In in the default SetupLight call.
            /// </summary>
            private static Stride.Core.Mathematics.Matrix DefaultSetupView = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
            
            private static Stride.Core.Mathematics.Vector2 DefaultUVScale = VL.Core.CompilationHelper.DeserializeString<Stride.Core.Mathematics.Vector2>("1, 1");
            
            private static Stride.Core.Mathematics.Vector2 DefaultUVOffset = VL.Core.CompilationHelper.DeserializeString<Stride.Core.Mathematics.Vector2>("0, 0");
            
            /// <summary>
            /// Left-multiplied with the translated pose in SetupLight to form the entity transform.
            /// </summary>
            private static Stride.Core.Mathematics.Matrix FrustumBaseMatrix = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
            
            /// <summary>
            /// PCF filter size written into the shadow filter node whenever SetShadow builds its
            /// own shadow map.
            /// </summary>
            private static Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize ShadowFilterSize = VL.Core.CompilationHelper.DeserializeString<Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>("Filter5x5");
            
            public Impl(NodeContext __context__, uint __identity__, Stride.Core.Mathematics.Color4 LightColor = default, bool __slot_UgGcBnD59OmMCK48eauV0e = default, bool __slot_MFPrLWRkOXLOaxw1QcO8s5 = default, bool __slot_EOtU4FMqtseLT1Q1rtbsMv = default, float __slot_GuRToSnER3pL4VVM15txkf = default, Stride.Core.Mathematics.Matrix __slot_SrAdyPTndoRLtqPvErjMg1 = default, Stride.Core.Mathematics.Matrix __slot_CEB5t3KYtP4PQ204eZquLv = default, bool Enabled = default, Stride.Graphics.Texture Default_Texture = default, VL.Lib.Collections.Spread<Stride.Engine.LightComponent> __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = default, _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity_U6Td4GgbZlIOaTS8Zr1OUe = default, VL.Core.IVLNode __node_J9xUUebJeZZMdImu814Cr7 = default, VL.Core.IVLNode __node_T1vcBetbfeKP2V8WFXYbgx = default, VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)> __cache_SawaccE113PPQQtReQpsrq = default, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowMapNodes ShadowMapState = default, global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = default, _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = default, _VL_Stride_Games_.Stride.Utils.GameHost Game_P8VL7Ah8QbHQKytETmuNdS = default, _CoreLibBasics_.Control.OpenControl OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = default, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.SetupLightState SetupLightNode = default, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowState __if_LVinnnUwOxYPWE3rYaq9z3 = default, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ProjectiveTextureState __if_MAwPUBaNgdoLmBenQEDe16 = default) : 
            base(__context__, __identity__)
            {
                this.LightColor = LightColor;
                this.__slot_UgGcBnD59OmMCK48eauV0e = __slot_UgGcBnD59OmMCK48eauV0e;
                this.__slot_MFPrLWRkOXLOaxw1QcO8s5 = __slot_MFPrLWRkOXLOaxw1QcO8s5;
                this.__slot_EOtU4FMqtseLT1Q1rtbsMv = __slot_EOtU4FMqtseLT1Q1rtbsMv;
                this.__slot_GuRToSnER3pL4VVM15txkf = __slot_GuRToSnER3pL4VVM15txkf;
                this.__slot_SrAdyPTndoRLtqPvErjMg1 = __slot_SrAdyPTndoRLtqPvErjMg1;
                this.__slot_CEB5t3KYtP4PQ204eZquLv = __slot_CEB5t3KYtP4PQ204eZquLv;
                this.Enabled = Enabled;
                this.Default_Texture = Default_Texture;
                this.__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy;
                this.Entity_U6Td4GgbZlIOaTS8Zr1OUe = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                this.__node_J9xUUebJeZZMdImu814Cr7 = __node_J9xUUebJeZZMdImu814Cr7;
                this.__node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                this.__cache_SawaccE113PPQQtReQpsrq = __cache_SawaccE113PPQQtReQpsrq;
                this.ShadowMapState = ShadowMapState;
                this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f;
                this.RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K;
                this.Game_P8VL7Ah8QbHQKytETmuNdS = Game_P8VL7Ah8QbHQKytETmuNdS;
                this.OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE;
                this.SetupLightNode = SetupLightNode;
                this.__if_LVinnnUwOxYPWE3rYaq9z3 = __if_LVinnnUwOxYPWE3rYaq9z3;
                this.__if_MAwPUBaNgdoLmBenQEDe16 = __if_MAwPUBaNgdoLmBenQEDe16;
            }
            
            /// <summary>
            /// Builds the values from a name-to-value map. Each field takes the map's entry under
            /// its key when one is present and otherwise keeps its current value, and __WITH__ then
            /// decides whether to return this or a new Impl.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                return @__WITH__(VL.Core.CompilationHelper.GetValueOrExisting<Stride.Core.Mathematics.Color4>(values, "LightColor", ref this.LightColor), VL.Core.CompilationHelper.GetValueOrExisting<bool>(values, "__slot_UgGcBnD59OmMCK48eauV0e", ref this.__slot_UgGcBnD59OmMCK48eauV0e), VL.Core.CompilationHelper.GetValueOrExisting<bool>(values, "__slot_MFPrLWRkOXLOaxw1QcO8s5", ref this.__slot_MFPrLWRkOXLOaxw1QcO8s5), VL.Core.CompilationHelper.GetValueOrExisting<bool>(values, "__slot_EOtU4FMqtseLT1Q1rtbsMv", ref this.__slot_EOtU4FMqtseLT1Q1rtbsMv), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_GuRToSnER3pL4VVM15txkf", ref this.__slot_GuRToSnER3pL4VVM15txkf), VL.Core.CompilationHelper.GetValueOrExisting<Stride.Core.Mathematics.Matrix>(values, "__slot_SrAdyPTndoRLtqPvErjMg1", ref this.__slot_SrAdyPTndoRLtqPvErjMg1), VL.Core.CompilationHelper.GetValueOrExisting<Stride.Core.Mathematics.Matrix>(values, "__slot_CEB5t3KYtP4PQ204eZquLv", ref this.__slot_CEB5t3KYtP4PQ204eZquLv), VL.Core.CompilationHelper.GetValueOrExisting<bool>(values, "Enabled", ref this.Enabled), VL.Core.CompilationHelper.GetValueOrExisting<Stride.Graphics.Texture>(values, "Default_Texture", ref this.Default_Texture), VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<Stride.Engine.LightComponent>>(values, "__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy", ref this.__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy), VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv>(values, "Entity_U6Zi3BdfQdVIvBS0Rt9PJp", ref this.Entity_U6Td4GgbZlIOaTS8Zr1OUe), VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__node_J9xUUebJeZZMdImu814Cr7", ref this.__node_J9xUUebJeZZMdImu814Cr7), VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__node_T1vcBetbfeKP2V8WFXYbgx", ref this.__node_T1vcBetbfeKP2V8WFXYbgx), VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)>>(values, "__cache_SawaccE113PPQQtReQpsrq", ref this.__cache_SawaccE113PPQQtReQpsrq), VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowMapNodes>(values, "ShadowMapState", ref this.ShadowMapState), VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C>(values, "ProjectorSpotLightHelper_CVDvPgVea0uJUcyoHVaO5x", ref this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f), VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C>(values, "RegisterGlobalHelper_Gnq298eXqBVQr2epJ8HP6C", ref this.RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K), VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Games_.Stride.Utils.GameHost>(values, "Game_P8WN7Xl2HjOUYltQFpkTbV", ref this.Game_P8VL7Ah8QbHQKytETmuNdS), VL.Core.CompilationHelper.GetValueOrExisting<_CoreLibBasics_.Control.OpenControl>(values, "OnOpen_Bo8zD1Qer3tJ5HnKRc6tbA", ref this.OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE), VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.SetupLightState>(values, "SetupLightNode", ref this.SetupLightNode), VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowState>(values, "__if_LVinnnUwOxYPWE3rYaq9z3", ref this.__if_LVinnnUwOxYPWE3rYaq9z3), VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ProjectiveTextureState>(values, "__if_MAwPUBaNgdoLmBenQEDe16", ref this.__if_MAwPUBaNgdoLmBenQEDe16));
            }
            
            /// <summary>
            /// In an immutable context, this returns this when nothing differs and otherwise
            /// returns a new Impl that shares the context and identity. In a mutable context it
            /// overwrites the fields and returns this. Create and CreateDefault both set the
            /// context to mutable.
            /// </summary>
            internal ProjectorSimulator_C.Impl @__WITH__(Stride.Core.Mathematics.Color4 LightColor, bool __slot_UgGcBnD59OmMCK48eauV0e, bool __slot_MFPrLWRkOXLOaxw1QcO8s5, bool __slot_EOtU4FMqtseLT1Q1rtbsMv, float __slot_GuRToSnER3pL4VVM15txkf, Stride.Core.Mathematics.Matrix __slot_SrAdyPTndoRLtqPvErjMg1, Stride.Core.Mathematics.Matrix __slot_CEB5t3KYtP4PQ204eZquLv, bool Enabled, Stride.Graphics.Texture Default_Texture, VL.Lib.Collections.Spread<Stride.Engine.LightComponent> __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy, _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity_U6Td4GgbZlIOaTS8Zr1OUe, VL.Core.IVLNode __node_J9xUUebJeZZMdImu814Cr7, VL.Core.IVLNode __node_T1vcBetbfeKP2V8WFXYbgx, VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)> __cache_SawaccE113PPQQtReQpsrq, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowMapNodes ShadowMapState, global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f, _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K, _VL_Stride_Games_.Stride.Utils.GameHost Game_P8VL7Ah8QbHQKytETmuNdS, _CoreLibBasics_.Control.OpenControl OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.SetupLightState SetupLightNode, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ShadowState __if_LVinnnUwOxYPWE3rYaq9z3, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.ProjectiveTextureState __if_MAwPUBaNgdoLmBenQEDe16)
            {
                if (this.__GetContext__().IsImmutable)
                {
                    // Value fields are compared with ==, and the two matrices with
                    // EqualityComparer.Default. Every reference field is compared by identity, so
                    // an equal but distinct spread, node or state object still counts as a change
                    // and forces a new Impl.
                    if (LightColor == this.LightColor && __slot_UgGcBnD59OmMCK48eauV0e == this.__slot_UgGcBnD59OmMCK48eauV0e && __slot_MFPrLWRkOXLOaxw1QcO8s5 == this.__slot_MFPrLWRkOXLOaxw1QcO8s5 && __slot_EOtU4FMqtseLT1Q1rtbsMv == this.__slot_EOtU4FMqtseLT1Q1rtbsMv && __slot_GuRToSnER3pL4VVM15txkf == this.__slot_GuRToSnER3pL4VVM15txkf && System.Collections.Generic.EqualityComparer<Stride.Core.Mathematics.Matrix>.Default.Equals(__slot_SrAdyPTndoRLtqPvErjMg1, this.__slot_SrAdyPTndoRLtqPvErjMg1) && System.Collections.Generic.EqualityComparer<Stride.Core.Mathematics.Matrix>.Default.Equals(__slot_CEB5t3KYtP4PQ204eZquLv, this.__slot_CEB5t3KYtP4PQ204eZquLv) && Enabled == this.Enabled && (object)Default_Texture == (object)this.Default_Texture && (object)__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy == (object)this.__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy && (object)Entity_U6Td4GgbZlIOaTS8Zr1OUe == (object)this.Entity_U6Td4GgbZlIOaTS8Zr1OUe && (object)__node_J9xUUebJeZZMdImu814Cr7 == (object)this.__node_J9xUUebJeZZMdImu814Cr7 && (object)__node_T1vcBetbfeKP2V8WFXYbgx == (object)this.__node_T1vcBetbfeKP2V8WFXYbgx && (object)__cache_SawaccE113PPQQtReQpsrq == (object)this.__cache_SawaccE113PPQQtReQpsrq && (object)ShadowMapState == (object)this.ShadowMapState && (object)ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f == (object)this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f && (object)RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K == (object)this.RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K && (object)Game_P8VL7Ah8QbHQKytETmuNdS == (object)this.Game_P8VL7Ah8QbHQKytETmuNdS && (object)OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE == (object)this.OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE && (object)SetupLightNode == (object)this.SetupLightNode && (object)__if_LVinnnUwOxYPWE3rYaq9z3 == (object)this.__if_LVinnnUwOxYPWE3rYaq9z3 && (object)__if_MAwPUBaNgdoLmBenQEDe16 == (object)this.__if_MAwPUBaNgdoLmBenQEDe16)
                    {
                        return this;
                    }
                    // The copy keeps the same identity, so VL treats it as the same instance in a
                    // new state.
                    return new ProjectorSimulator_C.Impl(this.__GetContext__(), this.__GetIdentity__(), LightColor, __slot_UgGcBnD59OmMCK48eauV0e, __slot_MFPrLWRkOXLOaxw1QcO8s5, __slot_EOtU4FMqtseLT1Q1rtbsMv, __slot_GuRToSnER3pL4VVM15txkf, __slot_SrAdyPTndoRLtqPvErjMg1, __slot_CEB5t3KYtP4PQ204eZquLv, Enabled, Default_Texture, __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy, Entity_U6Td4GgbZlIOaTS8Zr1OUe, __node_J9xUUebJeZZMdImu814Cr7, __node_T1vcBetbfeKP2V8WFXYbgx, __cache_SawaccE113PPQQtReQpsrq, ShadowMapState, ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f, RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K, Game_P8VL7Ah8QbHQKytETmuNdS, OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE, SetupLightNode, __if_LVinnnUwOxYPWE3rYaq9z3, __if_MAwPUBaNgdoLmBenQEDe16);
                }
                // Mutable path: fields are overwritten in place, so existing references to this
                // Impl see the new values.
                this.LightColor = LightColor;
                this.__slot_UgGcBnD59OmMCK48eauV0e = __slot_UgGcBnD59OmMCK48eauV0e;
                this.__slot_MFPrLWRkOXLOaxw1QcO8s5 = __slot_MFPrLWRkOXLOaxw1QcO8s5;
                this.__slot_EOtU4FMqtseLT1Q1rtbsMv = __slot_EOtU4FMqtseLT1Q1rtbsMv;
                this.__slot_GuRToSnER3pL4VVM15txkf = __slot_GuRToSnER3pL4VVM15txkf;
                this.__slot_SrAdyPTndoRLtqPvErjMg1 = __slot_SrAdyPTndoRLtqPvErjMg1;
                this.__slot_CEB5t3KYtP4PQ204eZquLv = __slot_CEB5t3KYtP4PQ204eZquLv;
                this.Enabled = Enabled;
                this.Default_Texture = Default_Texture;
                this.__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy;
                this.Entity_U6Td4GgbZlIOaTS8Zr1OUe = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                this.__node_J9xUUebJeZZMdImu814Cr7 = __node_J9xUUebJeZZMdImu814Cr7;
                this.__node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                this.__cache_SawaccE113PPQQtReQpsrq = __cache_SawaccE113PPQQtReQpsrq;
                this.ShadowMapState = ShadowMapState;
                this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f;
                this.RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K;
                this.Game_P8VL7Ah8QbHQKytETmuNdS = Game_P8VL7Ah8QbHQKytETmuNdS;
                this.OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE;
                this.SetupLightNode = SetupLightNode;
                this.__if_LVinnnUwOxYPWE3rYaq9z3 = __if_LVinnnUwOxYPWE3rYaq9z3;
                this.__if_MAwPUBaNgdoLmBenQEDe16 = __if_MAwPUBaNgdoLmBenQEDe16;
                return this;
            }
            
            public override ProjectorSimulator_C __Create__(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when too little stack remains, rather
                // than letting deeply nested creation overflow the stack.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // Every field is reset first, so a repeated __Create__ starts from the same
                // baseline before the builders below replace the Stride objects.
                LightColor = _CoreLibBasics_.Color.RGBA._Operations_.CreateDefault();
                __slot_UgGcBnD59OmMCK48eauV0e = default;
                __slot_MFPrLWRkOXLOaxw1QcO8s5 = default;
                __slot_EOtU4FMqtseLT1Q1rtbsMv = default;
                __slot_GuRToSnER3pL4VVM15txkf = default;
                __slot_SrAdyPTndoRLtqPvErjMg1 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                __slot_CEB5t3KYtP4PQ204eZquLv = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                Enabled = default;
                Default_Texture = default;
                __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Stride.Engine.LightComponent>();
                Entity_U6Td4GgbZlIOaTS8Zr1OUe = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.CreateDefault();
                __node_J9xUUebJeZZMdImu814Cr7 = default;
                __node_T1vcBetbfeKP2V8WFXYbgx = default;
                __cache_SawaccE113PPQQtReQpsrq = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View), global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.__WITNESS__>();
                ShadowMapState = default;
                ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C.CreateDefault();
                RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.CreateDefault();
                Game_P8VL7Ah8QbHQKytETmuNdS = _VL_Stride_Games_.Stride.Utils.GameHost.CreateDefault();
                OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = _CoreLibBasics_.Control.OpenControl.CreateDefault();
                SetupLightNode = default;
                __if_LVinnnUwOxYPWE3rYaq9z3 = default;
                __if_MAwPUBaNgdoLmBenQEDe16 = default;
                // Despite their names, these locals carry the entity name, the texture asset path
                // and the initial Enabled value.
                var __enabledInput__1 = DefaultName;
                var __titleInput__1 = DefaultTexturePath;
                var __enabledDefault__1 = DefaultEnabled;
                // The LightComponent node is created under a sub-context of Node_Context. Its
                // first output is the component that the entity is built with.
                VL.Core.IVLNode __node = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280018u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)), "LightComponent", "Stride.Lights.Advanced");
                __node_J9xUUebJeZZMdImu814Cr7 = __node;
                Stride.Engine.LightComponent __0_OutputPin__;
                VL.Core.CompilationHelper.ReadPin<Stride.Engine.LightComponent>(__node.Outputs[0], out __0_OutputPin__);
                __node_J9xUUebJeZZMdImu814Cr7 = __node;
                // The builder is seeded with the current spread and a capacity of 1. After Add and
                // Commit, the spread holds exactly the one LightComponent.
                VL.Core.CompilerServices.CollectionBuilders.SpreadBuilder<Stride.Engine.LightComponent>
                	__0_SpreadBuilder__ = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Stride.Engine.LightComponent>(__pin_group_Input_VplwHiL3nAvNUWuSgBPcGy, 1);
                __0_SpreadBuilder__.Add(__0_OutputPin__);
                VL.Lib.Collections.Spread<Stride.Engine.LightComponent> __0_OutputPin_1__ = __0_SpreadBuilder__.Commit();
                __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = __0_OutputPin_1__;
                VL.Lib.Collections.Spread<Stride.Engine.LightComponent> __0_Input__;
                _VL_Collections_.Collections.Spread._Operations_.FromValue<Stride.Engine.LightComponent>(__0_OutputPin_1__, out __0_Input__);
                System.Collections.Generic.IEnumerable<Stride.Engine.EntityComponent> __1_Input__ = __0_Input__;
                // The entity is created with DefaultName and a component list made of the single
                // LightComponent. Update later sets its pose and enabled state.
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv __0_State__ = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "U6Zi3BdfQdVIvBS0Rt9PJp", 280002u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)), __enabledInput__1, __1_Input__);
                Entity_U6Td4GgbZlIOaTS8Zr1OUe = __0_State__;
                _VL_Stride_Games_.Stride.Utils.GameHost __2_State__ = _VL_Stride_Games_.Stride.Utils.GameHost.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "P8WN7Xl2HjOUYltQFpkTbV", 280254u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)));
                Game_P8VL7Ah8QbHQKytETmuNdS = __2_State__;
                Stride.Engine.Game __2_Game__;
                // The GameHost is updated once, only to obtain the Game instance that LoadAsset
                // needs.
                _VL_Stride_Games_.Stride.Utils.GameHost __2_OutputPin__ = __2_State__.Update(out __2_Game__);
                Game_P8VL7Ah8QbHQKytETmuNdS = __2_OutputPin__;
                Stride.Core.Serialization.Contents.ContentManager __2_ContentManager__ = default;
                Stride.Graphics.Texture __3_Output__;
                // A default ContentManager is passed along with the game. The texture found at
                // DefaultTexturePath becomes Default_Texture.
                _VL_Stride_Runtime_TypeForwards_.Stride.API.Games.Utils.Advanced._Operations_.LoadAsset<Stride.Engine.Game, Stride.Graphics.Texture>(__2_Game__, __2_ContentManager__, __titleInput__1, out __3_Output__);
                Default_Texture = __3_Output__;
                Enabled = __enabledDefault__1;
                // The LightSpot node is created here, but its output is not yet fed to the
                // LightComponent. That link is written on every Update.
                VL.Core.IVLNode __3_OutputPin__ = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280026u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)), "LightSpot", "Stride.Lights.Advanced.LightTypes");
                __node_T1vcBetbfeKP2V8WFXYbgx = __3_OutputPin__;
                // The helper, the global registration and the OpenControl are created only here
                // and reused by every Update. __CreateDefault__ leaves them as library defaults.
                global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C __4_State__ = global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "CVDvPgVea0uJUcyoHVaO5x", 280239u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)));
                ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = __4_State__;
                _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C __5_State__ = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "Gnq298eXqBVQr2epJ8HP6C", 280251u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)));
                RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = __5_State__;
                _CoreLibBasics_.Control.OpenControl __6_State__ = _CoreLibBasics_.Control.OpenControl.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "Bo8zD1Qer3tJ5HnKRc6tbA", 280276u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)));
                OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = __6_State__;
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Show_Helper_In, out Stride.Engine.Entity Entity_Out, out Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out)
            {
                var __enabledInput__0 = Enabled;
                var __colorInput__1 = LightColor;
                var __viewInput__1 = __slot_SrAdyPTndoRLtqPvErjMg1;
                var __enabledInput__2 = this.Enabled;
                // DefaultSpotSetting is captured here and written to LightSpot input 10 later in
                // this method.
                var __farPlaneInput__0 = DefaultSpotSetting;
                // Snapshots of the three "already set up" slots, taken before this frame's default
                // calls. The ANDNOT gates below use these values, not any value a default call
                // writes this frame.
                var __enabledDefault__0 = __slot_UgGcBnD59OmMCK48eauV0e;
                var __enabledDefault__1 = __slot_MFPrLWRkOXLOaxw1QcO8s5;
                var __enabledDefault__2 = __slot_EOtU4FMqtseLT1Q1rtbsMv;
                // The helper is shown only while the projector is enabled and the caller asks for
                // it. For example, Enabled false with Show_Helper_In true gives false.
                bool __0_OutputPin__ = __enabledInput__0 & Show_Helper_In;
                // Reads the cache outputs without recomputing. Values produced by a default
                // SetupLight later in this same call show up only from the next Update. Before any
                // SetupLight, these are the __WITNESS__ defaults.
                System.ValueTuple<Stride.Core.Mathematics.Matrix, float, Stride.Core.Mathematics.Matrix> __1_Output__ = this.__cache_SawaccE113PPQQtReQpsrq.Outputs;
                var __1_Projection__ = __1_Output__.Item1;
                var __1_View__ = __1_Output__.Item3;
                Stride.Core.Mathematics.Matrix __1_Mult__ = __1_View__;
                bool __2_Input__ = true;
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv set__3_Input__1 = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                // The entity pose comes from the cache's third output, FrustumBaseMatrix times the
                // translated View_In, and is reapplied every frame.
                if (__2_Input__ == true)
                {
                	 set__3_Input__1 = set__3_Input__1.SetTransformation(__1_Mult__);
                	 Entity_U6Td4GgbZlIOaTS8Zr1OUe = set__3_Input__1;
                }
                bool __2_Input___1__ = true;
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv set__3_Input___1__1 = set__3_Input__1;
                // The Enabled flag is reapplied every frame, so the entity follows the latest
                // SetEnabled without extra calls.
                if (__2_Input___1__ == true)
                {
                	 set__3_Input___1__1 = set__3_Input__1.SetEnabled(__enabledInput__2);
                	 Entity_U6Td4GgbZlIOaTS8Zr1OUe = set__3_Input___1__1;
                }
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv get__5_Input__1 = set__3_Input___1__1;
                Stride.Engine.Entity __5_Output__1 = default;
                // Fetches the underlying Stride entity. It is given to the helper and returned as
                // Entity_Out.
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv __3_Output__3 = get__5_Input__1.GetEntity(ref __5_Output__1);
                Entity_U6Td4GgbZlIOaTS8Zr1OUe = __3_Output__3;
                __slot_CEB5t3KYtP4PQ204eZquLv = __1_Projection__;
                global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C __7_Output__ = this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f;
                bool __7_Input___3__ = true;
                if (__7_Input___3__ == true)
                {
                	 // The helper gets the Stride entity, the stored colour, the visibility flag,
                	 // the last View_In and the view-projection. The returned instance replaces
                	 // the stored one.
                	 __7_Output__ = this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f.Update(__5_Output__1, __colorInput__1, __0_OutputPin__, __viewInput__1, __1_Projection__);
                	 this.ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = __7_Output__;
                }
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[10], ref __farPlaneInput__0);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                Stride.Rendering.Lights.LightSpot __8_Input__;
                // Reads the LightSpot output and writes it into LightComponent input 0. This keeps
                // the component pointing at the current light object after any pin changes.
                VL.Core.CompilationHelper.ReadPin<Stride.Rendering.Lights.LightSpot>(__node_T1vcBetbfeKP2V8WFXYbgx.Outputs[0], out __8_Input__);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                Stride.Rendering.Lights.ILight set__9_Input__1 = __8_Input__;
                VL.Core.CompilationHelper.WritePin<Stride.Rendering.Lights.ILight>(__node_J9xUUebJeZZMdImu814Cr7.Inputs[0], ref set__9_Input__1);
                __node_J9xUUebJeZZMdImu814Cr7 = __node_J9xUUebJeZZMdImu814Cr7;
                _VL_Stride_Engine_.Stride.Cameras.Advanced.IHelper_I set__10_Input__1 = __7_Output__;
                // Registers the helper, as returned from its Update this frame, through
                // RegisterGlobalHelper_C, and keeps the instance that comes back.
                _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C __10_Output__ = this.RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K.Update(set__10_Input__1);
                RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = __10_Output__;
                bool __11_Input__ = false;
                _CoreLibBasics_.Control.OpenControl __12_Output__;
                bool __12_Changed__ = default;
                // OpenControl is updated with a constant false input, and only its change flag is
                // used below.
                __12_Output__ = this.OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE.Update(__11_Input__, ref __12_Changed__);
                OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = __12_Output__;
                bool __12_Output___1__ = default;
                // True only when the change flag is set and the light-setup slot is still false.
                // For example, changed true with the slot true gives false, so the defaults are
                // skipped.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(__12_Changed__, __enabledDefault__0, ref __12_Output___1__);
                // The stored state is restored into this context. When the result is null, it is
                // created on first entry into the block, which serves only as a marker that the
                // block has run.
                SetupLightState __13_State__ = VL.Core.CompilationHelper.Restore<ProjectorSimulator_C.Impl.SetupLightState>((object)SetupLightNode, this.__GetContext__(), typeof(ProjectorSimulator_C.Impl.__WITNESS__));
                bool __14_Output__ = default;
                ShadowState __14_State__;
                bool __15_Output__ = default;
                ProjectiveTextureState __15_State__;
                if (__12_Output___1__)
                {
                    if (__13_State__ is null)
                        __13_State__ = new ProjectorSimulator_C.Impl.SetupLightState(this.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    // The default call goes through the proxy in __SELF__, not through this. Its
                    // returned instance is dropped, which is harmless here because the mutable
                    // Impl returns itself.
                    global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __16_Instance__ = this.__SELF__;
                    // These arguments match SetupLight's serialized defaults: white, intensity 1,
                    // range 5, offsets 0 and 0.5, shifts 0, aspect, throw and far plane all 1.
                    // SetupLight then sets the slot to true, which stops later frames from
                    // repeating the call.
                    Stride.Core.Mathematics.Color4 __16_Color_In__ = DefaultSetupColor;
                    float __16_Intensity_In__ = 1f;
                    float __16_Range_In__ = 5f;
                    Stride.Core.Mathematics.Matrix __16_View_In__ = DefaultSetupView;
                    float __16_Offset_X_In__ = 0f;
                    float __16_Shift_X_In__ = 0f;
                    float __16_Offset_Y_In__ = 0.5f;
                    float __16_Shift_Y_In__ = 0f;
                    float __16_Aspect_Ratio_In__ = 1f;
                    float __16_Throw_Ratio_In__ = 1f;
                    float __16_Far_Plane_In__ = 1f;
                    __16_Instance__.SetupLight(__16_Color_In__, __16_Intensity_In__, __16_Range_In__, __16_View_In__, __16_Offset_X_In__, __16_Shift_X_In__, __16_Offset_Y_In__, __16_Shift_Y_In__, __16_Aspect_Ratio_In__, __16_Throw_Ratio_In__, __16_Far_Plane_In__);
                    __13_State__ = __13_State__;
                    SetupLightNode = __13_State__;
                }
                // The same gate for shadows. SetShadow with a null map and the default flag on
                // makes the Impl build its own 5x5 PCF shadow map.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(__12_Changed__, __enabledDefault__1, ref __14_Output__);
                __14_State__ = VL.Core.CompilationHelper.Restore<ProjectorSimulator_C.Impl.ShadowState>((object)__if_LVinnnUwOxYPWE3rYaq9z3, this.__GetContext__(), typeof(ProjectorSimulator_C.Impl.__WITNESS__));
                if (__14_Output__)
                {
                    if (__14_State__ is null)
                        __14_State__ = new ProjectorSimulator_C.Impl.ShadowState(this.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __17_Instance__ = this.__SELF__;
                    Stride.Rendering.Lights.LightStandardShadowMap __17_Shadow_In__ = default;
                    bool __17_Enable_Default_Shadow_In__ = true;
                    __17_Instance__.SetShadow(__17_Shadow_In__, __17_Enable_Default_Shadow_In__);
                    __14_State__ = __14_State__;
                    __if_LVinnnUwOxYPWE3rYaq9z3 = __14_State__;
                }
                // The same gate for the projective texture. A null texture here makes
                // SetupProjectiveTexture fall back to Default_Texture, with UV scale 1,1, offset
                // 0,0, mip scale 0 and the default flip mode.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(__12_Changed__, __enabledDefault__2, ref __15_Output__);
                __15_State__ = VL.Core.CompilationHelper.Restore<ProjectorSimulator_C.Impl.ProjectiveTextureState>((object)__if_MAwPUBaNgdoLmBenQEDe16, this.__GetContext__(), typeof(ProjectorSimulator_C.Impl.__WITNESS__));
                if (__15_Output__)
                {
                    if (__15_State__ is null)
                        __15_State__ = new ProjectorSimulator_C.Impl.ProjectiveTextureState(this.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __18_Instance__ = this.__SELF__;
                    Stride.Core.Mathematics.Vector2 __18_UVScale_In__ = DefaultUVScale;
                    Stride.Core.Mathematics.Vector2 __18_UVOffset_In__ = DefaultUVOffset;
                    float __18_Mip_Map_Scale_In__ = 0f;
                    Stride.Graphics.Texture __18_Projective_Texture_In__ = default;
                    Stride.Rendering.Lights.LightSpot.FlipModeEnum __18_Flip_Mode_In__ = default;
                    __18_Instance__.SetupProjectiveTexture(__18_UVScale_In__, __18_UVOffset_In__, __18_Mip_Map_Scale_In__, __18_Projective_Texture_In__, __18_Flip_Mode_In__);
                    __15_State__ = __15_State__;
                    __if_MAwPUBaNgdoLmBenQEDe16 = __15_State__;
                }
                // Both outputs come from before this frame's default calls, so they lag one Update
                // behind any setup those calls performed.
                Entity_Out = __5_Output__1;
                Projector_Frustum_ViewProjection_Out = __1_Projection__;
                return this;
            }
            
            /// <summary>
            /// Writes the flag to LightComponent input 2 straight away. The entity and helper pick
            /// up the Enabled field on the next Update.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enabled_In)
            {
                var set__21_Input__ = Enabled_In;
                VL.Core.CompilationHelper.WritePin<bool>(__node_J9xUUebJeZZMdImu814Cr7.Inputs[2], ref set__21_Input__);
                __node_J9xUUebJeZZMdImu814Cr7 = __node_J9xUUebJeZZMdImu814Cr7;
                Enabled = Enabled_In;
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetName(string Name_In)
            {
                // Renames the wrapped entity in place. Nothing else reads the name, so the change
                // takes effect at once.
                var set__22_Input__1 = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                bool __30_Input__1 = true;
                if (__30_Input__1 == true)
                {
                	 set__22_Input__1 = set__22_Input__1.SetName(Name_In);
                	 Entity_U6Td4GgbZlIOaTS8Zr1OUe = set__22_Input__1;
                }
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetComponent(VL.Lib.Collections.Spread<Stride.Engine.EntityComponent> Component_In)
            {
                // Passes the spread to the entity wrapper's SetComponents and keeps the wrapper
                // that comes back.
                var set__23_Input__1 = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                bool __31_Input__1 = true;
                if (__31_Input__1 == true)
                {
                	 set__23_Input__1 = set__23_Input__1.SetComponents(Component_In);
                	 Entity_U6Td4GgbZlIOaTS8Zr1OUe = set__23_Input__1;
                }
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetEntities(VL.Lib.Collections.Spread<Stride.Engine.Entity> Children_In)
            {
                // Passes the spread to the entity wrapper's SetEntities and keeps the wrapper that
                // comes back.
                var set__24_Input__1 = Entity_U6Td4GgbZlIOaTS8Zr1OUe;
                bool __32_Input__1 = true;
                if (__32_Input__1 == true)
                {
                	 set__24_Input__1 = set__24_Input__1.SetEntities(Children_In);
                	 Entity_U6Td4GgbZlIOaTS8Zr1OUe = set__24_Input__1;
                }
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetupLight([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1, 1, 1", false)] Stride.Core.Mathematics.Color4 Color_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Intensity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("5", false)] float Range_In, Stride.Core.Mathematics.Matrix View_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Offset_X_In, float Shift_X_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0.5", false)] float Offset_Y_In, float Shift_Y_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Aspect_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Throw_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Far_Plane_In)
            {
                // SpotAngleSpread and DefaultLightSetupEnabled are read once at entry. The latter
                // is stored into the setup slot at the end.
                var __angleSpread__1 = SpotAngleSpread;
                var __setupDone__2 = DefaultLightSetupEnabled;
                // Colour and range go straight to LightSpot inputs 0 and 2, every call, whether or
                // not the frustum is recomputed.
                VL.Core.CompilationHelper.WritePin<Stride.Core.Mathematics.Color4>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[0], ref Color_In);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[2], ref Range_In);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                // Both values are constant, so the recompute branch depends only on InputsChanged,
                // and DisposeOutputs never runs.
                int __35_SelectInput__ = 0;
                bool __35_Init__ = false;
                var cache__35_A__ = __cache_SawaccE113PPQQtReQpsrq;
                // The cache key holds all eight inputs that affect the frustum. Colour, range and
                // intensity are left out, so changing only those never recomputes the matrices.
                System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>> __35_B__ = new System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>(View_In, Offset_X_In, Shift_X_In, Offset_Y_In, Shift_Y_In, Aspect_Ratio_In, Throw_Ratio_In, new System.ValueTuple<float>(Far_Plane_In));
                (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View) __35_Output__ = cache__35_A__.Outputs;
                ProjectorSimulator_C.Impl.LightFrustumCache __35_State__;
                float YFac, Y, num, num2, num3, num4;
                Stride.Core.Mathematics.Matrix Projection;
                float x_1, y_1, x, x_2, x_3, x_4, x_5, y, y_2, y_3, num5;
                Stride.Core.Mathematics.Vector3 Translation_Out;
                Stride.Core.Mathematics.Matrix Translated_Out = default;
                float Angle;
                // The recompute runs when any key item differs from the stored key. When nothing
                // changed, the else branch keeps the old outputs, and Angle below is read from
                // them.
                if (__35_SelectInput__ != 0 || cache__35_A__.InputsChanged(__35_B__))
                {
                	if (__35_Init__)
                 		cache__35_A__.DisposeOutputs();
                	// The LightFrustumCache state is restored from the cache, or created when
                	// null. It records the last inputs and the product of aspect and throw ratio.
                	__35_State__ = VL.Core.CompilationHelper.Restore<ProjectorSimulator_C.Impl.LightFrustumCache>((object)cache__35_A__.State, this.__GetContext__(), typeof(ProjectorSimulator_C.Impl.__WITNESS__));
                	if (__35_State__ is null)
                    	__35_State__ = new ProjectorSimulator_C.Impl.LightFrustumCache(this.__GetContext__(), VL.Core.VLObject.NewIdentity());
                	__35_State__.SpotOffsetX = Offset_X_In;
                	__35_State__.__slot_UdkpLKBDyfIQbrWNSS0mB8 = Shift_X_In;
                	// Horizontal bounds are the combined offset ±0.5, scaled by aspect. For
                	// example, offset 0, shift 0 and aspect 16/9 give left -0.889 and right 0.889.
                	// Offset 0.2 moves both by 0.2×1.778, giving -0.533 and 1.244.
                	YFac = Offset_X_In + Shift_X_In;
                	Y = -0.5f;
                	float xx1 = YFac + Y;
                	__35_State__.__slot_NRc8qI6CYL0NaZgTy05L40 = Aspect_Ratio_In;
                	num = xx1 * Aspect_Ratio_In;
                	num2 = 0.5f;
                	num3 = (YFac + num2) * Aspect_Ratio_In;
                	__35_State__.__slot_D4JZ5feLMXeNZwhZweC8j2 = Offset_Y_In;
                	__35_State__.ShiftY = Shift_Y_In;
                	// Vertical bounds are the combined offset ±0.5 and are not scaled. With the
                	// default Offset_Y_In of 0.5, bottom is 0 and top is 1, so the window lies
                	// entirely above the axis.
                	float xx2 = Offset_Y_In + Shift_Y_In;
                	num4 = -0.5f;
                	x_1 = xx2 + num4;
                	y_1 = 0.5f;
                	x = xx2 + y_1;
                	__35_State__.__slot_Pny73ywDDR6PEph9P3UVaf = Far_Plane_In;
                	__35_State__.__slot_RWdmYq5CbTBM5X9btlW4xl = Throw_Ratio_In;
                	// The distance handed to the projection is aspect × throw. The bounds span
                	// Aspect_Ratio_In across, so distance over width equals Throw_Ratio_In. For
                	// example, aspect 1.778 and throw 1.5 give a distance of 2.667 over a width of
                	// 1.778.
                	x_2 = Aspect_Ratio_In * Throw_Ratio_In;
                	__35_State__.__slot_P0p0hHyXfAJO22bOrrZdra = x_2;
                	// Right-handed off-centre perspective, with near plane DefaultNearPlane (0.01)
                	// and far plane Far_Plane_In.
                	VL.Lib.Mathematics.MatrixNodes.PerspectiveOffCenterDistanceRH(num, num3, x_1, x, LightFrustumCache.DefaultNearPlane, Far_Plane_In, x_2, out Projection);
                	// DefaultIntensity (1) serves only as the numerator here, so x_5 equals 1 /
                	// (aspect × throw). For example, aspect 2 and throw 0.5 give x_5 = 1.
                	x_3 = LightFrustumCache.DefaultIntensity / Aspect_Ratio_In;
                	x_4 = 1f / Throw_Ratio_In;
                	x_5 = x_3 * x_4;
                	// Multiplying x_5 back by aspect leaves 1 / throw ratio. The horizontal
                	// translation is therefore YFac / throw, scaled by far plane like the vertical.
                	y = x_5 * Aspect_Ratio_In;
                	y_2 = YFac * y * Far_Plane_In;
                	// Vertical translation is the combined Y offset over aspect × throw, times the
                	// far plane. With the defaults (0.5, aspect 1, throw 1, far 1) the pose moves
                	// by (0, 0.5, 0). With far 3 it moves by (0, 1.5, 0).
                	y_3 = xx2 * x_5 * Far_Plane_In;
                	num5 = 0f;
                	Translation_Out = new Stride.Core.Mathematics.Vector3(y_2, y_3, num5);
                	// The offsets move View_In itself, which yields the entity pose. The
                	// projection is built from the untranslated View_In.
                	_CoreLibBasics_._3D.Transform._Operations_.Translate(View_In, Translation_Out, ref Translated_Out);
                	Stride.Core.Mathematics.Matrix Inverted_Out;
                	// View_In is treated as the projector's world pose. Its inverse times the
                	// projection gives the view-projection returned by Update. A singular View_In
                	// leaves the inverse undefined.
                	Stride.Core.Mathematics.Matrix.Invert(ref View_In, out Inverted_Out);
                	Stride.Core.Mathematics.Matrix Mult_Out;
                	Stride.Core.Mathematics.Matrix.Multiply(ref Inverted_Out, ref Projection, out Mult_Out);
                	Stride.Core.Mathematics.Matrix Base_Matrix = FrustumBaseMatrix;
                	Stride.Core.Mathematics.Matrix Mult_Out2;
                	Stride.Core.Mathematics.Matrix.Multiply(ref Base_Matrix, ref Translated_Out, out Mult_Out2);
                	// The cone angle is Atan2(0.5 / length, Far_Plane_In), where length is aspect
                	// × throw / far. Far cancels, leaving atan(0.5 / (aspect × throw)). For aspect
                	// 1 and throw 1, that is 0.4636 rad, or 0.0738 cycles.
                	float length = x_2 / Far_Plane_In;
                	float z_1 = VL.Lib.Primitive.Float32Extensions.RadiansToCycles(VL.Lib.Primitive.Float32Extensions.Atan2(0.5f / length, Far_Plane_In));
                	// Doubling turns the half-angle into the full angle. In the example, 0.1476
                	// cycles, about 53.13 degrees.
                	float y_4 = 2f;
                	float num6 = z_1 * y_4;
                	__35_State__ = __35_State__;
                	// The tuple order is view-projection, angle, entity pose, which matches the
                	// named cache outputs that Update reads as Item1 and Item3.
                	__35_Output__ = (Mult_Out, num6, Mult_Out2);
                	// Stores the new key, state and outputs. Update reads these outputs on its
                	// next run.
                	cache__35_A__ = cache__35_A__.Update(__35_B__, this.__GetContext__().IsImmutable, __35_Init__, __35_State__, __35_Output__);
                }
                else
                {
                	// Nothing changed, so only the key bookkeeping is updated, and the outputs
                	// read before this branch are kept.
                	cache__35_A__.Update(__35_B__, this.__GetContext__().IsImmutable, __35_Init__);
                }
                Angle = __35_Output__.Angle;
                __cache_SawaccE113PPQQtReQpsrq = cache__35_A__;
                __slot_GuRToSnER3pL4VVM15txkf = Angle;
                var __36_A__ = Angle;
                var __36_B__ = 0.5f;
                // Inner and outer values are the angle minus and plus half of SpotAngleSpread,
                // converted from cycles to degrees. With an angle of 0.1476 and a spread of 0.02,
                // they are 49.53 and 56.73 degrees.
                var __36_Output__ = __36_A__ - (__angleSpread__1 * __36_B__);
                var __37_Input__ = __36_Output__;
                float __37_Output__ = VL.Lib.Primitive.Float32Extensions.CyclesToDegree(__37_Input__);
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[3], ref __37_Output__);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var __38_A__ = Angle;
                var __38_B__ = 0.5f;
                var __38_Output__ = __38_A__ + (__angleSpread__1 * __38_B__);
                var __39_Input__ = __38_Output__;
                float __39_Output__ = VL.Lib.Primitive.Float32Extensions.CyclesToDegree(__39_Input__);
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[4], ref __39_Output__);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var set__40_Input__ = Aspect_Ratio_In;
                // Aspect ratio goes to LightSpot input 9 and far plane to input 11, on every call.
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[9], ref set__40_Input__);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[11], ref Far_Plane_In);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                LightColor = Color_In;
                var set__41_Input__ = Intensity_In;
                // Intensity goes to the LightComponent, not the LightSpot, through input 1.
                VL.Core.CompilationHelper.WritePin<float>(__node_J9xUUebJeZZMdImu814Cr7.Inputs[1], ref set__41_Input__);
                __node_J9xUUebJeZZMdImu814Cr7 = __node_J9xUUebJeZZMdImu814Cr7;
                // The pose is stored for the helper, and the setup slot is set, which suppresses
                // Update's default SetupLight from then on.
                __slot_SrAdyPTndoRLtqPvErjMg1 = View_In;
                __slot_UgGcBnD59OmMCK48eauV0e = __setupDone__2;
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetShadow(Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enable_Default_Shadow_In)
            {
                var __oldShadowToEnable__0 = DefaultShadowEnabled;
                bool __43_HasValue__;
                bool __43_IsInvalid__;
                // IsAssigned reports whether the shadow map is a usable value. Only the IsInvalid
                // result feeds the gate below.
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned((object)Shadow_In, out __43_HasValue__, out __43_IsInvalid__);
                // A shadow map is built only when none is supplied and the caller allows the
                // default. A supplied map, or a disallowed default, passes Shadow_In through
                // unchanged.
                bool __44_Input__ = __43_IsInvalid__ & Enable_Default_Shadow_In;
                ProjectorSimulator_C.Impl.ShadowMapNodes __45_State__ = VL.Core.CompilationHelper.Restore<ProjectorSimulator_C.Impl.ShadowMapNodes>((object)ShadowMapState, this.__GetContext__(), typeof(ProjectorSimulator_C.Impl.__WITNESS__));
                Stride.Rendering.Lights.LightStandardShadowMap __45_Output__;
                if (__44_Input__)
                {
                	Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize __46_FilterType__;
                	Stride.Rendering.Lights.LightShadowMapFilterTypePcf __46_Output__;
                	float __48_DepthBias_in__;
                	Stride.Rendering.Lights.LightStandardShadowMap __47_OutputPin__;
                	// The two shadow nodes are created once and kept in ShadowMapState. Later
                	// default-shadow calls reuse them and rewrite only their pins.
                	if (__45_State__ is null)
                	{
                		VL.Core.IVLNode __node_JR7TSNe5ZSOL4Ky9IAWssc = VL.Core.CompilationHelper.CreateNodeById(this.__GetContext__().CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280210u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)), "LightStandardShadowMap", "Stride.Lights.Advanced.ShadowMaps");
                		VL.Core.IVLNode shadowFilterNode = VL.Core.CompilationHelper.CreateNodeById(this.__GetContext__().CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280218u, typeof(ProjectorSimulator_C.Impl.__WITNESS__)), "LightShadowMapFilterTypePcf", "Stride.Lights.Advanced.ShadowMaps");
                		__45_State__ = new ProjectorSimulator_C.Impl.ShadowMapNodes(this.__GetContext__(), VL.Core.VLObject.NewIdentity(), __node_JR7TSNe5ZSOL4Ky9IAWssc, shadowFilterNode);
                	}
                	// The PCF filter node receives ShadowFilterSize, and its output filter is fed
                	// into input 0 of the shadow-map node.
                	__46_FilterType__ = ShadowFilterSize;
                	VL.Core.CompilationHelper.WritePin<Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>(__45_State__.ShadowFilterNode.Inputs[0], ref __46_FilterType__);
                	__45_State__.ShadowFilterNode = __45_State__.ShadowFilterNode;
                	VL.Core.CompilationHelper.ReadPin<Stride.Rendering.Lights.LightShadowMapFilterTypePcf>(__45_State__.ShadowFilterNode.Outputs[0], out __46_Output__);
                	__45_State__.ShadowFilterNode = __45_State__.ShadowFilterNode;
                	Stride.Rendering.Lights.ILightShadowMapFilterType set__47_Input__1 = __46_Output__;
                	VL.Core.CompilationHelper.WritePin<Stride.Rendering.Lights.ILightShadowMapFilterType>(__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc.Inputs[0], ref set__47_Input__1);
                	__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc = __45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc;
                	// The depth bias goes into input 2 of the shadow-map node on each default
                	// build.
                	__48_DepthBias_in__ = 0.001f;
                	VL.Core.CompilationHelper.WritePin<float>(__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc.Inputs[2], ref __48_DepthBias_in__);
                	__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc = __45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc;
                	VL.Core.CompilationHelper.ReadPin<Stride.Rendering.Lights.LightStandardShadowMap>(__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc.Outputs[0], out __47_OutputPin__);
                	__45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc = __45_State__.__node_JR7TSNe5ZSOL4Ky9IAWssc;
                	__45_Output__ = __47_OutputPin__;
                	__45_State__ = __45_State__;
                	ShadowMapState = __45_State__;
                }
                else
                {
                	// A supplied map goes straight to the light. Any nodes built earlier stay in
                	// ShadowMapState until Dispose.
                	__45_Output__ = Shadow_In;
                }
                // Whichever map was chosen becomes LightSpot input 1, and the shadow slot is then
                // set from DefaultShadowEnabled.
                VL.Core.CompilationHelper.WritePin<Stride.Rendering.Lights.LightStandardShadowMap>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[1], ref __45_Output__);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                __slot_MFPrLWRkOXLOaxw1QcO8s5 = __oldShadowToEnable__0;
                return this;
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetupProjectiveTexture([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1", false)] Stride.Core.Mathematics.Vector2 UVScale_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0, 0", false)] Stride.Core.Mathematics.Vector2 UVOffset_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Mip_Map_Scale_In, Stride.Graphics.Texture Projective_Texture_In, Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In)
            {
                var DefaultTexure_Out = Default_Texture;
                var __oldProjTexToEnable__0 = DefaultProjectiveTextureEnabled;
                bool __49_HasValue__;
                bool __49_IsInvalid__;
                // Only HasValue matters here. An unassigned texture selects Default_Texture, which
                // __Create__ loaded and __CreateDefault__ leaves null.
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned((object)Projective_Texture_In, out __49_HasValue__, out __49_IsInvalid__);
                Stride.Graphics.Texture __51_Output__;
                if (__49_HasValue__)
                {
                	__51_Output__ = Projective_Texture_In;
                }
                else
                {
                	__51_Output__ = DefaultTexure_Out;
                }
                var set__52_Input__1 = __51_Output__;
                // The texture, UV scale, UV offset, mip scale and flip mode go to LightSpot inputs
                // 5, 6, 7, 8 and 12 on every call.
                VL.Core.CompilationHelper.WritePin<Stride.Graphics.Texture>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[5], ref set__52_Input__1);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var set__53_Input__1 = UVScale_In;
                VL.Core.CompilationHelper.WritePin<Stride.Core.Mathematics.Vector2>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[6], ref set__53_Input__1);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var set__54_Input__1 = UVOffset_In;
                VL.Core.CompilationHelper.WritePin<Stride.Core.Mathematics.Vector2>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[7], ref set__54_Input__1);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var set__55_Input__1 = Mip_Map_Scale_In;
                VL.Core.CompilationHelper.WritePin<float>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[8], ref set__55_Input__1);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                var set__56_Input__1 = Flip_Mode_In;
                VL.Core.CompilationHelper.WritePin<Stride.Rendering.Lights.LightSpot.FlipModeEnum>(__node_T1vcBetbfeKP2V8WFXYbgx.Inputs[12], ref set__56_Input__1);
                __node_T1vcBetbfeKP2V8WFXYbgx = __node_T1vcBetbfeKP2V8WFXYbgx;
                // Marks the texture setup as done, so Update stops calling this method with
                // defaults.
                __slot_EOtU4FMqtseLT1Q1rtbsMv = __oldProjTexToEnable__0;
                return this;
            }
            
            /// <summary>
            /// Resets the same fields as the start of __Create__ but builds nothing. Nodes,
            /// Default_Texture and the stored states stay null.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __CreateDefault__()
            {
                LightColor = _CoreLibBasics_.Color.RGBA._Operations_.CreateDefault();
                __slot_UgGcBnD59OmMCK48eauV0e = default;
                __slot_MFPrLWRkOXLOaxw1QcO8s5 = default;
                __slot_EOtU4FMqtseLT1Q1rtbsMv = default;
                __slot_GuRToSnER3pL4VVM15txkf = default;
                __slot_SrAdyPTndoRLtqPvErjMg1 = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                __slot_CEB5t3KYtP4PQ204eZquLv = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                Enabled = default;
                Default_Texture = default;
                __pin_group_Input_VplwHiL3nAvNUWuSgBPcGy = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Stride.Engine.LightComponent>();
                Entity_U6Td4GgbZlIOaTS8Zr1OUe = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.CreateDefault();
                __node_J9xUUebJeZZMdImu814Cr7 = default;
                __node_T1vcBetbfeKP2V8WFXYbgx = default;
                __cache_SawaccE113PPQQtReQpsrq = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault<System.ValueTuple<Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View), global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.__WITNESS__>();
                ShadowMapState = default;
                ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f = global::_VL_Stride_ProjectorTools_.Main.ProjectorSpotLightHelper_C.CreateDefault();
                RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.CreateDefault();
                Game_P8VL7Ah8QbHQKytETmuNdS = _VL_Stride_Games_.Stride.Utils.GameHost.CreateDefault();
                OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE = _CoreLibBasics_.Control.OpenControl.CreateDefault();
                SetupLightNode = default;
                __if_LVinnnUwOxYPWE3rYaq9z3 = default;
                __if_MAwPUBaNgdoLmBenQEDe16 = default;
                return this;
            }
            
            /// <summary>
            /// Releases every owned VL object and node through SafeDispose, including the shadow
            /// nodes' holder and the three marker states. Default_Texture is not disposed here.
            /// </summary>
            public override void Dispose()
            {
                VL.Core.CompilationHelper.SafeDispose(Entity_U6Td4GgbZlIOaTS8Zr1OUe); 
                VL.Core.CompilationHelper.SafeDispose(__node_J9xUUebJeZZMdImu814Cr7); 
                VL.Core.CompilationHelper.SafeDispose(__node_T1vcBetbfeKP2V8WFXYbgx); 
                VL.Core.CompilationHelper.SafeDispose(__cache_SawaccE113PPQQtReQpsrq); 
                VL.Core.CompilationHelper.SafeDispose(ShadowMapState); 
                VL.Core.CompilationHelper.SafeDispose(ProjectorSpotLightHelper_CVMlBiGpt5qOIizxSQiV9f); 
                VL.Core.CompilationHelper.SafeDispose(RegisterGlobalHelper_Gnt103mJoMONj9diR3EN5K); 
                VL.Core.CompilationHelper.SafeDispose(Game_P8VL7Ah8QbHQKytETmuNdS); 
                VL.Core.CompilationHelper.SafeDispose(OnOpen_Bo8uL8Qsr4yP3GkRXq4rtE); 
                VL.Core.CompilationHelper.SafeDispose(SetupLightNode); 
                VL.Core.CompilationHelper.SafeDispose(__if_LVinnnUwOxYPWE3rYaq9z3); 
                VL.Core.CompilationHelper.SafeDispose(__if_MAwPUBaNgdoLmBenQEDe16); 
            }
            
            /// <summary>
            /// Cache-region state for SetupLight's frustum branch. It records each input of the
            /// last recompute under its own slot, plus the product of aspect and throw ratio, and
            /// owns nothing that needs disposing.
            /// </summary>
            [System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 280042u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SawaccE113PPQQtReQpsrq")]
            public class LightFrustumCache : VL.Core.VLObject, System.IDisposable
            {
                [VL.Core.ElementAttribute(TracingId = 280063u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KzgAzlEmqJ8PUmOrYjKvcZ")]
                public float SpotOffsetX;
                
                [VL.Core.ElementAttribute(TracingId = 280072u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "D4JZ5feLMXeNZwhZweC8j2")]
                public float __slot_D4JZ5feLMXeNZwhZweC8j2;
                
                /// <summary>
                /// Near plane passed to the perspective builder. A smaller value widens the depth
                /// range the projection has to cover.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280081u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RJMrhPXqYxOP6wfaWXLOnh")]
                public static float DefaultNearPlane = 0.01f;
                
                [VL.Core.ElementAttribute(TracingId = 280082u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Pny73ywDDR6PEph9P3UVaf")]
                public float __slot_Pny73ywDDR6PEph9P3UVaf;
                
                /// <summary>
                /// Holds aspect × throw from the last recompute, the distance argument of the
                /// projection.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280087u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "P0p0hHyXfAJO22bOrrZdra")]
                public float __slot_P0p0hHyXfAJO22bOrrZdra;
                
                [VL.Core.ElementAttribute(TracingId = 280091u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "NRc8qI6CYL0NaZgTy05L40")]
                public float __slot_NRc8qI6CYL0NaZgTy05L40;
                
                [VL.Core.ElementAttribute(TracingId = 280124u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RWdmYq5CbTBM5X9btlW4xl")]
                public float __slot_RWdmYq5CbTBM5X9btlW4xl;
                
                [VL.Core.ElementAttribute(TracingId = 280142u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KtqtlKeX1HZQQZdjSnNczM")]
                public float ShiftY;
                
                [VL.Core.ElementAttribute(TracingId = 280147u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "UdkpLKBDyfIQbrWNSS0mB8")]
                public float __slot_UdkpLKBDyfIQbrWNSS0mB8;
                
                /// <summary>
                /// Used only as the numerator 1 in the translation factor 1 / aspect.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280152u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "PNJbxKTsumHMrw9BlxWAjl")]
                public static float DefaultIntensity = 1f;
                
                public LightFrustumCache(VL.Core.NodeContext __context__, uint __identity__, float SpotOffsetX = default, float __slot_D4JZ5feLMXeNZwhZweC8j2 = default, float __slot_Pny73ywDDR6PEph9P3UVaf = default, float __slot_P0p0hHyXfAJO22bOrrZdra = default, float __slot_NRc8qI6CYL0NaZgTy05L40 = default, float __slot_RWdmYq5CbTBM5X9btlW4xl = default, float ShiftY = default, float __slot_UdkpLKBDyfIQbrWNSS0mB8 = default) : 
                        base(__context__, __identity__)
                {
                    this.SpotOffsetX = SpotOffsetX;
                    this.__slot_D4JZ5feLMXeNZwhZweC8j2 = __slot_D4JZ5feLMXeNZwhZweC8j2;
                    this.__slot_Pny73ywDDR6PEph9P3UVaf = __slot_Pny73ywDDR6PEph9P3UVaf;
                    this.__slot_P0p0hHyXfAJO22bOrrZdra = __slot_P0p0hHyXfAJO22bOrrZdra;
                    this.__slot_NRc8qI6CYL0NaZgTy05L40 = __slot_NRc8qI6CYL0NaZgTy05L40;
                    this.__slot_RWdmYq5CbTBM5X9btlW4xl = __slot_RWdmYq5CbTBM5X9btlW4xl;
                    this.ShiftY = ShiftY;
                    this.__slot_UdkpLKBDyfIQbrWNSS0mB8 = __slot_UdkpLKBDyfIQbrWNSS0mB8;
                }
                
                protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
                {
                    return @__WITH__(VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "SpotOffsetX", ref this.SpotOffsetX), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_D4JZ5feLMXeNZwhZweC8j2", ref this.__slot_D4JZ5feLMXeNZwhZweC8j2), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_Pny73ywDDR6PEph9P3UVaf", ref this.__slot_Pny73ywDDR6PEph9P3UVaf), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_P0p0hHyXfAJO22bOrrZdra", ref this.__slot_P0p0hHyXfAJO22bOrrZdra), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_NRc8qI6CYL0NaZgTy05L40", ref this.__slot_NRc8qI6CYL0NaZgTy05L40), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_RWdmYq5CbTBM5X9btlW4xl", ref this.__slot_RWdmYq5CbTBM5X9btlW4xl), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "ShiftY", ref this.ShiftY), VL.Core.CompilationHelper.GetValueOrExisting<float>(values, "__slot_UdkpLKBDyfIQbrWNSS0mB8", ref this.__slot_UdkpLKBDyfIQbrWNSS0mB8));
                }
                
                /// <summary>
                /// Same immutable-copy or overwrite rule as Impl.__WITH__, with all eight float
                /// slots compared by value.
                /// </summary>
                internal LightFrustumCache @__WITH__(float SpotOffsetX, float __slot_D4JZ5feLMXeNZwhZweC8j2, float __slot_Pny73ywDDR6PEph9P3UVaf, float __slot_P0p0hHyXfAJO22bOrrZdra, float __slot_NRc8qI6CYL0NaZgTy05L40, float __slot_RWdmYq5CbTBM5X9btlW4xl, float ShiftY, float __slot_UdkpLKBDyfIQbrWNSS0mB8)
                {
                    if (this.__GetContext__().IsImmutable)
                    {
                        if (SpotOffsetX == this.SpotOffsetX && __slot_D4JZ5feLMXeNZwhZweC8j2 == this.__slot_D4JZ5feLMXeNZwhZweC8j2 && __slot_Pny73ywDDR6PEph9P3UVaf == this.__slot_Pny73ywDDR6PEph9P3UVaf && __slot_P0p0hHyXfAJO22bOrrZdra == this.__slot_P0p0hHyXfAJO22bOrrZdra && __slot_NRc8qI6CYL0NaZgTy05L40 == this.__slot_NRc8qI6CYL0NaZgTy05L40 && __slot_RWdmYq5CbTBM5X9btlW4xl == this.__slot_RWdmYq5CbTBM5X9btlW4xl && ShiftY == this.ShiftY && __slot_UdkpLKBDyfIQbrWNSS0mB8 == this.__slot_UdkpLKBDyfIQbrWNSS0mB8)
                        {
                            return this;
                        }
                        return new LightFrustumCache(this.__GetContext__(), this.__GetIdentity__(), SpotOffsetX, __slot_D4JZ5feLMXeNZwhZweC8j2, __slot_Pny73ywDDR6PEph9P3UVaf, __slot_P0p0hHyXfAJO22bOrrZdra, __slot_NRc8qI6CYL0NaZgTy05L40, __slot_RWdmYq5CbTBM5X9btlW4xl, ShiftY, __slot_UdkpLKBDyfIQbrWNSS0mB8);
                    }
                    this.SpotOffsetX = SpotOffsetX;
                    this.__slot_D4JZ5feLMXeNZwhZweC8j2 = __slot_D4JZ5feLMXeNZwhZweC8j2;
                    this.__slot_Pny73ywDDR6PEph9P3UVaf = __slot_Pny73ywDDR6PEph9P3UVaf;
                    this.__slot_P0p0hHyXfAJO22bOrrZdra = __slot_P0p0hHyXfAJO22bOrrZdra;
                    this.__slot_NRc8qI6CYL0NaZgTy05L40 = __slot_NRc8qI6CYL0NaZgTy05L40;
                    this.__slot_RWdmYq5CbTBM5X9btlW4xl = __slot_RWdmYq5CbTBM5X9btlW4xl;
                    this.ShiftY = ShiftY;
                    this.__slot_UdkpLKBDyfIQbrWNSS0mB8 = __slot_UdkpLKBDyfIQbrWNSS0mB8;
                    return this;
                }
                
                /// <summary>
                /// Nothing to release. The explicit IDisposable version still makes the context
                /// current before calling it.
                /// </summary>
                public void Dispose()
                {
                }
                
                void System.IDisposable.Dispose()
                {
                    this.__GetContext__().MakeCurrent();
                    this.Dispose();
                }
            }
            
            /// <summary>
            /// Holds the two nodes behind the default shadow map, created together on the first
            /// default-shadow call and disposed together.
            /// </summary>
            [System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 280203u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SnFlxrZQ4IEMkTchsH71zE")]
            public class ShadowMapNodes : VL.Core.VLObject, System.IDisposable
            {
                [VL.Core.ElementAttribute(TracingId = 280221u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MbeDJ0zzXdTMXCiR8GPpbd")]
                public static Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize DefaultFilterSize = VL.Core.CompilationHelper.DeserializeString<Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>("Filter5x5");
                
                /// <summary>
                /// Shadow-map node. Input 0 takes the filter, input 2 the depth bias, and output 0
                /// is the map given to the light.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280210u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "JR7TSNe5ZSOL4Ky9IAWssc", IsManaged = true, IsAutoGenerated = true, NodeName = "LightStandardShadowMap", NodeCategory = "Stride.Lights.Advanced.ShadowMaps")]
                public VL.Core.IVLNode __node_JR7TSNe5ZSOL4Ky9IAWssc;
                
                /// <summary>
                /// PCF filter node. Input 0 takes the filter size, and output 0 feeds the
                /// shadow-map node.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280218u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "IVFkdW0WPxeMBtalFrXZYm", IsManaged = true, IsAutoGenerated = true, NodeName = "LightShadowMapFilterTypePcf", NodeCategory = "Stride.Lights.Advanced.ShadowMaps")]
                public VL.Core.IVLNode ShadowFilterNode;

                /// <summary>
                /// Both nodes are passed in. This class creates neither of them.
                /// </summary>
                public ShadowMapNodes(VL.Core.NodeContext __context__, uint __identity__, VL.Core.IVLNode __node_JR7TSNe5ZSOL4Ky9IAWssc = default, VL.Core.IVLNode ShadowFilterNode = default) : 
                base(__context__, __identity__)
                {
                    this.__node_JR7TSNe5ZSOL4Ky9IAWssc = __node_JR7TSNe5ZSOL4Ky9IAWssc;
                    this.ShadowFilterNode = ShadowFilterNode;
                }
                
                protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
                {
                    return @__WITH__(VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__node_JR7TSNe5ZSOL4Ky9IAWssc", ref this.__node_JR7TSNe5ZSOL4Ky9IAWssc), VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "ShadowFilterNode", ref this.ShadowFilterNode));
                }
                
                internal ProjectorSimulator_C.Impl.ShadowMapNodes @__WITH__(VL.Core.IVLNode __node_JR7TSNe5ZSOL4Ky9IAWssc, VL.Core.IVLNode ShadowFilterNode)
                {
                    if (this.__GetContext__().IsImmutable)
                    {
                        if ((object)__node_JR7TSNe5ZSOL4Ky9IAWssc == (object)this.__node_JR7TSNe5ZSOL4Ky9IAWssc && (object)ShadowFilterNode == (object)this.ShadowFilterNode)
                        {
                            return this;
                        }
                        return new ShadowMapNodes(this.__GetContext__(), this.__GetIdentity__(), __node_JR7TSNe5ZSOL4Ky9IAWssc, ShadowFilterNode);
                    }
                    this.__node_JR7TSNe5ZSOL4Ky9IAWssc = __node_JR7TSNe5ZSOL4Ky9IAWssc;
                    this.ShadowFilterNode = ShadowFilterNode;
                    return this;
                }
                
                /// <summary>
                /// Disposes both nodes. The Impl reaches this through SafeDispose of
                /// ShadowMapState.
                /// </summary>
                public void Dispose()
                {
                    VL.Core.CompilationHelper.SafeDispose(__node_JR7TSNe5ZSOL4Ky9IAWssc); 
                    VL.Core.CompilationHelper.SafeDispose(ShadowFilterNode); 
                }
                
                void System.IDisposable.Dispose()
                {
                    this.__GetContext__().MakeCurrent();
                    this.Dispose();
                }
            }
            
            /// <summary>
            /// Field-less marker state. Update creates one the first time the default light setup
            /// runs and stores it in SetupLightNode.
            /// </summary>
            [System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 280279u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Lc9YgO401ywNc4O1gbZhiS")]
            public class SetupLightState : VL.Core.VLObject, System.IDisposable
            {
                public SetupLightState(VL.Core.NodeContext __context__, uint __identity__) : 
                base(__context__, __identity__)
                {
                }
                
                protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
                {
                    return @__WITH__();
                }
                
                /// <summary>
                /// With no fields, there is nothing to compare, so this returns this in both
                /// mutable and immutable contexts.
                /// </summary>
                internal ProjectorSimulator_C.Impl.SetupLightState @__WITH__()
                {
                    bool __immutable__ = this.__GetContext__().IsImmutable;
                    return this;
                }
                
                public void Dispose()
                {
                }
                
                void System.IDisposable.Dispose()
                {
                    this.__GetContext__().MakeCurrent();
                    this.Dispose();
                }
            }
            
            /// <summary>
            /// Field-less marker for the default shadow branch, stored in the first __if_ field.
            /// </summary>
            [System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 280306u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "LVinnnUwOxYPWE3rYaq9z3")]
            public class ShadowState : VL.Core.VLObject, System.IDisposable
            {
                public ShadowState(VL.Core.NodeContext __context__, uint __identity__) : 
                base(__context__, __identity__)
                {
                }
                
                protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
                {
                    return @__WITH__();
                }
                
                internal ProjectorSimulator_C.Impl.ShadowState @__WITH__()
                {
                    bool __immutable__ = this.__GetContext__().IsImmutable;
                    return this;
                }
                
                public void Dispose()
                {
                }
                
                void System.IDisposable.Dispose()
                {
                    this.__GetContext__().MakeCurrent();
                    this.Dispose();
                }
            }
            
            /// <summary>
            /// Field-less marker for the default projective-texture branch, stored in the second
            /// __if_ field.
            /// </summary>
            [System.Serializable]
            [VL.Core.ElementAttribute(TracingId = 280324u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MAwPUBaNgdoLmBenQEDe16")]
            public class ProjectiveTextureState : VL.Core.VLObject, System.IDisposable
            {
                public ProjectiveTextureState(VL.Core.NodeContext __context__, uint __identity__) : 
                base(__context__, __identity__)
                {
                }
                
                protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
                {
                    return @__WITH__();
                }
                
                internal ProjectorSimulator_C.Impl.ProjectiveTextureState @__WITH__()
                {
                    bool __immutable__ = this.__GetContext__().IsImmutable;
                    return this;
                }
                
                public void Dispose()
                {
                }
                
                void System.IDisposable.Dispose()
                {
                    this.__GetContext__().MakeCurrent();
                    this.Dispose();
                }
            }
            /// <summary>
            /// Supplies default values to the cache region for its output tuple, for float and for
            /// Matrix. The tuple default is built item by item through this same witness.
            /// </summary>
            private struct __WITNESS__ : global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<(Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Stride.Core.Mathematics.Matrix>
            {
                void global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<(Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View)>.CreateDefault(out (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View) Output_Out)
                {
                    (Stride.Core.Mathematics.Matrix Projection, float Angle, Stride.Core.Mathematics.Matrix View) __0_Output__ = _CoreLibBasics_.Primitive.ValueTuple__3_Items.Advanced._Operations_.CreateDefault<Stride.Core.Mathematics.Matrix, float, Stride.Core.Mathematics.Matrix, global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl.__WITNESS__>();
                    Output_Out = __0_Output__;
                }
                
                void global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>.CreateDefault(out float Output_Out)
                {
                    float __0_Output__;
                    _CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic<float>(out __0_Output__);
                    Output_Out = __0_Output__;
                }
                
                void global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Stride.Core.Mathematics.Matrix>.CreateDefault(out Stride.Core.Mathematics.Matrix Output_Out)
                {
                    Stride.Core.Mathematics.Matrix __0_Output__ = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                    Output_Out = __0_Output__;
                }
            }
        }
        
        [System.Serializable]
        public sealed class Proxy : global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C, global::VL.Core.IProxy
        {
            private global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C target;
            private bool isDisposed;
            
            /// <summary>
            /// The base takes the target's context and identity. The constructor also points the
            /// target's __SELF__ back at this proxy, so Update's default calls go through it.
            /// </summary>
            public Proxy(global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C value) : base(value.Context, value.Identity)
            {
                this.target = value;
                this.target.__SELF__ = this;
            }
            
            /// <summary>
            /// Each forwarding method calls the target and passes the result through WithTarget, so
            /// a different Impl gets a fresh proxy.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __Create__(VL.Core.NodeContext Node_Context)
            {
                return this.WithTarget(target.__Create__(Node_Context));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Show_Helper_In, out Stride.Engine.Entity Entity_Out, out Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out)
            {
                return this.WithTarget(target.Update(Show_Helper_In, out Entity_Out, out Projector_Frustum_ViewProjection_Out));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enabled_In)
            {
                return this.WithTarget(target.SetEnabled(Enabled_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetName(string Name_In)
            {
                return this.WithTarget(target.SetName(Name_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetComponent(VL.Lib.Collections.Spread<Stride.Engine.EntityComponent> Component_In)
            {
                return this.WithTarget(target.SetComponent(Component_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetEntities(VL.Lib.Collections.Spread<Stride.Engine.Entity> Children_In)
            {
                return this.WithTarget(target.SetEntities(Children_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetupLight([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1, 1, 1", false)] Stride.Core.Mathematics.Color4 Color_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Intensity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("5", false)] float Range_In, Stride.Core.Mathematics.Matrix View_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Offset_X_In, float Shift_X_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0.5", false)] float Offset_Y_In, float Shift_Y_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Aspect_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Throw_Ratio_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Far_Plane_In)
            {
                return this.WithTarget(target.SetupLight(Color_In, Intensity_In, Range_In, View_In, Offset_X_In, Shift_X_In, Offset_Y_In, Shift_Y_In, Aspect_Ratio_In, Throw_Ratio_In, Far_Plane_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetShadow(Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("True", false)] bool Enable_Default_Shadow_In)
            {
                return this.WithTarget(target.SetShadow(Shadow_In, Enable_Default_Shadow_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C SetupProjectiveTexture([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1, 1", false)] Stride.Core.Mathematics.Vector2 UVScale_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0, 0", false)] Stride.Core.Mathematics.Vector2 UVOffset_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] float Mip_Map_Scale_In, Stride.Graphics.Texture Projective_Texture_In, Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In)
            {
                return this.WithTarget(target.SetupProjectiveTexture(UVScale_In, UVOffset_In, Mip_Map_Scale_In, Projective_Texture_In, Flip_Mode_In));
            }
            
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C __CreateDefault__()
            {
                return this.WithTarget(target.__CreateDefault__());
            }
            
            /// <summary>
            /// Marks the proxy as disposed before disposing the target. IsDisposed then reports
            /// true even if the target's Dispose throws.
            /// </summary>
            public override void Dispose()
            {
                this.isDisposed = true;
                this.target.Dispose();
            }
            
            /// <summary>
            /// Returns this proxy when the target returned itself, as the mutable Impl does.
            /// Otherwise it returns a new Proxy whose constructor re-links the new Impl's __SELF__.
            /// </summary>
            private ProjectorSimulator_C WithTarget(global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C value)
            {
                if (object.ReferenceEquals(value, this.target))
                {
                    return this;
                }
                
                return new global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Proxy(value);
            }
            
            /// <summary>
            /// Applies the value map to the target, then rewraps the result as the other methods
            /// do.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                return this.WithTarget((ProjectorSimulator_C)(object)target.__With__(values));
            }
            
            /// <summary>
            /// Exposes the wrapped Impl. The setter replaces it directly, without going through
            /// WithTarget.
            /// </summary>
            VL.Core.IVLObject VL.Core.IProxy.Target
            {
                get
                {
                    return target;
                }
                set
                {
                    target = (global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C)(object)value;
                }
            }
            
            bool VL.Core.IProxy.IsDisposed
            {
                get
                {
                    return isDisposed;
                }
            }
        }
        
        /// <summary>
        /// Builds proxied instances. Create and CreateDefault look it up through
        /// ProxyFactory&lt;Factory&gt;.Current.
        /// </summary>
        public class Factory : VL.Core.ProxyFactory<global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Factory>
        {
            /// <summary>
            /// Declares Impl as the type this factory's proxies wrap.
            /// </summary>
            public override System.Type GetTargetType()
            {
                return typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl);
            }
            
            /// <summary>
            /// Wraps a blank Impl, built with context and identity only, in a Proxy and registers
            /// it through RegisterAndReturn. Callers then run __Create__ or __CreateDefault__ on
            /// the returned instance.
            /// </summary>
            public virtual global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C New(VL.Core.NodeContext context, uint identity)
            {
                return RegisterAndReturn(new Proxy(new global::_VL_Stride_ProjectorTools_.Main.ProjectorSimulator_C.Impl(context, identity)));
            }
        }
    }
}
