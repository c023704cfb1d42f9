/*
 * Draws an ImGui string combo box bound to a string channel, styled through a SetButtonStyle node,
 * and, when the item sequence is empty, also draws a second combo holding a single empty item
 * inside a Disabled region. Create builds the outer combo and style nodes. Each Update writes
 * inputs into those child nodes, calls their Update, and reads their outputs. The Disabled branch
 * keeps its own state object, which is created lazily and driven through region callbacks that
 * build and update the inner combo. In an immutable node context, every state change produces a
 * copy instead of a mutation, and the caller must keep the returned instance.
 */
using System;
using System.Runtime.CompilerServices;
using Stride.Core.Mathematics;
using ImGuiNET;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.ImGui;

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "IxrlMHoNlpPDNsWSMH3rIC", Name = "SafeCombo")]
    [VL.Core.CompilerServices.NameAttribute("SafeCombo")]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    public sealed class SafeCombo_P : VL.Core.PatchedObject<SafeCombo_P>, System.IDisposable
    {
        /// <summary>
        /// Marks the instance that CreateDefault is building on this thread, so that a nested
        /// CreateDefault call for the same type can be detected instead of recursing.
        /// </summary>
        [System.ThreadStaticAttribute]
        private static SafeCombo_P __instanceBeingConstructed__;
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "F1FDKiTtGCnM8uvmwz1vFR", Name = "Create")]
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        public static SafeCombo_P Create([VL.Core.Import.PinAttribute(Visibility = (VL.Model.PinVisibility)2, Name = "Node Context")] VL.Core.NodeContext Node_Context)
        {
            // Tags the context with this definition's document and element ids; the sub contexts
            // that __Create__ derives for the child nodes hang off this context.
            Node_Context = Node_Context.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "IxrlMHoNlpPDNsWSMH3rIC");
            var NewInstance = new SafeCombo_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return NewInstance.__Create__(Node_Context);
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        public static SafeCombo_P CreateDefault()
        {
            // A non-null marker means CreateDefault has re-entered itself on this thread, so the
            // recursion is reported rather than looping forever.
            if (__instanceBeingConstructed__ is not null)
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            try {
                return (__instanceBeingConstructed__ = new SafeCombo_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "IxrlMHoNlpPDNsWSMH3rIC"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            } finally {
                // Runs in finally so the marker is cleared even if construction throws; otherwise
                // every later CreateDefault on this thread would be treated as recursive.
                __instanceBeingConstructed__ = null;
            }
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Pq1StkGJpseMmUenBPDcvn", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        public SafeCombo_P Update([VL.Core.Import.PinAttribute(Name = "Context")] VL.ImGui.Context Context_In, [VL.Core.Import.PinAttribute(Name = "Channel")] VL.Lib.Reactive.IChannel<string> Channel_In, [VL.Core.Import.PinAttribute(Name = "Items")] System.Collections.Generic.IEnumerable<string> Items_In, [VL.Core.Import.PinAttribute(Name = "Value")] out string Value_Out, [VL.Core.Import.PinAttribute(Name = "Bang")] out bool Bang_Out, [VL.Core.Import.PinAttribute(Name = "Context")] out VL.ImGui.Context Context_Out)
        {
            // Update reads the state fields into locals, works on those locals, and at the end
            // either writes them back or stores them in a copy, depending on whether the context
            // is immutable.
            var nc_30 = base.__GetContext__();
            var _context_1_in = Context_In;
            var _channel_2_in = Channel_In;
            var _items_3_in = Items_In;
            // This snapshot of the style node is compared against the field at the end to decide
            // whether a new instance is needed.
            var __p_TONdHGauw9SP60O3P5xegP_in = __p_TONdHGauw9SP60O3P5xegP;
            // All five SetButtonStyle inputs (style and the three button colours plus padding) are
            // written as defaults on every call; its output style is the only thing used.
            var _style_5_in = (VL.ImGui.IStyle)default;
            var _button_6_in = (VL.Core.Optional<Color4>)default;
            var _buttonHovered_7_in = (VL.Core.Optional<Color4>)default;
            var _buttonActive_8_in = (VL.Core.Optional<Color4>)default;
            var _padding_9_in = (VL.Core.Optional<Vector2>)default;
            {
                var inputs = __p_TONdHGauw9SP60O3P5xegP_in.Inputs;
                VL.AppServices.CompilationHelper.WritePin(inputs[0], ref _style_5_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[1], ref _button_6_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[2], ref _buttonHovered_7_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[3], ref _buttonActive_8_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[4], ref _padding_9_in);
            }
            __p_TONdHGauw9SP60O3P5xegP_in.Update();
            // The style produced here is fed into input 6 of the outer combo, so the combo is
            // drawn with it.
            VL.AppServices.CompilationHelper.ReadPin(__p_TONdHGauw9SP60O3P5xegP_in.Outputs[0], out VL.ImGui.IStyle _style_25_out);
            var __p_N2zvHwwXzIGNOGroPODHqf_in = __p_N2zvHwwXzIGNOGroPODHqf;
            // Label and preview are fixed empty strings; the flags come from the static field that
            // is deserialized from "None".
            var _label_12_in = "";
            var _preview_13_in = "";
            var _flags_14_in = __v_QUMBiWPVM4HQYIJCdW4syS;
            var if_OCCDAYJeAM9NJZHtULbXCy_in = __if_OCCDAYJeAM9NJZHtULbXCy;
            {
                var inputs = __p_N2zvHwwXzIGNOGroPODHqf_in.Inputs;
                // The pin order is context, channel, label, items, preview, flags, style, and it
                // must match the combo node's input list index for index.
                VL.AppServices.CompilationHelper.WritePin(inputs[0], ref _context_1_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[1], ref _channel_2_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[2], ref _label_12_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[3], ref _items_3_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[4], ref _preview_13_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[5], ref _flags_14_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[6], ref _style_25_out);
            }
            // The outer combo is updated on every call, whether or not the items are empty, so
            // Value and Bang always come from it.
            __p_N2zvHwwXzIGNOGroPODHqf_in.Update();
                var outputs = __p_N2zvHwwXzIGNOGroPODHqf_in.Outputs;
                // The outputs are read by index in the order context, bang, value, changed.
                VL.AppServices.CompilationHelper.ReadPin(outputs[0], out VL.ImGui.Context _context_19_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[1], out bool _bang_21_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[2], out string _value_22_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[3], out bool _changed_23_out);
            var _channel_2_in_local = Channel_In;
            bool _items_3_is_empty;
            // Emptiness of the caller's Items decides the branch. For example, an empty sequence
            // takes the Disabled path, while ["A","B"] takes the else path and only passes the
            // context through.
            _VL_Collections_.Collections.Sequence._Operations_.IsEmpty(Items_In, out _items_3_is_empty);
            var _context_19_out_local = _context_19_out;
            VL.ImGui.Context _context_26_out;
            // Recovers the branch state from the untyped field; it is null until the empty-items
            // branch has run once.
            var if_OCCDAYJeAM9NJZHtULbXCy = VL.AppServices.CompilationHelper.Restore<__Qv4JMNSEKiKPUPHI0w6nhB>(if_OCCDAYJeAM9NJZHtULbXCy_in, nc_30);
            if (_items_3_is_empty)
            {
                // The branch state and its Disabled node are created only the first time the items
                // are empty. Afterwards they stay in __if_OCCDAYJeAM9NJZHtULbXCy even while items
                // are non-empty, because the else branch does not touch them.
                if (if_OCCDAYJeAM9NJZHtULbXCy is null)
                {
                    if_OCCDAYJeAM9NJZHtULbXCy = new __Qv4JMNSEKiKPUPHI0w6nhB();
                    _VL_ImGui_.ImGui.Widgets.Disabled_P __p_Lezdhm8ca1xL7WccpDlgdm_local = if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm;
                    __p_Lezdhm8ca1xL7WccpDlgdm_local = _VL_ImGui_.ImGui.Widgets.Disabled_P.Create(nc_30.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "Letbkg7uk0yD1HxhiGrwiy"));
                    if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm = __p_Lezdhm8ca1xL7WccpDlgdm_local;
                }
                var __p_Lezdhm8ca1xL7WccpDlgdm_in_local = if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm;
                var _style_10_in = (VL.ImGui.IStyle)default;
                // The Disabled node always receives true here, so anything the region draws is
                // shown disabled.
                var _disabled_11_in = true;
                // The existing region object is reused across calls; a new one is made only when
                // none has been stored yet.
                var __customRegion_Lezdhm8ca1xL7WccpDlgdm_local = if_OCCDAYJeAM9NJZHtULbXCy.__customRegion_Lezdhm8ca1xL7WccpDlgdm ?? new VL.AppServices.CompilerServices.CustomRegion.CustomRegion();
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.newPatchSymbol = 33078773;
                // The changes between BeginChanges and EndChanges declare one incoming link of
                // type IChannel<string> at index 0 and no inputs. The region updator reads the
                // channel back from incomingLinks[0], so the index and type must stay in step.
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.BeginChanges();
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.AddIncomingLink(typeof(VL.Lib.Reactive.IChannel<string>), 0);
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.SetInputValues(System.Array.Empty<object>());
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.SetIncomingLinkValues(new object[] { _channel_2_in_local });
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.EndChanges();
                // The updator, disposer and creator delegates are bound to this instance's private
                // methods, which operate on the __GvzJtKlmRBfQa3YD6Nsbjz state that the creator
                // returns.
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.PatchUpdator = new VL.AppServices.CompilerServices.CustomRegion.RegionPatchUpdator(LocalcustomRegionPatchUpdator_Lezdhm8ca1xL7WccpDlgdm);
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.PatchDisposer = new VL.AppServices.CompilerServices.CustomRegion.RegionPatchDisposer(LocalcustomRegionPatchDisposer_Lezdhm8ca1xL7WccpDlgdm);
                __customRegion_Lezdhm8ca1xL7WccpDlgdm_local.PatchCreator = new VL.AppServices.CompilerServices.CustomRegion.RegionPatchCreator(LocalcustomRegionPatchCreator_Lezdhm8ca1xL7WccpDlgdm);
                // The Disabled node takes the outer combo's context output, so the disabled widget
                // is drawn after the outer combo in the same ImGui context chain.
                var _context_1_in_local = _context_19_out_local;
                // The context returned by the Disabled node becomes the node's Context output for
                // this call.
                var __p_Lezdhm8ca1xL7WccpDlgdm_out_local = __p_Lezdhm8ca1xL7WccpDlgdm_in_local.Update(__customRegion_Lezdhm8ca1xL7WccpDlgdm_local, _context_1_in_local, _style_10_in, _disabled_11_in, out VL.ImGui.Context _context_26_out_local);
                _context_26_out = _context_26_out_local;
                // In an immutable context, the branch state is copied only when the region or the
                // Disabled node instance differs from what is stored; if both are equal, the
                // existing object is kept. A mutable context overwrites the fields in place.
                if (base.__GetContext__().IsImmutable)
                {
                    if (System.Object.Equals(__customRegion_Lezdhm8ca1xL7WccpDlgdm_local, if_OCCDAYJeAM9NJZHtULbXCy.__customRegion_Lezdhm8ca1xL7WccpDlgdm) && System.Object.Equals(__p_Lezdhm8ca1xL7WccpDlgdm_out_local, if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm))
                    {
                        // Keep if_OCCDAYJeAM9NJZHtULbXCy
                    }
                    else
                    {
                        if_OCCDAYJeAM9NJZHtULbXCy = new __Qv4JMNSEKiKPUPHI0w6nhB(if_OCCDAYJeAM9NJZHtULbXCy);
                        if_OCCDAYJeAM9NJZHtULbXCy.__customRegion_Lezdhm8ca1xL7WccpDlgdm = __customRegion_Lezdhm8ca1xL7WccpDlgdm_local;
                        if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm = __p_Lezdhm8ca1xL7WccpDlgdm_out_local;
                    }
                }
                else
                {
                    if_OCCDAYJeAM9NJZHtULbXCy.__customRegion_Lezdhm8ca1xL7WccpDlgdm = __customRegion_Lezdhm8ca1xL7WccpDlgdm_local;
                    if_OCCDAYJeAM9NJZHtULbXCy.__p_Lezdhm8ca1xL7WccpDlgdm = __p_Lezdhm8ca1xL7WccpDlgdm_out_local;
                }
            }
            else
            {
                // With non-empty items, no disabled widget is drawn, and the outer combo's context
                // is passed straight through.
                _context_26_out = _context_19_out_local;
            }
            var _context_34_out_local = _context_26_out;
            var _bang_32_out_local = _bang_21_out;
            var _value_36_out_local = _value_22_out;
            // Value and Bang are the outer combo's outputs in both branches; nothing from the
            // inner combo reaches them.
            Value_Out = _value_36_out_local;
            Bang_Out = _bang_32_out_local;
            Context_Out = _context_34_out_local;
            var instance = this;
            // Same copy-on-change rule for the node itself: if the style node, combo node and
            // branch state all compare equal to the fields, this instance is returned. Otherwise a
            // copy carries the new values and the original is left unchanged.
            if (base.__GetContext__().IsImmutable)
            {
                if (System.Object.Equals(__p_TONdHGauw9SP60O3P5xegP_in, __p_TONdHGauw9SP60O3P5xegP) && System.Object.Equals(__p_N2zvHwwXzIGNOGroPODHqf_in, __p_N2zvHwwXzIGNOGroPODHqf) && System.Object.Equals(if_OCCDAYJeAM9NJZHtULbXCy, __if_OCCDAYJeAM9NJZHtULbXCy))
                {
                    // Keep instance
                }
                else
                {
                    instance = new SafeCombo_P(this);
                    instance.__p_TONdHGauw9SP60O3P5xegP = __p_TONdHGauw9SP60O3P5xegP_in;
                    instance.__p_N2zvHwwXzIGNOGroPODHqf = __p_N2zvHwwXzIGNOGroPODHqf_in;
                    instance.__if_OCCDAYJeAM9NJZHtULbXCy = if_OCCDAYJeAM9NJZHtULbXCy;
                }
            }
            else
            {
                __p_TONdHGauw9SP60O3P5xegP = __p_TONdHGauw9SP60O3P5xegP_in;
                __p_N2zvHwwXzIGNOGroPODHqf = __p_N2zvHwwXzIGNOGroPODHqf_in;
                __if_OCCDAYJeAM9NJZHtULbXCy = if_OCCDAYJeAM9NJZHtULbXCy;
            }
            return instance;
        }
        
        /// <summary>
        /// Called by the region on each update with the state object from the previous call. It
        /// drives the inner combo and hands the possibly replaced state back through
        /// stateOutput_40.
        /// </summary>
        private void LocalcustomRegionPatchUpdator_Lezdhm8ca1xL7WccpDlgdm(object stateInput_37, System.Collections.Generic.IReadOnlyList<object> inputs_38, System.Collections.Generic.IReadOnlyList<object> incomingLinks_39, out object stateOutput_40, out VL.Lib.Collections.Spread<object> outputs_41)
        {
            // Makes the app host current for the duration of the callback if none is current; the
            // using scope ends it when the method returns.
            using var appHost = base.__GetAppHost__().MakeCurrentIfNone();
            var nc_30 = base.__GetContext__();
            // The channel arrives through the incoming link declared at index 0 in Update, not as
            // a regular input.
            var _channel_2_in = (VL.Lib.Reactive.IChannel<string>)incomingLinks_39[0];
            // The state object is the one produced by the creator or by the previous updator call.
            var region_local = VL.AppServices.CompilationHelper.Restore<__GvzJtKlmRBfQa3YD6Nsbjz>(stateInput_37, nc_30);
            var __inlinedValue_22 = "";
            // The inner combo's items are a one-element spread holding an empty string. The
            // previously stored spread is given to the builder, and the committed result is stored
            // back into the state below.
            var builderWithAddedItems_17 = VL.Core.Utils.CollectionBuilders.GetBuilder(region_local.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw, 1);
            builderWithAddedItems_17.Add(__inlinedValue_22);
            VL.Lib.Collections.Spread<string> __pin_group_Input_In_local = builderWithAddedItems_17.Commit();
            _VL_Collections_.Collections.Spread._Operations_.FromValue<string>(__pin_group_Input_In_local, out VL.Lib.Collections.Spread<string> __switch_out_23);
            System.Collections.Generic.IEnumerable<string> _items_3_in = __switch_out_23;
            var __p_AqtLmlkhLShM4S4AHgm8h1_local = region_local.__p_AqtLmlkhLShM4S4AHgm8h1;
            // The inner combo receives a default context, an empty value and preview, flags from
            // the static field deserialized from "None", and a default style.
            var _context_1_in = (VL.ImGui.Context)default;
            var _value_15_in = "";
            var _preview_13_in = "";
            var _flags_14_in = __v_NMIsa6pCXuPNcOHBYHMDE0;
            var _style_27_in = (VL.ImGui.IStyle)default;
            {
                var inputs = __p_AqtLmlkhLShM4S4AHgm8h1_local.Inputs;
                VL.AppServices.CompilationHelper.WritePin(inputs[0], ref _context_1_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[1], ref _channel_2_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[2], ref _value_15_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[3], ref _items_3_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[4], ref _preview_13_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[5], ref _flags_14_in);
                VL.AppServices.CompilationHelper.WritePin(inputs[6], ref _style_27_in);
            }
            // The inner combo's outputs are read, but none is forwarded; the region reports an
            // empty output spread.
            __p_AqtLmlkhLShM4S4AHgm8h1_local.Update();
            {
                var outputs = __p_AqtLmlkhLShM4S4AHgm8h1_local.Outputs;
                VL.AppServices.CompilationHelper.ReadPin(outputs[0], out VL.ImGui.Context _context_19_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[1], out bool _bang_21_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[2], out string _value_22_out);
                VL.AppServices.CompilationHelper.ReadPin(outputs[3], out bool _changed_23_out);
            }
            // Immutable contexts get a copied state when either the items spread or the combo node
            // differs from what is stored; mutable contexts update the existing state object.
            if (base.__GetContext__().IsImmutable)
            {
                if (System.Object.Equals(__pin_group_Input_In_local, region_local.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw) && System.Object.Equals(__p_AqtLmlkhLShM4S4AHgm8h1_local, region_local.__p_AqtLmlkhLShM4S4AHgm8h1))
                {
                    // Keep region_local
                }
                else
                {
                    region_local = new __GvzJtKlmRBfQa3YD6Nsbjz(region_local);
                    region_local.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw = __pin_group_Input_In_local;
                    region_local.__p_AqtLmlkhLShM4S4AHgm8h1 = __p_AqtLmlkhLShM4S4AHgm8h1_local;
                }
            }
            else
            {
                region_local.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw = __pin_group_Input_In_local;
                region_local.__p_AqtLmlkhLShM4S4AHgm8h1 = __p_AqtLmlkhLShM4S4AHgm8h1_local;
            }
            // The state returned here is what the region passes back as stateInput_37 on the next
            // update.
            stateOutput_40 = region_local;
            outputs_41 = (VL.Lib.Collections.Spread<object>)VL.Core.CompilerServices.CollectionExtensions.CreateSpreadOfObjects(System.Array.Empty<object>());
        }
        
        /// <summary>
        /// Called when the region tears down its patch; it receives the last state object and
        /// restores it against this node's context.
        /// </summary>
        private void LocalcustomRegionPatchDisposer_Lezdhm8ca1xL7WccpDlgdm(object stateInput_61, System.Collections.Generic.IReadOnlyList<object> inputs_62)
        {
            using var appHost = base.__GetAppHost__().MakeCurrentIfNone();
            var nc_30 = base.__GetContext__();
            VL.AppServices.CompilationHelper.Restore<__GvzJtKlmRBfQa3YD6Nsbjz>(stateInput_61, nc_30);
        }
        
        /// <summary>
        /// Builds the region's initial state the first time the region needs it: an empty items
        /// spread and a newly created inner Combo (String) node in its own sub context.
        /// </summary>
        private void LocalcustomRegionPatchCreator_Lezdhm8ca1xL7WccpDlgdm(System.Collections.Generic.IReadOnlyList<object> initialInputs_64, out object stateOutput_65, out VL.Lib.Collections.Spread<object> initialOutputs_66)
        {
            using var appHost = base.__GetAppHost__().MakeCurrentIfNone();
            var nc_30 = base.__GetContext__();
            var region_local = new __GvzJtKlmRBfQa3YD6Nsbjz()
            {
                __pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw = (global::VL.Lib.Collections.Spread<string>)default
            };
            var __p_AqtLmlkhLShM4S4AHgm8h1_local = region_local.__p_AqtLmlkhLShM4S4AHgm8h1;
            // The node is looked up by name and category, and the sub context id gives it a stable
            // identity under this node's context.
            __p_AqtLmlkhLShM4S4AHgm8h1_local = VL.AppServices.CompilationHelper.CreateNodeById(nc_30.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "AqhHaihxOKdS0K3KVak6l6"), "Combo (String)", "ImGui.Widgets");
            region_local.__p_AqtLmlkhLShM4S4AHgm8h1 = __p_AqtLmlkhLShM4S4AHgm8h1_local;
            stateOutput_65 = region_local;
            // The region declares no outputs, so the initial output spread is empty.
            initialOutputs_66 = (VL.Lib.Collections.Spread<object>)VL.Core.CompilerServices.CollectionExtensions.CreateSpreadOfObjects(System.Array.Empty<object>());
        }
        
        /// <summary>
        /// Holds the state of the empty-items branch: the Disabled node and the region it runs. The
        /// copy constructor shares both references so that an immutable update can replace one
        /// field without touching the old object. Dispose releases the region before the Disabled
        /// node.
        /// </summary>
        [System.Serializable]
        private sealed class __Qv4JMNSEKiKPUPHI0w6nhB : System.IDisposable
        {
            [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Letbkg7uk0yD1HxhiGrwiy", Name = "Disabled", IsManaged = true, IsAutoGenerated = true)]
            public _VL_ImGui_.ImGui.Widgets.Disabled_P __p_Lezdhm8ca1xL7WccpDlgdm;
            [VL.AppServices.CompilerServices.ElementAttribute(IsManaged = true, IsAutoGenerated = true)]
            public VL.AppServices.CompilerServices.CustomRegion.CustomRegion __customRegion_Lezdhm8ca1xL7WccpDlgdm;
            public __Qv4JMNSEKiKPUPHI0w6nhB()
            {
            }
            
            public __Qv4JMNSEKiKPUPHI0w6nhB(__Qv4JMNSEKiKPUPHI0w6nhB other)
            {
                this.__p_Lezdhm8ca1xL7WccpDlgdm = other.__p_Lezdhm8ca1xL7WccpDlgdm;
                this.__customRegion_Lezdhm8ca1xL7WccpDlgdm = other.__customRegion_Lezdhm8ca1xL7WccpDlgdm;
            }
            
            void System.IDisposable.Dispose()
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__customRegion_Lezdhm8ca1xL7WccpDlgdm);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_Lezdhm8ca1xL7WccpDlgdm);
            }
        }
        
        /// <summary>
        /// Holds the region's state between callbacks: the last items spread and the inner combo
        /// node. Only the node is disposed, because the spread is not marked managed.
        /// </summary>
        [System.Serializable]
        private sealed class __GvzJtKlmRBfQa3YD6Nsbjz : System.IDisposable
        {
            [VL.AppServices.CompilerServices.ElementAttribute(IsAutoGenerated = true)]
            public global::VL.Lib.Collections.Spread<string> __pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw;
            [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "AqhHaihxOKdS0K3KVak6l6", Name = "Combo (String)", IsManaged = true, IsAutoGenerated = true, NodeName = "Combo (String)", NodeCategory = "ImGui.Widgets")]
            public VL.Core.IVLNode __p_AqtLmlkhLShM4S4AHgm8h1;
            public __GvzJtKlmRBfQa3YD6Nsbjz()
            {
            }
            
            public __GvzJtKlmRBfQa3YD6Nsbjz(__GvzJtKlmRBfQa3YD6Nsbjz other)
            {
                this.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw = other.__pin_group_Input_In_P4mFSLVYzeJP66VDVFJiRw;
                this.__p_AqtLmlkhLShM4S4AHgm8h1 = other.__p_AqtLmlkhLShM4S4AHgm8h1;
            }
            
            void System.IDisposable.Dispose()
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_AqtLmlkhLShM4S4AHgm8h1);
            }
        }
        
        /// <summary>
        /// The outer combo node, created in __Create__ and updated on every Update call.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "N2zsSkkOtFXUTVkoGUSHkg", Name = "Combo (String)", IsManaged = true, IsAutoGenerated = true, NodeName = "Combo (String)", NodeCategory = "ImGui.Widgets")]
        public VL.Core.IVLNode __p_N2zvHwwXzIGNOGroPODHqf;
        
        /// <summary>
        /// Node that supplies the style passed into the outer combo; created in __Create__.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "TOJsJBrdh1OV13L3S9gnbD", Name = "SetButtonStyle", IsManaged = true, IsAutoGenerated = true, NodeName = "SetButtonStyle", NodeCategory = "ImGui.Styling")]
        public VL.Core.IVLNode __p_TONdHGauw9SP60O3P5xegP;
        
        /// <summary>
        /// Combo flags for the outer combo, deserialized once from "None" when the type is
        /// initialised.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "QUMBiWPVM4HQYIJCdW4syS", Name = "Flags", IsAutoGenerated = true)]
        public static ImGuiNET.ImGuiComboFlags __v_QUMBiWPVM4HQYIJCdW4syS = VL.AppServices.CompilationHelper.Deserialize<ImGuiNET.ImGuiComboFlags>("None", false, "FdvhOQsiIB4NKB1rujALP9", "QUMBiWPVM4HQYIJCdW4syS");
        
        /// <summary>
        /// Combo flags for the inner combo inside the Disabled region, also deserialized from
        /// "None".
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "NMIsa6pCXuPNcOHBYHMDE0", Name = "Flags", IsAutoGenerated = true)]
        public static ImGuiNET.ImGuiComboFlags __v_NMIsa6pCXuPNcOHBYHMDE0 = VL.AppServices.CompilationHelper.Deserialize<ImGuiNET.ImGuiComboFlags>("None", false, "FdvhOQsiIB4NKB1rujALP9", "NMIsa6pCXuPNcOHBYHMDE0");
        /// <summary>
        /// Branch state typed as object; Update turns it back into __Qv4JMNSEKiKPUPHI0w6nhB through
        /// Restore and leaves it null until the items are first empty.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(IsManaged = true, IsAutoGenerated = true)]
        public object __if_OCCDAYJeAM9NJZHtULbXCy;
        public SafeCombo_P()
        {
        }
        
        public SafeCombo_P(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        /// <summary>
        /// Copies share the same child node references; immutable updates then replace only the
        /// fields that changed on the copy.
        /// </summary>
        public SafeCombo_P(SafeCombo_P other) : 
                base(other)
        {
            this.__p_TONdHGauw9SP60O3P5xegP = other.__p_TONdHGauw9SP60O3P5xegP;
            this.__p_N2zvHwwXzIGNOGroPODHqf = other.__p_N2zvHwwXzIGNOGroPODHqf;
            this.__if_OCCDAYJeAM9NJZHtULbXCy = other.__if_OCCDAYJeAM9NJZHtULbXCy;
        }
        
        /// <summary>
        /// The dictionary keys are built from the elements' persistent ids, not the field names,
        /// and must match the keys used in __ReadProperty__. A key that is absent from values keeps
        /// the field's existing value.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return this.__WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__p_TOJsJBrdh1OV13L3S9gnbD", ref this.__p_TONdHGauw9SP60O3P5xegP), VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Core.IVLNode>(values, "__p_N2zsSkkOtFXUTVkoGUSHkg", ref this.__p_N2zvHwwXzIGNOGroPODHqf), VL.AppServices.CompilationHelper.GetValueOrExisting<object>(values, "__if_OCCDAYJeAM9NJZHtULbXCy", ref this.__if_OCCDAYJeAM9NJZHtULbXCy));
        }
        
        /// <summary>
        /// Applies the three values with the same rule as Update: in an immutable context, a copy
        /// is returned unless all three equal the current fields; otherwise the fields are set in
        /// place and this instance is returned.
        /// </summary>
        internal SafeCombo_P __WITH__(VL.Core.IVLNode __p_TONdHGauw9SP60O3P5xegP, VL.Core.IVLNode __p_N2zvHwwXzIGNOGroPODHqf, object __if_OCCDAYJeAM9NJZHtULbXCy)
        {
            var instance = this;
            if (base.__GetContext__().IsImmutable)
            {
                if (System.Object.Equals(__p_TONdHGauw9SP60O3P5xegP, this.__p_TONdHGauw9SP60O3P5xegP) && System.Object.Equals(__p_N2zvHwwXzIGNOGroPODHqf, this.__p_N2zvHwwXzIGNOGroPODHqf) && System.Object.Equals(__if_OCCDAYJeAM9NJZHtULbXCy, this.__if_OCCDAYJeAM9NJZHtULbXCy))
                {
                    // Keep instance
                }
                else
                {
                    instance = new SafeCombo_P(this);
                    instance.__p_TONdHGauw9SP60O3P5xegP = __p_TONdHGauw9SP60O3P5xegP;
                    instance.__p_N2zvHwwXzIGNOGroPODHqf = __p_N2zvHwwXzIGNOGroPODHqf;
                    instance.__if_OCCDAYJeAM9NJZHtULbXCy = __if_OCCDAYJeAM9NJZHtULbXCy;
                }
            }
            else
            {
                this.__p_TONdHGauw9SP60O3P5xegP = __p_TONdHGauw9SP60O3P5xegP;
                this.__p_N2zvHwwXzIGNOGroPODHqf = __p_N2zvHwwXzIGNOGroPODHqf;
                this.__if_OCCDAYJeAM9NJZHtULbXCy = __if_OCCDAYJeAM9NJZHtULbXCy;
            }
            return instance;
        }
        
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public SafeCombo_P __Create__([VL.Core.Import.PinAttribute(Visibility = (VL.Model.PinVisibility)2, Name = "Node Context")] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException if the stack is nearly exhausted, which
            // stops runaway nested creation before it overflows.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var nc_30 = Node_Context;
            var __p_N2zvHwwXzIGNOGroPODHqf_local = __p_N2zvHwwXzIGNOGroPODHqf;
            // Each child node gets a sub context under Node_Context keyed by its element id, so
            // its identity is stable across runs.
            __p_N2zvHwwXzIGNOGroPODHqf_local = VL.AppServices.CompilationHelper.CreateNodeById(nc_30.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "N2zsSkkOtFXUTVkoGUSHkg"), "Combo (String)", "ImGui.Widgets");
            var __p_TONdHGauw9SP60O3P5xegP_local = __p_TONdHGauw9SP60O3P5xegP;
            __p_TONdHGauw9SP60O3P5xegP_local = VL.AppServices.CompilationHelper.CreateNodeById(nc_30.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "TOJsJBrdh1OV13L3S9gnbD"), "SetButtonStyle", "ImGui.Styling");
            var instance = this;
            // The fields are assigned only after both nodes exist; this method mutates and returns
            // this instance rather than copying it.
            __p_N2zvHwwXzIGNOGroPODHqf = __p_N2zvHwwXzIGNOGroPODHqf_local;
            __p_TONdHGauw9SP60O3P5xegP = __p_TONdHGauw9SP60O3P5xegP_local;
            return instance;
        }
        
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        public SafeCombo_P __CreateDefault__()
        {
            // The default instance has no child nodes: both node fields are set to null, and the
            // branch state is left as it is.
            var instance = this;
            __p_TONdHGauw9SP60O3P5xegP = null;
            __p_N2zvHwwXzIGNOGroPODHqf = null;
            return instance;
        }
        
        /// <summary>
        /// Returns the child node or branch state for the same persistent-id keys that __With__
        /// accepts; an unknown key yields null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
                case "__p_TOJsJBrdh1OV13L3S9gnbD":
                    return this.__p_TONdHGauw9SP60O3P5xegP;
                case "__p_N2zsSkkOtFXUTVkoGUSHkg":
                    return this.__p_N2zvHwwXzIGNOGroPODHqf;
                case "__if_OCCDAYJeAM9NJZHtULbXCy":
                    return this.__if_OCCDAYJeAM9NJZHtULbXCy;
            }
            return default;
        }
        
        /// <summary>
        /// The finally block disposes the style node, the outer combo and the branch state, in that
        /// order. The branch state's own Dispose then releases its region and Disabled node.
        /// </summary>
        public void Dispose()
        {
            try
            {
            }
            finally
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_TONdHGauw9SP60O3P5xegP);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_N2zvHwwXzIGNOGroPODHqf);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__if_OCCDAYJeAM9NJZHtULbXCy);
            }
        }
        
        /// <summary>
        /// The interface implementation makes the app host current, if none is, before delegating
        /// to the public Dispose.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            using var appHost = base.__GetAppHost__().MakeCurrentIfNone();
            this.Dispose();
        }
    }
}
