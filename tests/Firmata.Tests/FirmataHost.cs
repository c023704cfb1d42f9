using System;
using _VL_IO_Firmata_.IO.Firmata;
using VL.Core;

namespace Firmata.Tests
{
    /// <summary>Runs the Firmata library as the app host does: its initializer first, then nodes made with a node context.</summary>
    sealed class FirmataHost : AppHost
    {
        public FirmataHost()
        {
            InitializeAssembly(typeof(Encoder_P).Assembly);
            Context = NodeContext.Create(this, "VP7aKTwG3SbLh5H5AzSmkc");
        }

        public NodeContext Context { get; }

        public NodeContext Node(string id) => Context.CreateSubContext("Test", id);
    }
}
