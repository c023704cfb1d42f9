/*
 * Builds a Stride render entity that draws a projector helper: a frustum outline made from a
 * view-projection matrix, plus a sphere mesh shaded by a constant-color shader that is given the
 * view matrix. Each call to Update feeds the shader and the sphere nodes and gets an effect and a
 * mesh from them. It also updates the frustum renderer, groups the two renderers and passes the
 * group into a render entity. That entity is set to the transparent stage, named and enabled from
 * a flag. The abstract class is the public contract, Impl holds the child nodes, Proxy forwards
 * every call to an Impl, and Factory builds a Proxy around a fresh Impl. Callers create the object
 * with Create or CreateDefault, call Update once per evaluation and always keep the object it
 * returns, then call Dispose.
 */
#pragma warning disable 109
using System.Runtime.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.CompilerServices;
using _Stride_Core_Mathematics_NS_ = global::Stride.Core.Mathematics;
using _Stride_Engine_NS_ = global::Stride.Engine;
using _VL_Stride_Engine__NS_ = global::_VL_Stride_Engine_;
using _Stride_Rendering_NS_ = global::Stride.Rendering;
using _System_NS_ = global::System;
using _VL_Collections_NS_ = global::_VL_Collections_;
using _VL_Stride_Rendering_NS_ = global::_VL_Stride_Rendering_;

namespace _VL_Stride_ProjectorTools_.Main
{
    
