/*
 * Edits a file or folder path. A double left click enters text editing, and a right click opens a
 * file dialog or a folder dialog. In a pad, an "open" text above the value opens the path through
 * the shell. TakeValue trims the text, wraps it into a Path and records the change in history;
 * both dialogs feed it, and cancelling one discards the edit.
 */
using System;
using System.Drawing;
using System.IO;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.IO;
using MouseButtons = VL.Lib.IO.MouseButtons;
using Path = VL.Lib.IO.Path;
using View = VL.Lang.View.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal class PathEditor : SingleValueEditor<Path>
    {
        /// <summary>
        /// Folder makes a right click open the folder browser; otherwise the file dialog opens
        /// unless Shift is held.
        /// </summary>
        [Property(Default = PathType.File)]
        public PathType PathType { get; set; }

        public PathEditor(CanvasView canvasView, View parentView, Path value)
            : base(canvasView, parentView, typeof(Path), value, UserInputPurpose.Default, false)
        {
            // The open button exists only in pads and sits 15 units above the value.
            if (ParentView is PadView)
            {
                OpenButton = CanvasEditor.CreateText("open");
                OpenButton.Position = new PointF(0, -15);

                Body.Add(OpenButton);
            }
        }

        private IText OpenButton;

        protected override void TakeValue(string x)
        {
            this.Value = new Path(x.Trim());
            this.OnValueChanged(addToHistory: true);
            base.TakeValue(x);
        }

        public override bool IntersectsWith(PickData pickData)
        {
            if (base.IntersectsWith(pickData))
                return true;

            // Without an open button, only the base shape is picked.
            return OpenButton?.IntersectsWith(pickData.NormalPickAreaW) ?? false;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            if (OpenButton != null)
                OpenButton.Style = FontStyle;
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            if (args.Handled || !Enabled)
                return null;
            // The open action needs a non-empty path text.
            if (OpenButton != null && !String.IsNullOrEmpty(ValueAsString()))
            {
                if (OpenButton.IntersectsWith(args.WorldLocation.GetOnePixelRectangleForCenter()))
                {
                    var path = ValueAsString();
                    bool isDir = Directory.Exists(path);
                    // A directory opens in Explorer, and Alt on anything else opens Explorer with
                    // that path selected. Otherwise, an existing file is started with its
                    // associated program, and any exception from starting it is ignored.
                    if (args.AltKey || isDir)
                    {
                        string cmd = "/select, \"" + path + "\"";
                        if (isDir)
                        {
                            cmd = "/open, \"" + path + "\"";
                        }
                        System.Diagnostics.Process.Start("explorer.exe", cmd);
                    }
                    else
                    {
                        try
                        {
                            if (File.Exists(path))
                            {
                                System.Diagnostics.Process.Start(path);
                            }
                        }
                        catch { }
                    }
                    args.Handled = true;
                    return null;
                }
            }

            if (args.Button == MouseButtons.Right)
            {
                if (PathType == PathType.Folder || args.ShiftKey)
                {
                    args.Handled = true;
                    // The dialog appears when the click completes.
                    return VL.Core.Viewer.Handler.OnClick(_ => ShowDirDialog());
                }
                else
                {
                    args.Handled = true;
                    return VL.Core.Viewer.Handler.OnClick(_ => ShowFileDialog());
                }
            }
            else if (args.Clicks == 2 && args.Button == MouseButtons.Left)
            {
                // A double left click enters text editing, and the event counts as handled only if
                // that succeeded.
                args.Handled = GoIntoEditMode();
                return null;
            }

            return null;
        }

        private IMouseEventHandler ShowFileDialog()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.AddExtension = true;
            dialog.DereferenceLinks = true;
            dialog.Multiselect = false;
            // CheckFileExists is off, so a name that does not exist yet can be chosen.
            dialog.CheckFileExists = false;
            dialog.Title = "Select File";
            dialog.Filter = "All files (*.*)|*.*";

            // With no value or the default value, the dialog starts from the document's FilePath;
            // with an existing value, from its directory; otherwise from the dialog's own default.
            if (Value == null || Value == Path.Default)
                dialog.InitialDirectory = CanvasView.Canvas.Document.FilePath;
            else if (Value.Exists)
                dialog.InitialDirectory = Value.DirectoryName;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                TakeValue(dialog.FileName);
            else
                OnValueDiscarded();
            return null;
        }

        private IMouseEventHandler ShowDirDialog()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;

            if (Value == null || Value == Path.Default)
                dialog.SelectedPath = System.IO.Path.GetDirectoryName(CanvasView.Canvas.Document.FilePath);
            else if (Value.Exists)
                dialog.SelectedPath = Value.DirectoryName;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                TakeValue(dialog.SelectedPath);
            else
                OnValueDiscarded();
            return null;
        }
    }
}
