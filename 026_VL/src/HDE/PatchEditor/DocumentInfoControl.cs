/*
 * Shows and edits one document's metadata: summary, authors, credits and two links.
 * InitializeEntries fills one entry per field from the current document, and WriteInfo reads the
 * entries back, builds an updated document and makes its solution current.
 */
using System;
using System.Windows.Forms;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core;
using WeifenLuo.WinFormsUI.Docking;
using VL.Lang;

namespace VL.HDE.PatchEditor
{
      public class DocumentInfoControl : InfoControl
      {
            public DocumentInfoControl(VLSession session, DocumentId infoElementId)
                  : base(session, infoElementId)
            {              
            }

            protected override void InitializeEntries()
            {
                  // The element id is a DocumentId here, unwrapped to the numeric key GetDocument
                  // takes. Every entry gets an empty foreign text, so none of them ever shows a
                  // Reset button.
                  var doc = CurrentSolution.GetDocument((uint)(DocumentId)FElementId); 
                  
                  //summary
                  var entry = new DocumentationEntryControl("Summary", "summary", doc.Summary, "");
                  AddEntry(entry);

                  //authors
                  entry = new DocumentationEntryControl("Authors", "a comma-separated list of authors", doc.Authors, "");
                  AddEntry(entry);

                  //creadits
                  entry = new DocumentationEntryControl("Credits", "credits", doc.Credits, "");
                  AddEntry(entry);

                  //license url
                  entry = new DocumentationEntryControl("License URL", "URL pointing to license", doc.LicenseUrl?.ToString(), "", isURL: true);
                  AddEntry(entry);

                  //project url
                  entry = new DocumentationEntryControl("Project URL", "URL pointing to project description/documentation", doc.ProjectUrl?.ToString(), "", isURL: true);
                  AddEntry(entry);

            }

            public override void WriteInfo()
            {
                  // A link entry that is blank, left at its hint text, or not an absolute URI
                  // makes the Uri constructor throw. The catch leaves the value null, so the
                  // document's link is cleared.
                  Uri licenseUri = null;
                  Uri projectUri = null;

                  try
                  {
                        licenseUri = new Uri(Entries["License URL"].Text);
                  }
                  catch { }

                  try
                  {
                        projectUri = new Uri(Entries["Project URL"].Text);
                  }
                  catch { }

                  // Each With call returns a new document, so the chain yields one updated copy.
                  // The lookup keys match the labels used in InitializeEntries.
                  var newDoc = CurrentSolution.GetDocument((uint)(DocumentId)FElementId)
                                              .WithSummary(Entries["Summary"].Text)
                                              .WithAuthors(Entries["Authors"].Text)
                                              .WithCredits(Entries["Credits"].Text)
                                              .WithLicenseUrl(licenseUri)
                                              .WithProjectUrl(projectUri);
                  // The session sees none of the edits until the new document's solution is made
                  // current.
                  newDoc.Solution.MakeCurrent();
            }
      }
}
