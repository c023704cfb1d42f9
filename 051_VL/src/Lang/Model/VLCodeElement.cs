/*
 * Shared base for code elements: it finds the nearest enclosing document through the owner chain,
 * builds info and tooltip text, and picks up the session service when the element is rooted.
 */
using System;
using System.Text;
using VL.Core;
using VL.Core.Model;
using VL.Model;

namespace VL.Lang.Model
{
    public abstract class VLCodeElement : IDContainer, IRenameable, IVLCodeElement
    {
        public VLSession Session { get; private set; }

        public virtual VLDocument Document
        {
            get
            {
                // Walks up the Owner chain and returns the first VLDocument found, or null if no
                // ancestor is a document.
                var owner = this.Owner;
                while (owner != null)
                {
                    var document = owner as VLDocument;
                    if (document != null)
                        return document;

                    else
                        owner = owner.Owner;
                }

                return null;
            }
        }

        public VLCodeElement(string name) : base(name, false)
        {

        }

        public virtual string GetInfoString()
        {
            return this.ToString();
        }

        public virtual string GetFallbackInfoString()
        {
            return this.Name;
        }

        public string GetTooltip()
        {
            // The tooltip is the info string with leading and trailing whitespace trimmed.
            return new StringBuilder(GetInfoString()).ToString().Trim();
        }

        protected override void OnRootingChanged(RootingAction rooting)
        {
            if (rooting == RootingAction.Rooting)
            {
                // Session is only assigned when rooting; unrooting leaves it unchanged, and it
                // stays null until the first rooting.
                var session = this.ServiceProvider.GetService<VLSession>();
                Session = session;
            }

            base.OnRootingChanged(rooting);
        }
    }
}
