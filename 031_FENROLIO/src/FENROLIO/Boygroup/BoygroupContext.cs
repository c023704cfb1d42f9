/*
 * Mirrors an editor session to a multicast group of remote clients, forwarding run-mode changes,
 * external steps, pad presses and shutdown as broadcasts on the "Boygroup" group. On each solution
 * update, SyncState rebuilds a state for every working-set document that has a baseline. It reuses
 * the previous state when the document and hash are unchanged. Otherwise it diffs the document
 * against its baseline and serializes each changed element with ids generated under the deepest
 * compound ancestor shared by all diffs. Join and Leave keep group membership and two client
 * lists; Leave never shrinks the list of all clients.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cysharp.Runtime.Multicast;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using VL.Core.Boygrouping;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Internal;
using FENROLIO.Boygroup.Serializer;

namespace FENROLIO.Boygroup
{
    public sealed class BoygroupContext : IBoygroupServerStatusProvider
    {
        readonly DocumentManager documentManager;
        ImmutableArray<DocumentState> currentStates;
        /// <summary>
        /// Result of the last sync, keyed case-insensitively by absolute file path; the stored
        /// document instance and hash decide whether a document can skip re-diffing.
        /// </summary>
        Dictionary<string, (VL.Model.Internal.Document, DocumentState)> currentDocuments = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Every join is appended here and nothing removes it, so a client that rejoins appears
        /// more than once.
        /// </summary>
        ImmutableArray<BoygroupClientInfo> allClients = ImmutableArray<BoygroupClientInfo>.Empty;
        ImmutableArray<BoygroupClientInfo> connectedClients = ImmutableArray<BoygroupClientInfo>.Empty;

        public BoygroupContext(
            VLSession session,
            IMulticastGroupProvider groupProvider,
            DocumentManager documentManager,
            IHostApplicationLifetime lifetime)
        {
            Session = session;
            // Falls back to the process directory when the session configures none; every relative
            // path sent to clients is computed against this value.
            WorkingDirectory = BoygroupUtils.NormalizeWorkingDirectory(session.SessionConfiguration.WorkingDirectory ?? Environment.CurrentDirectory);
            Group = groupProvider.GetOrAddSynchronousGroup<Guid, IBoygroupClient>("Boygroup");

            this.documentManager = documentManager;

            session.UserRuntime.ModeChanged += UserRuntime_ModeChanged;
            session.UserRuntime.ExternalStepInvoked += UserRuntime_Stepped;
            session.SolutionUpdated += HandleSolutionUpdatedAsync;
            session.PadPressedOrBanged += Session_PadPressedOrBanged;

            // Populates the current states before any solution update arrives; since no previous
            // documents exist yet, every document with a baseline is broadcast as updated.
            SyncState(SolutionUpdateKind.NothingChanged, session.CurrentSolution.Green);

            lifetime.ApplicationStopping.Register(Group.All.OnShutdown);
        }

        void Session_PadPressedOrBanged(object sender, PadPressedOrBangedEventArgs e)
        {
            var patch = e.Pad.Document;
            // Clients are only told about working-set documents, so pads elsewhere are ignored.
            if (!documentManager.IsPartOfWorkingSet(patch.FilePath))
                return;

            // Failures in path conversion or the broadcast are logged and swallowed, so they never
            // propagate back into the session's event.
            try
            {
                var patchPath = ToRelativePath(patch.FilePath);
                Group.All.OnPadPressedOrBanged(new(patchPath, e.Pad.SerializedId, e.Value, e.IsBang, e.IsDown));
            }
            catch (Exception ex)
            {
                Session.DefaultLogger.LogError(ex, "Error while handling PadPressedOrBanged event for pad {PadName}", e.Pad.Name);
            }
        }

        public IMulticastSyncGroup<Guid, IBoygroupClient> Group { get; }

        public VLSession Session { get; }

        public string WorkingDirectory { get; }

        public ImmutableArray<DocumentState> CurrentDocumentStates => this.currentStates;

        void UserRuntime_ModeChanged(object? sender, ModeChangedEventArgs e)
        {
            // Any run mode other than these four produces no broadcast.
            switch (e.New)
            {
                case RunMode.Stopped:
                    Group.All.OnStop();
                    break;
                case RunMode.Paused:
                    Group.All.OnPause();
                    break;
                case RunMode.Running:
                    Group.All.OnStart();
                    break;
                case RunMode.Stepping:
                    Group.All.OnStep();
                    break;
            }
        }

        private void UserRuntime_Stepped(object? sender, EventArgs e)
        {
            // An external step is reported exactly like switching into Stepping mode.
            Group.All.OnStep();
        }

        private void SyncState(SolutionUpdateKind updateKind, VL.Model.Internal.Solution solution)
        {
            var newDocuments = new Dictionary<string, (VL.Model.Internal.Document, DocumentState)>(StringComparer.OrdinalIgnoreCase);
            var states = ImmutableArray.CreateBuilder<DocumentState>();
            var updated = ImmutableArray.CreateBuilder<DocumentState>();
            foreach (var document in solution.Children.OfType<VL.Model.Internal.Document>())
            {
                var key = document.FilePath;
                // Documents without a baseline land in neither collection, so a document that
                // loses its baseline disappears from the next state.
                if (documentManager.TryGetBaseline(key, out var baseline, out var hash))
                {
                    var relativePath = ToRelativePath(key);

                    DocumentState documentState;
                    // A state is reused only when the same document compares equal and the
                    // baseline hash is unchanged; reused states are left out of the updated list,
                    // so clients receive only what changed.
                    if (this.currentDocuments.TryGetValue(key, out var current)
                        && current.Item1 == document
                        && current.Item2.Hash == hash)
                    {
                        documentState = current.Item2;
                    }
                    else
                    {
                        var diffs = VL.Model.Internal.ElementDiffUtils.Diff(baseline, document);
                        // Ids are generated for the smallest subtree covering all diffs, and
                        // serialization of new elements uses that map.
                        var commonAncestor = FindCommonAncestor(document, diffs);

                        var idMap = SerializedIdGenerator.GenerateIdMap(commonAncestor);
                        var diffsRaw = diffs.Select(d => ToElementDiffRaw(d, key, idMap)).ToImmutableArray();

                        documentState = new DocumentState(
                            relativePath,
                            hash,
                            Session.IsRootDocument(document.Identity),
                            diffsRaw);

                        updated.Add(documentState);
                    }

                    states.Add(documentState);
                    newDocuments[key] = (document, documentState);
                }
            }

            // Both fields are replaced wholesale, so documents gone from the solution are
            // forgotten rather than kept stale.
            this.currentStates = states.ToImmutable();
            this.currentDocuments = newDocuments;

            // Broadcast happens even when nothing was updated, carrying only the update kind.
            Group.All.OnDocumentsUpdated(new(updateKind, updated.ToImmutable()));
        }

        async Task HandleSolutionUpdatedAsync(object s, SolutionUpdateEventArgs e)
        {
            // Contains no await, so the whole sync runs synchronously inside the event raise.
            SyncState(e.Kind, e.Solution.Green);
        }

        ElementDiffRaw ToElementDiffRaw(VL.Model.Internal.ElementDiff diff, string filePath, Dictionary<uint, string> idMap)
        {
            StringWriter? newElementWriter = null;
            // Serialized text stays null when the diff has no new element; otherwise the element
            // is written with this document's path and the ancestor's id map.
            if (diff.NewElement is not null)
            {
                newElementWriter = new StringWriter();
                diff.NewElement.SerializeTo(newElementWriter, filePath, true, idMap);
            }

            return new ElementDiffRaw(
                diff.Type,
                diff.Path,
                newElementWriter?.ToString(),
                diff.ChangedProperties,
                diff.NewChildOrder);
        }

        /// <summary>
        /// Returns the deepest compound element on the path shared by all diffs, or the document
        /// itself when there are no diffs, no shared prefix, or a segment cannot be resolved.
        /// </summary>
        VL.Model.Internal.Element FindCommonAncestor(VL.Model.Internal.Document document, IReadOnlyList<ElementDiff> diffs)
        {
            if (diffs.Count == 0)
                return document;

            // step 1: find the common prefix of all paths
            var commonPath = diffs[0].Path;
            for (var i = 1; i < diffs.Count; i++)
            {
                commonPath = FindCommonPrefix(commonPath, diffs[i].Path);
                if (commonPath.IsEmpty)
                    break;
            }

            if (commonPath.IsEmpty)
                return document;

            // step 2: find the parent by traversing the common path
            VL.Model.Internal.Compound? currentElement = document;
            // Example: paths [A,B,C] and [A,B,D] share [A,B]; the walk goes document to A to B and
            // returns B if B is a compound. If B is not a compound, currentElement becomes null
            // and the document is returned instead.
            foreach (var segment in commonPath)
            {
                if (currentElement is null)
                    return document;

                var child = currentElement.GetChild(segment);
                if (child is null)
                    return document;
                currentElement = child as VL.Model.Internal.Compound;
            }

            // the common ancestor is the last compound element we found
            return currentElement ?? document;
        }

        /// <summary>
        /// Compares segments with ordinal string equality and stops at the first mismatch; for
        /// example, [A,B] and [A,C] give [A], and an empty path on either side gives an empty
        /// result.
        /// </summary>
        static ImmutableList<string> FindCommonPrefix(ImmutableList<string> path1, ImmutableList<string> path2)
        {
            var result = ImmutableList<string>.Empty;
            var path1Array = path1.ToArray();
            var path2Array = path2.ToArray();
            var minLength = Math.Min(path1Array.Length, path2Array.Length);

            for (var i = 0; i < minLength; i++)
            {
                if (path1Array[i] != path2Array[i])
                    break;
                result = result.Add(path1Array[i]);
            }

            return result;
        }

        string ToRelativePath(string localPath) => BoygroupUtils.ToRelativePath(WorkingDirectory, localPath);

        internal void Join(Guid contextId, IBoygroupClient client, string name, string version, string address)
        {
            // Group membership is added before the lists are touched; joining again with the same
            // id adds duplicate entries to both lists.
            Group.Add(contextId, client);

            var clientInfo = new BoygroupClientInfo(contextId, name, version, address);
            allClients = allClients.Add(clientInfo);
            connectedClients = connectedClients.Add(clientInfo);
        }

        internal void Leave(Guid contextId, IBoygroupClient client)
        {
            Group.Remove(contextId);

            // Removes every entry with this id from the connected list only; the all-clients
            // history keeps the entry.
            connectedClients = connectedClients.RemoveAll(c => c.Id == contextId);
        }

        ImmutableArray<BoygroupClientInfo> IBoygroupServerStatusProvider.ConnectedClients => connectedClients;

        ImmutableArray<BoygroupClientInfo> IBoygroupServerStatusProvider.AllClients => allClients;
    }
}
