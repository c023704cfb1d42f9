/*
 * Creates an HTTP server on a default path and port 80 when a node is instantiated; the run
 * operation passes the server through unchanged.
 */
using System;

namespace _VL_CoreLib_Experimental_.IO.Net.HTTPServer {
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 40571u)]
    public static class _Operations_ {
    
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.IO.Net.HTTPServer __Create__(VL.Core.NodeContext Node_Context_In) {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            VL.Lib.IO.Path path = __Path0;
            int port = 80;
            VL.Lib.IO.Net.HTTPServer server = new VL.Lib.IO.Net.HTTPServer(path, port);
            return server;
        }
        /// <summary>
        /// This field is initialized once with the class and shared by every server created here.
        /// </summary>
        private static VL.Lib.IO.Path __Path0 = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
    
        public static VL.Lib.IO.Net.HTTPServer __RunHTTPServer(VL.Lib.IO.Net.HTTPServer Input_In) {
            return Input_In;
        }
    }
}
