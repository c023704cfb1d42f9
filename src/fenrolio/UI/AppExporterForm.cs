using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.HDE;
using VL.HDE.Forms;
using VL.Lang.Export;
using VL.Model;

namespace VL.UI.Forms
{
    /// <summary>
    /// The app exporter window (SessionManager registers it, the export menu entry shows it): it names the document and
    /// the export folder (the options stored beside the document, 051 Lang/Export AppExporter.ReadExportOptions) and its
    /// Export button exports the document's app (AppExporter.ExportAsync: generate the C# solution, dotnet publish it,
    /// store the options), showing the exporter's progress messages and then the exported executable or the error.
    /// </summary>
    class AppExporterForm : HDEForm
    {
        readonly AppExporter exporter;
        readonly ExportOptions options;
        readonly System.Windows.Forms.Button exportButton;
        readonly System.Windows.Forms.Label status;

        public AppExporterForm(WindowContext windowContext, VLSession session, Document document)
            : base(windowContext, null)
        {
            Text = "Export";
            if (document != null)
            {
                exporter = new AppExporter(session, document.FilePath);
                options = exporter.ReadExportOptions();
            }
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Document", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = document?.FilePath ?? "(no document)", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Export folder", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = options?.OutputDirectory ?? session?.ExportFolder ?? "", AutoSize = true });
            exportButton = new System.Windows.Forms.Button { Text = "Export", Enabled = exporter != null, AutoSize = true };
            exportButton.Click += async (s, e) => await ExportAsync();
            layout.Controls.Add(exportButton);
            status = new System.Windows.Forms.Label { AutoSize = true };
            layout.Controls.Add(status);
            Controls.Add(layout);
        }

        async Task ExportAsync()
        {
            exportButton.Enabled = false;
            var exporting = true;
            try
            {
                // Progress posts each message: one reported just before the export ends arrives after its result and
                // must not cover it.
                var progress = new Progress<LoadMessage>(m =>
                {
                    if (exporting && (m.Header ?? m.Text) is { } text)
                        status.Text = text;
                });
                var exe = await exporter.ExportAsync(options, progress);
                status.Text = "Exported: " + exe;
            }
            catch (Exception e)
            {
                status.Text = "Export failed: " + e.Message;
            }
            finally
            {
                exporting = false;
                exportButton.Enabled = true;
            }
        }
    }
}
