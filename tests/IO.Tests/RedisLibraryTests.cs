using System;
using _VL_IO_Redis_;
using _VL_IO_Redis_.IO.Redis;
using StackExchange.Redis;
using VL.Core;
using VL.IO.Redis;
using VL.Lib.Reactive;
using Xunit;

namespace IO.Tests
{
    /// <summary>Needs a redis-server on 127.0.0.1:6379 (.ci/run starts one).</summary>
    public class RedisLibraryTests
    {
        [Fact]
        public void ValueWrittenByTheLibraryIsReadBackThroughTheServer()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                // As the runtime does: the library's initializer (and its dependencies, the C# half among them) first.
                host.InitializeAssembly(typeof(Ue6cgWOSUacNlzkfJUktD5Initializer).Assembly);
                var app = VL_IO_RedisApplication_P.Create(NodeContext.Create(host, "Ue6cgWOSUacNlzkfJUktD5")).Update();
                __AdaptiveNodeLookup__Ue6cgWOSUacNlzkfJUktD5.CreateDefault(out When when);
                var key = "fenrolio-test-" + Guid.NewGuid().ToString("N");
                using (var writer = new RedisClient("127.0.0.1:6379"))
                using (var reader = new RedisClient("127.0.0.1:6379"))
                {
                    var source = Channel.Create("written");
                    writer.AddBinding(source, new BindingModel(key, Initialization.Local, BindingDirection.Out, default, SerializationFormat.Raw, default, when, false));
                    // A binding initialised from Redis takes the stored value at once.
                    var sink = Channel.Create("");
                    reader.AddBinding(sink, new BindingModel(key, Initialization.Redis, BindingDirection.In, default, SerializationFormat.Raw, default, default, false));
                    Assert.Equal("written", sink.Value);

                    // A later change goes through on the next exchange of both sides.
                    source.Value = "changed";
                    writer.Update();
                    reader.Update();
                    Assert.Equal("changed", sink.Value);
                    Assert.Equal("changed", (string)writer.Database.StringGet(key));
                    writer.Database.KeyDelete(key);
                }
                ((IDisposable)app).Dispose();
            }
        }
    }
}
