/*
 * Initializes the VL.Stride assembly on the global app host, then checks the type registry's name
 * for the application node and that a default instance returns itself from Update.
 */
using _VL_Stride_.Stride;
using VL.Core;
using Xunit;

namespace Graphics.Tests
{
    /// <summary>VL.Stride (025): its initializer joins the application node to the runtime.</summary>
    public class StrideApplicationTests
    {
        [Fact]
        public void InitializerRegistersTheApplicationNode()
        {
            var appHost = AppHost.Global;
            appHost.InitializeAssembly(typeof(VL_StrideApplication_P).Assembly);

            var typeInfo = appHost.TypeRegistry.GetTypeInfo(typeof(VL_StrideApplication_P));
            Assert.Equal("VL.StrideApplication [Stride]", typeInfo.FullName);
            // The node is created while the host is current.
            using (appHost.MakeCurrentIfNone())
            {
                var app = VL_StrideApplication_P.CreateDefault();
                Assert.Same(app, app.Update());
            }
        }
    }
}