    [System.Serializable]
    [Element(TracingId = 280576u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RPntxSOv4OiQAiKpd1sfW0")]
    public abstract partial class ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 : VL.Core.VLObject, _System_NS_.IDisposable
    {
        /// <summary>
        /// The Proxy constructor points this at the proxy that wraps the instance; nothing else in
        /// this file assigns it.
        /// </summary>
        protected ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __SELF__;
        
        /// <summary>
        /// Gets the current Factory from ProxyFactory, has it build a Proxy around an empty Impl
        /// with a new identity, then runs __Create__ through that proxy so the child nodes are
        /// built under Node_Context. The result is the same proxy when Impl.__Create__ returns
        /// itself, otherwise a new proxy.
        /// </summary>
        [CreateNew]
        public static ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 Create(NodeContext Node_Context)
        {
            return ProxyFactory<ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Factory>.Current.Value.New(Node_Context, VLObject.NewIdentity()).__Create__(Node_Context);
        }
        /// <summary>
        /// Builds the child nodes; Impl implements it and Proxy forwards to its target.
        /// </summary>
        public abstract ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __Create__(NodeContext Node_Context);
        
        /// <summary>
        /// View_In defaults to the identity matrix and Input_In to true. The returned object may
        /// differ from the one called and must be used for the next call; Output_Out is the Stride
        /// entity from the render entity node.
        /// </summary>
        public abstract ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 Update(
                    [SerializedDefaultValue("1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1", false)] _Stride_Core_Mathematics_NS_.Matrix View_In, 
                    _Stride_Core_Mathematics_NS_.Matrix View_Projection_In, 
                    [SerializedDefaultValue("True", false)] global::System.Boolean Input_In, 
                    out _Stride_Engine_NS_.Entity Output_Out);
        
        /// <summary>
        /// Unlike Create, takes the context from NodeContext.Current, and __CreateDefault__ fills
        /// the Impl with default children instead of built nodes.
        /// </summary>
        [CreateDefault]
        public static ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 CreateDefault()
        {
            return ProxyFactory<ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Factory>.Current.Value.New(NodeContext.Current, VLObject.NewIdentity()).__CreateDefault__();
        }
        
        public abstract ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __CreateDefault__();
        
        /// <summary>
        /// Releases the child nodes; Impl does the work and Proxy marks itself disposed, then
        /// forwards.
        /// </summary>
        public abstract void Dispose();
        
        /// <summary>
        /// Makes this object's context current before delegating, so that disposal code which reads
        /// NodeContext.Current sees this instance's context rather than the caller's.
        /// </summary>
        void global::System.IDisposable.Dispose()
        {
            base.__GetContext__().MakeCurrent();
            Dispose();
        }
        
        /// <summary>
        /// Only passes context and identity to VLObject; Impl and Proxy both construct through it.
        /// </summary>
        public ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0(NodeContext context, uint identity) : 
                base(context, identity)
        {
        }

        #region Implementation

        [VL.Core.CompilerServices.PrivateImpl]
        [_System_NS_.Serializable]
        private sealed partial class Impl : ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0
        {
            /// <summary>
            /// Name handed to SetName on every Update. It is public and static, so it is shared by
            /// all instances, and a change shows on each instance's next Update.
            /// </summary>
            [Element(TracingId = 280590u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "EVYtVcCZdFCO5MLrilyhal")]
            public static string __slot_EVYtVcCZdFCO5MLrilyhal = "Projector Simulator Helper";
            
            /// <summary>
            /// Parsed once when the type initialises and written to input 0 of the
            /// ConstantColorShader node on every Update; shared by all instances like the other
            /// static slots.
            /// </summary>
            [Element(TracingId = 280591u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "Gy7iTF1baJULRxAX56rfQR")]
            public static _Stride_Core_Mathematics_NS_.Color4 __slot_Gy7iTF1baJULRxAX56rfQR = VL.Core.CompilationHelper.DeserializeString<_Stride_Core_Mathematics_NS_.Color4>("1, 0.5676, 0.05999994, 1");
            
            /// <summary>
            /// Written to input 0 of the SphereMesh node on each Update; shared by all instances.
            /// </summary>
            [Element(TracingId = 280600u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "UbDcfno1fhYNYim8qfRvWG")]
            public static float SphereRadius = 0.1f;
            
            /// <summary>
            /// Written to input 2 of the SphereMesh node; input 1 of that node is never written
            /// here, so it keeps whatever value the node holds.
            /// </summary>
            [Element(TracingId = 280626u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "RcdOB7DtXmRObsNwHVqf43")]
            public static _Stride_Core_Mathematics_NS_.Vector3 SphereScale = VL.Core.CompilationHelper.DeserializeString<_Stride_Core_Mathematics_NS_.Vector3>("0.75, 0.75, 0.1");
            
            /// <summary>
            /// Stores the Input_In of the last Update and starts as false. Because __WITH__
            /// compares it, a flipped enable flag alone is enough to make a new Impl in an
            /// immutable context.
            /// </summary>
            [Element(TracingId = 280627u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "AuuSt2Ll6FpQCbppEVRKlY")]
            public global::System.Boolean __slot_AuuSt2Ll6FpQCbppEVRKlY;
            
            /// <summary>
            /// The spread committed by the last Update. The next Update passes it back to
            /// GetBuilder, and it starts as an empty spread.
            /// </summary>
            [Element(TracingId = 1298092693u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "O1wfLBqtN0rW3cJb4wUo6uAZuSNUpoK15OhgKhZ0BVoe", IsAutoGenerated = true)]
            public VL.Lib.Collections.Spread<_Stride_Rendering_NS_.IGraphicsRendererBase> __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o;
            
            /// <summary>
            /// Replaced on each Update by the last object in the SetupRendering, SetName,
            /// SetEnabled, Update chain.
            /// </summary>
            [Element(TracingId = 280579u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "REe2blrN2v2OwpFm64aZGC", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r RenderEntity_REw4lagE6e3OciVa92mHBK;
            
            /// <summary>
            /// Created by name and category in __Create__ and left null by __CreateDefault__; its
            /// pins are reached by index.
            /// </summary>
            [Element(TracingId = 280592u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "F3ekKc1D0BIPtfOMCJqFiy", IsManaged = true, IsAutoGenerated = true, NodeName = "SphereMesh", NodeCategory = "Stride.Models.Meshes")]
            public VL.Core.IVLNode __node_F3ekKc1D0BIPtfOMCJqFiy;
            
            /// <summary>
            /// Holds the object returned by Group.Update, which is used again on the next call.
            /// </summary>
            [Element(TracingId = 280601u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "O1wfLBqtN0rW3cJb4wUo6u", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR Group_O1nxEZtvF7zL7nRm1cLf6o;
            
            /// <summary>
            /// Holds the result of the SetEffect, Update, SetDrawCount chain, not the instance that
            /// started the chain.
            /// </summary>
            [Element(TracingId = 280606u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "AZXw45g7XNQR3XjLcKZCNy", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C MeshRenderer_AZEa27t6MMJM1GzJgZLAZw;
            
            /// <summary>
            /// Input 0 takes the color slot, input 1 takes View_In, and output 0 yields the effect
            /// given to the sphere's mesh renderer.
            /// </summary>
            [Element(TracingId = 280617u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "CwF23aEbb9wOo3sinkeaEa", IsManaged = true, IsAutoGenerated = true, NodeName = "ConstantColorShader", NodeCategory = "Stride.Rendering.DrawShaders")]
            public VL.Core.IVLNode __node_CwF23aEbb9wOo3sinkeaEa;
            
            /// <summary>
            /// Updated with View_Projection_In and a white color. Its out value becomes the first
            /// entry of the renderer group.
            /// </summary>
            [Element(TracingId = 280622u, DocumentId = "OAkFqBtZGiKLrgUZaH1kEN", PersistentId = "SXgPQ7muKDBQAkuVcW7pFj", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl;
            /// <summary>
            /// White, passed as the frustum renderer's color; private, so it cannot be changed from
            /// outside this class.
            /// </summary>
            private static _Stride_Core_Mathematics_NS_.Color4 __Color12 = VL.Core.CompilationHelper.DeserializeString<_Stride_Core_Mathematics_NS_.Color4>("1, 1, 1, 1");
            
            /// <summary>
            /// Parsed from its name once and passed to SetupRendering on every Update.
            /// </summary>
            private static VL.Stride.Rendering.DrawerRenderStage __Render_Stage13 = VL.Core.CompilationHelper.DeserializeString<VL.Stride.Rendering.DrawerRenderStage>("Transparent");
            
            /// <summary>
            /// Every optional argument defaults to default, so Factory.New yields an Impl whose
            /// children stay null until __Create__ or __CreateDefault__ sets them through __WITH__.
            /// </summary>
            public Impl(
                        NodeContext __context__, 
                        uint __identity__, 
                        global::System.Boolean __slot_AuuSt2Ll6FpQCbppEVRKlY = default,
                        VL.Lib.Collections.Spread<_Stride_Rendering_NS_.IGraphicsRendererBase> __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o = default,
                        _VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r RenderEntity_REw4lagE6e3OciVa92mHBK = default,
                        VL.Core.IVLNode __node_F3ekKc1D0BIPtfOMCJqFiy = default,
                        _VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR Group_O1nxEZtvF7zL7nRm1cLf6o = default,
                        _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C MeshRenderer_AZEa27t6MMJM1GzJgZLAZw = default,
                        VL.Core.IVLNode __node_CwF23aEbb9wOo3sinkeaEa = default,
                        _VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl = default) : 
                    base(__context__, __identity__)
            {
                this.__slot_AuuSt2Ll6FpQCbppEVRKlY = __slot_AuuSt2Ll6FpQCbppEVRKlY;
                this.__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o = __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o;
                this.RenderEntity_REw4lagE6e3OciVa92mHBK = RenderEntity_REw4lagE6e3OciVa92mHBK;
                this.__node_F3ekKc1D0BIPtfOMCJqFiy = __node_F3ekKc1D0BIPtfOMCJqFiy;
                this.Group_O1nxEZtvF7zL7nRm1cLf6o = Group_O1nxEZtvF7zL7nRm1cLf6o;
                this.MeshRenderer_AZEa27t6MMJM1GzJgZLAZw = MeshRenderer_AZEa27t6MMJM1GzJgZLAZw;
                this.__node_CwF23aEbb9wOo3sinkeaEa = __node_CwF23aEbb9wOo3sinkeaEa;
                this.CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl = CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl;
            }

            
            /// <summary>
            /// Looks up each field's value in the dictionary; GetValueOrExisting gets the current
            /// field by ref, so a missing key keeps the existing value. The result goes through
            /// __WITH__, so the same copy-or-mutate rules apply.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Object> values)
            {
                return __WITH__(
                    VL.Core.CompilationHelper.GetValueOrExisting<global::System.Boolean>(values, "__slot_AuuSt2Ll6FpQCbppEVRKlY", ref this.__slot_AuuSt2Ll6FpQCbppEVRKlY),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<_Stride_Rendering_NS_.IGraphicsRendererBase>>(values, "__pin_group_Input_O1wfLBqtN0rW3cJb4wUo6u", ref this.__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o),
                    VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r>(values, "RenderEntity_REe2blrN2v2OwpFm64aZGC", ref this.RenderEntity_REw4lagE6e3OciVa92mHBK),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__node_F3ekKc1D0BIPtfOMCJqFiy", ref this.__node_F3ekKc1D0BIPtfOMCJqFiy),
                    VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR>(values, "Group_O1wfLBqtN0rW3cJb4wUo6u", ref this.Group_O1nxEZtvF7zL7nRm1cLf6o),
                    VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C>(values, "MeshRenderer_AZXw45g7XNQR3XjLcKZCNy", ref this.MeshRenderer_AZEa27t6MMJM1GzJgZLAZw),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__node_CwF23aEbb9wOo3sinkeaEa", ref this.__node_CwF23aEbb9wOo3sinkeaEa),
                    VL.Core.CompilationHelper.GetValueOrExisting<_VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt>(values, "CameraFrustumRenderer_SXgPQ7muKDBQAkuVcW7pFj", ref this.CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl)
                );
            }
            
            internal ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Impl __WITH__(
                        global::System.Boolean __slot_AuuSt2Ll6FpQCbppEVRKlY, 
                        VL.Lib.Collections.Spread<_Stride_Rendering_NS_.IGraphicsRendererBase> __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o, 
                        _VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r RenderEntity_REw4lagE6e3OciVa92mHBK, 
                        VL.Core.IVLNode __node_F3ekKc1D0BIPtfOMCJqFiy, 
                        _VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR Group_O1nxEZtvF7zL7nRm1cLf6o, 
                        _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C MeshRenderer_AZEa27t6MMJM1GzJgZLAZw, 
                        VL.Core.IVLNode __node_CwF23aEbb9wOo3sinkeaEa, 
                        _VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl)
            {
                // In an immutable context it returns this when every argument matches the bool by
                // value and the rest by reference. Otherwise it returns a new Impl with the same
                // context and identity. Example: if only Input_In flips from true to false, the
                // bool test fails, a new Impl is returned, and the Proxy wraps it in a new proxy.
                if (base.__GetContext__().IsImmutable)
                {
                    if (__slot_AuuSt2Ll6FpQCbppEVRKlY == this.__slot_AuuSt2Ll6FpQCbppEVRKlY && object.ReferenceEquals(__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o, this.__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o) && object.ReferenceEquals(RenderEntity_REw4lagE6e3OciVa92mHBK, this.RenderEntity_REw4lagE6e3OciVa92mHBK) && object.ReferenceEquals(__node_F3ekKc1D0BIPtfOMCJqFiy, this.__node_F3ekKc1D0BIPtfOMCJqFiy) && object.ReferenceEquals(Group_O1nxEZtvF7zL7nRm1cLf6o, this.Group_O1nxEZtvF7zL7nRm1cLf6o) && object.ReferenceEquals(MeshRenderer_AZEa27t6MMJM1GzJgZLAZw, this.MeshRenderer_AZEa27t6MMJM1GzJgZLAZw) && object.ReferenceEquals(__node_CwF23aEbb9wOo3sinkeaEa, this.__node_CwF23aEbb9wOo3sinkeaEa) && object.ReferenceEquals(CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl, this.CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl))
                        return this;
                    return new ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Impl(base.__GetContext__(), base.__GetIdentity__(), __slot_AuuSt2Ll6FpQCbppEVRKlY, __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o, RenderEntity_REw4lagE6e3OciVa92mHBK, __node_F3ekKc1D0BIPtfOMCJqFiy, Group_O1nxEZtvF7zL7nRm1cLf6o, MeshRenderer_AZEa27t6MMJM1GzJgZLAZw, __node_CwF23aEbb9wOo3sinkeaEa, CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl);
                }
                else
                {
                    // A mutable context overwrites the fields in place and always returns this, so
                    // the proxy keeps its identity across calls.
                    this.__slot_AuuSt2Ll6FpQCbppEVRKlY = __slot_AuuSt2Ll6FpQCbppEVRKlY;
                    this.__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o = __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o;
                    this.RenderEntity_REw4lagE6e3OciVa92mHBK = RenderEntity_REw4lagE6e3OciVa92mHBK;
                    this.__node_F3ekKc1D0BIPtfOMCJqFiy = __node_F3ekKc1D0BIPtfOMCJqFiy;
                    this.Group_O1nxEZtvF7zL7nRm1cLf6o = Group_O1nxEZtvF7zL7nRm1cLf6o;
                    this.MeshRenderer_AZEa27t6MMJM1GzJgZLAZw = MeshRenderer_AZEa27t6MMJM1GzJgZLAZw;
                    this.__node_CwF23aEbb9wOo3sinkeaEa = __node_CwF23aEbb9wOo3sinkeaEa;
                    this.CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl = CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl;
                    return this;
                }
            }

            /// <summary>
            /// Creates the six children, each under its own sub-context carrying that child's ids.
            /// It then stores them with the flag false and an empty input spread.
            /// </summary>
            public override ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __Create__(NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException when the stack is nearly used up, so
                // deep nesting of node creation fails with a catchable exception instead of
                // overflowing the stack.
                global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                var OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK = _VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "REe2blrN2v2OwpFm64aZGC", 280579u, typeof(Impl.__WITNESS__)));
                // SphereMesh and ConstantColorShader are found by name and category instead of by
                // type, and their sub-contexts pass an empty second id.
                VL.Core.IVLNode OAkFqBtZGiKLrgUZaH1kEN___node_F3ekKc1D0BIPtfOMCJqFiy = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280592u, typeof(Impl.__WITNESS__)), "SphereMesh", "Stride.Models.Meshes");
                var OAkFqBtZGiKLrgUZaH1kEN_O1nxEZtvF7zL7nRm1cLf6o_Group = _VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "O1wfLBqtN0rW3cJb4wUo6u", 280601u, typeof(Impl.__WITNESS__)));
                var OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_MeshRenderer = _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "AZXw45g7XNQR3XjLcKZCNy", 280606u, typeof(Impl.__WITNESS__)));
                VL.Core.IVLNode OAkFqBtZGiKLrgUZaH1kEN___node_CwF23aEbb9wOo3sinkeaEa = VL.Core.CompilationHelper.CreateNodeById(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "", 280617u, typeof(Impl.__WITNESS__)), "ConstantColorShader", "Stride.Rendering.DrawShaders");
                var OAkFqBtZGiKLrgUZaH1kEN_SXhMX5woLPTMMvbPvV8vPl_CameraFrustumRenderer = _VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt.Create(Node_Context.CreateSubContext("OAkFqBtZGiKLrgUZaH1kEN", "SXgPQ7muKDBQAkuVcW7pFj", 280622u, typeof(Impl.__WITNESS__)));
                return __WITH__(
                        __slot_AuuSt2Ll6FpQCbppEVRKlY: false,
                        __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o: _VL_Collections_NS_.Collections.Spread._Operations_.CreateDefault<_Stride_Rendering_NS_.IGraphicsRendererBase>(),
                        RenderEntity_REw4lagE6e3OciVa92mHBK: OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK,
                        __node_F3ekKc1D0BIPtfOMCJqFiy: OAkFqBtZGiKLrgUZaH1kEN___node_F3ekKc1D0BIPtfOMCJqFiy,
                        Group_O1nxEZtvF7zL7nRm1cLf6o: OAkFqBtZGiKLrgUZaH1kEN_O1nxEZtvF7zL7nRm1cLf6o_Group,
                        MeshRenderer_AZEa27t6MMJM1GzJgZLAZw: OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_MeshRenderer,
                        __node_CwF23aEbb9wOo3sinkeaEa: OAkFqBtZGiKLrgUZaH1kEN___node_CwF23aEbb9wOo3sinkeaEa,
                        CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl: OAkFqBtZGiKLrgUZaH1kEN_SXhMX5woLPTMMvbPvV8vPl_CameraFrustumRenderer
                    );
            }

            public override ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 Update(
                        [SerializedDefaultValue("1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1", false)] _Stride_Core_Mathematics_NS_.Matrix View_In, 
                        _Stride_Core_Mathematics_NS_.Matrix View_Projection_In, 
                        [SerializedDefaultValue("True", false)] global::System.Boolean Input_In, 
                        out _Stride_Engine_NS_.Entity Output_Out)
            {
                // The static slots are read once here, so the rest of this call uses these values
                // even if a slot is reassigned meanwhile.
                var OAkFqBtZGiKLrgUZaH1kEN_EVYtVcCZdFCO5MLrilyhal = __slot_EVYtVcCZdFCO5MLrilyhal;
                var OAkFqBtZGiKLrgUZaH1kEN_UbDcfno1fhYNYim8qfRvWG = SphereRadius;
                var OAkFqBtZGiKLrgUZaH1kEN_RcdOB7DtXmRObsNwHVqf43 = SphereScale;
                var OAkFqBtZGiKLrgUZaH1kEN_Gy7iTF1baJULRxAX56rfQR = __slot_Gy7iTF1baJULRxAX56rfQR;
                // The shader's inputs are written before its output is read, so the effect
                // reflects this call's color and View_In.
                VL.Core.CompilationHelper.WritePin<_Stride_Core_Mathematics_NS_.Color4>(__node_CwF23aEbb9wOo3sinkeaEa.Inputs[0], ref OAkFqBtZGiKLrgUZaH1kEN_Gy7iTF1baJULRxAX56rfQR);
                VL.Core.CompilationHelper.WritePin<_Stride_Core_Mathematics_NS_.Matrix>(__node_CwF23aEbb9wOo3sinkeaEa.Inputs[1], ref View_In);
                VL.Stride.Rendering.IEffect effect_KgEKkzL0Qbik181yf8LFKN;
                VL.Core.CompilationHelper.ReadPin<VL.Stride.Rendering.IEffect>(__node_CwF23aEbb9wOo3sinkeaEa.Outputs[0], out effect_KgEKkzL0Qbik181yf8LFKN);
                _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C SXhMX5woLPTMMvbPvV8vPl_CameraFrustumRenderer_result;
                // Returns the renderer instance to keep for the next call and hands out,
                // separately, the mesh renderer that goes into the group.
                var OAkFqBtZGiKLrgUZaH1kEN_SXhMX5woLPTMMvbPvV8vPl_result_ZJ4WXSjOWxfMKphwuMM3jB = CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl.Update(
                    View_Projection_In, 
                    __Color12, 
                    out SXhMX5woLPTMMvbPvV8vPl_CameraFrustumRenderer_result);
                {
                    _Stride_Rendering_NS_.IGraphicsRendererBase color_FDeNrlG0XxjpAiOyG0X666;
                    // Widened to IGraphicsRendererBase so it can go into the spread of group
                    // inputs.
                    color_FDeNrlG0XxjpAiOyG0X666 = SXhMX5woLPTMMvbPvV8vPl_CameraFrustumRenderer_result;
                    
                    // Each call in this chain returns the object the next call must be made on.
                    // Only the final result is stored in the field, so all the steps run on each
                    // Update.
                    var OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_qXYmqsB4Ztg9wcwuDZIGC0 = MeshRenderer_AZEa27t6MMJM1GzJgZLAZw.SetEffect(
                        effect_KgEKkzL0Qbik181yf8LFKN);
                    {
                        // Radius and scale are written before the mesh output is read, so the mesh
                        // fetched below reflects this call's values.
                        VL.Core.CompilationHelper.WritePin<global::System.Single>(__node_F3ekKc1D0BIPtfOMCJqFiy.Inputs[0], ref OAkFqBtZGiKLrgUZaH1kEN_UbDcfno1fhYNYim8qfRvWG);
                        VL.Core.CompilationHelper.WritePin<_Stride_Core_Mathematics_NS_.Vector3>(__node_F3ekKc1D0BIPtfOMCJqFiy.Inputs[2], ref OAkFqBtZGiKLrgUZaH1kEN_RcdOB7DtXmRObsNwHVqf43);
                        _Stride_Rendering_NS_.Mesh mesh_q5fnxijfoOnMEG8GttOPvA;
                        VL.Core.CompilationHelper.ReadPin<_Stride_Rendering_NS_.Mesh>(__node_F3ekKc1D0BIPtfOMCJqFiy.Outputs[0], out mesh_q5fnxijfoOnMEG8GttOPvA);
                        
                        // The renderer returned by SetEffect is updated with the sphere mesh; its
                        // result goes on to SetDrawCount.
                        var OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_QfVsKXBXTMBNEKDGE6VjE0 = OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_qXYmqsB4Ztg9wcwuDZIGC0.Update(
                            mesh_q5fnxijfoOnMEG8GttOPvA, 
                            1, 
                            "Mesh Renderer");
                        {
                            var OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_vrhvQOFVM0jL6AMm16vwcG = OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_QfVsKXBXTMBNEKDGE6VjE0.SetDrawCount(
                                0);
                            {
                                _Stride_Rendering_NS_.IGraphicsRendererBase red_5auDNZhiXArP1PkMNGgrpI;
                                red_5auDNZhiXArP1PkMNGgrpI = OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_vrhvQOFVM0jL6AMm16vwcG;
                                
                                _Stride_Rendering_NS_.IGraphicsRendererBase color_jbQxGmQw5EDLP5EpZyNzaf = null;
                                
                                // The builder is seeded with the spread of the last call, and
                                // three entries are added in a fixed order: the frustum renderer,
                                // the sphere's mesh renderer, then a null entry. Commit produces
                                // the spread that is stored back into the field and seeds the next
                                // call.
                                VL.Core.CompilerServices.CollectionBuilders.SpreadBuilder<_Stride_Rendering_NS_.IGraphicsRendererBase> spread_nSVagF7V9qJP41KKk39DvH = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<_Stride_Rendering_NS_.IGraphicsRendererBase>(__pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o, 3);
                                spread_nSVagF7V9qJP41KKk39DvH.Add(color_FDeNrlG0XxjpAiOyG0X666);
                                spread_nSVagF7V9qJP41KKk39DvH.Add(red_5auDNZhiXArP1PkMNGgrpI);
                                spread_nSVagF7V9qJP41KKk39DvH.Add(color_jbQxGmQw5EDLP5EpZyNzaf);
                                VL.Lib.Collections.Spread<_Stride_Rendering_NS_.IGraphicsRendererBase> spread_tABOfBf0gWuMqfOu99quR6 = spread_nSVagF7V9qJP41KKk39DvH.Commit();
                                
                                // Starts as default; Group.Update fills it through the ref
                                // argument, and it is then passed to SetupRendering as the thing
                                // to render.
                                VL.Stride.Rendering.GraphicsRendererGroup stride_rendering_igraphicsrendererbase_fSJ3GMcBFdLL67O68v6MeI = default (VL.Stride.Rendering.GraphicsRendererGroup);
                                var OAkFqBtZGiKLrgUZaH1kEN_O1nxEZtvF7zL7nRm1cLf6o_result_xUOVaqslTG8MNIl8WRtyNg = Group_O1nxEZtvF7zL7nRm1cLf6o.Update(
                                    spread_tABOfBf0gWuMqfOu99quR6, 
                                    ref stride_rendering_igraphicsrendererbase_fSJ3GMcBFdLL67O68v6MeI);
                                {
                                    // Passes the group, the stage parsed from "Transparent" and
                                    // false. SetName then applies the shared static name to the
                                    // object returned here.
                                    var OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_JctdadOQnxZPT2BwJhm9CD = RenderEntity_REw4lagE6e3OciVa92mHBK.SetupRendering(
                                        stride_rendering_igraphicsrendererbase_fSJ3GMcBFdLL67O68v6MeI, 
                                        __Render_Stage13, 
                                        false);
                                    
                                    var OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_6ZsicURWV3hPDgEMuBDhfl = OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_JctdadOQnxZPT2BwJhm9CD.SetName(
                                        OAkFqBtZGiKLrgUZaH1kEN_EVYtVcCZdFCO5MLrilyhal);
                                    {
                                        // When Input_In is false the entity is disabled, yet every
                                        // node above is still updated on each call.
                                        var OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_rFEFHxOzuzjMZVDTneoud8 = OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_6ZsicURWV3hPDgEMuBDhfl.SetEnabled(
                                            Input_In);
                                        
                                        // Starts as default and is filled by the render entity's
                                        // Update through ref; this is the value Output_Out
                                        // receives.
                                        _Stride_Engine_NS_.Entity RenderEntity_REw4lagE6e3OciVa92mHBK_result_46PRveGeAIaQYdzrHHo1iu = default;
                                        var OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_jN65iceYGeDLKSyo8Jq04m = OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_rFEFHxOzuzjMZVDTneoud8.Update(
                                            ref RenderEntity_REw4lagE6e3OciVa92mHBK_result_46PRveGeAIaQYdzrHHo1iu);
                                        Output_Out = RenderEntity_REw4lagE6e3OciVa92mHBK_result_46PRveGeAIaQYdzrHHo1iu;
                                        // Stores Input_In, the new spread and the final object
                                        // from each chain; the two IVLNode fields are passed back
                                        // unchanged. In an immutable context, if any child
                                        // returned a new instance, this yields a new Impl.
                                        return __WITH__(
                                            Input_In, 
                                            spread_tABOfBf0gWuMqfOu99quR6, 
                                            OAkFqBtZGiKLrgUZaH1kEN_REw4lagE6e3OciVa92mHBK_result_jN65iceYGeDLKSyo8Jq04m, 
                                            __node_F3ekKc1D0BIPtfOMCJqFiy, 
                                            OAkFqBtZGiKLrgUZaH1kEN_O1nxEZtvF7zL7nRm1cLf6o_result_xUOVaqslTG8MNIl8WRtyNg, 
                                            OAkFqBtZGiKLrgUZaH1kEN_AZEa27t6MMJM1GzJgZLAZw_result_vrhvQOFVM0jL6AMm16vwcG, 
                                            __node_CwF23aEbb9wOo3sinkeaEa, 
                                            OAkFqBtZGiKLrgUZaH1kEN_SXhMX5woLPTMMvbPvV8vPl_result_ZJ4WXSjOWxfMKphwuMM3jB
                                        );
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The flag is false, the spread is empty, the two IVLNode fields are null and the
            /// other children come from their own CreateDefault.
            /// </summary>
            public override ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __CreateDefault__()
            {
                return __WITH__(
                        __slot_AuuSt2Ll6FpQCbppEVRKlY: default,
                        __pin_group_Input_O1nxEZtvF7zL7nRm1cLf6o: _VL_Collections_NS_.Collections.Spread._Operations_.CreateDefault<_Stride_Rendering_NS_.IGraphicsRendererBase>(),
                        RenderEntity_REw4lagE6e3OciVa92mHBK: _VL_Stride_Engine__NS_.Stride.Rendering.RenderEntity_HYRtmvUkSb6PheJUi3kp3r.CreateDefault(),
                        __node_F3ekKc1D0BIPtfOMCJqFiy: default,
                        Group_O1nxEZtvF7zL7nRm1cLf6o: _VL_Stride_Rendering_NS_.Stride.Rendering.Group_JjpUJ7D6yd9L6tZwkMXdAR.CreateDefault(),
                        MeshRenderer_AZEa27t6MMJM1GzJgZLAZw: _VL_Stride_Rendering_NS_.Stride.Rendering.MeshRenderer_C.CreateDefault(),
                        __node_CwF23aEbb9wOo3sinkeaEa: default,
                        CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl: _VL_Stride_Rendering_NS_.Stride.Models.Meshes.Advanced.CameraFrustumRenderer_RMy8liSCtzxO74oqZmIQDt.CreateDefault()
                    );
            }

            /// <summary>
            /// Disposes the six child fields through SafeDispose. The spread, the flag and the
            /// shared static slots are left untouched.
            /// </summary>
            public override void Dispose()
            {
                VL.Core.CompilationHelper.SafeDispose((object)RenderEntity_REw4lagE6e3OciVa92mHBK);
                VL.Core.CompilationHelper.SafeDispose((object)__node_F3ekKc1D0BIPtfOMCJqFiy);
                VL.Core.CompilationHelper.SafeDispose((object)Group_O1nxEZtvF7zL7nRm1cLf6o);
                VL.Core.CompilationHelper.SafeDispose((object)MeshRenderer_AZEa27t6MMJM1GzJgZLAZw);
                VL.Core.CompilationHelper.SafeDispose((object)__node_CwF23aEbb9wOo3sinkeaEa);
                VL.Core.CompilationHelper.SafeDispose((object)CameraFrustumRenderer_SXhMX5woLPTMMvbPvV8vPl);
            }
        }
        
        /// <summary>
        /// Wraps an Impl and forwards every call to it, so callers keep one object while the target
        /// can be replaced.
        /// </summary>
        [_System_NS_.Serializable]
        public sealed class Proxy : global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0, VL.Core.IProxy
        {
            private global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 target;
            private bool isDisposed;

            /// <summary>
            /// Takes context and identity from the wrapped value, so the proxy and its target share
            /// both, and points the target's __SELF__ back at this proxy.
            /// </summary>
            public Proxy(global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 value) :
                    base(value.Context, value.Identity)
            {
                target = value;
                target.__SELF__ = this;
            }

            /// <summary>
            /// Forwards creation, then rewraps if the target returned a different instance.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __Create__(NodeContext Node_Context)
            {
                return WithTarget(target.__Create__(Node_Context));
            }

            /// <summary>
            /// Forwards all arguments and the out entity to the target and keeps this proxy when
            /// the target returns itself.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 Update(
                        [SerializedDefaultValue("1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1", false)] global::Stride.Core.Mathematics.Matrix View_In, 
                        global::Stride.Core.Mathematics.Matrix View_Projection_In, 
                        [SerializedDefaultValue("True", false)] global::System.Boolean Input_In, 
                        out global::Stride.Engine.Entity Output_Out)
            {
                return WithTarget(target.Update(View_In, View_Projection_In, Input_In, out Output_Out));
            }

            /// <summary>
            /// Forwards to the target's __CreateDefault__ with the same rewrap rule.
            /// </summary>
            public override global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }

            /// <summary>
            /// Sets the flag before disposing the target, so IProxy.IsDisposed reports true even if
            /// the target's Dispose throws.
            /// </summary>
            public override void Dispose()
            {
                isDisposed = true;
                target.Dispose();
            }

            /// <summary>
            /// If the result is the same reference as the target, returns this; otherwise returns a
            /// new proxy around it. Example: in a mutable context Impl.Update returns itself, so
            /// the proxy returns itself; in an immutable context with changed state a new Impl and
            /// a new proxy come back, and the old proxy still points at the old Impl.
            /// </summary>
            private ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 WithTarget(ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 value)
            {
                if (object.ReferenceEquals(value, this.target))
                    return this;
                else
                    return new global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Proxy(value);
            }
            /// <summary>
            /// Forwards to the target's __With__, casts the result back to this class and applies
            /// the same rewrap rule.
            /// </summary>
            protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Object> values)
            {
                return WithTarget((ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0)target.__With__(values));
            }

            /// <summary>
            /// The setter swaps the target in place without touching the new target's __SELF__. A
            /// value of another type fails the cast with InvalidCastException.
            /// </summary>
            VL.Core.IVLObject VL.Core.IProxy.Target
            {
                get => target;
                set => target = (global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0)value;
            }

            /// <summary>
            /// Becomes true only once Dispose has been called on this proxy.
            /// </summary>
            bool VL.Core.IProxy.IsDisposed => isDisposed;
        }
        
        #region Factory

        /// <summary>
        /// Reports Impl as the target type. New builds a Proxy around a new Impl with null children
        /// and registers it through RegisterAndReturn before handing it back; Create and
        /// CreateDefault reach it through ProxyFactory.Current.Value.
        /// </summary>
        public class Factory : global::VL.Core.ProxyFactory<global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Factory>
        {
            public override global::System.Type GetTargetType() => typeof(global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Impl);

            public virtual global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0 New(global::VL.Core.NodeContext context, uint identity)
            {
                return this.RegisterAndReturn(
                    new global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Proxy(
                        new global::_VL_Stride_ProjectorTools_.Main.ProjectorFrustum_RPntxSOv4OiQAiKpd1sfW0.Impl(context, identity)
                    )
                );
            }
        }
        #endregion
        #endregion
    
    }





}
