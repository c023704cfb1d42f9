using System;
using System.Collections.Generic;
using _VL_IO_Redis_HDE_;
using _VL_IO_Redis_HDE_.IO.Redis;
using StackExchange.Redis;
using VL.Core;
using VL.Core.Reactive;
using VL.IO.Redis;
using VL.Lib.Reactive;
using Xunit;
using PluginTests;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace RedisHDE.Tests
{
    /// <summary>
    /// The Redis editor plug-in as the program loads it: its initializer (with the Redis and ImGui libraries it
    /// depends on) registers the module view of RedisClient; the view's binding dialog is drawn in an ImGui layer.
    /// Needs a redis-server on 127.0.0.1:6379 (.ci/run starts one).
    /// </summary>
    public class RedisPluginTests
    {
        const string Server = "127.0.0.1:6379";

        sealed class TestHost : AppHost
        {
        }

        static string NewKey() => "fenrolio-test-" + Guid.NewGuid().ToString("N");

        /// <summary>As the runtime does: the host current, then the plug-in's initializer (after those it depends on).</summary>
        static IDisposable StartHost(TestHost host)
        {
            var current = host.MakeCurrent();
            host.InitializeAssembly(typeof(RedisPluginInitializer).Assembly);
            return current;
        }

        /// <summary>The view the editor asks the factory for when it shows a RedisClient module.</summary>
        static IModuleView ViewOf(AppHost host, RedisClient client) => host.Factory.CreateServiceSafe<IModuleView>(client);

        /// <summary>Draws the dialog for one frame in an ImGui layer on a Skia canvas (as the editor shows it).</summary>
        static void DrawFrame(AppHost host, IPlainProcessNode dialog)
        {
            using var driver = new DialogDriver(NodeContext.Create(host), dialog);
            driver.Frame();
        }

        /// <summary>The editor's side of the response channel: it runs the action the dialog's OK posts.</summary>
        static IChannel<Action> ResponseChannel(List<Exception> errors)
        {
            var response = Channel.Create<Action>(null);
            response.Subscribe(action =>
            {
                try
                {
                    action?.Invoke();
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            });
            return response;
        }

        [Fact]
        public void ModuleViewEditsAndRemovesTheBindingsOfTheClient()
        {
            var key = NewKey();
            using var host = new TestHost();
            using var _ = StartHost(host);
            using var client = new RedisClient(Server);
            var channel = Channel.Create(1);
            var binding = client.AddBinding(channel, new BindingModel(key, Initialization.Local, BindingDirection.Out, default, SerializationFormat.Raw, default, default, false));

            var view = ViewOf(host, client);
            Assert.IsType<RedisModuleView_C>(view);
            Assert.Equal(BindingUserEditingCapabilities.OnlyAllowSingle | BindingUserEditingCapabilities.Editable | BindingUserEditingCapabilities.ManuallyRemovable,
                view.BindingEditingCapabilities);

            // Editing: the dialog starts with the settings of the client's binding.
            var dialog = (RedisBindingDialog_C)view.CreateAddBindingDialog("Speed", channel, ResponseChannel(new List<Exception>()), binding, new Vector2(2, 0));
            Assert.Equal(key, dialog.Key.Value);
            Assert.Equal(BindingDirection.Out, dialog.Binding_Type.Value);
            Assert.Equal(Initialization.Local, dialog.Init.Value);
            Assert.Equal(SerializationFormat.Raw, dialog.Serialization_Format.Value);
            Assert.False(dialog.Expiry.HasValue);
            dialog.Dispose();

            view.RemoveBinding(binding);
            Assert.Empty(client.Bindings);
            client.Database.KeyDelete(key);
        }

        [Fact]
        public void BindingDialogAddsABindingThatTheClientWritesToTheServer()
        {
            var key = NewKey();
            using var host = new TestHost();
            using var _ = StartHost(host);
            using var client = new RedisClient(Server);
            var channel = Channel.Create("first");
            var errors = new List<Exception>();
            var dialog = (RedisBindingDialog_C)ViewOf(host, client).CreateAddBindingDialog("Greeting", channel, ResponseChannel(errors), null, new Vector2(2, 0));

            // What the user enters in the dialog's fields.
            dialog.Key = key;
            dialog.Binding_Type = BindingDirection.Out;
            dialog.Init = Initialization.Local;
            dialog.Serialization_Format = SerializationFormat.Raw;
            DrawFrame(host, dialog);
            ((IPlainProcessNode)dialog).Ok();

            Assert.Empty(errors);
            var binding = Assert.Single(client.Bindings);
            Assert.Same(channel, binding.Channel);
            Assert.Equal("first", (string)client.Database.StringGet(key));
            channel.Value = "second";
            client.Update();
            Assert.Equal("second", (string)client.Database.StringGet(key));
            client.Database.KeyDelete(key);
        }
        [Fact]
        public void EveryFieldOfTheDialogReachesTheBinding()
        {
            var key = NewKey();
            using var host = new TestHost();
            using var _ = StartHost(host);
            using var client = new RedisClient(Server);
            client.Database.StringSet(key, "on the server");
            var channel = Channel.Create("local");
            var errors = new List<Exception>();
            var dialog = (RedisBindingDialog_C)ViewOf(host, client).CreateAddBindingDialog("Greeting", channel, ResponseChannel(errors), null, new Vector2(2, 0));
            dialog.Key = key;
            dialog.Binding_Type = BindingDirection.In;
            dialog.Init = Initialization.None;
            dialog.Collision = CollisionHandling.LocalWins;
            dialog.Serialization_Format = SerializationFormat.Raw;
            dialog.Expiry = TimeSpan.FromMinutes(5);
            dialog.When = When.NotExists;
            DrawFrame(host, dialog);
            ((IPlainProcessNode)dialog).Ok();

            Assert.Empty(errors);
            var model = Assert.Single(client.Bindings).Model;
            Assert.Equal(new ResolvedBindingModel(model.Model, key, Initialization.None, BindingDirection.In, CollisionHandling.LocalWins, SerializationFormat.Raw, TimeSpan.FromMinutes(5), When.NotExists), model);
            // No initialization: neither side was touched.
            Assert.Equal("local", channel.Value);
            Assert.Equal("on the server", (string)client.Database.StringGet(key));
            client.Database.KeyDelete(key);
        }

        [Fact]
        public void FieldsLeftOpenTakeTheDefaultsOfTheClient()
        {
            var key = NewKey();
            using var host = new TestHost();
            using var _ = StartHost(host);
            using var client = new RedisClient(Server);
            client.Database.StringSet(key, "\"from redis\"");
            var channel = Channel.Create("local");
            var errors = new List<Exception>();
            var dialog = (RedisBindingDialog_C)ViewOf(host, client).CreateAddBindingDialog("Greeting", channel, ResponseChannel(errors), null, new Vector2(2, 0));
            dialog.Key = key;
            DrawFrame(host, dialog);
            ((IPlainProcessNode)dialog).Ok();

            Assert.Empty(errors);
            var model = Assert.Single(client.Bindings).Model;
            Assert.Equal((Initialization.Redis, BindingDirection.InOut, CollisionHandling.RedisWins, SerializationFormat.Json, (TimeSpan?)null, When.Always),
                (model.Initialization, model.BindingType, model.CollisionHandling, model.SerializationFormat, model.Expiry, model.When));
            // Initialized from Redis: the channel took the stored (JSON) value.
            Assert.Equal("from redis", channel.Value);
            client.Database.KeyDelete(key);
        }

        [Fact]
        public void OkBeforeTheDialogWasDrawnAddsNoBinding()
        {
            using var host = new TestHost();
            using var _ = StartHost(host);
            using var client = new RedisClient(Server);
            var errors = new List<Exception>();
            var dialog = ViewOf(host, client).CreateAddBindingDialog("Greeting", Channel.Create(0), ResponseChannel(errors), null, new Vector2(2, 0));

            // The callback of a dialog never drawn carries no settings, so no key: the client refuses it.
            dialog.Ok();

            Assert.IsType<ArgumentException>(Assert.Single(errors));
            Assert.Empty(client.Bindings);
        }
    }
}
