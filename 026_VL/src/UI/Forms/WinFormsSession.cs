/*
 * Windows Forms side of a VLSession: it answers the base class hooks with message boxes and a save
 * dialog, closes canvas windows of removed documents, passes exceptions to the session manager and
 * adds saved files to the recent documents list. MainForm has to be set through its internal
 * setter before IsIdle or OnDocumentRemoved run, or its getter throws InvalidOperationException.
 * Saving goes through SaveDocument, which may route to SaveDocumentAs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Lang;
using VL.HDE.PatchEditor;
using VL.Model;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Core.Viewer;
using VL.UI.Core;
using System.Runtime.ExceptionServices;

namespace VL.UI.Forms
{
    class WinFormsSession : VLSession
    {
        private readonly SessionManager sessionManager;

        public WinFormsSession(SessionManager sessionManager, SessionConfiguration configuration, AppServices.Logging.LoggerFactoryImpl loggerFactory, Microsoft.Extensions.Logging.ILogger logger, Microsoft.VisualStudio.Threading.JoinableTaskContext taskContext, IServiceProvider services)
            : base(configuration, loggerFactory, logger, taskContext, services)
        {
            this.sessionManager = sessionManager;
        }

        private MainForm mainForm;
        public MainForm MainForm
        {
            get => mainForm ?? throw new InvalidOperationException("Not initialized yet");
            internal set => mainForm = value;
        }

        public override bool IsIdle
        {
            get
            {
                // Idle only when every canvas view's mouse handler is idle; with no canvas views
                // at all, All returns true.
                return MainForm.EditorControl
                        .CanvasViews
                        .All(c => c.MouseHandlerIsIdle);
            }
        }

        protected override void OnException(ExceptionDispatchInfo e)
        {
            sessionManager.ReportException(e.SourceException);
        }

        protected override void OnDocumentRemoved(Document document)
        {
            // Iterates over a copy of the window list, so closing windows inside the loop does not
            // change the sequence being enumerated.
            foreach (var c in MainForm.EditorControl.CanvasWindows.ToList())
            {
                // File paths are compared case-insensitively, and windows already closing are
                // skipped so Close is not called on them again.
                if (string.Equals(c.ViewModel.Document, document.FilePath, StringComparison.OrdinalIgnoreCase)
                    && !c.IsClosing)
                {
                    c.Close();
                }
            }
        }

        protected override bool CloseDocumentClosure(string reason)
        {
            // Cancel is the default button, so pressing Enter declines; only OK returns true.
            return MessageBox.Show(reason,
                VL.Core.Viewer.Dialogs.VLMultipleDocumentsClosingTitle,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.None,
                MessageBoxDefaultButton.Button2) == DialogResult.OK;
        }

        protected override void CloseDocumentFailed(string reason)
        {
            MessageBox.Show(reason);
        }

        protected override VLSession.SaveClosingDocumentResult ClosingModifiedDocument(Document document)
        {
            var result = MessageBox.Show(Dialogs.VLDocumentClosing(document.IsReadOnly),
                Dialogs.VLDocumentClosingTitle(document.FileName),
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.None,
                MessageBoxDefaultButton.Button1);

            // Any answer other than Yes or No, including dismissing the dialog, is treated as
            // Cancel.
            switch (result)
            {
                case DialogResult.Yes:
                    return SaveClosingDocumentResult.Yes;
                case DialogResult.No:
                    return SaveClosingDocumentResult.No;
                default:
                    return SaveClosingDocumentResult.Cancel;
            }
        }

        protected override void FileInUse(string filePath)
        {
            MessageBox.Show(Dialogs.FileInUse(filePath), Dialogs.FileInUseTitle);
        }

        protected override void SaveAsFailed(string filePath, Exception exception)
        {
            MessageBox.Show(Dialogs.SaveError(filePath, exception.Message), Dialogs.SaveErrorTitle);
        }

        public override bool SaveDocument(Document document)
        {
            // With the ask-on-first-save setting on and no file on disk yet, the user is sent
            // through the Save As dialog instead of a plain save.
            if (SettingsManager.Settings.DocumentAskOnFirstSave.Value && !document.Exists)
            {
                return SaveDocumentAs(document);
            }

            // After saving, the solution returned from Save is made current before the path is
            // added to recent documents.
            Save(document).Solution.MakeCurrent();

            sessionManager.AddToRecentDocuments(document.FilePath);
            return true;
        }

        public override bool SaveDocumentAs(Document document)
        {
            var filePath = default(string);

            // The dialog opens in the document's current folder with its current file name; if the
            // user cancels, filePath stays null.
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.Filter = "VL Documents (*.vl)|*.vl|All Files (*.*)|*.*";
                saveDialog.InitialDirectory = Path.GetDirectoryName(document.FilePath);
                saveDialog.FileName = Path.GetFileName(document.FilePath);

                if (saveDialog.ShowDialog() == DialogResult.OK)
                    filePath = saveDialog.FileName;
            }

            // A cancelled dialog saves nothing and returns false, leaving the recent documents
            // list untouched.
            if (!string.IsNullOrEmpty(filePath))
            {
                SaveAs(document, filePath).Solution.RestoreAndMakeCurrent();

                sessionManager.AddToRecentDocuments(filePath);
                return true;
            }

            return false;
        }
    }
}
