/*
 * Defines the application object that the host creates and then updates. It keeps no state beyond
 * the node context and identity held by its base. Create builds a new instance from a given
 * context and CreateDefault builds one from the default context, each with a new identity. Update
 * and __With__ both return the same instance unchanged.
 */
using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Basics.Imaging;
using VL.Lib.Collections;
namespace _VL_G3_.Main
{
    [VL.Core.ElementAttribute(TracingId = 361446u, PersistentId = "LjdgQmUwAmZNcXPMuMr0uD")]
    [System.SerializableAttribute()]
    public class VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD : VL.Core.VLObject
    {
        
        public VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD(VL.Core.NodeContext context, uint identity) 
            : base(context, identity)
        {
        }
        
        public VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD __With__() 
        {
            // Both branches return this, so an immutable context gives the same result here.
            if (this.Context.IsImmutable)
            {
                return this;
            }
            else
            {
                return this;
            }
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD Create(VL.Core.NodeContext Node_Context)
        {
            // This throws InsufficientExecutionStackException before construction if too little
            // stack remains.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD(Node_Context, VL.Core.VLObject.NewIdentity());
        }
        
        public VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD Update()
        {
            return this;
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD CreateDefault()
        {
            return new VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
        }
    }
}
