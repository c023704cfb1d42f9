namespace _CoreLibBasics_.IO;



using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.IO;
using VL.Lang;


/// <summary>
/// Node that moves a file using a FileMover, which it holds for its whole lifetime.
/// </summary>
[System.Serializable]
[VL.Core.ElementAttribute(TracingId = 61517U, PersistentId = "UmRMkEhKJUGNuSot9q4nGp")]
public class Mover_UmRMkEhKJUGNuSot9q4nGp : VLObject
{

	[VL.Core.ElementAttribute(TracingId = 61523U, PersistentId = "Mtp7eQy1052NVgbLCGFnu3")]
	public VL.Lib.IO.FileMover Mover;

	public Mover_UmRMkEhKJUGNuSot9q4nGp(VL.Core.NodeContext context, uint identity, 
	VL.Lib.IO.FileMover? Mover)
	        : base(context, identity)
	{
		this.Mover = Mover;
	}
	
	
	/// <summary>
	/// In an immutable context a change returns a new instance; an unchanged mover returns this
	/// one. Otherwise the field is updated in place.
	/// </summary>
	public Mover_UmRMkEhKJUGNuSot9q4nGp __With__(VL.Lib.IO.FileMover? Mover)
	{
		if (Context.IsImmutable)
		   return (object)Mover == (object)this.Mover? this: new Mover_UmRMkEhKJUGNuSot9q4nGp(Context, Identity, Mover);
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
	public static Mover_UmRMkEhKJUGNuSot9q4nGp Create(NodeContext Node_Context)
	{
		// Guards against deep recursion while nested nodes are created.
		System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		var Mover_ = new VL.Lib.IO.FileMover();
		return new Mover_UmRMkEhKJUGNuSot9q4nGp(Node_Context, NewIdentity(), Mover_);
	}
	
	/// <summary>
	/// Moves a file asynchronously.
	/// </summary>
	/// <param name="From_In">Path to move file from.</param>
	/// <param name="To_In">Path to move file to.</param>
	/// <param name="Abort_In">Aborts the operation gracefully.</param>
	/// <param name="In_Progress_Out">
	/// True whilst an operation is pending.
	/// </param>
	public Mover_UmRMkEhKJUGNuSot9q4nGp Update(
		VL.Lib.IO.Path? From_In,
		VL.Lib.IO.Path? To_In,
		bool Replace_Existing_In,
		bool Move_In,
		bool Abort_In,
		out bool In_Progress_Out,
		out bool Success_Out
		) 
	{
		// Called every frame. MoveAsync receives the flags each call and reports whether the move
		// is running and whether it succeeded. A CreateDefault instance has a null mover, so this
		// call would fail.
		var __Mover = Mover;
		__Mover.MoveAsync( From_In, To_In, Replace_Existing_In, Move_In, Abort_In, out var @In_Progress_Out_, out var @Success_Out_);
		In_Progress_Out = @In_Progress_Out_;
		Success_Out = @Success_Out_;
		return this;
	}
			        
	/// <summary>
	/// Creates a default instance of the type without a mover.
	/// </summary> 
	[VL.Core.CompilerServices.CreateDefault()]
	public static Mover_UmRMkEhKJUGNuSot9q4nGp CreateDefault()
	{
		return new Mover_UmRMkEhKJUGNuSot9q4nGp(VL.Core.NodeContext.Default, NewIdentity(), null);
	}
}
