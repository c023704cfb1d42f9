using System;
using Microsoft.Extensions.Logging;

namespace VL.Core
{
    /// <summary>
    /// The context a node instance runs in: its app host and its path (the ids from the root down
    /// to the node). A sub-context derives its path from its parent's.
    /// </summary>
    [Serializable]
    public sealed class NodeContext
    {
        [NonSerialized]
        readonly AppHost appHost;

        NodeContext(AppHost appHost, NodePath path, UniqueId definitionId, bool isImmutable, NodeContext parent)
        {
            this.appHost = appHost;
            Path = path;
            DefinitionId = definitionId;
            IsImmutable = isImmutable;
            Parent = parent;
        }

        /// <summary>
        /// The root context of the current (or global) app host.
        /// </summary>
        public static NodeContext Default => AppHost.CurrentOrGlobal.RootContext;

        /// <summary>
        /// The root context of the app host that is current on this thread.
        /// </summary>
        public static NodeContext Current => AppHost.Current.RootContext;

        /// <summary>
        /// The root context of the current app host, else the global one's.
        /// </summary>
        public static NodeContext CurrentRoot => AppHost.CurrentOrGlobal.RootContext;

        public static NodeContext Create(AppHost appHost) => new NodeContext(appHost, NodePath.Default, default, false, null);

        public static NodeContext Create(AppHost appHost, UniqueId id) => new NodeContext(appHost, NodePath.Default.Push(id), id, false, null);

        public static NodeContext Create(AppHost appHost, string documentId) => Create(appHost, new UniqueId(documentId, documentId));

        public AppHost AppHost => appHost ?? AppHost.CurrentOrGlobal;

        public IVLFactory Factory => AppHost.Factory;

        public NodePath Path { get; }

        /// <summary>
        /// The id of the patch definition the node instance was built from.
        /// </summary>
        public UniqueId DefinitionId { get; }

        public bool IsImmutable { get; }

        public NodeContext Parent { get; }

        public NodeContext CreateSubContext(UniqueId id) => new NodeContext(appHost, Path.Push(id), DefinitionId, IsImmutable, this);

        public NodeContext CreateSubContext(string documentId, string persistentId) => CreateSubContext(new UniqueId(documentId, persistentId));

        public NodeContext CreateSubContext(string documentId, string persistentId, uint tracingId) => CreateSubContext(new UniqueId(documentId, persistentId, tracingId));

        /// <summary>
        /// The older code generation names a sub context by the tracing id of the element alone.
        /// </summary>
        public NodeContext CreateSubContext(uint tracingId) => CreateSubContext(new UniqueId(DefinitionId.DocumentId, tracingId.ToString(), tracingId));

        public NodeContext WithDefinitionId(string documentId, string persistentId) => new NodeContext(appHost, Path, new UniqueId(documentId, persistentId), IsImmutable, Parent);

        public NodeContext WithIsImmutable(bool isImmutable) => isImmutable == IsImmutable ? this : new NodeContext(appHost, Path, DefinitionId, isImmutable, Parent);

        /// <summary>
        /// The data the node factory attached to the node (its process definition's private data).
        /// </summary>
        public string PrivateData { get; private set; }

        public NodeContext WithPrivateData(string privateData) => new NodeContext(appHost, Path, DefinitionId, IsImmutable, Parent) { PrivateData = privateData };

        public ILogger GetLogger() => AppHost.LoggerFactory.CreateLogger(Path.ToString());

        public override string ToString() => Path.ToString();
    }
}
