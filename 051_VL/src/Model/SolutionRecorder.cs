/*
 * Queues edits to a VL solution so they can be applied later on the main thread. Callers chain
 * Record calls or ISolution methods. Each call appends a solution transform to one list, shared by
 * every recorder that comes from the same root. Confirm copies that list into a Recording on a
 * static channel and clears it. ApplyRecordingsAsync runs as a long-lived loop. It takes all
 * queued recordings at once, waits for the session to go idle, applies every transform to the
 * current solution in queue order and submits the result with one combined update kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Channels;
using System.Threading.Tasks;
using VL.Core;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// An API for actions done via VirtualCode to be recorded and run asynchronously when the compiler is ready.
    /// </summary>
    internal sealed class SolutionRecorder : VL.Lang.PublicAPI.ISolution
    {
        /// <summary>
        /// Pending transforms that are not yet confirmed. The list is shared by reference between
        /// this recorder and every instance returned from Record.
        /// </summary>
        private readonly List<Func<Solution, Solution>> actions;
        /// <summary>
        /// Static, so recordings confirmed by any recorder reach the single apply loop. Unbounded,
        /// so TryWrite in Confirm does not wait.
        /// </summary>
        private static Channel<Recording> s_recordings = Channel.CreateUnbounded<Recording>();

        private record Recording(SolutionUpdateKind UpdateKind, ImmutableArray<Func<Solution, Solution>> Actions);

        public static async Task ApplyRecordingsAsync(System.Threading.CancellationToken token)
        {
            try
            {
                var recordings = new List<Recording>();
                while (!token.IsCancellationRequested)
                {
                    recordings.Clear();
                    // Blocks until at least one recording is queued. The inner loop then reads
                    // everything queued so far, so several confirmations become one update.
                    await s_recordings.Reader.WaitToReadAsync(token).ConfigureAwait(false);
                    while (s_recordings.Reader.TryRead(out var recording))
                        recordings.Add(recording);

                    var session = VLSession.Instance;
                    // Without a session there is nothing to apply to, so the loop ends for good
                    // and later recordings stay queued.
                    if (session is null)
                        return;

                    await session.TaskFactory.SwitchToMainThreadAsync(token);
                    // Polls every 100 ms so that transforms are never applied while the session is
                    // busy.
                    while (!session.IsIdle)
                        await Task.Delay(100);

                    try
                    {
                        var solutionUpdateKind = SolutionUpdateKind.None;
                        var solution = session.CurrentSolution;
                        foreach (var d in recordings)
                        {
                            foreach (var action in d.Actions)
                                solution = action(solution);
                            // Update kinds are combined as flags, so two recordings with different
                            // kinds yield one update covering both.
                            solutionUpdateKind |= d.UpdateKind;
                        }
                        await session.UpdateAsync(solution, solutionUpdateKind, cancellationToken: token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        ((AppHost)session).ReportException(System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e));
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public SolutionRecorder()
            : this(new List<Func<Solution, Solution>>())
        {
        }

        private SolutionRecorder(List<Func<Solution, Solution>> actions)
        {
            this.actions = actions;
        }

        public SolutionRecorder Record(Func<Solution, Solution> action)
        {
            actions.Add(action);
            // Returns a fresh wrapper over the same list, so chained calls keep appending to one
            // batch.
            return new SolutionRecorder(actions);
        }

        public SolutionRecorder Record(Action action)
        {
            // A side-effect-only action passes the solution through unchanged.
            actions.Add(s => { action(); return s; });
            return new SolutionRecorder(actions);
        }

        void VL.Lang.PublicAPI.ISolution.Confirm(SolutionUpdateKind solutionUpdateKind)
        {
            // The collection expression copies the list into an immutable array, so clearing the
            // list afterwards does not affect the queued recording.
            _ = s_recordings.Writer.TryWrite(new Recording(solutionUpdateKind, [.. actions]));
            actions.Clear();
        }

        PinGroupBuilder VL.Lang.PublicAPI.ISolution.ModifyPinGroup(uint nodeId, string pinGroup, bool isInput)
        {
            return new PinGroupRecorder(this, s => s.ModifyPinGroup(nodeId, pinGroup, isInput));
        }

        PinGroupBuilder VL.Lang.PublicAPI.ISolution.ModifyPinGroup(VL.Core.UniqueId nodeId, string pinGroup, bool isInput)
        {
            return new PinGroupRecorder(this, s => s.ModifyPinGroup(nodeId, pinGroup, isInput));
        }

        VL.Lang.PublicAPI.ISolution VL.Lang.PublicAPI.ISolution.SetPinValue(uint nodeId, string pin, object value)
        {
            // The id is resolved against the current solution now, at record time. An unknown id
            // or an element that is not a node records nothing.
            if (VLSession.Instance.CurrentSolution.GetDescendent(nodeId) is Model.Node node)
                return SetPinValue([node.GetUniqueId()], pin, value);
            return this;
        }

        VL.Lang.PublicAPI.ISolution VL.Lang.PublicAPI.ISolution.SetPinValue(ImmutableStack<uint> stack, string pin, object value)
        {
            // Enumerating the stack yields the top first, and CreateRange pushes in order, so
            // Reverse keeps the original top on top. Ids that do not resolve to an element become
            // default UniqueIds.
            var uniqueIds = ImmutableStack.CreateRange(
                stack.Reverse().Select(id =>
                {
                    if (VLSession.Instance.CurrentSolution.GetDescendent(id) is not Model.Element node)
                        return default;
                    return node.GetUniqueId();
                }));

            return SetPinValue(uniqueIds, pin, value);
        }

        VL.Lang.PublicAPI.ISolution VL.Lang.PublicAPI.ISolution.SetPinValue(UniqueId node, string pin, object value)
            => SetPinValue([node], pin, value);

        public VL.Lang.PublicAPI.ISolution SetPinValue(ImmutableStack<VL.Core.UniqueId> stack, string pinName, object value)
        {
            // Ids are tried from the top down. Ids that are not nodes are skipped, and a node
            // without a matching input pin ends the search.
            while (!stack.IsEmpty)
            {
                stack = stack.Pop(out var id);
                if (VLSession.Instance.CurrentSolution.GetDescendent(id) is Node node)
                {
                    var pin = node.Pins.Where(p => p.Name == pinName && p.IsInput).FirstOrDefault();
                    if (pin is null)
                        break;

                    // Check if it's linked to another operation - in case the latter we'll recursively call this method with the other pin
                    if (pin.IsConnected)
                    {
                        // A connected pin forwards to the input pin of the operation it links to.
                        // The search then restarts with that pin's name and the ids still left
                        // below the popped one.
                        pin = pin.GetConnectedOperationInputPin();
                        if (pin != null)
                        {
                            return SetPinValue(stack, pin.Name, value);
                        }
                        return this;
                    }

                    var clrType = (pin.GetSymbol() as IPinSymbol)?.Type?.ToClrType();
                    // The value is converted now, using the pin's CLR type when its symbol
                    // provides one.
                    var compileTimeValue = CompileTimeValue.From(value, true, pin.Document.GetUniqueId(), clrType);

                    return Record(s =>
                    {
                        // The captured pin may be outdated by apply time, so it is mapped to its
                        // counterpart in the solution being transformed.
                        var newPin = s.GetNewElement(pin);

                        return newPin.WithValue(compileTimeValue).Solution;
                    });
                }
            }

            return this;
        }

        /// <summary>
        /// Defers a pin group edit, because the real builder only exists once the apply loop runs
        /// the first recorded transform.
        /// </summary>
        private sealed class PinGroupRecorder : PinGroupBuilder
        {
            private readonly SolutionRecorder recorder;
            private PinGroupBuilder builder;

            public PinGroupRecorder(SolutionRecorder recorder, Func<VL.Lang.PublicAPI.ISolution, PinGroupBuilder> modifyCall)
            {
                this.recorder = recorder;
                // This must be recorded before any Add or Commit, so that builder is assigned
                // before their transforms run.
                recorder.Record(s =>
                {
                    builder = modifyCall(s);
                    return s;
                });
            }

            public override void Add(string name, string type)
            {
                recorder.Record(() => { builder.Add(name, type); });
            }

            public override VL.Lang.PublicAPI.ISolution Commit()
            {
                // The solution returned by the commit becomes the input for the next recorded
                // transform.
                return recorder.Record(s => (Solution)builder.Commit());
            }
        }
    }
}
