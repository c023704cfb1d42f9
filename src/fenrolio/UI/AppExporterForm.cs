using System.Windows.Forms;
using VL.HDE;
using VL.HDE.Forms;
using VL.Model;

namespace VL.UI.Forms
{
    /// <summary>
    /// Stand-in for the app exporter window (SessionManager registers it, the export menu entry shows it): it names the
    /// document that would be exported and the export folder. The exporter it would drive (051 Lang/Export AppExporter:
    /// ReadExportOptions/ExportAsync/WriteExportOptions) is not part of VL.Lang yet (its ProjectBuilder is missing), so the
    /// export button stays disabled and says so.
    /// </summary>
    class AppExporterForm : HDEForm
    {
        public AppExporterForm(WindowContext windowContext, VLSession session, Document document)
            : base(windowContext, null)
        {
            Text = "Export";
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Document", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = document?.FilePath ?? "(no document)", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "Export folder", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = session?.ExportFolder ?? "", AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Button { Text = "Export", Enabled = false, AutoSize = true });
            layout.Controls.Add(new System.Windows.Forms.Label { Text = "The app exporter is not part of this build.", AutoSize = true });
            Controls.Add(layout);
        }
    }
}
