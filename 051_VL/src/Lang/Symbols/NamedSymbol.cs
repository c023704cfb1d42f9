/*
 * Gives a symbol a name, tagged info, a GUI-hidden flag and a lazily computed ID. Every setter
 * throws once the symbol is frozen. The ID is built by the overridable GetID on first read and
 * then kept. Setting Name clears it, so the next read rebuilds it.
 */
using System;
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class NamedSymbol : Symbol, INamedSymbol
    {
        private NameAndVersion FName;
        public NameAndVersion Name
        {
            get
            {
                return FName;
            }
            set
            {
                ThrowIfFrozen();
                // Clearing FId makes ID follow a renamed symbol. Changes to other values an
                // overridden GetID may read, such as Info, do not clear it.
                FId = null;
                FName = value;
            }
        }

        private TaggedInfo FInfo = TaggedInfo.Empty;
        public virtual TaggedInfo Info
        {
            get
            {
                return FInfo;
            }
            set
            {
                ThrowIfFrozen();
                FInfo = value;
            }
        }

        public override string ToString()
        {
            return String.Format("{0}: {1}", Kind, this.GetInfoString());
        }

        private string FId = null;
        protected virtual string GetID()
        {
            return Name.ToString();
        }
        public string ID
        {
            get
            {
                if (FId == null)
                    FId = GetID();

                return FId;
            }
        }

        private bool FHiddenForGUI = false;
        public bool HiddenForGUI
        {
            get
            {
                return FHiddenForGUI;
            }
            set
            {
                ThrowIfFrozen();
                FHiddenForGUI = value;
            }
        }

        public NamedSymbol(ElementKind kind, ISymbol parent, NameAndVersion name) : base(kind, parent)
        {
            // Assigning through the property also resets the cached ID and applies the frozen
            // check during construction.
            this.Name = name;
        }

        /// <summary>
        /// The base Symbol copy runs first, then each value goes through its setter, so this symbol
        /// must not be frozen. The copied name also clears the cached ID.
        /// </summary>
        public void Copy(NamedSymbol namedSymbol)
        {
            base.Copy(namedSymbol);

            this.Name = namedSymbol.Name;
            this.Info = namedSymbol.Info;
            this.HiddenForGUI = namedSymbol.HiddenForGUI;
        }
    }
}
