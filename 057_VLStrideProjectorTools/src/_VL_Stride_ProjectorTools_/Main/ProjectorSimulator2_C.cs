/*
 * Simulates a video projector as a Stride spot light entity that projects a texture, packaged as a
 * stateful node with setup methods and a per-frame Update. Callers reach an Impl through a Proxy
 * that Factory builds. The Impl owns a light component node, a spot light node, a sampler node,
 * two input caches and helper objects, and it keeps derived values in fields between calls.
 * SetupLight writes pins and stores the offset, texture scale, view and cached frustum that Update
 * and SetupProjectiveTexture read later, so SetupLight has to run before SetupProjectiveTexture.
 * When OpenTrigger reports opened, Update runs each setup still marked undone with default
 * arguments.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

#pragma warning disable CS0108

namespace _VL_Stride_ProjectorTools_.Main
{
    /// <summary>
    /// Abstract face of the projector node. Every operation returns a ProjectorSimulator2_C, and
    /// callers must keep using the returned instance, because an immutable context or a changed
    /// Proxy target can hand back a different object than the one called.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 280659U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "OxxmNcf3lwYLY3m4HEb1i3")]
    public abstract class ProjectorSimulator2_C : VL.Core.VLObject, IDisposable
    {
        /// <summary>
        /// Update calls SetupLight, SetShadow and SetupProjectiveTexture through this reference, so
        /// those calls go through the proxy's WithTarget just as outside calls do. Only the Proxy
        /// constructor assigns it, so it holds null until the Impl has been wrapped.
        /// </summary>
        protected ProjectorSimulator2_C __SELF__; // set by our proxy to its own this
        
        /// <summary>
        /// Full initialisation entry reached from Create. The Impl version builds the light, spot
        /// and sampler nodes, the entity and its helpers, and loads the default texture before any
        /// Update.
        /// </summary>
        public abstract ProjectorSimulator2_C __Create__(NodeContext Node_Context);
        
        /// <summary>
        /// Per-frame step. It outputs the Stride entity and the frustum view-projection that was
        /// cached by the last SetupLight, and it may run pending default setups when OpenTrigger
        /// reports opened.
        /// </summary>
        public abstract ProjectorSimulator2_C Update(
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Show_Helper_In, 
            out global::Stride.Engine.Entity Entity_Out, 
            out global::Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out);
        
        /// <summary>
        /// Writes the enabled state to the light component node and records it, so the next Update
        /// applies it to the entity and to the helper display.
        /// </summary>
        public abstract ProjectorSimulator2_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enabled_In);
        
        /// <summary>
        /// Renames the wrapped entity; nothing else in the node reads the name.
        /// </summary>
        public abstract ProjectorSimulator2_C SetName(string Name_In);
        
        /// <summary>
        /// Replaces the component list of the wrapped entity with the given spread.
        /// </summary>
        public abstract ProjectorSimulator2_C SetComponent(VL.Lib.Collections.Spread<global::Stride.Engine.EntityComponent> Component_In);
        
        /// <summary>
        /// Replaces the child entities of the wrapped entity with the given spread.
        /// </summary>
        public abstract ProjectorSimulator2_C SetEntities(VL.Lib.Collections.Spread<global::Stride.Engine.Entity> Children_In);
        
        /// <summary>
        /// Configures colour, intensity, range and pose, and derives the off-centre frustum from
        /// offsets, shifts, aspect ratio, throw ratio and far plane. Its stored offset and texture
        /// scale are inputs to SetupProjectiveTexture.
        /// </summary>
        public abstract ProjectorSimulator2_C SetupLight(
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1, 1, 1, 1", false)] global::Stride.Core.Mathematics.Color4 Color_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Intensity_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"5", false)] float Range_In, 
            global::Stride.Core.Mathematics.Matrix View_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Offset_X_In, 
            float Shift_X_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0.5", false)] float Offset_Y_In, 
            float Shift_Y_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Aspect_Ratio_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Throw_Ratio_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Far_Plane_In);
        
        /// <summary>
        /// Chooses the shadow map for the spot light: the given one, or a lazily built default when
        /// none is given and the flag allows it.
        /// </summary>
        public abstract ProjectorSimulator2_C SetShadow(
            global::Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, 
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enable_Default_Shadow_In);
        
        /// <summary>
        /// Chooses the projected texture, falling back to the texture loaded during __Create__, and
        /// derives its scale and offset from the values SetupLight stored.
        /// </summary>
        public abstract ProjectorSimulator2_C SetupProjectiveTexture(
            [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Mip_Map_Scale_In, 
            global::Stride.Graphics.Texture Projective_Texture_In, 
            global::Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In);
        
        /// <summary>
        /// Lightweight initialisation reached from CreateDefault. It resets fields to defaults but
        /// creates none of the pin-bearing nodes.
        /// </summary>
        public abstract ProjectorSimulator2_C __CreateDefault__();
        
        /// <summary>
        /// Releases every managed member; the explicit IDisposable implementation below makes the
        /// context current before calling it.
        /// </summary>
        public abstract void Dispose();
        
        /// <summary>
        /// Hands context and identity to VLObject; concrete state lives in Impl, and Proxy passes
        /// the wrapped Impl's context and identity here.
        /// </summary>
        public ProjectorSimulator2_C(NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// Public creation path for a fully working node: Factory builds a Proxy around a fresh
        /// Impl with a new identity, and __Create__ then runs through that proxy.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static ProjectorSimulator2_C Create(NodeContext Node_Context)
        {
            // Forcing a mutable context makes __WITH__ and both cache managers update this
            // instance in place instead of allocating copies on each change.
            Node_Context = Node_Context.WithIsImmutable(false);
            // The result is the proxy itself, because Impl.__Create__ returns this and the proxy's
            // WithTarget then returns the same proxy.
            return VL.Core.ProxyFactory<ProjectorSimulator2_C.Factory>.Current.Value.New(Node_Context, VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }
        
        /// <summary>
        /// Creation path for a placeholder value. It runs __CreateDefault__, so the light, spot and
        /// sampler nodes stay null until __Create__ builds them.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static ProjectorSimulator2_C CreateDefault()
        {
            // Uses the ambient NodeContext, since no context is passed in, and makes it mutable
            // for the same in-place update behaviour as Create.
            NodeContext context = NodeContext.Current.WithIsImmutable(false);
            return VL.Core.ProxyFactory<ProjectorSimulator2_C.Factory>.Current.Value.New(context, VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }
        
        /// <summary>
        /// Explicit IDisposable entry. It makes this node's context current first so that disposal
        /// of owned nodes runs under the right context.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.__GetContext__().MakeCurrent();
            Dispose();
        }
        
        /// <summary>
        /// Concrete implementation that holds all state. Its static Default fields are shared by
        /// every instance, so changing one at runtime affects all projectors, while the instance
        /// slots below carry per-node state between calls.
        /// </summary>
        [Serializable]
        [VL.Core.CompilerServices.PrivateImplAttribute()]
        private sealed class Impl : ProjectorSimulator2_C
        {
            
            // Static fields
            
            [VL.Core.ElementAttribute(TracingId = 280783U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KTfksCVD4iyNLf6KmPQXWy")]
            public static bool DefaultEnabled = true;
            
            /// <summary>
            /// Name given to the entity when __Create__ builds it.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280784U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "TzpQdCBXG5DL3XIRrOvlET")]
            public static string DefaultName = "Projector Simulator";
            
            /// <summary>
            /// Asset URL loaded through the game's content in __Create__; the result becomes
            /// Default_Texture, the fallback when SetupProjectiveTexture gets no texture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280841U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "O5xl1D00rS7QQrc2eCiVHv")]
            public static string DefaultTextureUrl = "Textures/wimp";
            
            /// <summary>
            /// Value SetupLight stores into LightSetupDone. Update reads that slot when it decides
            /// whether to run the default light setup.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280885U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "UGcgzOYvt35OnZszsZS8kA")]
            public static bool DefaultLightFlag = true;
            
            /// <summary>
            /// Value SetShadow stores into ShadowSetupDone, which gates the default shadow setup in
            /// Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280903U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "TT4ZUnsvj5CNiPPLodB8Sp")]
            public static bool DefaultShadowFlag = true;
            
            /// <summary>
            /// Value SetupProjectiveTexture stores into ProjectiveChanged, which gates the default
            /// projective setup in Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280922U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "TgqW5LFGzCGPnKZV8lwCfE")]
            public static bool DefaultProjectiveFlag = true;
            
            /// <summary>
            /// Written to spot node input 10 on every Update, so any other value written to that
            /// pin is replaced on the next frame.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280931U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "HGGRXVhHxZBMudtVh2BC19")]
            public static float DefaultSpotScale = 0f;
            
            /// <summary>
            /// Component-wise factor applied to the half projective scale in
            /// SetupProjectiveTexture; with (-1, -1) a half scale of (1.5, 1.5) becomes (-1.5,
            /// -1.5).
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280936U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "GcHweVdLyZWO3Ol7VctZrK")]
            public static global::Stride.Core.Mathematics.Vector2 DefaultFlipScale = VL.Core.CompilationHelper.DeserializeString<global::Stride.Core.Mathematics.Vector2>("-1, -1");
            
            /// <summary>
            /// Base vector that SetupProjectiveTexture scales by TextureScale; with (1, 1) both
            /// axes receive the same scale.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280942U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "LbQVB22d7kqNgdc73xJ3KS")]
            public static global::Stride.Core.Mathematics.Vector2 DefaultUnitScale = VL.Core.CompilationHelper.DeserializeString<global::Stride.Core.Mathematics.Vector2>("1, 1");
            
            /// <summary>
            /// ORed with the cone cache's change test in SetupLight. While it stays true, the cone
            /// angle is recomputed on every SetupLight call even when the throw ratio has not
            /// changed.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280981U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MrHc1agbBMsNtJYJ7GpQaj")]
            public static bool DefaultCacheDirty = true;
            
            /// <summary>
            /// Added to the flipped half scale in SetupProjectiveTexture, before the lens offset is
            /// applied.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280991U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "NjlgIrzcBuvLg65K3m6I0H")]
            public static global::Stride.Core.Mathematics.Vector2 DefaultCenter = VL.Core.CompilationHelper.DeserializeString<global::Stride.Core.Mathematics.Vector2>("0.5, 0.5");
            
            /// <summary>
            /// Multiplies the stored Output offset component-wise, so with (-1, 1) an offset of
            /// (0.2, 0.5) becomes a shift of (-0.2, 0.5).
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 281010U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "N85hx1lfCHUQNUriWAaB7k")]
            public static global::Stride.Core.Mathematics.Vector2 DefaultOffsetSign = VL.Core.CompilationHelper.DeserializeString<global::Stride.Core.Mathematics.Vector2>("-1, 1");
            
            /// <summary>
            /// U address mode written to sampler input 2 on every Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 281031U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "N2mNyyzRFkQNVGFoFy9PSA")]
            public static global::Stride.Graphics.TextureAddressMode DefaultAddressU = VL.Core.CompilationHelper.DeserializeString<global::Stride.Graphics.TextureAddressMode>("Clamp");
            
            /// <summary>
            /// V address mode written to sampler input 1 on every Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 281032U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "IKs7Mvr3I4FNx9ggVlNSV1")]
            public static global::Stride.Graphics.TextureAddressMode DefaultAddressV = VL.Core.CompilationHelper.DeserializeString<global::Stride.Graphics.TextureAddressMode>("Clamp");
            
            /// <summary>
            /// Colour passed by Update's default light setup; it matches the serialized default of
            /// SetupLight's colour pin.
            /// </summary>
            private static global::Stride.Core.Mathematics.Color4 DefaultColor = VL.Core.CompilationHelper.DeserializeString<global::Stride.Core.Mathematics.Color4>("1, 1, 1, 1");
            
            /// <summary>
            /// View matrix passed by Update's default light setup; it comes from the Matrix
            /// CreateDefault operation.
            /// </summary>
            private static global::Stride.Core.Mathematics.Matrix DefaultView = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
            
            /// <summary>
            /// PCF filter size that SetShadow writes into the default shadow map's filter node.
            /// </summary>
            private static global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize DefaultFilterSize = VL.Core.CompilationHelper.DeserializeString<global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>("Filter5x5");
            
            /// <summary>
            /// Vector2 default added last to the texture offset in SetupProjectiveTexture.
            /// </summary>
            private static global::Stride.Core.Mathematics.Vector2 ZeroOffset = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            
            // Slots
            [VL.Core.ElementAttribute(TracingId = 280833U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "J4sf2qSouQIN4yYozrmvun")]
            public global::Stride.Core.Mathematics.Color4 LightColor;
            
            /// <summary>
            /// Set by SetupLight and read at the start of Update to gate the default light setup.
            /// Because Update reads it before any setup runs, a setup that runs during an Update
            /// only affects the next call.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280884U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "GCWw8JqsyN9LaoBLDEH5Jw")]
            public bool LightSetupDone;
            
            /// <summary>
            /// Set by SetShadow and read at the start of Update to gate the default shadow setup.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280902U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Vc6l7sV7V0dOh8Ish6LqKo")]
            public bool ShadowSetupDone;
            
            /// <summary>
            /// Set by SetupProjectiveTexture and read at the start of Update to gate the default
            /// projective setup.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280921U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "ICtKc2aQVfOMsCjGjru4fP")]
            public bool ProjectiveChanged;
            
            /// <summary>
            /// Projector pose last passed to SetupLight. Update hands it to the spot light helper,
            /// and SetupLight also applies it to the entity transformation.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280933U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "EBR5iv8Tq7SLF8rY3jUEVp")]
            public global::Stride.Core.Mathematics.Matrix View;
            
            /// <summary>
            /// Frustum view-projection copied from the projection cache output on each Update, then
            /// returned as Projector_Frustum_ViewProjection_Out.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280934U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CVJkOKSZmZRLt6ZZQ6M4Gj")]
            public global::Stride.Core.Mathematics.Matrix ViewProjection;
            
            /// <summary>
            /// Holds the scaled unit vector that SetupProjectiveTexture also writes to spot input
            /// 6, that is, the texture scale and not an offset.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280935U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "DofpFQIDpSaPyaALA7rpzh")]
            public global::Stride.Core.Mathematics.Vector2 ProjectiveOffset;
            
            /// <summary>
            /// Half of the projective scale, kept for reference after SetupProjectiveTexture; the
            /// offset computation uses a local copy of it.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280941U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Ri6uk7okX9tOGlht27SJEb")]
            public global::Stride.Core.Mathematics.Vector2 HalfProjectiveScale;
            
            /// <summary>
            /// Aspect ratio times three, set by SetupLight. It is 0 until SetupLight runs, and then
            /// SetupProjectiveTexture would write a zero scale.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280990U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "AHg3aaSr3xGLLvAIED19Hq")]
            public float TextureScale;
            
            /// <summary>
            /// Gates the entity and the helper display in Update. SetEnabled also writes it to the
            /// light node, while __Create__ only sets the field.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280781U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "OA2mWHRH9kiPVagAEiaFuJ")]
            public bool Enabled;
            
            /// <summary>
            /// Texture loaded from DefaultTextureUrl in __Create__; SetupProjectiveTexture uses it
            /// whenever no texture is assigned.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280843U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "N23ryn2Nse0PlGeHrTCPmJ", Name = "Default Texture")]
            public global::Stride.Graphics.Texture Default_Texture;
            
            /// <summary>
            /// Horizontal and vertical lens offset, each being offset plus shift, stored by
            /// SetupLight for SetupProjectiveTexture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 281005U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KZWLIFRGLu3NB1EvpjScGt")]
            public global::Stride.Core.Mathematics.Vector2 Output;
            
            /// <summary>
            /// One-element spread that holds the light component read from LightNode; it is passed
            /// as the entity's component list when the entity is created.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 1642755676U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "DLmCbrM9Zr8NdLyIPdIPTDVASsXh2V6dCMKLdESTlsRu", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<global::Stride.Engine.LightComponent> LightComponents;
            
            /// <summary>
            /// Wrapper around the Stride entity. Each call that changes it reassigns the field with
            /// the returned instance.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280662U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "BfO8QQGXv20KYumN9381oD", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity;
            
            /// <summary>
            /// Node producing the LightComponent. Input 0 takes the spot light, input 1 the
            /// intensity and input 2 the enabled state.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280678U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "OcA2NtYFfkYQZpxGXkQfyj", IsManaged = true, IsAutoGenerated = true, NodeName = "LightComponent", NodeCategory = "Stride.Lights.Advanced")]
            public VL.Core.IVLNode LightNode;
            
            /// <summary>
            /// Node producing the LightSpot. SetupLight, SetShadow, SetupProjectiveTexture and
            /// Update each write their own pin indices on it, and Update reads its output into
            /// LightNode.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280686U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "J67hRxwrsNmPQe898UQLte", IsManaged = true, IsAutoGenerated = true, NodeName = "LightSpot", NodeCategory = "Stride.Lights.Advanced.LightTypes")]
            public VL.Core.IVLNode SpotNode;
            
            /// <summary>
            /// Caches the frustum view-projection keyed on the view plus seven floats. Update reads
            /// its Outputs without recomputing.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280702U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KluBuCK0O21L42JhHaaQoa", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, System.ValueTuple<global::Stride.Core.Mathematics.Matrix>> ProjectionCacheManager;
            
            /// <summary>
            /// Lazily created pair of default shadow map nodes; it stays null until SetShadow first
            /// needs the default shadow.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280785U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "BW2lXkTNJXNPwTsF5uzi7W", IsManaged = true, IsAutoGenerated = true)]
            public ProjectorSimulator2_C.Impl.ShadowMapBlock ShadowMapBlockHolder;
            
            /// <summary>
            /// Helper that Update feeds with entity, colour, visibility, view and view-projection,
            /// and then registers as a global helper.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280819U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "BlhrOjazMjwQX4Af06ysF8", IsManaged = true, IsAutoGenerated = true)]
            public ProjectorSpotLightHelper_C SpotLightHelper;
            
            /// <summary>
            /// Registers the spot light helper on each Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280831U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RnufLgyq4grLzznXYOhFqV", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C GlobalHelperRegistration;
            
            /// <summary>
            /// Game host used in __Create__ to obtain the Game for loading the default texture.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280834U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "S7kG7Xp9NhUBIGmv8Uh8RX", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Games_.Stride.Utils.GameHost GameNode;
            
            /// <summary>
            /// Supplies the opened flag that gates the three default setups in Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280856U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "QZK1wcj38M8WWrxHz3GVby", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.OpenControl OpenTrigger;
            
            /// <summary>
            /// Marker object stored once Update's default light setup block has run; it carries no
            /// data.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280859U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KjWNKEftwzqPv2rgWsEoCv", IsManaged = true, IsAutoGenerated = true)]
            public ProjectorSimulator2_C.Impl.LightSetupBlock LightSetupHolder;
            
            /// <summary>
            /// Marker object stored once Update's default shadow setup block has run.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280886U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Vf17iLX7raRPpS0GDlNUDu", IsManaged = true, IsAutoGenerated = true)]
            public ProjectorSimulator2_C.Impl.ShadowSetupBlock ShadowSetupHolder;
            
            /// <summary>
            /// Marker object stored once Update's default projective setup block has run.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280904U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "EysYy7QNArkPzawdizADIu", IsManaged = true, IsAutoGenerated = true)]
            public ProjectorSimulator2_C.Impl.ProjectiveSetupBlock ProjectiveSetupHolder;
            
            /// <summary>
            /// Caches the cone angle keyed on the throw ratio. Update reads its output and writes
            /// it to the spot node's angle pins.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 280951U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Kha1KuIp95QLv9TfZqOiO4", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<float>, System.ValueTuple<float>> ConeAngleCacheManager;
            
            /// <summary>
            /// Node producing the SamplerState. Update writes the V and U address modes to its
            /// inputs 1 and 2.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 281019U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "IOqjM26BZzuLRgWqQ9aKQo", IsManaged = true, IsAutoGenerated = true, NodeName = "SamplerState", NodeCategory = "Stride.Graphics.Advanced")]
            public VL.Core.IVLNode SamplerNode;
            
            /// <summary>
            /// Stores every slot as given; the optional defaults let Factory build an empty
            /// instance that __Create__ or __CreateDefault__ then fills.
            /// </summary>
            public Impl(NodeContext __context__, uint __identity__, global::Stride.Core.Mathematics.Color4 LightColor = default, bool LightSetupDone = false, bool ShadowSetupDone = false, bool ProjectiveChanged = false, global::Stride.Core.Mathematics.Matrix View = default, global::Stride.Core.Mathematics.Matrix ViewProjection = default, global::Stride.Core.Mathematics.Vector2 ProjectiveOffset = default, global::Stride.Core.Mathematics.Vector2 HalfProjectiveScale = default, float TextureScale = 0f, bool Enabled = false, global::Stride.Graphics.Texture Default_Texture = null, global::Stride.Core.Mathematics.Vector2 Output = default, VL.Lib.Collections.Spread<global::Stride.Engine.LightComponent> LightComponents = null, _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity = null, VL.Core.IVLNode LightNode = null, VL.Core.IVLNode SpotNode = null, VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, System.ValueTuple<global::Stride.Core.Mathematics.Matrix>> ProjectionCacheManager = null, ProjectorSimulator2_C.Impl.ShadowMapBlock ShadowMapBlockHolder = null, ProjectorSpotLightHelper_C SpotLightHelper = null, _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C GlobalHelperRegistration = null, _VL_Stride_Games_.Stride.Utils.GameHost GameNode = null, _CoreLibBasics_.Control.OpenControl OpenTrigger = null, ProjectorSimulator2_C.Impl.LightSetupBlock LightSetupHolder = null, ProjectorSimulator2_C.Impl.ShadowSetupBlock ShadowSetupHolder = null, ProjectorSimulator2_C.Impl.ProjectiveSetupBlock ProjectiveSetupHolder = null, VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<float>, System.ValueTuple<float>> ConeAngleCacheManager = null, VL.Core.IVLNode SamplerNode = null) : base(__context__, __identity__)
            {
                this.LightColor = LightColor;
                this.LightSetupDone = LightSetupDone;
                this.ShadowSetupDone = ShadowSetupDone;
                this.ProjectiveChanged = ProjectiveChanged;
                this.View = View;
                this.ViewProjection = ViewProjection;
                this.ProjectiveOffset = ProjectiveOffset;
                this.HalfProjectiveScale = HalfProjectiveScale;
                this.TextureScale = TextureScale;
                this.Enabled = Enabled;
                this.Default_Texture = Default_Texture;
                this.Output = Output;
                this.LightComponents = LightComponents;
                this.Entity = Entity;
                this.LightNode = LightNode;
                this.SpotNode = SpotNode;
                this.ProjectionCacheManager = ProjectionCacheManager;
                this.ShadowMapBlockHolder = ShadowMapBlockHolder;
                this.SpotLightHelper = SpotLightHelper;
                this.GlobalHelperRegistration = GlobalHelperRegistration;
                this.GameNode = GameNode;
                this.OpenTrigger = OpenTrigger;
                this.LightSetupHolder = LightSetupHolder;
                this.ShadowSetupHolder = ShadowSetupHolder;
                this.ProjectiveSetupHolder = ProjectiveSetupHolder;
                this.ConeAngleCacheManager = ConeAngleCacheManager;
                this.SamplerNode = SamplerNode;
            }
            
            /// <summary>
            /// Generic field-by-name update. Each named slot takes the supplied value when the
            /// dictionary has that key and otherwise keeps the current one, and the result goes
            /// through __WITH__, so immutability rules still apply.
            /// </summary>
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                return (this.__WITH__(
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "LightColor", ref this.LightColor), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "LightSetupDone", ref this.LightSetupDone), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ShadowSetupDone", ref this.ShadowSetupDone), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ProjectiveChanged", ref this.ProjectiveChanged), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "View", ref this.View), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ViewProjection", ref this.ViewProjection), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ProjectiveOffset", ref this.ProjectiveOffset), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "HalfProjectiveScale", ref this.HalfProjectiveScale), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "TextureScale", ref this.TextureScale), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "Enabled", ref this.Enabled), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "Default_Texture", ref this.Default_Texture), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "Output", ref this.Output), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "LightComponents", ref this.LightComponents), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "Entity", ref this.Entity), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "LightNode", ref this.LightNode), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "SpotNode", ref this.SpotNode), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ProjectionCacheManager", ref this.ProjectionCacheManager), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ShadowMapBlockHolder", ref this.ShadowMapBlockHolder), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "SpotLightHelper", ref this.SpotLightHelper), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "GlobalHelperRegistration", ref this.GlobalHelperRegistration), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "GameNode", ref this.GameNode), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "OpenTrigger", ref this.OpenTrigger), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "LightSetupHolder", ref this.LightSetupHolder), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ShadowSetupHolder", ref this.ShadowSetupHolder), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ProjectiveSetupHolder", ref this.ProjectiveSetupHolder), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "ConeAngleCacheManager", ref this.ConeAngleCacheManager), 
                            VL.Core.CompilationHelper.GetValueOrExisting(values, "SamplerNode", ref this.SamplerNode)
                       ));
            }
            
            /// <summary>
            /// Core update for all slots. Its behaviour depends on the context: in an immutable
            /// context it returns either this or a copy, and in a mutable one it overwrites in
            /// place.
            /// </summary>
            internal ProjectorSimulator2_C.Impl __WITH__(
                global::Stride.Core.Mathematics.Color4 LightColor, 
                bool LightSetupDone, 
                bool ShadowSetupDone, 
                bool ProjectiveChanged, 
                global::Stride.Core.Mathematics.Matrix View, 
                global::Stride.Core.Mathematics.Matrix ViewProjection, 
                global::Stride.Core.Mathematics.Vector2 ProjectiveOffset, 
                global::Stride.Core.Mathematics.Vector2 HalfProjectiveScale, 
                float TextureScale, 
                bool Enabled, 
                global::Stride.Graphics.Texture Default_Texture, 
                global::Stride.Core.Mathematics.Vector2 Output, 
                VL.Lib.Collections.Spread<global::Stride.Engine.LightComponent> LightComponents, 
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv Entity, 
                VL.Core.IVLNode LightNode, 
                VL.Core.IVLNode SpotNode, 
                VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, System.ValueTuple<global::Stride.Core.Mathematics.Matrix>> ProjectionCacheManager, 
                ProjectorSimulator2_C.Impl.ShadowMapBlock ShadowMapBlockHolder, 
                ProjectorSpotLightHelper_C SpotLightHelper, 
                _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C GlobalHelperRegistration, 
                _VL_Stride_Games_.Stride.Utils.GameHost GameNode, 
                _CoreLibBasics_.Control.OpenControl OpenTrigger, 
                ProjectorSimulator2_C.Impl.LightSetupBlock LightSetupHolder, 
                ProjectorSimulator2_C.Impl.ShadowSetupBlock ShadowSetupHolder, 
                ProjectorSimulator2_C.Impl.ProjectiveSetupBlock ProjectiveSetupHolder, 
                VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<float>, System.ValueTuple<float>> ConeAngleCacheManager, 
                VL.Core.IVLNode SamplerNode)
            {
                // In an immutable context this instance is never modified, so a change produces a
                // new Impl that shares the same identity.
                if (base.__GetContext__().IsImmutable)
                {
                    // Value-type slots are compared by value, with Matrix going through
                    // EqualityComparer, and reference slots by identity, so a different but equal
                    // texture or node object still counts as a change.
                    if (LightColor == this.LightColor 
                            && LightSetupDone == this.LightSetupDone 
                            && ShadowSetupDone == this.ShadowSetupDone 
                            && ProjectiveChanged == this.ProjectiveChanged 
                            && EqualityComparer<global::Stride.Core.Mathematics.Matrix>.Default.Equals(View, this.View) 
                            && EqualityComparer<global::Stride.Core.Mathematics.Matrix>.Default.Equals(ViewProjection, this.ViewProjection) 
                            && ProjectiveOffset == this.ProjectiveOffset 
                            && HalfProjectiveScale == this.HalfProjectiveScale 
                            && TextureScale == this.TextureScale 
                            && Enabled == this.Enabled 
                            && (object)Default_Texture == (object)this.Default_Texture 
                            && Output == this.Output 
                            && (object)LightComponents == (object)this.LightComponents 
                            && (object)Entity == (object)this.Entity 
                            && (object)LightNode == (object)this.LightNode 
                            && (object)SpotNode == (object)this.SpotNode 
                            && (object)ProjectionCacheManager == (object)this.ProjectionCacheManager 
                            && (object)ShadowMapBlockHolder == (object)this.ShadowMapBlockHolder 
                            && (object)SpotLightHelper == (object)this.SpotLightHelper 
                            && (object)GlobalHelperRegistration == (object)this.GlobalHelperRegistration 
                            && (object)GameNode == (object)this.GameNode 
                            && (object)OpenTrigger == (object)this.OpenTrigger 
                            && (object)LightSetupHolder == (object)this.LightSetupHolder 
                            && (object)ShadowSetupHolder == (object)this.ShadowSetupHolder 
                            && (object)ProjectiveSetupHolder == (object)this.ProjectiveSetupHolder 
                            && (object)ConeAngleCacheManager == (object)this.ConeAngleCacheManager 
                            && (object)SamplerNode == (object)this.SamplerNode)
                    {
                        // Nothing differs, so the same instance is returned and callers such as
                        // Proxy.WithTarget keep their wrapper.
                        return this;
                    }
                    // The copy keeps context and identity, so it stands for the same node with new
                    // state.
                    return new ProjectorSimulator2_C.Impl(base.__GetContext__(), base.__GetIdentity__(), LightColor, LightSetupDone, ShadowSetupDone, ProjectiveChanged, View, ViewProjection, ProjectiveOffset, HalfProjectiveScale, TextureScale, Enabled, Default_Texture, Output, LightComponents, Entity, LightNode, SpotNode, ProjectionCacheManager, ShadowMapBlockHolder, SpotLightHelper, GlobalHelperRegistration, GameNode, OpenTrigger, LightSetupHolder, ShadowSetupHolder, ProjectiveSetupHolder, ConeAngleCacheManager, SamplerNode);
                }
                // Mutable context, which Create and CreateDefault force: fields are overwritten in
                // place and this is returned.
                this.LightColor = LightColor;
                this.LightSetupDone = LightSetupDone;
                this.ShadowSetupDone = ShadowSetupDone;
                this.ProjectiveChanged = ProjectiveChanged;
                this.View = View;
                this.ViewProjection = ViewProjection;
                this.ProjectiveOffset = ProjectiveOffset;
                this.HalfProjectiveScale = HalfProjectiveScale;
                this.TextureScale = TextureScale;
                this.Enabled = Enabled;
                this.Default_Texture = Default_Texture;
                this.Output = Output;
                this.LightComponents = LightComponents;
                this.Entity = Entity;
                this.LightNode = LightNode;
                this.SpotNode = SpotNode;
                this.ProjectionCacheManager = ProjectionCacheManager;
                this.ShadowMapBlockHolder = ShadowMapBlockHolder;
                this.SpotLightHelper = SpotLightHelper;
                this.GlobalHelperRegistration = GlobalHelperRegistration;
                this.GameNode = GameNode;
                this.OpenTrigger = OpenTrigger;
                this.LightSetupHolder = LightSetupHolder;
                this.ShadowSetupHolder = ShadowSetupHolder;
                this.ProjectiveSetupHolder = ProjectiveSetupHolder;
                this.ConeAngleCacheManager = ConeAngleCacheManager;
                this.SamplerNode = SamplerNode;
                // Returning this lets the proxy's WithTarget recognise an unchanged target and
                // return itself.
                return this;
            }
            
            /// <summary>
            /// Builds the complete node. Slots are first reset to defaults exactly as in
            /// __CreateDefault__, and then the real nodes, entity, helpers and default texture are
            /// created in dependency order.
            /// </summary>
            public override ProjectorSimulator2_C __Create__(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
                // instead of failing deeper in node creation.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // The reset block below mirrors __CreateDefault__ so that every slot has a defined
                // value before the creation steps overwrite some of them.
                this.LightColor = _CoreLibBasics_.Color.RGBA._Operations_.CreateDefault();
                
                this.LightSetupDone = false;
                
                this.ShadowSetupDone = false;
                
                this.ProjectiveChanged = false;
                
                this.View = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                
                this.ViewProjection = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                
                this.ProjectiveOffset = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                this.HalfProjectiveScale = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                this.TextureScale = 0f;
                
                this.Enabled = false;
                
                this.Default_Texture = null;
                
                this.Output = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                // Empty spread; it is used below as the basis for the builder that produces the
                // one-element component spread.
                this.LightComponents = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<global::Stride.Engine.LightComponent>();
                
                // Placeholder entity, replaced further down by the entity created with the light
                // component.
                this.Entity = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.CreateDefault();
                
                this.LightNode = null;
                
                this.SpotNode = null;
                
                // The witness type supplies the default outputs, an identity-style Matrix wrapped
                // in a one-item tuple, that Update reads before SetupLight has filled the cache.
                this.ProjectionCacheManager = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault<System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, System.ValueTuple<global::Stride.Core.Mathematics.Matrix>, ProjectorSimulator2_C.Impl.__WITNESS__>();
                
                this.ShadowMapBlockHolder = null;
                
                // Placeholder helpers; the real ones are created after the entity and texture.
                this.SpotLightHelper = ProjectorSpotLightHelper_C.CreateDefault();
                
                this.GlobalHelperRegistration = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.CreateDefault();
                
                this.GameNode = _VL_Stride_Games_.Stride.Utils.GameHost.CreateDefault();
                
                this.OpenTrigger = _CoreLibBasics_.Control.OpenControl.CreateDefault();
                
                this.LightSetupHolder = null;
                
                this.ShadowSetupHolder = null;
                
                this.ProjectiveSetupHolder = null;
                
                this.ConeAngleCacheManager = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault<System.ValueTuple<float>, System.ValueTuple<float>, ProjectorSimulator2_C.Impl.__WITNESS__>();
                
                this.SamplerNode = null;
                
                // Defaults are read into locals once, so the values used below stay consistent
                // within this call.
                string name = DefaultName;
                
                string textureUrl = DefaultTextureUrl;
                
                bool enabled = DefaultEnabled;
                
                // The light component node must exist before the entity, because the entity is
                // created with the component read from this node's output.
                VL.Core.IVLNode lightNode = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280678U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), "LightComponent", "Stride.Lights.Advanced");
                this.LightNode = lightNode;
                global::Stride.Engine.LightComponent lightComponent;
                // Output 0 of the light node is the LightComponent that the entity will carry.
                VL.Core.CompilationHelper.ReadPin<global::Stride.Engine.LightComponent>(lightNode.Outputs[0], out lightComponent);
                // The builder starts from the current LightComponents spread with capacity for one
                // item; after Add and Commit the spread holds just this component.
                VL.Core.CompilerServices.CollectionBuilders.SpreadBuilder<global::Stride.Engine.LightComponent> componentBuilder = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<global::Stride.Engine.LightComponent>(this.LightComponents, 1);
                componentBuilder.Add(lightComponent);
                VL.Lib.Collections.Spread<global::Stride.Engine.LightComponent> components = componentBuilder.Commit();
                this.LightComponents = components;
                VL.Lib.Collections.Spread<global::Stride.Engine.LightComponent> componentSpread;
                // FromValue wraps the spread, and the IEnumerable<EntityComponent> view of the
                // result is what the entity creation expects.
                _VL_Collections_.Collections.Spread._Operations_.FromValue<global::Stride.Engine.LightComponent>(components, out componentSpread);
                IEnumerable<global::Stride.Engine.EntityComponent> entityComponents = componentSpread;
                // The entity gets DefaultName and the light component; its sub-context ids tie it
                // to this node.
                this.Entity = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "BfO8QQGXv20KYumN9381oD", 280662U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), name, entityComponents);
                
                // A game host is needed to reach the Game whose content system loads the default
                // texture.
                _VL_Stride_Games_.Stride.Utils.GameHost gameHost = _VL_Stride_Games_.Stride.Utils.GameHost.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "S7kG7Xp9NhUBIGmv8Uh8RX", 280834U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)));
                this.GameNode = gameHost;
                global::Stride.Engine.Game game;
                // Update both yields the Game and may return a new host, so the slot is
                // reassigned.
                this.GameNode = gameHost.Update(out game);
                // A null content manager is passed, so LoadAsset decides which content manager to
                // use for the game.
                global::Stride.Core.Serialization.Contents.ContentManager contentManager = null;
                global::Stride.Graphics.Texture texture;
                // Loads the asset at DefaultTextureUrl; the result becomes the fallback projected
                // texture.
                _VL_Stride_Runtime_TypeForwards_.Stride.API.Games.Utils.Advanced._Operations_.LoadAsset<global::Stride.Engine.Game, global::Stride.Graphics.Texture>(game, contentManager, textureUrl, out texture);
                this.Default_Texture = texture;
                
                // Only the field is set here; the light node's enabled pin is written only by
                // SetEnabled.
                this.Enabled = enabled;
                
                // The spot light node, with its pins filled later by the setup methods and Update.
                this.SpotNode = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280686U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), "LightSpot", "Stride.Lights.Advanced.LightTypes");
                // The helper and its global registration are created next; Update feeds them on
                // every call.
                this.SpotLightHelper = ProjectorSpotLightHelper_C.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "BlhrOjazMjwQX4Af06ysF8", 280819U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)));
                this.GlobalHelperRegistration = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "RnufLgyq4grLzznXYOhFqV", 280831U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)));
                this.OpenTrigger = _CoreLibBasics_.Control.OpenControl.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "QZK1wcj38M8WWrxHz3GVby", 280856U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)));
                
                // The sampler node is created last; Update writes its address modes each frame.
                this.SamplerNode = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 281019U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), "SamplerState", "Stride.Graphics.Advanced");
                return this;
            }
            
            /// <summary>
            /// Per-frame step: it applies Enabled to the entity, passes the cached frustum and
            /// colour to the helper, pushes the cone angle and spot light into the nodes, runs
            /// pending default setups, and outputs the entity and frustum.
            /// </summary>
            public override ProjectorSimulator2_C Update(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Show_Helper_In, 
                out global::Stride.Engine.Entity Entity_Out, 
                out global::Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out)
            {
                // All slots are read into locals before any setup can run below, so default setups
                // performed in this call change the outputs only from the next Update.
                bool enabled = this.Enabled;
                global::Stride.Core.Mathematics.Color4 color = this.LightColor;
                global::Stride.Core.Mathematics.Matrix view = this.View;
                // The same Enabled value drives the entity's enabled state.
                bool entityEnabled = this.Enabled;
                // Static default, written to spot input 10 below.
                float spotScale = DefaultSpotScale;
                bool lightSetupDone = this.LightSetupDone;
                bool shadowSetupDone = this.ShadowSetupDone;
                bool projectiveSetupDone = this.ProjectiveChanged;
                global::Stride.Graphics.TextureAddressMode addressV = DefaultAddressV;
                global::Stride.Graphics.TextureAddressMode addressU = DefaultAddressU;
                
                // The helper is shown only when the node is enabled and the caller asks for it;
                // for example, Enabled false with Show_Helper_In true gives false.
                bool showHelper = enabled & Show_Helper_In;
                
                // SetEnabled may return a new wrapper, so both it and the GetEntity result are
                // stored back into the slot.
                _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv entity = this.Entity.SetEnabled(entityEnabled);
                this.Entity = entity;
                global::Stride.Engine.Entity strideEntity = default;
                // GetEntity fills strideEntity with the underlying Stride entity, which becomes
                // Entity_Out.
                this.Entity = entity.GetEntity(ref strideEntity);
                
                // Reads the last cached frustum without recomputing; on calls before any
                // SetupLight it is the witness default.
                global::Stride.Core.Mathematics.Matrix viewProjection = this.ProjectionCacheManager.Outputs.Item1;
                this.ViewProjection = viewProjection;
                
                // The helper gets the raw Stride entity, the colour, the visibility flag, the pose
                // and the frustum, and is then registered below.
                ProjectorSpotLightHelper_C helper = this.SpotLightHelper.Update(strideEntity, color, showHelper, view, viewProjection);
                this.SpotLightHelper = helper;
                
                // The cone angle in degrees cached by SetupLight; with a throw ratio of 1.5 it is
                // 90.
                float coneAngle = this.ConeAngleCacheManager.Outputs.Item1;
                // The same angle goes to spot inputs 3 and 4, so both pins always carry equal
                // values after Update.
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[3], ref coneAngle);
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[4], ref coneAngle);
                // Overwrites input 10 with DefaultSpotScale every frame.
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[10], ref spotScale);
                global::Stride.Rendering.Lights.LightSpot spot;
                // The spot light output is read after its pins are written and then fed into the
                // light component node as its light.
                VL.Core.CompilationHelper.ReadPin<global::Stride.Rendering.Lights.LightSpot>(this.SpotNode.Outputs[0], out spot);
                
                global::Stride.Rendering.Lights.ILight light = spot;
                // Input 0 of the light node takes the spot light as an ILight.
                VL.Core.CompilationHelper.WritePin<global::Stride.Rendering.Lights.ILight>(this.LightNode.Inputs[0], ref light);
                
                _VL_Stride_Engine_.Stride.Cameras.Advanced.IHelper_I globalHelper = helper;
                // Registers the helper through its IHelper_I view and keeps the returned
                // registration.
                this.GlobalHelperRegistration = this.GlobalHelperRegistration.Update(globalHelper);
                
                bool simulate = false;
                bool opened = default;
                // Updated with simulate set to false; opened receives the flag OpenTrigger reports
                // for this call and gates all three default setups below.
                this.OpenTrigger = this.OpenTrigger.Update(simulate, ref opened);
                
                bool setupLight = default;
                // Combines opened with the lightSetupDone value captured at the start of this call
                // to decide whether the default light setup runs now.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(opened, lightSetupDone, ref setupLight);
                // The holder is restored on every call whether or not the block runs, so an
                // existing marker is reused rather than recreated.
                ProjectorSimulator2_C.Impl.LightSetupBlock lightSetup = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.LightSetupBlock>((object)this.LightSetupHolder, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                if (setupLight)
                {
                    // The marker is created only the first time the block runs; afterwards the
                    // restored one is kept.
                    if ((object)lightSetup == null)
                    {
                        lightSetup = new ProjectorSimulator2_C.Impl.LightSetupBlock(base.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    }
                    // Calling through __SELF__ sends the setup through the proxy, the same path an
                    // outside SetupLight call takes.
                    ProjectorSimulator2_C self = __SELF__;
                    // The arguments equal SetupLight's serialized pin defaults, and DefaultView
                    // and DefaultColor supply the matrix and colour.
                    self.SetupLight(DefaultColor, 1f, 5f, DefaultView, 0f, 0f, 0.5f, 0f, 1f, 1f, 1f);
                    // Storing the marker records that this block ran at least once; the gating
                    // itself uses LightSetupDone.
                    this.LightSetupHolder = lightSetup;
                }
                
                bool setupShadow = default;
                // Shadow setup is gated the same way, using the shadowSetupDone value captured
                // before any setup in this call.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(opened, shadowSetupDone, ref setupShadow);
                ProjectorSimulator2_C.Impl.ShadowSetupBlock shadowSetup = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.ShadowSetupBlock>((object)this.ShadowSetupHolder, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                if (setupShadow)
                {
                    if ((object)shadowSetup == null)
                    {
                        shadowSetup = new ProjectorSimulator2_C.Impl.ShadowSetupBlock(base.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    }
                    ProjectorSimulator2_C self = __SELF__;
                    // Null shadow with the flag true makes SetShadow build and use the default PCF
                    // shadow map.
                    self.SetShadow(null, true);
                    this.ShadowSetupHolder = shadowSetup;
                }
                
                bool setupProjective = default;
                // Projective setup is gated the same way and runs after the light setup, so the
                // Output and TextureScale that SetupLight stored this call are already in place.
                _CoreLibBasics_.Primitive.Boolean._Operations_.ANDNOT(opened, projectiveSetupDone, ref setupProjective);
                ProjectorSimulator2_C.Impl.ProjectiveSetupBlock projectiveSetup = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.ProjectiveSetupBlock>((object)this.ProjectiveSetupHolder, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                if (setupProjective)
                {
                    if ((object)projectiveSetup == null)
                    {
                        projectiveSetup = new ProjectorSimulator2_C.Impl.ProjectiveSetupBlock(base.__GetContext__(), VL.Core.VLObject.NewIdentity());
                    }
                    ProjectorSimulator2_C self = __SELF__;
                    // Null texture selects Default_Texture; the flip mode is the enum's default
                    // value and the mip map scale is 0.
                    self.SetupProjectiveTexture(0f, null, default(global::Stride.Rendering.Lights.LightSpot.FlipModeEnum));
                    this.ProjectiveSetupHolder = projectiveSetup;
                }
                
                // The V mode goes to sampler input 1 and the U mode to input 2; both are written
                // every frame.
                VL.Core.CompilationHelper.WritePin<global::Stride.Graphics.TextureAddressMode>(this.SamplerNode.Inputs[1], ref addressV);
                VL.Core.CompilationHelper.WritePin<global::Stride.Graphics.TextureAddressMode>(this.SamplerNode.Inputs[2], ref addressU);
                global::Stride.Graphics.SamplerState sampler;
                // Reading the output evaluates the sampler node with the address modes just
                // written.
                VL.Core.CompilationHelper.ReadPin<global::Stride.Graphics.SamplerState>(this.SamplerNode.Outputs[0], out sampler);
                
                // Entity_Out is the Stride entity fetched earlier in this call, after the enabled
                // state was applied.
                Entity_Out = strideEntity;
                
                Projector_Frustum_ViewProjection_Out = viewProjection;
                
                return this;
            }
            
            /// <summary>
            /// Writes the state to light node input 2 and stores it for Update, which also enables
            /// the entity and helper from it.
            /// </summary>
            public override ProjectorSimulator2_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enabled_In)
            {
                // WritePin takes the value by ref, so the parameter itself is passed.
                VL.Core.CompilationHelper.WritePin<bool>(this.LightNode.Inputs[2], ref Enabled_In);
                
                this.Enabled = Enabled_In;
                
                return this;
            }
            
            /// <summary>
            /// SetName, SetComponent and SetEntities each forward to the entity wrapper and keep
            /// the instance it returns.
            /// </summary>
            public override ProjectorSimulator2_C SetName(string Name_In)
            {
                this.Entity = this.Entity.SetName(Name_In);
                
                return this;
            }
            
            public override ProjectorSimulator2_C SetComponent(VL.Lib.Collections.Spread<global::Stride.Engine.EntityComponent> Component_In)
            {
                this.Entity = this.Entity.SetComponents(Component_In);
                
                return this;
            }
            
            public override ProjectorSimulator2_C SetEntities(VL.Lib.Collections.Spread<global::Stride.Engine.Entity> Children_In)
            {
                this.Entity = this.Entity.SetEntities(Children_In);
                
                return this;
            }
            
            /// <summary>
            /// Writes the spot light's colour, range, aspect ratio and far plane and the light
            /// intensity, then recomputes the frustum and cone angle through their caches, and
            /// finally stores the offset, texture scale and view and marks the light as set up.
            /// </summary>
            public override ProjectorSimulator2_C SetupLight(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1, 1, 1, 1", false)] global::Stride.Core.Mathematics.Color4 Color_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Intensity_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"5", false)] float Range_In, 
                global::Stride.Core.Mathematics.Matrix View_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Offset_X_In, 
                float Shift_X_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0.5", false)] float Offset_Y_In, 
                float Shift_Y_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Aspect_Ratio_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Throw_Ratio_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Far_Plane_In)
            {
                // Read from statics on each call, so runtime changes to DefaultCacheDirty or
                // DefaultLightFlag take effect on the next SetupLight.
                bool cacheDirty = DefaultCacheDirty;
                
                bool lightFlag = DefaultLightFlag;
                
                // Spot pin map: input 0 colour, 2 range, 9 aspect ratio, 11 far plane.
                VL.Core.CompilationHelper.WritePin<global::Stride.Core.Mathematics.Color4>(this.SpotNode.Inputs[0], ref Color_In);
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[2], ref Range_In);
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[9], ref Aspect_Ratio_In);
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[11], ref Far_Plane_In);
                
                this.LightColor = Color_In;
                
                // Intensity goes to the light component node, input 1, not to the spot node.
                VL.Core.CompilationHelper.WritePin<float>(this.LightNode.Inputs[1], ref Intensity_In);
                
                // Projection cache: recomputes the frustum view-projection when its inputs change
                bool forceProjection = false;
                // Both flags are constant false, so recomputation happens only when InputsChanged
                // reports a difference and stored outputs are never disposed first.
                bool disposeProjectionOutputs = false;
                // The key is an eight-value tuple: View plus seven floats, with the far plane
                // nested in ValueTuple<float> because a ValueTuple holds at most seven plain items
                // before its rest element.
                VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, System.ValueTuple<global::Stride.Core.Mathematics.Matrix>> projectionCache = this.ProjectionCacheManager;
                System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>> projectionInputs = new System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>(View_In, Offset_X_In, Shift_X_In, Offset_Y_In, Shift_Y_In, Aspect_Ratio_In, Throw_Ratio_In, new System.ValueTuple<float>(Far_Plane_In));
                System.ValueTuple<global::Stride.Core.Mathematics.Matrix> projectionOutputs = projectionCache.Outputs;
                // Any change to View, the offsets, the shifts, the aspect ratio, the throw ratio
                // or the far plane triggers a recompute.
                if (forceProjection || projectionCache.InputsChanged(projectionInputs))
                {
                    if (disposeProjectionOutputs)
                    {
                        projectionCache.DisposeOutputs();
                    }
                    // The cache's state object is restored as a ProjectionCache; a null result
                    // means none was stored yet, so one is created with zeros.
                    ProjectorSimulator2_C.Impl.ProjectionCache projectionState = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.ProjectionCache>((object)projectionCache.State, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                    if ((object)projectionState == null)
                    {
                        // The state only records the inputs used for the last computation; the
                        // view-projection itself travels as the cache output.
                        projectionState = new ProjectorSimulator2_C.Impl.ProjectionCache(base.__GetContext__(), VL.Core.VLObject.NewIdentity(), 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
                    }
                    // Fixed near plane; only the far plane comes from the caller.
                    float near = 0.01f;
                    projectionState.OffsetX = Offset_X_In;
                    projectionState.ShiftX = Shift_X_In;
                    // Horizontal lens position is offset plus shift, and the frustum is one unit
                    // wide around it before scaling by aspect.
                    float horizontalCenter = Offset_X_In + Shift_X_In;
                    projectionState.AspectRatio = Aspect_Ratio_In;
                    // Example: offset 0, shift 0 and aspect 1 give left -0.5 and right 0.5; aspect
                    // 1.778 gives -0.889 and 0.889.
                    float left = (horizontalCenter + -0.5f) * Aspect_Ratio_In;
                    float right = (horizontalCenter + 0.5f) * Aspect_Ratio_In;
                    projectionState.OffsetY = Offset_Y_In;
                    projectionState.ShiftY = Shift_Y_In;
                    // Vertical position is not scaled by aspect. With the default Offset_Y 0.5 and
                    // shift 0, bottom is 0 and top is 1, so the frustum lies entirely above the
                    // lens axis.
                    float verticalCenter = Offset_Y_In + Shift_Y_In;
                    float bottom = verticalCenter + -0.5f;
                    float top = verticalCenter + 0.5f;
                    projectionState.FarPlane = Far_Plane_In;
                    projectionState.ThrowRatio = Throw_Ratio_In;
                    // The distance passed to the projection is aspect times throw ratio; aspect
                    // 1.778 with throw 1 gives 1.778.
                    float distance = Aspect_Ratio_In * Throw_Ratio_In;
                    projectionState.Distance = distance;
                    global::Stride.Core.Mathematics.Matrix projection;
                    // Builds a right-handed off-centre perspective from the extents, near 0.01,
                    // the far plane and the distance.
                    VL.Lib.Mathematics.MatrixNodes.PerspectiveOffCenterDistanceRH(left, right, bottom, top, near, Far_Plane_In, distance, out projection);
                    global::Stride.Core.Mathematics.Matrix inverseView;
                    // View_In is the projector's pose, since SetupLight also uses it as the entity
                    // transformation, so its inverse maps world space into projector space.
                    global::Stride.Core.Mathematics.Matrix.Invert(ref View_In, out inverseView);
                    global::Stride.Core.Mathematics.Matrix viewProjection;
                    // In Stride's row-vector convention, inverse view times projection gives the
                    // world-to-clip matrix that Update reads back from the cache.
                    global::Stride.Core.Mathematics.Matrix.Multiply(ref inverseView, ref projection, out viewProjection);
                    projectionOutputs = System.ValueTuple.Create<global::Stride.Core.Mathematics.Matrix>(viewProjection);
                    // Stores inputs, state and the new output; the result is reassigned because an
                    // immutable context may return a new manager.
                    projectionCache = projectionCache.Update(projectionInputs, base.__GetContext__().IsImmutable, disposeProjectionOutputs, (object)projectionState, projectionOutputs);
                }
                else
                {
                    // Unchanged inputs: the manager records the call without new state or outputs,
                    // so the old view-projection stays.
                    projectionCache.Update(projectionInputs, base.__GetContext__().IsImmutable, disposeProjectionOutputs);
                }
                this.ProjectionCacheManager = projectionCache;
                
                // Same sums as the horizontal and vertical centres above; with defaults Output
                // becomes (0, 0.5).
                float offsetX = Offset_X_In + Shift_X_In;
                float offsetY = Offset_Y_In + Shift_Y_In;
                this.Output = new global::Stride.Core.Mathematics.Vector2(offsetX, offsetY);
                
                // Example: aspect 1 gives 3, and aspect 1.778 gives about 5.333;
                // SetupProjectiveTexture uses it as the texture scale.
                this.TextureScale = Aspect_Ratio_In * 3f;
                
                // Cone angle cache: spot angle derived from the throw ratio
                bool disposeConeOutputs = false;
                // Cone cache keyed on the throw ratio alone.
                VL.Lib.Primitive.CacheRegion.Manager<System.ValueTuple<float>, System.ValueTuple<float>> coneCache = this.ConeAngleCacheManager;
                System.ValueTuple<float> coneInputs = System.ValueTuple.Create<float>(Throw_Ratio_In);
                System.ValueTuple<float> coneOutputs = coneCache.Outputs;
                // Since DefaultCacheDirty is true, this branch runs on every call unless that
                // static is changed.
                if (cacheDirty || coneCache.InputsChanged(coneInputs))
                {
                    if (disposeConeOutputs)
                    {
                        coneCache.DisposeOutputs();
                    }
                    // Restores the cone state or, when none is stored, creates one holding zero.
                    ProjectorSimulator2_C.Impl.ConeAngleCache coneState = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.ConeAngleCache>((object)coneCache.State, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                    if ((object)coneState == null)
                    {
                        coneState = new ProjectorSimulator2_C.Impl.ConeAngleCache(base.__GetContext__(), VL.Core.VLObject.NewIdentity(), 0f);
                    }
                    // The angle comes from a right triangle with adjacent side 1 and opposite side
                    // 1.5 divided by the throw ratio.
                    float adjacent = 1f;
                    // Example: throw ratio 1.5 gives half width 1; a throw ratio of zero makes the
                    // float division yield infinity.
                    float halfWidth = 1.5f / Throw_Ratio_In;
                    coneState.ConeHalfWidth = halfWidth;
                    // Atan2 of half width and adjacent gives the half-angle in radians; with both
                    // at 1 that is 45 degrees, or 0.125 cycles.
                    float cycles = VL.Lib.Primitive.Float32Extensions.RadiansToCycles(VL.Lib.Primitive.Float32Extensions.Atan2(halfWidth, adjacent));
                    // The cycles are doubled for the full cone, then converted: 0.25 cycles
                    // becomes 90 degrees, which Update writes to spot inputs 3 and 4.
                    float coneAngle = VL.Lib.Primitive.Float32Extensions.CyclesToDegree(cycles * 2f);
                    coneOutputs = System.ValueTuple.Create<float>(coneAngle);
                    // The new angle is stored as the cache output, and the manager is reassigned
                    // as with the projection cache.
                    coneCache = coneCache.Update(coneInputs, base.__GetContext__().IsImmutable, disposeConeOutputs, (object)coneState, coneOutputs);
                }
                else
                {
                    coneCache.Update(coneInputs, base.__GetContext__().IsImmutable, disposeConeOutputs);
                }
                this.ConeAngleCacheManager = coneCache;
                
                // The pose is kept for Update's helper and applied to the entity, so the light
                // sits where the frustum was computed from.
                this.View = View_In;
                
                this.Entity = this.Entity.SetTransformation(View_In);
                
                // Marks the light as set up, so once this flag is set, Update's gate no longer
                // calls for the default light setup.
                this.LightSetupDone = lightFlag;
                
                return this;
            }
            
            /// <summary>
            /// Picks the given shadow map, or, when it is unassigned and the flag is true, a
            /// default PCF shadow map built once and reused, and writes the choice to spot input 1.
            /// </summary>
            public override ProjectorSimulator2_C SetShadow(
                global::Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enable_Default_Shadow_In)
            {
                // Read per call, like the other Default flags.
                bool shadowFlag = DefaultShadowFlag;
                
                bool isAssigned, isNothing;
                // IsAssigned reports whether the shadow argument holds a value; isNothing drives
                // the default choice.
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned((object)Shadow_In, out isAssigned, out isNothing);
                // The default is used only when no shadow is given and the flag allows it; no
                // shadow with the flag false writes null to the spot node.
                bool useDefaultShadow = isNothing & Enable_Default_Shadow_In;
                // The shadow map block is restored once per call; it is non-null only after an
                // earlier default path created it.
                ProjectorSimulator2_C.Impl.ShadowMapBlock shadowBlock = VL.Core.CompilationHelper.Restore<ProjectorSimulator2_C.Impl.ShadowMapBlock>((object)this.ShadowMapBlockHolder, base.__GetContext__(), typeof(ProjectorSimulator2_C.Impl.__WITNESS__));
                
                global::Stride.Rendering.Lights.LightStandardShadowMap shadow;
                if (useDefaultShadow)
                {
                    // The two nodes are created only the first time the default path runs, and
                    // later calls reuse the same block.
                    if ((object)shadowBlock == null)
                    {
                        // Create pooled node for LightStandardShadowMap
                        VL.Core.IVLNode shadowMapNode = VL.Core.CompilationHelper.CreateNodeById(base.__GetContext__().CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280792U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), "LightStandardShadowMap", "Stride.Lights.Advanced.ShadowMaps");
                        // Create pooled node for LightShadowMapFilterTypePcf
                        VL.Core.IVLNode filterNode = VL.Core.CompilationHelper.CreateNodeById(base.__GetContext__().CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280800U, typeof(ProjectorSimulator2_C.Impl.__WITNESS__)), "LightShadowMapFilterTypePcf", "Stride.Lights.Advanced.ShadowMaps");
                        // The block owns both nodes, and its Dispose releases them.
                        shadowBlock = new ProjectorSimulator2_C.Impl.ShadowMapBlock(base.__GetContext__(), VL.Core.VLObject.NewIdentity(), shadowMapNode, filterNode);
                    }
                    
                    // The filter node takes the size on input 0, and its output becomes the shadow
                    // map's filter type.
                    global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize filterSize = DefaultFilterSize;
                    VL.Core.CompilationHelper.WritePin<global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>(shadowBlock.FilterNode.Inputs[0], ref filterSize);
                    global::Stride.Rendering.Lights.LightShadowMapFilterTypePcf filter;
                    VL.Core.CompilationHelper.ReadPin<global::Stride.Rendering.Lights.LightShadowMapFilterTypePcf>(shadowBlock.FilterNode.Outputs[0], out filter);
                    global::Stride.Rendering.Lights.ILightShadowMapFilterType filterType = filter;
                    // Shadow map input 0 takes the filter as ILightShadowMapFilterType.
                    VL.Core.CompilationHelper.WritePin<global::Stride.Rendering.Lights.ILightShadowMapFilterType>(shadowBlock.ShadowMapNode.Inputs[0], ref filterType);
                    // Fixed depth bias written to shadow map input 2 on every default-path call.
                    float depthBias = 0.001f;
                    VL.Core.CompilationHelper.WritePin<float>(shadowBlock.ShadowMapNode.Inputs[2], ref depthBias);
                    global::Stride.Rendering.Lights.LightStandardShadowMap defaultShadow;
                    // The shadow map is read after its pins are written, so it reflects the filter
                    // and bias set here.
                    VL.Core.CompilationHelper.ReadPin<global::Stride.Rendering.Lights.LightStandardShadowMap>(shadowBlock.ShadowMapNode.Outputs[0], out defaultShadow);
                    shadow = defaultShadow;
                    // Stored so that later calls restore the same block instead of creating new
                    // nodes.
                    this.ShadowMapBlockHolder = shadowBlock;
                }
                else
                {
                    // A caller-supplied shadow is used as is, even when Enable_Default_Shadow_In
                    // is true.
                    shadow = Shadow_In;
                }
                
                // Spot input 1 receives the chosen shadow map.
                VL.Core.CompilationHelper.WritePin<global::Stride.Rendering.Lights.LightStandardShadowMap>(this.SpotNode.Inputs[1], ref shadow);
                
                // Marks the shadow as set up, which feeds Update's gate for the default shadow
                // setup.
                this.ShadowSetupDone = shadowFlag;
                
                return this;
            }
            
            /// <summary>
            /// Writes the projected texture, scale, offset, mip map scale and flip mode to the spot
            /// node. Scale and offset come from TextureScale and Output, so SetupLight must have
            /// run first for them to be meaningful.
            /// </summary>
            public override ProjectorSimulator2_C SetupProjectiveTexture(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Mip_Map_Scale_In, 
                global::Stride.Graphics.Texture Projective_Texture_In, 
                global::Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In)
            {
                // Slots and statics are read into locals once at the start, so the whole
                // computation uses one consistent set of values.
                global::Stride.Graphics.Texture defaultTexture = this.Default_Texture;
                
                bool projectiveFlag = DefaultProjectiveFlag;
                
                global::Stride.Core.Mathematics.Vector2 flipScale = DefaultFlipScale;
                
                global::Stride.Core.Mathematics.Vector2 center = DefaultCenter;
                
                // Output is the lens offset stored by SetupLight: (offset X + shift X, offset Y +
                // shift Y).
                global::Stride.Core.Mathematics.Vector2 offset = this.Output;
                
                global::Stride.Core.Mathematics.Vector2 offsetSign = DefaultOffsetSign;
                
                global::Stride.Core.Mathematics.Vector2 unitScale = DefaultUnitScale;
                
                // TextureScale is 3 times the aspect ratio after SetupLight, and 0 before it.
                float textureScale = this.TextureScale;
                
                bool isAssigned, isNothing;
                // When the texture argument is not assigned, the texture loaded in __Create__ is
                // projected instead.
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned((object)Projective_Texture_In, out isAssigned, out isNothing);
                global::Stride.Graphics.Texture texture;
                if (isAssigned)
                {
                    texture = Projective_Texture_In;
                }
                else
                {
                    texture = defaultTexture;
                }
                // Spot input 5 takes the projected texture.
                VL.Core.CompilationHelper.WritePin<global::Stride.Graphics.Texture>(this.SpotNode.Inputs[5], ref texture);
                
                global::Stride.Core.Mathematics.Vector2 projectiveScale;
                // Example: with unit scale (1, 1) and TextureScale 3, the scale is (3, 3), which
                // goes to spot input 6.
                VL.Lib.Mathematics.Vector2Nodes.Scale(ref unitScale, out projectiveScale, textureScale);
                // The scale is stored in the ProjectiveOffset slot and written to the pin.
                this.ProjectiveOffset = projectiveScale;
                VL.Core.CompilationHelper.WritePin<global::Stride.Core.Mathematics.Vector2>(this.SpotNode.Inputs[6], ref projectiveScale);
                
                // Multiply by 0.5f, as the point is placed at half texture size
                float half = 0.5f;
                global::Stride.Core.Mathematics.Vector2 halfScale;
                VL.Lib.Mathematics.Vector2Nodes.Scale(ref projectiveScale, out halfScale, half);
                this.HalfProjectiveScale = halfScale;
                
                global::Stride.Core.Mathematics.Vector2 flipped;
                // Example: (3, 3) halved is (1.5, 1.5), and the flip factor (-1, -1) gives (-1.5,
                // -1.5).
                VL.Lib.Mathematics.Vector2Nodes.Multiply(ref flipScale, ref halfScale, out flipped);
                global::Stride.Core.Mathematics.Vector2 centered;
                // Adding the centre (0.5, 0.5) gives (-1, -1).
                global::Stride.Core.Mathematics.Vector2.Add(ref flipped, ref center, out centered);
                global::Stride.Core.Mathematics.Vector2 shift;
                // With the default Output (0, 0.5) and sign (-1, 1), the shift is (0, 0.5); the
                // sign inverts only the horizontal part.
                VL.Lib.Mathematics.Vector2Nodes.Multiply(ref offset, ref offsetSign, out shift);
                global::Stride.Core.Mathematics.Vector2 shifted;
                // (-1, -1) plus (0, 0.5) gives (-1, -0.5) before ZeroOffset is added.
                global::Stride.Core.Mathematics.Vector2.Add(ref centered, ref shift, out shifted);
                global::Stride.Core.Mathematics.Vector2 zeroOffset = ZeroOffset;
                global::Stride.Core.Mathematics.Vector2 textureOffset;
                // ZeroOffset is added last to form the final offset.
                global::Stride.Core.Mathematics.Vector2.Add(ref shifted, ref zeroOffset, out textureOffset);
                // Spot input 7 takes the texture offset.
                VL.Core.CompilationHelper.WritePin<global::Stride.Core.Mathematics.Vector2>(this.SpotNode.Inputs[7], ref textureOffset);
                
                // Spot input 8 takes the mip map scale, and input 12 below takes the flip mode.
                VL.Core.CompilationHelper.WritePin<float>(this.SpotNode.Inputs[8], ref Mip_Map_Scale_In);
                
                VL.Core.CompilationHelper.WritePin<global::Stride.Rendering.Lights.LightSpot.FlipModeEnum>(this.SpotNode.Inputs[12], ref Flip_Mode_In);
                
                // Marks the projective setup as done, which feeds Update's gate for the default
                // projective setup.
                this.ProjectiveChanged = projectiveFlag;
                
                return this;
            }
            
            /// <summary>
            /// Resets every slot to its default, as the first half of __Create__ does, but creates
            /// no nodes, entity or texture. LightNode, SpotNode and SamplerNode stay null, so only
            /// an instance built by __Create__ has pins to write.
            /// </summary>
            public override ProjectorSimulator2_C __CreateDefault__()
            {
                // Same default values as __Create__'s reset block, so the two creation paths agree
                // on the state of all non-node slots.
                this.LightColor = _CoreLibBasics_.Color.RGBA._Operations_.CreateDefault();
                
                this.LightSetupDone = false;
                
                this.ShadowSetupDone = false;
                
                this.ProjectiveChanged = false;
                
                this.View = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                
                this.ViewProjection = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                
                this.ProjectiveOffset = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                this.HalfProjectiveScale = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                this.TextureScale = 0f;
                
                this.Enabled = false;
                
                this.Default_Texture = null;
                
                this.Output = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
                
                this.LightComponents = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<global::Stride.Engine.LightComponent>();
                
                this.Entity = _VL_Stride_Engine_.Stride.Entity_OfyExcqEe4CPH8Wq0L8jzv.CreateDefault();
                
                // Node slots stay null here, and so do the holders and the shadow block, which
                // setups create on demand.
                this.LightNode = null;
                
                this.SpotNode = null;
                
                this.ProjectionCacheManager = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault
                        <System.ValueTuple<global::Stride.Core.Mathematics.Matrix, float, float, float, float, float, float, System.ValueTuple<float>>, 
                        System.ValueTuple<global::Stride.Core.Mathematics.Matrix>, 
                        ProjectorSimulator2_C.Impl.__WITNESS__>();
                
                this.ShadowMapBlockHolder = null;
                
                this.SpotLightHelper = ProjectorSpotLightHelper_C.CreateDefault();
                
                this.GlobalHelperRegistration = _VL_Stride_Engine_.Stride.Input.Advanced.Experimental.RegisterGlobalHelper_C.CreateDefault();
                
                this.GameNode = _VL_Stride_Games_.Stride.Utils.GameHost.CreateDefault();
                
                this.OpenTrigger = _CoreLibBasics_.Control.OpenControl.CreateDefault();
                
                this.LightSetupHolder = null;
                
                this.ShadowSetupHolder = null;
                
                this.ProjectiveSetupHolder = null;
                
                this.ConeAngleCacheManager = _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal._Operations_.CreateDefault
                        <System.ValueTuple<float>, 
                        System.ValueTuple<float>, 
                        ProjectorSimulator2_C.Impl.__WITNESS__>();
                
                this.SamplerNode = null;
                
                // Returns this so the proxy's WithTarget keeps the same wrapper.
                return this;
            }
            
            /// <summary>
            /// Disposes every managed slot through SafeDispose, which covers the entity, the three
            /// nodes, both caches, the shadow block, the helpers, the game host, the trigger and
            /// the setup markers.
            /// </summary>
            public override
			void Dispose()
			{
                // The order follows the slot declarations; each member is disposed independently
                // through SafeDispose.
                VL.Core.CompilationHelper.SafeDispose((object)this.Entity);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.LightNode);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.SpotNode);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.ProjectionCacheManager);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.ShadowMapBlockHolder);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.SpotLightHelper);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.GlobalHelperRegistration);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.GameNode);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.OpenTrigger);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.LightSetupHolder);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.ShadowSetupHolder);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.ProjectiveSetupHolder);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.ConeAngleCacheManager);
                
                VL.Core.CompilationHelper.SafeDispose((object)this.SamplerNode);
            }
            
            /// <summary>
            /// State object kept inside the projection cache. It records the offsets, shifts,
            /// aspect ratio, throw ratio, far plane and derived distance used for the last frustum.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280702U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KluBuCK0O21L42JhHaaQoa")]
            public class ProjectionCache : VL.Core.VLObject, IDisposable
            {
                /// <summary>
                /// The fields are filled from SetupLight's inputs each time the frustum is
                /// recomputed.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280723U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "PlD8GwNAH5SMOp79GwOTgV")]
                public float OffsetX;
                
                [VL.Core.ElementAttribute(TracingId = 280732U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Cn3CjyvLprcNYoQrRuTxCk")]
                public float OffsetY;
                
                /// <summary>
                /// Static and shared by all instances; it is not part of the per-instance state
                /// that __WITH__ compares.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280741U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MRDnw9x6a0mNPBtxSTSVTx")]
                public static float DefaultEpsilon = 0.01f;
                
                [VL.Core.ElementAttribute(TracingId = 280742U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CcNgNYtjbo6Mxk3aJozUCw")]
                public float FarPlane;
                
                /// <summary>
                /// Aspect ratio times throw ratio, the distance passed to the perspective builder.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280747U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "VoarP08CgN0LboyvUb0m9r")]
                public float Distance;
                
                [VL.Core.ElementAttribute(TracingId = 280751U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "GMfCPy8RG3mOKeld0L8Oc6")]
                public float AspectRatio;
                
                [VL.Core.ElementAttribute(TracingId = 280756U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Je0Ujq3HEa0OoepJNH8TNV")]
                public float ThrowRatio;
                
                [VL.Core.ElementAttribute(TracingId = 280761U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "C76FdKhggNKLeTZ4taL3VG")]
                public float ShiftY;
                
                [VL.Core.ElementAttribute(TracingId = 280766U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "TIE7aLMRMmJNIg46SjOn1H")]
                public float ShiftX;
                
                /// <summary>
                /// SetupLight creates this state with all zeros and then overwrites each field.
                /// </summary>
                public ProjectionCache(NodeContext __context__, uint __identity__, float OffsetX = 0f, float OffsetY = 0f, float FarPlane = 0f, float Distance = 0f, float AspectRatio = 0f, float ThrowRatio = 0f, float ShiftY = 0f, float ShiftX = 0f) : base(__context__, __identity__)
                {
                    this.OffsetX = OffsetX;
                    this.OffsetY = OffsetY;
                    this.FarPlane = FarPlane;
                    this.Distance = Distance;
                    this.AspectRatio = AspectRatio;
                    this.ThrowRatio = ThrowRatio;
                    this.ShiftY = ShiftY;
                    this.ShiftX = ShiftX;
                }
                
                /// <summary>
                /// Field-by-name update; missing keys keep their current values, and the result
                /// goes through __WITH__.
                /// </summary>
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__(
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "OffsetX", ref this.OffsetX), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "OffsetY", ref this.OffsetY), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "FarPlane", ref this.FarPlane), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "Distance", ref this.Distance), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "AspectRatio", ref this.AspectRatio), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "ThrowRatio", ref this.ThrowRatio), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "ShiftY", ref this.ShiftY), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "ShiftX", ref this.ShiftX)
                           );
                }
                
                /// <summary>
                /// Same rules as Impl.__WITH__: an immutable context returns this or a copy with
                /// the same identity, and a mutable one overwrites in place.
                /// </summary>
                internal ProjectorSimulator2_C.Impl.ProjectionCache __WITH__(
                    float OffsetX, 
                    float OffsetY, 
                    float FarPlane, 
                    float Distance, 
                    float AspectRatio, 
                    float ThrowRatio, 
                    float ShiftY, 
                    float ShiftX)
                {
                    // The floats are compared with ==, so a NaN field always counts as changed and
                    // forces a copy.
                    if (base.__GetContext__().IsImmutable)
                    {
                        if (OffsetX == this.OffsetX 
                                && OffsetY == this.OffsetY 
                                && FarPlane == this.FarPlane 
                                && Distance == this.Distance 
                                && AspectRatio == this.AspectRatio 
                                && ThrowRatio == this.ThrowRatio 
                                && ShiftY == this.ShiftY 
                                && ShiftX == this.ShiftX)
                        {
                            return this;
                        }
                        return new ProjectorSimulator2_C.Impl.ProjectionCache(base.__GetContext__(), base.__GetIdentity__(), OffsetX, OffsetY, FarPlane, Distance, AspectRatio, ThrowRatio, ShiftY, ShiftX);
                    }
                    this.OffsetX = OffsetX;
                    this.OffsetY = OffsetY;
                    this.FarPlane = FarPlane;
                    this.Distance = Distance;
                    this.AspectRatio = AspectRatio;
                    this.ThrowRatio = ThrowRatio;
                    this.ShiftY = ShiftY;
                    this.ShiftX = ShiftX;
                    return this;
                }

				/// <summary>
				/// Nothing to release; the state holds only floats.
				/// </summary>
				public
				void Dispose()
				{
				}

				/// <summary>
				/// Makes the context current before Dispose, as with every node type here.
				/// </summary>
				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// Holds the two nodes behind the default shadow map: the standard shadow map and its
            /// PCF filter. SetShadow creates it once and reuses it.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280785U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "BW2lXkTNJXNPwTsF5uzi7W")]
            public class ShadowMapBlock : VL.Core.VLObject, IDisposable
            {
                /// <summary>
                /// Static and shared; it holds the same filter size as the Impl's
                /// DefaultFilterSize.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280803U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Q7uPLxJSQYQOu3GGgwdMRO")]
                public static global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize DefaultFilterSizeSlot = VL.Core.CompilationHelper.DeserializeString<global::Stride.Rendering.Lights.LightShadowMapFilterTypePcfSize>("Filter5x5");

                /// <summary>
                /// Shadow map node; input 0 takes the filter type, input 2 the depth bias, and
                /// output 0 is the shadow map.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280792U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "ARyJnyXo3h7NArKxlY1Vgy", IsManaged = true, IsAutoGenerated = true, NodeName = "LightStandardShadowMap", NodeCategory = "Stride.Lights.Advanced.ShadowMaps")]
                public VL.Core.IVLNode ShadowMapNode;
                
                /// <summary>
                /// PCF filter node; input 0 takes the filter size, and output 0 is the filter.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280800U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "J71F2IdQJ1EQIYLAvk7JKs", IsManaged = true, IsAutoGenerated = true, NodeName = "LightShadowMapFilterTypePcf", NodeCategory = "Stride.Lights.Advanced.ShadowMaps")]
                public VL.Core.IVLNode FilterNode;
                
                public ShadowMapBlock(NodeContext __context__, uint __identity__, VL.Core.IVLNode ShadowMapNode = null, VL.Core.IVLNode FilterNode = null) : base(__context__, __identity__)
                {
                    this.ShadowMapNode = ShadowMapNode;
                    this.FilterNode = FilterNode;
                }
                
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__(
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "ShadowMapNode", ref this.ShadowMapNode), 
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "FilterNode", ref this.FilterNode)
                           );
                }
                
                /// <summary>
                /// An immutable context compares the node references by identity and returns this
                /// or a copy, while a mutable one overwrites in place.
                /// </summary>
                internal ProjectorSimulator2_C.Impl.ShadowMapBlock __WITH__(
                    VL.Core.IVLNode ShadowMapNode, 
                    VL.Core.IVLNode FilterNode)
                {
                    if (base.__GetContext__().IsImmutable)
                    {
                        if ((object)ShadowMapNode == (object)this.ShadowMapNode 
                                && (object)FilterNode == (object)this.FilterNode)
                        {
                            return this;
                        }
                        return new ProjectorSimulator2_C.Impl.ShadowMapBlock(base.__GetContext__(), base.__GetIdentity__(), ShadowMapNode, FilterNode);
                    }
                    this.ShadowMapNode = ShadowMapNode;
                    this.FilterNode = FilterNode;
                    return this;
                }

				/// <summary>
				/// Disposing the block releases both pooled nodes, which is how Impl.Dispose frees
				/// them through ShadowMapBlockHolder.
				/// </summary>
				public
				void Dispose()
				{
					VL.Core.CompilationHelper.SafeDispose((object)ShadowMapNode);
                    
					VL.Core.CompilationHelper.SafeDispose((object)FilterNode);
				}

				/// <summary>
				/// Makes the context current first so the nodes are disposed under it.
				/// </summary>
				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// Stateless marker stored in LightSetupHolder once Update's default light setup has
            /// run; __WITH__ always returns this because there is nothing to change.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280859U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "KjWNKEftwzqPv2rgWsEoCv")]
            public class LightSetupBlock : VL.Core.VLObject, IDisposable
            {
                public LightSetupBlock(NodeContext __context__, uint __identity__) : base(__context__, __identity__)
                {
                }
                
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__();
                }
                
                /// <summary>
                /// No fields, so no copy is ever needed, even in an immutable context.
                /// </summary>
                internal ProjectorSimulator2_C.Impl.LightSetupBlock __WITH__()
                {
                    return this;
                }

				/// <summary>
				/// Nothing to release.
				/// </summary>
				public
				void Dispose()
				{
				}

				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// Stateless marker stored in ShadowSetupHolder once Update's default shadow setup has
            /// run.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280886U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Vf17iLX7raRPpS0GDlNUDu")]
            public class ShadowSetupBlock : VL.Core.VLObject, IDisposable
            {
                public ShadowSetupBlock(NodeContext __context__, uint __identity__) : base(__context__, __identity__)
                {
                }
                
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__();
                }
                
                internal ProjectorSimulator2_C.Impl.ShadowSetupBlock __WITH__()
                {
                    return this;
                }

				public
				void Dispose()
				{
				}

				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// Stateless marker stored in ProjectiveSetupHolder once Update's default projective
            /// setup has run.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280904U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "EysYy7QNArkPzawdizADIu")]
            public class ProjectiveSetupBlock : VL.Core.VLObject, IDisposable
            {
                public ProjectiveSetupBlock(NodeContext __context__, uint __identity__) : base(__context__, __identity__)
                {
                }
                
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__();
                }
                
                internal ProjectorSimulator2_C.Impl.ProjectiveSetupBlock __WITH__()
                {
                    return this;
                }

				public
				void Dispose()
				{
				}

				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// State object kept inside the cone angle cache; it records the half width computed
            /// for the last throw ratio.
            /// </summary>
            [Serializable]
            [VL.Core.ElementAttribute(TracingId = 280951U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Kha1KuIp95QLv9TfZqOiO4")]
            public class ConeAngleCache : VL.Core.VLObject, IDisposable
            {
                /// <summary>
                /// 1.5 divided by the throw ratio, for example 1 for a throw ratio of 1.5.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280962U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MCHMCXa6mJSNMUFrtBZLkH")]
                public float ConeHalfWidth;
                
                /// <summary>
                /// Static values that equal the literals 1 and 1.5 in SetupLight's cone
                /// computation.
                /// </summary>
                [VL.Core.ElementAttribute(TracingId = 280963U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "LT4o0idHX8JPpVrvXIlZYe")]
                public static float DefaultAdjacent = 1f;
                
                [VL.Core.ElementAttribute(TracingId = 280978U, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "MLCCEdOIV5qOKme1MmwRTf")]
                public static float DefaultHalfHeight = 1.5f;
                
                public ConeAngleCache(NodeContext __context__, uint __identity__, float ConeHalfWidth = 0f) : base(__context__, __identity__)
                {
                    this.ConeHalfWidth = ConeHalfWidth;
                }
                
                protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
                {
                    return this.__WITH__(
                                VL.Core.CompilationHelper.GetValueOrExisting(values, "ConeHalfWidth", ref this.ConeHalfWidth)
                           );
                }
                
                /// <summary>
                /// Same immutable and mutable rules as the other state objects, for a single float.
                /// </summary>
                internal ProjectorSimulator2_C.Impl.ConeAngleCache __WITH__(float ConeHalfWidth)
                {
                    if (base.__GetContext__().IsImmutable)
                    {
                        if (ConeHalfWidth == this.ConeHalfWidth)
                        {
                            return this;
                        }
                        return new ProjectorSimulator2_C.Impl.ConeAngleCache(base.__GetContext__(), base.__GetIdentity__(), ConeHalfWidth);
                    }
                    this.ConeHalfWidth = ConeHalfWidth;
                    return this;
                }

				public
				void Dispose()
				{
				}

				void IDisposable.Dispose()
				{
					base.__GetContext__().MakeCurrent();
					Dispose();
				}
            }
            
            /// <summary>
            /// Type argument that lets the cache managers and Restore produce default values for
            /// the cache output types: a one-item tuple of Matrix and of float, plus the bare
            /// Matrix and float.
            /// </summary>
            private struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.ValueTuple<global::Stride.Core.Mathematics.Matrix>>, 
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::Stride.Core.Mathematics.Matrix>, 
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.ValueTuple<float>>, 
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>
            {
                /// <summary>
                /// Builds the default one-item tuple by asking the ValueTuple operation, which
                /// calls back into this witness for the Matrix element.
                /// </summary>
                public void CreateDefault(out System.ValueTuple<global::Stride.Core.Mathematics.Matrix> Output_Out)
                {
                    Output_Out = _CoreLibBasics_.Primitive.ValueTuple__1_Items.Advanced._Operations_.CreateDefault<global::Stride.Core.Mathematics.Matrix, ProjectorSimulator2_C.Impl.__WITNESS__>();
                }
                
                /// <summary>
                /// The Matrix element default comes from the same Matrix CreateDefault used for
                /// View and DefaultView.
                /// </summary>
                public void CreateDefault(out global::Stride.Core.Mathematics.Matrix Output_Out)
                {
                    Output_Out = _CoreLibBasics_._3D.Matrix._Operations_.CreateDefault();
                }
                
                /// <summary>
                /// Default cone output tuple, built with this witness supplying the float element.
                /// </summary>
                public void CreateDefault(out System.ValueTuple<float> Output_Out)
                {
                    Output_Out = _CoreLibBasics_.Primitive.ValueTuple__1_Items.Advanced._Operations_.CreateDefault<float, ProjectorSimulator2_C.Impl.__WITNESS__>();
                }
                
                /// <summary>
                /// Float default from the generic CreateDefault operation; it is what Update reads
                /// as the cone angle before SetupLight has filled the cache.
                /// </summary>
                public void CreateDefault(out float Output_Out)
                {
                    float value;
                    _CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic<float>(out value);
                    Output_Out = value;
                }
            }
        }
        
        /// <summary>
        /// Stable handle that callers hold. It forwards every operation to the current Impl and
        /// swaps in a new proxy only when the Impl returns a different instance.
        /// </summary>
        [Serializable]
        public sealed class Proxy : ProjectorSimulator2_C, VL.Core.IProxy
        {
            /// <summary>
            /// Current Impl; every forwarded call goes to it.
            /// </summary>
            private ProjectorSimulator2_C target;
            /// <summary>
            /// Set only by this proxy's Dispose and exposed through IProxy.IsDisposed.
            /// </summary>
            private bool isDisposed;
        
            /// <summary>
            /// Uses the target's context and identity, so the proxy and the Impl share one
            /// identity.
            /// </summary>
            public Proxy(ProjectorSimulator2_C value) : base(value.Context, value.Identity)
            {
                target = value;
                // Gives the Impl a route back to this proxy, which Update uses for its default
                // setup calls.
                target.__SELF__ = this;
            }
            
            /// <summary>
            /// Each override forwards with the same arguments and out parameters, and passes the
            /// result through WithTarget.
            /// </summary>
            public override ProjectorSimulator2_C __Create__(NodeContext Node_Context)
            {
                return WithTarget(target.__Create__(Node_Context
                ));
            }
            
            public override ProjectorSimulator2_C Update(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Show_Helper_In, 
                out global::Stride.Engine.Entity Entity_Out, 
                out global::Stride.Core.Mathematics.Matrix Projector_Frustum_ViewProjection_Out)
            {
                // Out values come straight from the target's Update.
                return WithTarget(target.Update(Show_Helper_In, out Entity_Out, out Projector_Frustum_ViewProjection_Out
                ));
            }
            
            public override ProjectorSimulator2_C SetEnabled([VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enabled_In
                )
            {
                return WithTarget(target.SetEnabled(Enabled_In
                ));
            }
            
            public override ProjectorSimulator2_C SetName(string Name_In
                )
            {
                return WithTarget(target.SetName(Name_In
                ));
            }
            
            public override ProjectorSimulator2_C SetComponent(VL.Lib.Collections.Spread<global::Stride.Engine.EntityComponent> Component_In
                )
            {
                return WithTarget(target.SetComponent(Component_In
                ));
            }
            
            public override ProjectorSimulator2_C SetEntities(VL.Lib.Collections.Spread<global::Stride.Engine.Entity> Children_In
                )
            {
                return WithTarget(target.SetEntities(Children_In
                ));
            }
            
            public override ProjectorSimulator2_C SetupLight(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1, 1, 1, 1", false)] global::Stride.Core.Mathematics.Color4 Color_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Intensity_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"5", false)] float Range_In, 
                global::Stride.Core.Mathematics.Matrix View_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Offset_X_In, 
                float Shift_X_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0.5", false)] float Offset_Y_In, 
                float Shift_Y_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Aspect_Ratio_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Throw_Ratio_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"1", false)] float Far_Plane_In)
            {
                // All eleven arguments are passed in the same order.
                return WithTarget(target.SetupLight(Color_In, Intensity_In, Range_In, View_In, Offset_X_In, Shift_X_In, Offset_Y_In, Shift_Y_In, Aspect_Ratio_In, Throw_Ratio_In, Far_Plane_In
                ));
            }
            
            public override ProjectorSimulator2_C SetShadow(
                global::Stride.Rendering.Lights.LightStandardShadowMap Shadow_In, 
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"True", false)] bool Enable_Default_Shadow_In
                )
            {
                return WithTarget(target.SetShadow(Shadow_In, Enable_Default_Shadow_In
                ));
            }
            
            public override ProjectorSimulator2_C SetupProjectiveTexture(
                [VL.Core.CompilerServices.SerializedDefaultValueAttribute(@"0", false)] float Mip_Map_Scale_In, 
                global::Stride.Graphics.Texture Projective_Texture_In, 
                global::Stride.Rendering.Lights.LightSpot.FlipModeEnum Flip_Mode_In
                )
            {
                return WithTarget(target.SetupProjectiveTexture(Mip_Map_Scale_In, Projective_Texture_In, Flip_Mode_In
                ));
            }
            
            public override ProjectorSimulator2_C __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }
            
            /// <summary>
            /// Marks this proxy as disposed before disposing the target, so IsDisposed already
            /// reads true while the target is being disposed.
            /// </summary>
            public override
			void Dispose()
			{
                // The flag belongs to this proxy only; other proxies over copies of the target
                // keep their own.
                isDisposed = true;
				target.Dispose();
			}
			
			/// <summary>
			/// Keeps the same proxy when the target returned itself, as in every mutable-context
			/// call. A different instance, such as an immutable-context copy, gets a fresh proxy,
			/// whose constructor points that instance's __SELF__ at it.
			/// </summary>
			private ProjectorSimulator2_C WithTarget(ProjectorSimulator2_C value)
			{
			    // Reference comparison, since an equal but distinct Impl still needs its own
			    // proxy.
			    if ((object)value == (object)target)
			        return this;

				// The old proxy keeps its old target, so callers must use the returned value.
				return new ProjectorSimulator2_C.Proxy(value);
			}
			
			/// <summary>
			/// Field-by-name updates run on the target and are rewrapped the same way.
			/// </summary>
			protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => WithTarget((ProjectorSimulator2_C)target.__With__(values));
			
			/// <summary>
			/// IProxy access to the wrapped object.
			/// </summary>
			IVLObject VL.Core.IProxy.Target
			{
				get { return target; }
				// Assigning an object that is not a ProjectorSimulator2_C throws
				// InvalidCastException.
				set { target = (ProjectorSimulator2_C)value; }
			}
			
			/// <summary>
			/// Reports only this proxy's Dispose call.
			/// </summary>
			bool VL.Core.IProxy.IsDisposed => isDisposed;
		}
        
        /// <summary>
        /// Factory that Create and CreateDefault reach through ProxyFactory&lt;Factory&gt;.Current;
        /// it always wraps a new Impl in a Proxy.
        /// </summary>
        public class Factory : VL.Core.ProxyFactory<Factory>
        {
            /// <summary>
            /// Names Impl as the type that this factory's proxies wrap.
            /// </summary>
            public override Type GetTargetType()
            {
                return typeof(Impl);
            }
            
            /// <summary>
            /// Virtual, so a subclass can supply a different construction; the Impl starts empty
            /// until __Create__ or __CreateDefault__ runs through the returned proxy.
            /// </summary>
            public virtual ProjectorSimulator2_C New(NodeContext context, uint identity)
            {
                // The Impl is created with all optional slots at their defaults, wrapped, passed
                // to RegisterAndReturn, and the result of that call is returned.
                return RegisterAndReturn(new Proxy(new ProjectorSimulator2_C.Impl(context, identity)));
            }
        }
    }
}
