/*
 * Keeps one runtime instance per implicit entry point of the current compilation and drives those
 * instances. Update reconciles the instance list against a new compilation: it creates instances
 * for new entry points, disposes and drops those whose entry point is gone, and then lets every
 * remaining instance refresh its CLR type and runner and hot-swap its live state. StepInstances
 * and StopInstances run each instance in turn and turn each instance's exception into an
 * OnException event, so one failing instance does not keep the others from running. Update must
 * have run at least once before stepping does anything, because it sets each runner and type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using VL.Core;
using VL.Model;
using VL.Model.Status;
using VL.Lang.Symbols;
using VL.Lang.Platforms.CIL.Runtime;

namespace VL.Lang.Platforms.CIL
{
    public class ImplicitEntryPointInstanceManager
    {

        /// <summary>
        /// Replaced wholesale on every add or remove, so a foreach over it walks the array as it
        /// was when the loop started, and Instances hands out that same snapshot.
        /// </summary>
        private ImmutableArray<RuntimeInstance> FInstances = ImmutableArray<RuntimeInstance>.Empty;

        public event EventHandler<Exception> OnException;

        // The instances being watched over and managed
        public IEnumerable<IRuntimeInstance> Instances => FInstances;

        /// <summary>
        /// The last compilation passed to Update; when Update gets the same one again it returns at
        /// once without touching any instance.
        /// </summary>
        private CilCompilation FCompilation;

        public void Update(HotSwapper hotSwapper)
        {
            var newCompilation = hotSwapper.Compilation;
            if (newCompilation == FCompilation)
                return;

            FCompilation = newCompilation;
            foreach (var process in newCompilation.ImplicitEntryPoints)
            {
                var entryPointId = process.TracingId;
                // Entry points are matched to existing instances by tracing id, so an instance and
                // its state carry over to the new compilation as long as the id stays the same.
                var instance = FInstances.FirstOrDefault(i => i.NodeId == (NodeId)entryPointId);
                if (instance == null)
                {
                    var platform = newCompilation.Platform;
                    // Entry points from a system document get the platform's system factory and
                    // all others get the user factory; the choice is fixed for the instance's
                    // lifetime.
                    instance = new RuntimeInstance(
                        (NodeId)entryPointId,
                        process.DocSymbols.Document.IsSystemDoc ? platform.SystemFactory : platform.UserFactory);
                    FInstances = FInstances.Add(instance);
                }
            }

            // Iterates the array captured when the loop starts, so reassigning the field on
            // removal does not disturb the loop.
            foreach (var instance in FInstances)
            {
                // If it doesn't exist remove the instance
                if (newCompilation.ImplicitEntryPoints.FirstOrDefault(r => (NodeId)r.TracingId == instance.NodeId) == null)
                {
                    instance.Dispose();
                    FInstances = FInstances.Remove(instance);
                }
            }

            // Runs after the add and remove passes, so newly created instances also get their type
            // and runner here; an exception from any instance propagates out of Update.
            foreach (var instance in FInstances)
            {
                instance.Update(hotSwapper);
            }
        }

        /// <summary>
        /// Stops every instance, reports each failure through OnException and carries on with the
        /// next one.
        /// </summary>
        public void StopInstances()
        {
            foreach (var instance in FInstances)
            {
                try
                {
                    instance.Stop();
                }
                catch (Exception e)
                {
                    OnException?.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// Steps each instance once; Step rethrows after recording its runtime messages, and the
        /// exception is reported here so the remaining instances still get their frame.
        /// </summary>
        public void StepInstances()
        {
            foreach (var instance in FInstances)
            {
                try
                {
                    instance.Step();
                }
                catch (Exception e)
                {
                    OnException?.Invoke(this, e);
                }
            }
        }

        // A reference to the process instance
        // Its updated when the platform is updated
        private class RuntimeInstance : IRuntimeInstance
        {
            private CilCompilation FCompilation;
            
            /// <summary>
            /// The process's current state object; null until the first Step creates it and null
            /// again after Stop or Dispose, which makes the next Step create a fresh one.
            /// </summary>
            private object FInstance;

            private Type FType;

            /// <summary>
            /// Static method that takes the state and returns the next state; it stays null until
            /// Update has run, and in that case Step does no work.
            /// </summary>
            private MethodInfo FRunner;

            /// <summary>
            /// Error messages from the last failing frame, one per element that failed; the next
            /// frame that completes without an exception clears them.
            /// </summary>
            public ImmutableArray<Message> RuntimeMessages { get; private set; } = ImmutableArray<Message>.Empty;

            public RuntimeInstance(NodeId nodeId, IVLFactory factory)
            {
                NodeId = nodeId;
                Factory = factory;
            }

            public NodeId NodeId { get; }

            public IVLFactory Factory { get; }

            public IVLObject Object => FInstance as IVLObject;

            public void Dispose()
            {
                DisposeInstanceValue();
            }

            /// <summary>
            /// Disposal errors are only traced, and finally clears the field so that even a
            /// throwing Dispose leaves the instance ready to be recreated.
            /// </summary>
            private void DisposeInstanceValue()
            {
                try
                {
                    if (FInstance is IDisposable d)
                        d.Dispose();
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
                finally
                {
                    FInstance = null;
                }
            }

            // Gets called when platform got updated
            public void Update(HotSwapper hotSwapper)
            {
                var compilation = FCompilation = hotSwapper.Compilation;

                // Get the latest version of the runtime process
                var procDefinition = compilation.Compilation.GetTopLevelDefinition(NodeId) as IProcessDefinitionSymbol;
                // Throws when the id no longer resolves to a process definition; the manager only
                // keeps ids that are present in the new compilation.
                if (procDefinition == null)
                    throw new Exception($"Couldn't find process symbol for id {NodeId}");

                var proc = procDefinition.GetClosedOrDefault(procDefinition.DocSymbols) as IProcessDefinitionSymbol;
                if (proc == null)
                    throw new Exception($"Couldn't close generic process {procDefinition}");

                // Get the CLR type that represents the definition
                FType = compilation.GetClrType(proc.StateType);

                // Get the apply process method
                FRunner = compilation.GetClrProcessRunner(proc);

                // An instance that was never created, or was stopped, needs no swap because Step
                // builds it from the new type. Existing state is migrated by the hot swapper,
                // keyed on the process's document symbols, and the result replaces the old object.
                if (FInstance != null)
                {
                    // Make key from definition
                    var procDefinitionKey = proc.DocSymbols;
                    FInstance = hotSwapper.Swap(FInstance, procDefinitionKey, Factory);
                }

            }

            // Invokes apply to update the state once per frame
            public void Step()
            {
                if (FRunner != null)
                {
                    try
                    {
                        RuntimeGraph.HandleException((uint)NodeId);
                        // Creates the state lazily through the factory from the CLR type that
                        // Update resolved.
                        if (FInstance == null)
                        {
                            var type = Factory.GetTypeInfo(FType);
                            FInstance = Factory.CreateInstance(type, (uint)NodeId);
                        }
                        if (FInstance != null)
                        {
                            // The runner returns the state for the next frame, which may be a
                            // different object from the one passed in.
                            FInstance = FRunner.Invoke(null, new[] { FInstance });
                        }
                    }
                    catch (Exception e)
                    {
                        // Builds one error message for each element of the compilation that the
                        // exception can be attributed to.
                        var builder = ImmutableArray<Message>.Empty.ToBuilder();
                        foreach (var pair in e.ExtractElementMessages(FCompilation.Compilation))
                        {
                            builder.Add(new Message((ElementId)pair.Key.TracingId, MessageSeverity.Error, pair.Value, "", "", ""));
                        }
                        var messages = builder.ToImmutable();

                        // Stores the new messages unless both the new and the stored set are
                        // empty; for example, two stored messages and none new clears the list,
                        // while none and none leaves it untouched.
                        if (messages.Any() || (messages.None() && RuntimeMessages.Any()))
                        {
                            RuntimeMessages = messages;
                        }

                        // Rethrows so the manager can report the exception; the clearing below is
                        // skipped for this frame.
                        throw;
                    }
                }

                // Make sure no messages are present if we don't know any issues
                if (RuntimeMessages.Any())
                {
                    RuntimeMessages = ImmutableArray<Message>.Empty;
                }
            }

            // Make sure resources get properly disposed
            public void Stop()
            {
                DisposeInstanceValue();
            }
        }
    }
}
