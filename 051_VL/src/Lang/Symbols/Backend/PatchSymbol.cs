using System.Drawing.Design;
using SharpDXColor = SharpDX.Color;
using SharpDXVector2 = SharpDX.Vector2;
using SharpDXVector3 = SharpDX.Vector3;
using SharpDXVector4 = SharpDX.Vector4;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    /// <summary>
    /// Base of every node in the patch model; analysis walks these through Dispatch so each visitor
    /// overload is picked by the runtime type.
    /// </summary>
    public abstract class PatchSymbol
    {
        // Name, mostly for debugging and user interface
        public string Name;

        public PatchSymbol(string name)
        {
            Name = name;
        }

        // Code element belonging to the symbol
        public object CodeElement;

        /// <summary>
        /// Only CodeElement is taken over; Name and the layout labels keep their own values.
        /// </summary>
        public void Copy(PatchSymbol symbol)
        {
            CodeElement = symbol.CodeElement;
        }

        // The type the symbol belongs to
        abstract public ConcreteType ContainingType { get; }

        // The operation the symbol belongs to
        abstract public OperationDefinition ContainingOperation { get; }

        // To ease the analysis of an algorithm represented as symbols we arrange GraphVisitors in a double dispatch scheme and represent all 
        // nodes as DOM objects that derive from this class. For a more detailed explanation please look at: http://en.wikipedia.org/wiki/Visitor_pattern.
        abstract public void Dispatch(IPatchVisitor visitor);

        #region For layouting purposes
        /// <summary>
        /// -1 marks a label that layout has not assigned yet.
        /// </summary>
        public int PrimaryLabel = -1;
        public int SecondaryLabel = -1;
        #endregion

        public override string ToString()
        {
            return string.Format("{0} ({1})", base.ToString(), Name);
        }
    }
}
