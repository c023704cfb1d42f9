/*
 * Shows the patterns emitted code uses to make a NodeContext current around work. A static method
 * captures NodeContext.Current up front. Instance methods and Dispose use the Context inherited
 * from VLObject. Each pattern wraps the work in a using block on MakeCurrent.
 */
using System;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    class Contexts : VLObject, IDisposable
    {
        public Contexts(NodeContext nodeContext) : base(nodeContext)
        {
        }

        static void StaticExample()
        {
            // static context - used if an alternative NodeContext is provided
            var context = NodeContext.Current;

            // The local function closes over the context captured above, so later calls run under
            // that context rather than whatever is current then.
            void Work()
            {
                using (context.MakeCurrent())
                {

                }
            }
        }

        void InstanceExample()
        {
            //instance context (from VLObject) - preferred
        }

        #region IDisposable emit
        void IDisposable.Dispose()
        {
            using (Context.MakeCurrent())
            {

            }
        }
        #endregion

        #region Sub example: nested method emit
        private void Method()
        {
            using (Context.MakeCurrent())
            {

            }
        }
        #endregion
    }
}
