namespace _CoreLibBasics_.IO;



using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.IO;
using VL.Lang;


/// <summary>
/// Node that copies a file using a FileMover, which it holds for its whole lifetime.
/// </summary>
[System.Serializable]
[VL.Core.ElementAttribute(TracingId = 61355U, PersistentId = "FNW0C0nOSpRMXPPUCLdhqw")]
public class Copier_FNW0C0nOSpRMXPPUCLdhqw : VLObject
{

	[VL.Core.ElementAttribute(TracingId = 61361U, PersistentId = "Q5t70KlceI0Lw1Zl0ialNq")]
	public VL.Lib.IO.FileMover Mover;

	public Copier_FNW0C0nOSpRMXPPUCLdhqw(VL.Core.NodeContext context, uint identity, 
	VL.Lib.IO.FileMover? Mover)
	        : base(context, identity)
	{
		this.Mover = Mover;
	}
	
	
	/// <summary>
	/// In an immutable context a change returns a new instance and leaves this one untouched; an
	/// unchanged mover keeps this instance. Otherwise the field is overwritten in place.
	/// </summary>
	public Copier_FNW0C0nOSpRMXPPUCLdhqw __With__(VL.Lib.IO.FileMover? Mover)
	{
		if (Context.IsImmutable)
		   return (object)Mover == (object)this.Mover? this: new Copier_FNW0C0nOSpRMXPPUCLdhqw(Context, Identity, Mover);
		this.Mover = Mover;
		return this;
	}
	/// <summary>
	/// The Create Method is used whenever a new instance is required.
	/// </summary> 
	/// <remarks>
	/// create a new instance of the type. (Will be invoked when node gets instanciated.)
	/// </remarks> 
	[CreateNewAttribute]
	public static Copier_FNW0C0nOSpRMXPPUCLdhqw Create(NodeContext Node_Context)
	{
		// Guards against deep recursion while nested nodes are created.
		System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		var Mover_ = new VL.Lib.IO.FileMover();
		return new Copier_FNW0C0nOSpRMXPPUCLdhqw(Node_Context, NewIdentity(), Mover_);
	}
	
	/// <summary>
	/// Copies a file asynchronously.
	/// </summary>
	/// <param name="From_In">Path to copy file from.</param>
	/// <param name="To_In">Path to copy file to.</param>
	/// <param name="Abort_In">Aborts the operation gracefully.</param>
	/// <param name="In_Progress_Out">
	/// True whilst an operation is pending.
	/// </param>
	public Copier_FNW0C0nOSpRMXPPUCLdhqw Update(
		VL.Lib.IO.Path? From_In,
		VL.Lib.IO.Path? To_In,
		bool Replace_Existing_In,
		bool Copy_In,
		bool Abort_In,
		out bool In_Progress_Out,
		out bool Success_Out
		) 
	{
		// Called every frame. CopyAsync receives the flags each call, and the progress and success
		// outputs reflect its current state. An instance made by CreateDefault has no mover, so
		// calling Update on it dereferences null.
		var __Mover = Mover;
		__Mover.CopyAsync( From_In, To_In, Replace_Existing_In, Copy_In, Abort_In, out var @In_Progress_Out_, out var @Success_Out_);
		In_Progress_Out = @In_Progress_Out_;
		Success_Out = @Success_Out_;
		return this;
	}
			        
	/// <summary>
	/// Creates a default instance of the type without a mover.
	/// </summary> 
	[VL.Core.CompilerServices.CreateDefault()]
	public static Copier_FNW0C0nOSpRMXPPUCLdhqw CreateDefault()
	{
		return new Copier_FNW0C0nOSpRMXPPUCLdhqw(VL.Core.NodeContext.Default, NewIdentity(), null);
	}
}
