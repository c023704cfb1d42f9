/*
 * Builds the title and body text for the viewer's confirmation and warning dialogs: version
 * mismatches on open and save, unsaved documents at shutdown or close, readonly documents, and
 * failed or blocked saves. Each body method joins its arguments with fixed sentences, using the
 * platform newline between lines. Most titles are public static string fields; the title for
 * closing a document is a method that takes the document name. The class holds no other state, so
 * the members can be used in any order.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Core.Viewer
{
    public static class Dialogs
    {
        /// <summary>
        /// Environment.NewLine is "\r\n" on Windows and "\n" elsewhere, so the messages follow the
        /// host platform's line breaks.
        /// </summary>
        private static string NL = System.Environment.NewLine;
        
        public static string NewVersionTitle = "Just so you know...";
        
        public static string NewVersion(   //that's from older VL
            string document,
            string docVersion,
            string assVersion)
        { 
            return
                "Document: " + document + NL +
                "Document Version: " + docVersion + NL +
                "Current Version: " + assVersion + NL + NL + 
                "The document was last saved with an earlier version than you're currently running." + NL + NL +
                "If you save the document now it may show errors when you then open it again with an earlier version!" + NL + NL +
                "At this point you might want to make sure that you have a backup of the document, just in case you want to edit it with an older version again. If you're good, go ahead and save the document as you please!" + NL + NL + NL +
                "Show this hint for every document it concerns?";
        }

        public static string VLEditorClosingTitle = "Shutting Down";

        public static string VLMultipleDocumentsClosingTitle = "Closing multiple documents";

        /// <summary>
        /// A null argument leaves out the unsaved-documents section. Only the first ten names are
        /// listed. For example, 13 names give ten lines, then "...", then "+ 3 more!". A non-null
        /// empty sequence still prints the header, with no names under it.
        /// </summary>
        public static string VLEditorClosing(IEnumerable<string> dirtyDocumentNames = null)
        {
            var dirtyNamesMessage = "";
            if (dirtyDocumentNames != null)
            {
                dirtyNamesMessage =
                    NL + "These documents are not saved:" + NL + NL +
                    string.Join(NL, dirtyDocumentNames.Take(10)) +
                    (dirtyDocumentNames.Count() > 10
                        ? NL + "..." + NL + "+ " + (dirtyDocumentNames.Count() - 10).ToString() + " more!"
                        : "") + NL + NL;
            }

            // The Yes/No/Cancel lines only describe the buttons, so the caller has to show a
            // dialog with those three buttons.
            return
                "VL is shutting down. " + dirtyNamesMessage +
                "Press" + NL +
                "- Yes: To save all" + NL +
                "- No: To save none" + NL +
                "- Cancel: To abort shut down";
        }

        public static string VLDocumentClosingTitle(string document)
        {
            return "Closing " + document;
        }
        
        /// <summary>
        /// isReadonly changes only the Yes line; the No and Cancel lines stay the same.
        /// </summary>
        public static string VLDocumentClosing(bool isReadonly)
        {
            return
                "The Document is closing. Press" + NL +
                (isReadonly
                    ? "- Yes: to confirm that you don't want to loose data. The document is readonly."
                    : "- Yes: to save") + NL +
                "- No: to don't save" + NL +
                "- Cancel: to abort closing.";
        }

        public static string AboutToSaveTitle = "Just so you know...";

        /// <summary>
        /// The text is meant for a save where the document's version is newer than the running one.
        /// The "Press OK" line assumes the dialog has an OK button.
        /// </summary>
        public static string AboutToSave(
            string document,
            string docVersion,
            string assVersion)
        {
            return
                "Document: " + document + NL +
                "Document Version: " + docVersion + NL +
                "Current Version: " + assVersion + NL + NL +
                "The document you're about to save was last saved with a newer version than you're currently running. I'd not recommend doing this..." + NL + NL +
                NL + "Press OK to save anyway!";
        }

        public static string JustOpenedTitle = "Just so you know...";

        /// <summary>
        /// This covers the same version condition as AboutToSave, but at open time, and it asks for
        /// no choice.
        /// </summary>
        public static string JustOpened(
            string document,
            string docVersion,
            string assVersion)
        {
            return
                "Document: " + document + NL +
                "Document Version: " + docVersion + NL +
                "Current Version: " + assVersion + NL + NL +
                "The document you've just opened was last saved with a newer version than you're currently running. Things may not look/work as expected!";
        }

        public static string ReadOnlyTitle = "Read Only";

        public static string ReadOnly(
            string document)
        {
            return
                "Document: " + document + NL + NL +
                "The document cannot be saved as it is marked as readonly. Use Save As... instead!";
        }

        public static string SaveErrorTitle = "Error";

        /// <summary>
        /// The error message comes after two blank lines, which keeps it apart from the path.
        /// </summary>
        public static string SaveError(
            string path, string errorMsg)
        {
            return
                "Something went wrong when saving to:" + NL +
                path + NL + NL + NL +
                errorMsg;
        }

        public static string FileInUseTitle = "File in use";

        /// <summary>
        /// The path goes on a line of its own, under the sentence.
        /// </summary>
        public static string FileInUse(string path)
        {
            return
                "The file is currently in use and cannot be overwritten:" + NL +
                path;
        }
    }
}
