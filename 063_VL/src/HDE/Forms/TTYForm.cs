/*
 * A right-docked console window whose ConsoleTextBox fills it; the constructor builds the
 * controls, prints a product banner via System.Console, and colors the background from the style
 * catalog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FENROLIO.Utils.Application;
using VL.Core;
using VL.Core.Viewer;
using VL.Skia;
using VL.UI.Forms;
using ConsoleWidget;

namespace VL.HDE.Forms
{
    // The console window; SessionManager's window factory creates it for its window context.
    public class ConsoleForm : HDEForm
	{
        private System.ComponentModel.IContainer components;
        public ConsoleTextBox ConsoleTextBox;
        public ConsoleForm(WindowContext windowContext)
			: base(windowContext)
		{
			//
			// Die Unterstützung für den Windows Form-Designer ist erforderlich.
			//
			InitializeComponent();
			// Docks beside the patch, not over it among the documents.
			ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;

			// Writes the product banner to standard output, one line each, ending with a blank
			// line.
			System.Console.WriteLine(AppInfo.AssemblyProduct + " - " + AppInfo.AssemblyDescription);
			System.Console.WriteLine("Version: " + AppInfo.AssemblyVersion);
			System.Console.WriteLine(AppInfo.AssemblyCopyright);
			System.Console.WriteLine(AppInfo.AssemblyCompany);
			System.Console.WriteLine("http://www.product.example");
			System.Console.WriteLine();
            
			// The fill color of the catalog entry named .renderer becomes the form background,
			// converted to a System.Drawing color.
			BackColor = Styles.Instance.Catalog(@".renderer").Fill.Color.ToDrawingColor(); //get from the catalog
		}


        private void ConsoleTextBox_Load(object sender, EventArgs e)
        {
            this.ConsoleTextBox.SetContextFlag(true);
        }

        /// <summary>
        /// Designer components are disposed only on an explicit dispose, not on the finalizer path,
        /// before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            ConsoleTextBox = new ConsoleWidget.ConsoleTextBox();
            SuspendLayout();
            // 
            // ConsoleTextBox
            // 
            ConsoleTextBox.Dock = DockStyle.Fill;
            ConsoleTextBox.ForeColor = SystemColors.ActiveBorder;
            ConsoleTextBox.Location = new Point(0, 0);
            ConsoleTextBox.Name = "ConsoleTextBox";
            ConsoleTextBox.Size = new Size(484, 962);
            ConsoleTextBox.TabIndex = 0;
            ConsoleTextBox.Load += new EventHandler(ConsoleTextBox_Load);
            // 
            // TTYForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 962);
            Controls.Add(ConsoleTextBox);
            Location = new Point(1400, 0);
            Name = "TTYForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Console";
            ResumeLayout(false);
        }
    }
}
