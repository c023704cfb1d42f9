/*
 * A frame-counting pulse node: each Update applies Reset, then Set, then advances the count. It
 * stores the active flag and the elapsed count through __With__ in the returned instance. Because
 * Reset comes first, a Reset and a Set on the same update restart the pulse.
 */
namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Monoflop counting frames: a Set turns the output on for Frames updates (a Set while on
    /// restarts the count only when Retriggerable); Reset turns it off. Finished is true on the
    /// update the output goes off by itself.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "MOvFgvcWss4OfcgJRMKKqX")]
    public class MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Active")]
        public bool Active;

        [VL.Core.ElementAttribute(Name = "Elapsed Frames")]
        public int Elapsed_Frames;

        public MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX(global::VL.Core.NodeContext context, uint identity, bool Active, int Elapsed_Frames) : base(context, identity)
        {
            this.Active = Active;
            this.Elapsed_Frames = Elapsed_Frames;
        }

        public MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX __With__(bool Active, int Elapsed_Frames)
        {
            if (Context.IsImmutable)
                return (Active != this.Active || Elapsed_Frames != this.Elapsed_Frames) ? new MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX(Context, Identity, Active, Elapsed_Frames) : this;
            this.Active = Active;
            this.Elapsed_Frames = Elapsed_Frames;
            return this;
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX(Node_Context, VL.Core.VLObject.NewIdentity(), false, 0);
        }

        public MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX Update(bool Set_In, int Frames_In, bool Retriggerable_In, bool Reset_In, out bool Value_Out, out bool Finished_Out)
        {
            var active = Active;
            var elapsed = Elapsed_Frames;
            // Finished is set only on the update where the count runs out, not on a Reset.
            Finished_Out = false;
            if (Reset_In)
            {
                active = false;
                elapsed = 0;
            }
            // After a Reset active is false, so a Set on that same update takes effect whatever
            // Retriggerable is.
            if (Set_In && (!active || Retriggerable_In))
            {
                active = true;
                elapsed = 0;
            }
            // With Frames 3, a Set on update 1 gives elapsed 1, 2 and 3 with the output on. On
            // update 4 elapsed becomes 4 > 3, so the output goes off and Finished is true. With
            // Frames 0 or less the output never shows true: the Set update ends at once with
            // Finished.
            if (active)
            {
                elapsed++;
                if (elapsed > Frames_In)
                {
                    active = false;
                    elapsed = 0;
                    Finished_Out = true;
                }
            }
            Value_Out = active;
            return __With__(active, elapsed);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX CreateDefault()
        {
            return new MonoFlop_FrameBased_MOvFgvcWss4OfcgJRMKKqX(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), false, 0);
        }
    }
}
