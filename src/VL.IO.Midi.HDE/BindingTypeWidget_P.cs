using System;
using VL.Core;
using VL.Core.Reactive;
using VL.ImGui;
using VL.Lib.Reactive;

namespace _VL_HDE_.HDE
{
    /// <summary>
    /// VL.HDE's binding type widget (its patch is not in the tree; written from the MIDI controller dialog, its
    /// only caller): a "Direction" combo choosing whether the module receives into the channel, sends it, or
    /// both. It edits the channel and hands out the chosen type.
    /// </summary>
    public sealed class BindingTypeWidget_P : IDisposable
    {
        static readonly BindingType[] choices = { BindingType.Receive, BindingType.Send, BindingType.SendAndReceive };
        static readonly string[] names = Array.ConvertAll(choices, c => c.ToString());

        public static BindingTypeWidget_P Create(NodeContext Node_Context) => new BindingTypeWidget_P();

        public static BindingTypeWidget_P CreateDefault() => new BindingTypeWidget_P();

        public BindingTypeWidget_P Update(Context Context_In, IStyle Style, IChannel<BindingType> Channel, bool Enabled, ref Context Output, ref bool Changed, ref BindingType Value)
        {
            var context = Context.Of(Context_In);
            var current = Channel?.Value ?? BindingType.Receive;
            var index = Array.IndexOf(choices, current);
            Style?.Set(context);
            try
            {
                if (!Enabled)
                    ImGuiNET.ImGui.BeginDisabled();
                Changed = ImGuiNET.ImGui.Combo("Direction", ref index, names, names.Length);
                if (!Enabled)
                    ImGuiNET.ImGui.EndDisabled();
            }
            finally
            {
                Style?.Reset(context);
            }
            if (Changed && index >= 0)
            {
                current = choices[index];
                if (Channel != null)
                    Channel.Value = current;
            }
            Value = current;
            Output = context;
            return this;
        }

        public void Dispose() { }
    }
}
