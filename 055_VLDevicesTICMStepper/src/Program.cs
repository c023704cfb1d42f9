/*
 * Runs the TIC stepper application inside a Windows Forms host on a single-threaded apartment
 * thread.
 */
using System;

internal sealed class Program
{
	[STAThread]
	public static void Main()
	{
		// The host gets a create callback and an update callback, and is disposed once Run
		// returns.
		using var h = new VL.App.WindowsForms.WindowsFormsAppHost<_VL_Devices_TICMStepper_.Main.VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26>(c => _VL_Devices_TICMStepper_.Main.VL_Devices_TICMStepperApplication_BB1ZWAOVbfeMtyYcXCVn26.Create(c), s => s.Update());
    	h.Run();
	}
}
