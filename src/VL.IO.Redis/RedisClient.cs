using System;
using System.Collections.Generic;
using System.Linq;
using StackExchange.Redis;
using VL.Lib.Reactive;

namespace VL.IO.Redis
{
    /// <summary>
    /// A connection to a Redis server with channels bound to its keys. Each Update exchanges the
    /// changes of both sides: a changed channel is written to its key, a key changed in Redis is
    /// read into its channel, and when both changed the binding's collision handling decides.
    /// </summary>
    public class RedisClient : IDisposable
    {
        readonly List<RedisBinding> bindings = new List<RedisBinding>();

        /// <summary>Connects; an unreachable server throws StackExchange.Redis's RedisConnectionException.</summary>
        public RedisClient(ConfigurationOptions configuration)
        {
            Multiplexer = ConnectionMultiplexer.Connect(configuration);
            Database = Multiplexer.GetDatabase();
        }

        public RedisClient(string configuration) : this(ConfigurationOptions.Parse(configuration))
        {
        }

        public ConnectionMultiplexer Multiplexer { get; }

        public IDatabase Database { get; }

        public bool IsConnected => Multiplexer.IsConnected;

        public IReadOnlyList<RedisBinding> Bindings => bindings;

        /// <summary>
        /// Binds the channel to a key; settings the model leaves open are: initialization from Redis,
        /// both directions, Redis wins collisions, JSON, no expiry, always set.
        /// </summary>
        public RedisBinding AddBinding(IChannel channel, BindingModel model)
        {
            var key = model?.Key.GetValueOrDefault(null);
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("A Redis binding needs a key.", nameof(model));
            var resolved = new ResolvedBindingModel(
                model,
                key,
                model.Initialization.GetValueOrDefault(Initialization.Redis),
                model.BindingType.GetValueOrDefault(BindingDirection.InOut),
                model.CollisionHandling.GetValueOrDefault(CollisionHandling.RedisWins),
                model.SerializationFormat.GetValueOrDefault(SerializationFormat.Json),
                model.Expiry.HasValue ? model.Expiry.Value : (TimeSpan?)null,
                model.When.GetValueOrDefault(When.Always));
            var binding = new RedisBinding(this, channel, resolved);
            switch (resolved.Initialization)
            {
                case Initialization.Redis:
                    var value = Database.StringGet(key);
                    if (!value.IsNull)
                        binding.Read(value);
                    else if (binding.Sends)
                        binding.Write(Database);
                    break;
                case Initialization.Local:
                    binding.Write(Database);
                    break;
            }
            bindings.Add(binding);
            return binding;
        }

        /// <summary>Removes one of the client's bindings (the editor's module view hands it back as IBinding).</summary>
        public void RemoveBinding(VL.Core.Reactive.IBinding binding)
        {
            if (binding is RedisBinding redisBinding && bindings.Remove(redisBinding))
                redisBinding.Dispose();
        }

        /// <summary>Exchanges the changes since the last call (called once per frame).</summary>
        public void Update()
        {
            var receiving = bindings.Where(b => b.Receives).ToArray();
            var values = receiving.Length > 0
                ? Database.StringGet(receiving.Select(b => (RedisKey)b.Model.Key).ToArray())
                : Array.Empty<RedisValue>();
            var redisValues = new Dictionary<RedisBinding, RedisValue>();
            for (int i = 0; i < receiving.Length; i++)
                redisValues[receiving[i]] = values[i];

            foreach (var binding in bindings)
            {
                var redisChanged = redisValues.TryGetValue(binding, out var redisValue) && redisValue != binding.LastRedisValue;
                var localChanged = binding.LocalChanged && binding.Sends;
                if (localChanged && redisChanged)
                {
                    if (binding.Model.CollisionHandling == CollisionHandling.RedisWins)
                        binding.Read(redisValue);
                    else
                        binding.Write(Database);
                }
                else if (localChanged)
                    binding.Write(Database);
                else if (redisChanged)
                    binding.Read(redisValue);
            }
        }

        public void Dispose()
        {
            foreach (var binding in bindings)
                binding.Dispose();
            bindings.Clear();
            Multiplexer.Dispose();
        }
    }
}
