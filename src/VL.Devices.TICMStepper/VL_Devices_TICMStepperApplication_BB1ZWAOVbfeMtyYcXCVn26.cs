using System;
using VL.Core;

namespace _VL_Devices_TICMStepper_.Main
{
    /// <summary>
    /// The application node of VL.Devices.TIC-Stepper (its class is not in the tree): the shortest
    /// start of the library's node, one TICMStepper created with the app and updated each frame with
    /// its default pins (status every second, not paused).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "BB1ZWAOVbfeMtyYcXCVn26")]
    public class VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26 : VL.Core.VLObject, IDisposable
    {
        TICMStepper_HTX7UB5gy4COJvGRVTQNzj stepper;

        public VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26(NodeContext context, uint identity, TICMStepper_HTX7UB5gy4COJvGRVTQNzj stepper)
            : base(context, identity)
        {
            this.stepper = stepper;
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26 Create(NodeContext Node_Context)
        {
            return new VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26(Node_Context, VL.Core.VLObject.NewIdentity(), TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Create(Node_Context));
        }

        /// <summary>
        /// The stepper's outputs (Output, Error, IsRunning, Command Queue) of the last frame.
        /// </summary>
        public string Output;
        public string Error;
        public bool IsRunning;
        public VL.Lib.Collections.Spread<string> Command_Queue;

        public VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26 Update()
        {
            stepper = stepper.Update(1f, false, out Output, out Error, out IsRunning, out Command_Queue);
            return this;
        }

        public void Dispose()
        {
            stepper.Dispose();
        }
    }
}
