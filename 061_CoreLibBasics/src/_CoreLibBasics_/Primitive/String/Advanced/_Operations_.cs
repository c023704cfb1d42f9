using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Primitive;

namespace _CoreLibBasics_.Primitive.String.Advanced
{
    #region PrimitiveDoc
    /* <Library description="Utility methods for advanced use on string." Tags="string" Remarks="You won't usually need this. This is a collection of implementations useful in more complex string operations." /> */
    #endregion PrimitiveDoc
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        #region PrimitiveDoc
        /// <summary>
        /// Converts the given collection of bytes to a string using a base64 encoded translation.
        /// </summary>
        #endregion PrimitiveDoc
        public static string FromBytes_Base64(IEnumerable<byte> Input_In)
        {
            // The input is copied into an array because the Base64 call needs one; an empty input
            // gives an empty string.
            var bytes = EnumerableNodes.ToArray<byte>(Input_In);
            var base64 = Convert.ToBase64String(bytes);
            return base64;
        }
    }
}
