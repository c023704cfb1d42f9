/*
 * A named symbol that holds one value slot in the patch graph: its type, an optional default
 * value, the links attached to it, whether it is state, its field in the owner's state, and its
 * sink, source, input and output flags. Each public setter calls ThrowIfFrozen, so every change
 * has to happen before Freeze. Freeze freezes each attached link and then swaps the connection
 * list for a read-only wrapper. Subclasses set the four direction flags through protected setters
 * and say which layer the hub belongs to.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public abstract class DataHub : NamedSymbol
    {
        public readonly DataHubType HubType;
        private Type FType;
        private IValue FDefaultValue;
        private IList<Link> FConnections;
        private ProductTypeField FFieldInOwnersState;
        private bool FIsState;

        public DataHub (DataHubType hubType)
        {
            this.HubType = hubType;
            this.FConnections = new List<Link>();
        }

        /// <summary>
        /// Copies every field from another hub. The other hub's links are appended to this hub's
        /// list, not swapped in, so links this hub already has are kept. The direction flags use
        /// protected setters with no frozen check, but the Type setter runs first and throws on a
        /// frozen hub.
        /// </summary>
        public void Copy(DataHub dataHub)
        {
            base.Copy(dataHub);

            this.Type = dataHub.Type;
            this.DefaultValue = dataHub.DefaultValue;
            this.Connections.AddRange(dataHub.Connections);
            this.FieldInOwnersState = dataHub.FieldInOwnersState;
            this.IsState = dataHub.IsState;
            this.IsSink = dataHub.IsSink;
            this.IsSource = dataHub.IsSource;
            this.IsInput = dataHub.IsInput;
            this.IsOutput = dataHub.IsOutput;
        }

        public Type Type
        {
            get { return FType; }
            set { ThrowIfFrozen(); FType = value; }
        }

        public IValue DefaultValue
        {
            get { return FDefaultValue; }
            set { ThrowIfFrozen(); FDefaultValue = value; }
        }

        /// <summary>
        /// This is true for any non-null value, including one that holds a zero or empty payload.
        /// </summary>
        public bool HasDefaultValue 
        { 
            get { return DefaultValue != null; } 
        }

        public IList<Link> Connections 
        {
            get { return FConnections; }
        }

        /// <summary>
        /// This is evaluated lazily, so it reflects the connection list at the time it is
        /// enumerated and skips every link whose IsUnused is set.
        /// </summary>
        public IEnumerable<Link> ValidConnections
        {
            get { return Connections.Where(l => !l.IsUnused); }
        }

        public ProductTypeField FieldInOwnersState
        {
            get { return FFieldInOwnersState; }
            set { ThrowIfFrozen(); FFieldInOwnersState = value; }
        }

        public bool IsState
        {
            get { return FIsState; }
            set { ThrowIfFrozen(); FIsState = value; }
        }

        public bool IsSink { get; protected set; }

        public bool IsSource { get; protected set; }

        public bool IsInput { get; protected set; }

        public bool IsOutput { get; protected set; }

        public abstract Layer AssociatedLayer { get; }
        public abstract Layer AssociatedStyleDefiningLayer { get; }

        /// <summary>
        /// This gives the ID followed by ": " and the type text when a type is set, and the bare ID
        /// when the type is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Type != null)
                return ID + ": " + this.Type.ToString();
            else
                return ID;
        }

        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            if (this.Type != null)
                return ID + ": " + this.Type.GetInfoString(null);
            else
                return ID;
        }

        /// <summary>
        /// Links are frozen before the list is wrapped. After the first call FConnections is a
        /// read-only collection, so the cast to List fails and a repeated Freeze skips the loop and
        /// the wrap.
        /// </summary>
        public override void Freeze()
        {
            var list = Connections as List<Link>;
            if (list != null)
            {
                foreach (var con in list)
                {
                    con.Freeze();
                }
                this.FConnections = list.AsReadOnly();
            }
            base.Freeze();
        }
    }
}
