/*
 * Defines a VL object type with no fields or logic of its own: Create and CreateDefault build
 * instances, and Update, __With__ and __RunFENROLIO_RawApplication each hand back the same
 * instance they were called on or given.
 */
using System;
using VL.Core;
using System.Runtime.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Basics.Resources;
using VL.Lib.IO;

namespace _FENROLIO_Raw_.FENROLIO.Raw
{
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 135546u, PersistentId = "R4KJ9wDXV4uMs7axxslWVg")]
    public class FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg : VL.Core.VLObject
    {
        /// <summary>
        /// Passes the node context and identity straight to the VLObject base; the class keeps no
        /// other state.
        /// </summary>
        public FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg(global::VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        public FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg __With__()
        {
            if (Context.IsImmutable)
            {
                return this;
            }
            else 
            {
                return this;
            }
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack remains, before any
            // object is built.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg(
                Node_Context,
                VL.Core.VLObject.NewIdentity());
        }
        
        public FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg Update()
        {
            return this;
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg CreateDefault()
        {
            // Unlike Create, this uses NodeContext.Default and makes no stack check.
            return new FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg(
                VL.Core.NodeContext.Default,
                VL.Core.VLObject.NewIdentity());
        }
        
        public static FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg __RunFENROLIO_RawApplication(FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg Input_In)
        {
            // Update returns its receiver, so the result is Input_In itself.
            var tmp304 = Input_In.Update();
            return tmp304;
        }
    }
}
