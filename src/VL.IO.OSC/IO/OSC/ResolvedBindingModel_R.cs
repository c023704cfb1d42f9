/*
 * Pairs a BindingModel_R with the result of looking up its channel, together with the effective
 * address and direction. OSC_C.SyncToModel builds a fresh spread of these on every sync, and its
 * Send and OnReceived read Channel, Channel_Found, Address and Binding_Type. The editor sees the
 * instance through IBinding, whose ResolvedModel is the instance itself. __With__ copies the
 * fields as given, without deriving them again from Model.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.Reactive;

namespace _VL_IO_OSC_.IO.OSC
{
    /// <summary>
    /// A binding of the OSC module resolved against the channel hub: the channel its path names, the address
    /// (the model's, else the channel path as an OSC address) and the direction (the model's, else both). It is
    /// the binding the editor hands back to the module's view (IBinding).
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "ResolvedBindingModel")]
    [VL.Core.CompilerServices.NameAttribute("ResolvedBindingModel")]
    [VL.Core.Import.CategoryAttribute("IO.OSC")]
    public sealed class ResolvedBindingModel_R : PatchedObject<ResolvedBindingModel_R>, IBinding, IDisposable
    {
        /// <summary>
        /// Keeps the same instance as the model spread, so handing it to OSC_C.ModifyBinding as the
        /// old binding finds it by reference.
        /// </summary>
        public BindingModel_R Model;
        /// <summary>
        /// Null when the hub had no channel at the path.
        /// </summary>
        public IChannel Channel;
        /// <summary>
        /// Checked by OSC_C before every use of Channel.
        /// </summary>
        public bool Channel_Found;
        public string Address = "";
        public BindingType Binding_Type;

        public ResolvedBindingModel_R(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public ResolvedBindingModel_R(ResolvedBindingModel_R other) : base(other)
        {
            Model = other.Model;
            Channel = other.Channel;
            Channel_Found = other.Channel_Found;
            Address = other.Address;
            Binding_Type = other.Binding_Type;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static ResolvedBindingModel_R Create(NodeContext Node_Context, BindingModel_R Model_In, IChannel Channel_In, bool Channel_Found_In)
        {
            // A set, non-empty model address is used as is. Otherwise the address is "/" plus the
            // path with dots turned into slashes: "Scene.Light.Intensity" becomes
            // "/Scene/Light/Intensity", and an empty path gives "/".
            var address = Model_In.Address.HasValue && !string.IsNullOrEmpty(Model_In.Address.Value)
                ? Model_In.Address.Value
                : "/" + (Model_In.Channel_Path ?? "").Replace('.', '/');
            // An unset direction means the binding both sends and receives.
            var bindingType = Model_In.Binding_Type.HasValue ? Model_In.Binding_Type.Value : BindingType.SendAndReceive;
            // The immutable context makes the instance a value; SyncToModel replaces these instead
            // of changing them.
            return new ResolvedBindingModel_R(Node_Context.WithIsImmutable(true), PatchedObject.NewIdentity())
            {
                Model = Model_In,
                Channel = Channel_In,
                Channel_Found = Channel_Found_In,
                Address = address,
                Binding_Type = bindingType,
            };
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static ResolvedBindingModel_R CreateDefault() => new ResolvedBindingModel_R(NodeContext.CurrentRoot.WithIsImmutable(true), PatchedObject.NewIdentity());

        /// <summary>
        /// Gives the view back the original model record, for example to pass to ModifyBinding.
        /// </summary>
        public ResolvedBindingModel_R Model_(out BindingModel_R Model_Out)
        {
            Model_Out = Model;
            return this;
        }

        /// <summary>
        /// The editor receives the resolved binding itself as the resolved model.
        /// </summary>
        object IBinding.ResolvedModel => this;

        /// <summary>
        /// Changing Model through __With__ keeps the copied Address and Binding_Type; only Create
        /// derives those two from a model.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            var copy = new ResolvedBindingModel_R(this);
            if (values.TryGetValue(nameof(Model), out var m)) copy.Model = (BindingModel_R)m;
            if (values.TryGetValue(nameof(Channel), out var c)) copy.Channel = (IChannel)c;
            if (values.TryGetValue(nameof(Channel_Found), out var f)) copy.Channel_Found = (bool)f;
            if (values.TryGetValue(nameof(Address), out var a)) copy.Address = (string)a;
            if (values.TryGetValue(nameof(Binding_Type), out var b)) copy.Binding_Type = (BindingType)b;
            return copy;
        }

        protected override object __ReadProperty__(string key)
        {
            switch (key)
            {
                case nameof(Model): return Model;
                case nameof(Channel): return Channel;
                case nameof(Channel_Found): return Channel_Found;
                case nameof(Address): return Address;
                case nameof(Binding_Type): return Binding_Type;
                default: return null;
            }
        }

        public void Dispose()
        {
        }
    }
}
