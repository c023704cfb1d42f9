/*
 * Defines a value made of a node's name-and-version and its type parameter names, and an editor
 * that shows and edits it as one line of text. The editor renders the value as the name followed
 * by the type parameters in angle brackets when there are any. Typed text is checked with
 * UserInputParsing against the current input purpose. Intermediate edits replace the whole value
 * with the raw text as the name. A committed edit is split into name, version and type parameters.
 * A double left click puts the editor into text edit mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.View;
using VL.Model;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Pairs a NameAndVersion with the type parameter names shown after it.
    /// </summary>
    public struct NameVersionAndTypeParameters
    {
        public NameVersionAndTypeParameters(Model.Node node)
        {
            this.Name = node.Name;
            // Takes only the explicitly written type parameters of the node's patch.
            this.TypeParameters = node.SinglePatch.ExplicitTypeParameters;
        }

        /// <summary>
        /// Treats the whole string as the name and gives an empty type parameter list, so no
        /// angle-bracket parsing happens here.
        /// </summary>
        public NameVersionAndTypeParameters(String name)
        {
            this.Name = (NameAndVersion)name;
            this.TypeParameters = Enumerable.Empty<string>();
        }

        public NameAndVersion Name { set; get; }

        public IEnumerable<string> TypeParameters { set; get; }
    }


    class NameVersionAndTypeParametersEditor : SingleValueEditor<NameVersionAndTypeParameters>
    {
        public NameVersionAndTypeParametersEditor(CanvasView canvasView, View parentView, NameVersionAndTypeParameters value)
            : base(canvasView, parentView, typeof(NameVersionAndTypeParameters), value, UserInputPurpose.EditNodeName)
        {
        }

        /// <summary>
        /// The text shown for editing is the same as the caption, so the user edits exactly what is
        /// displayed.
        /// </summary>
        protected override string ValueAsString()
        {
            return this.GetCaption();
        }

        [SuppressMessage("ReSharper", "AssignmentIsFullyDiscarded", Justification = "We haven't decided yet if this is really a property or a method.")]
        public void SetInputPurpose(UserInputPurpose purpose)
        {
            this.FInputPurpose = purpose;
        }

        /// <summary>
        /// A value named Foo with type parameters T and U is shown as "Foo&lt;T, U&gt;". Without
        /// type parameters only the name is shown.
        /// </summary>
        protected override string GetCaption()
        {
            var sb = new StringBuilder();
            sb.Append((string)this.Value.Name);
            if (this.Value.TypeParameters.Any())
            {
                sb.Append("<");
                sb.Append(String.Join(", ", this.Value.TypeParameters));
                sb.Append(">");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text is trimmed before validation and parsing. An accepted value is rebuilt from its
        /// parsed name, version and type parameters and reported with true as the history flag.
        /// Invalid text leaves Value as it was. Either way the text is then passed to the base
        /// implementation.
        /// </summary>
        protected override void TakeValue(String x)
        {
            x = x.Trim();

            if (UserInputParsing.IsValidString(x, this.FInputPurpose, this.FAllowEmpty))
            {
                String name;
                String version;
                String[] typeParameters;
                UserInputParsing.GetNameVersionAndTypeParameters(x, out name, out version, out typeParameters);

                this.Value = new NameVersionAndTypeParameters()
                {
                    Name = new NameAndVersion(name, version),
                    TypeParameters = typeParameters
                };
                this.OnValueChanged(true, null);
            }

            base.TakeValue(x);
        }

        /// <summary>
        /// Runs without trimming and without splitting out type parameters. It raises a change with
        /// false as the history flag, and only when the text is valid and SetValue reports the
        /// value as changed.
        /// </summary>
        protected override void TakeIntermediateValue(string x)
        {
            if (UserInputParsing.IsValidString(x, this.FInputPurpose, this.FAllowEmpty) &&
                this.SetValue(new NameVersionAndTypeParameters(x)))
            {
                this.OnValueChanged(false, null);
            }

            base.TakeIntermediateValue(x);
        }

        /// <summary>
        /// The base handler runs first and, if it marks the event handled, nothing more happens.
        /// Otherwise a double left click tries to enter edit mode and records in Handled whether
        /// that worked. Every path returns null, so this method only acts through args.Handled and
        /// edit mode.
        /// </summary>
        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled)
                return null;

            if (args.Button == VL.Lib.IO.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = this.GoIntoEditMode();
                return null;
            }
            return null;
        }
    }
}
