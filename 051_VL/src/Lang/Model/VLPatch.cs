/*
 * Models a patch as a named element that owns exactly one body plus editable flags, category,
 * version, info and interface list, each added as a child so it is tracked. The document is found
 * two owner levels up. Rooting creates a service provider chained to the owner's provider, and
 * unrooting drops it. AcknowledgeChanges passes down to the body before the base runs.
 */
using System;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Model;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Model
{
    public class VLPatch : VLNamedCodeElement, IRenameable
    {
        public override VLDocument Document
        {
            get
            {
                // Null when the patch is unrooted or its owner's owner is not a VLDocument.
                return this.Owner?.Owner as VLDocument;
            }
        }

        public EditableProperty<Category> Category { get; set; }
        public EditableProperty<string> Version { get; set; }

        public EditableProperty<bool> IsClosed { get; set; }

        public EditableProperty<bool> IsDatatype { get; set; }
        public EditableProperty<bool> IsMutable { get; set; }

        public EditableProperty<VLTaggedInfo> Info { get; } = new EditableProperty<VLTaggedInfo>("Info", VLTaggedInfo.Empty);

        public EditableIDList<VLTypeReference> Interfaces { get; private set; }

        VLBody FBody;

        public VLBody Body
        {
            get { return FBody; }
            // The old body is removed before the new one is added, so at most one body is ever a
            // child; assigning null just detaches the current one.
            set
            {
                if (FBody != null)
                    Remove(FBody);
                FBody = value;
                if (FBody != null)
                    Add(FBody);
            }
        }

        public VLPatch(string name)
            : base(name)
        {
            // The body is named after the patch, so a patch named Foo gets the body FooBody.
            Body = new VLBody(name + "Body", true);

            IsDatatype = new EditableProperty<bool>(nameof(IsDatatype));
            Add(IsDatatype);

            IsClosed = new EditableProperty<bool>(nameof(IsClosed));
            Add(IsClosed);

            // New patches fall into the Main category.
            Category = new EditableProperty<Category>(nameof(Category), Symbols.Category.Main);
            Add(Category);

            Interfaces = new EditableIDList<VLTypeReference>(nameof(Interfaces));
            Add(Interfaces);

            IsMutable = new EditableProperty<bool>(nameof(IsMutable));
            Add(IsMutable);

            Version = new EditableProperty<string>(nameof(Version));
            Add(Version);

            Add(Info);
        }

        public override bool CanRenameTo(string value)
        {
            // A rename is accepted only if the value is an identifier, optionally versioned,
            // checked as a non-operation name.
            return UserInputParsing.IsValidIdentifierWithVersion(value, isOperation: false);
        }

        ServiceProvider FServiceProvider;
        protected override void OnRootingChanged(RootingAction rooting)
        {
            switch (rooting)
            {
                case RootingAction.Rooted:
                    // Each rooting builds a fresh provider whose parent is the owner's provider.
                    // Other rooting actions leave it untouched.
                    FServiceProvider = new ServiceProvider(Owner.ServiceProvider);
                    break;
                case RootingAction.ToBeUnrooted:
                    FServiceProvider = null;
                    break;
            }
            base.OnRootingChanged(rooting);
        }

        public override string FullName
        {
            // For example, a patch with unique name Foo in category Main yields "Foo (Main)".
            get { return string.Format("{0} ({1})", UniqueName, Category.Value.ToString()); }
        }

        public string NameAndVersion
        {
            get
            {
                // For example, name Foo with version 1.0 gives "Foo (1.0)", while an empty or
                // whitespace version gives just "Foo".
                if (string.IsNullOrWhiteSpace(Version.Value))
                    return Name;
                else
                    return Name + " (" + Version.Value + ")";
            }
        }

        public override void AcknowledgeChanges()
        {
            // The body acknowledges before the base does.
            FBody.AcknowledgeChanges();
            base.AcknowledgeChanges();
        }

        public override IServiceProvider ServiceProvider
        {
            get
            {
                // Null while the patch is unrooted.
                return FServiceProvider;
            }
        }
    }
}
