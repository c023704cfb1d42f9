/*
 * A named layer of a body, identified by its name plus an optional version and carrying tagged
 * info. It learns its containing body when it is rooted and builds its full and displayed names
 * from that body. The factory methods create Create and Update layers without a version.
 */
using System;
using VL.Core;
using VL.Core.Model;
using VL.Model;

namespace VL.Lang.Model
{
    public class VLLayer : VLNamedCodeElement
    {
        // Reserved keywords for layer names
        public const string CREATE = "Create";
        public const string UPDATE = "Update";
        public const string DESTROY = "Destroy";
        public const string TRUE = "True";
        public const string FALSE = "False";

        /// <summary>
        /// Set in the constructor and added as a child element, alongside Info.
        /// </summary>
        public EditableProperty<string> Version { get; set; }

        /// <summary>
        /// Let's play it save. Might become useful in the future.
        /// </summary>
        public EditableProperty<VLTaggedInfo> Info { get; } = 
            new EditableProperty<VLTaggedInfo>(nameof(Info), VLTaggedInfo.Empty);

        public VLLayer(string name, string version)
            : base(name)
        {
            Version = new EditableProperty<string>(nameof(Version), version);
            Add(Version);
            Add(Info);
        }

        /// <summary>
        /// Besides the base rules, a new name must parse as an identifier with an optional version.
        /// </summary>
        public override bool CanRenameTo(string value)
        {
            return base.CanRenameTo(value) && UserInputParsing.IsValidIdentifierWithVersion(value, false);
        }

        // Methods that create default layers

        /// <summary>
        /// Creates the default constructor layer.
        /// </summary>
        public static VLLayer CreateConstructor()
        {
            return new VLLayer(CREATE, null);
        }

        public static VLLayer CreateUpdate()
        {
            return new VLLayer(UPDATE, null);
        }


        public static VLLayer Create(string name, string version, int colorIndex)
        {
            return new VLLayer(name, version);
        }

        public VLBody ContainingBody { get; private set; }

        /// <summary>
        /// The body is assigned before base rooting runs and cleared only after base unrooting, so
        /// the base steps see the body in both directions. The layer sits in a collection whose
        /// owner is the body.
        /// </summary>
        protected override void OnRootingChanged(RootingAction rooting)
        {
            if (rooting == RootingAction.ToBeRooted)
                ContainingBody = Owner.Owner as VLBody;

            base.OnRootingChanged(rooting);

            if (rooting == RootingAction.ToBeUnrooted)
                ContainingBody = null;
        }

        public override string FullName
        {
            get
            {
                if (ContainingBody != null)
                    return ContainingBody.FullName + "." + UniqueName;
                return UniqueName;
            }
        }

        /// <summary>
        /// A blank version is ignored: "Update" with version "2" gives "Update (2)", and with
        /// version "" just "Update".
        /// </summary>
        public string NameAndVersion
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Version.Value))
                    return this.Name + " (" + Version.Value + ")";

                return this.Name;
            }
        }
    }
}
