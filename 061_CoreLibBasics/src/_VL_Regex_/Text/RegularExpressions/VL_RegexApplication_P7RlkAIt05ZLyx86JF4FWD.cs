/*
 * Creates a VLObject that holds only its node context and identity, through Create or
 * CreateDefault. Its update and run methods return the same instance, so it has no state of its
 * own to change.
 */
namespace _VL_Regex_.Text.RegularExpressions;

[global::System.Serializable]
[VL.Core.ElementAttribute(TracingId = 49925u, PersistentId = "P7RlkAIt05ZLyx86JF4FWD")]
public class VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD : global::VL.Core.VLObject{
    
    public VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD(global::VL.Core.NodeContext context, uint identity) : base (context, identity)
    {
    }
    
    public VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD __With__()
    {
        // Both branches return this, so no copy is made whether or not the context is immutable.
        if (Context.IsImmutable)
            return this;
        else
            return this;
    }
    
    [VL.Core.CompilerServices.CreateNewAttribute]
    public static VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD Create(global::VL.Core.NodeContext Node_Context)
    {
        // Throws InsufficientExecutionStackException if too little stack remains, before any
        // object is built.
        global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        
        return new VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD(Node_Context, NewIdentity());
    }
    
    public VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD Update()
    {
        return this;
    }
    
    [VL.Core.CompilerServices.CreateDefaultAttribute]
    public static VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD CreateDefault()
    {
        return new VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD(global::VL.Core.NodeContext.Default, NewIdentity());
    }
    
    /// <summary>
    /// Passes the instance through Update, which returns it unchanged.
    /// </summary>
    public static VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD __RunVL_RegexApplication(VL_RegexApplication_P7RlkAIt05ZLyx86JF4FWD Input_In)
    {
        var Input_Out = Input_In.Update();
        
        return Input_Out;
    }
}
