/*
 * Tests RedisClient bindings against a local Redis server. It covers how a collision resolves when
 * a channel and the stored key both change before an Update, and that Redis initialization writes
 * a missing key from the channel. It also checks that an unreachable server throws at construction
 * and that a binding without a key is refused. Each test uses a fresh key and deletes it at the
 * end.
 */
using System;
using StackExchange.Redis;
using VL.IO.Redis;
using VL.Lib.Reactive;
using Xunit;

namespace IO.Tests
{
    /// <summary>Needs a redis-server on 127.0.0.1:6379 (.ci/run starts one).</summary>
    public class RedisTests
    {
        const string Server = "127.0.0.1:6379";

        /// <summary>
        /// The defaults are Redis initialization, RedisWins and JSON; each test overrides only what
        /// it checks.
        /// </summary>
        static BindingModel Model(string key, BindingDirection direction, Initialization init = Initialization.Redis, CollisionHandling collision = CollisionHandling.RedisWins, SerializationFormat format = SerializationFormat.Json)
            => new BindingModel(key, init, direction, collision, format, default, default, false);

        /// <summary>
        /// A GUID key keeps tests that share the server from touching each other's keys.
        /// </summary>
        static string NewKey() => "fenrolio-test-" + Guid.NewGuid().ToString("N");

        [Fact]
        public void CollisionIsDecidedByTheBinding()
        {
            var key = NewKey();
            using (var client = new RedisClient(Server))
            {
                var redisWins = Channel.Create("local");
                client.AddBinding(redisWins, Model(key, BindingDirection.InOut, Initialization.Local, CollisionHandling.RedisWins, SerializationFormat.Raw));
                var localWins = Channel.Create("local");
                // Same key with the opposite collision rule; Initialization.None keeps AddBinding
                // from reading or writing the key.
                client.AddBinding(localWins, Model(key, BindingDirection.InOut, Initialization.None, CollisionHandling.LocalWins, SerializationFormat.Raw));

                // Both channels and Redis change before the exchange.
                client.Database.StringSet(key, "remote");
                redisWins.Value = "mine";
                localWins.Value = "ours";
                // One Update settles both collisions: redisWins takes "remote" from the server,
                // and localWins pushes "ours" to it.
                client.Update();

                Assert.Equal("remote", redisWins.Value);
                Assert.Equal("ours", (string)client.Database.StringGet(key));
                client.Database.KeyDelete(key);
            }
        }

        [Fact]
        public void InitializationFromRedisWritesTheChannelWhenTheKeyIsMissing()
        {
            var key = NewKey();
            using (var client = new RedisClient(Server))
            {
                var channel = Channel.Create(new[] { 1.5f, 2.5f });
                client.AddBinding(channel, Model(key, BindingDirection.InOut));
                // The key is missing, so Redis initialization writes the channel's JSON value
                // during AddBinding, before any Update.
                Assert.Equal("[1.5,2.5]", (string)client.Database.StringGet(key));
                client.Database.KeyDelete(key);
            }
        }

        [Fact]
        public void UnreachableServerIsReportedByTheClient()
        {
            // Nothing listens on port 1, and the 500 ms timeout keeps the failing connect short.
            var options = ConfigurationOptions.Parse("127.0.0.1:1");
            options.ConnectTimeout = 500;
            Assert.Throws<RedisConnectionException>(() => new RedisClient(options));
        }

        [Fact]
        public void BindingWithoutKeyIsRefused()
        {
            using (var client = new RedisClient(Server))
                Assert.Throws<ArgumentException>(() => client.AddBinding(Channel.Create(0), Model(null, BindingDirection.Out)));
        }
    }
}
