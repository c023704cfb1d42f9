using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ConsoleWidget;
using VL.HDE;
using VL.HDE.Forms;
using Timer = System.Windows.Forms.Timer;

namespace VL.UI.Forms
{
    /// <summary>
    /// The console window: shows what the process writes to the console (the session reports exceptions there) in a
    /// RichTextBoxExt. Output is collected on any thread and shown by a timer on the UI thread.
    /// </summary>
    class ConsoleForm : HDEForm
    {
        readonly RichTextBoxExt textBox;
        readonly Timer timer;
        readonly TextWriter previousOut;
        readonly ConsoleWriter writer;

        public ConsoleForm(WindowContext windowContext)
            : base(windowContext, null)
        {
            Text = "Console";
            textBox = new RichTextBoxExt
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                WordWrap = false,
                BorderStyle = BorderStyle.None,
                Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9f),
            };
            Controls.Add(textBox);

            previousOut = Console.Out;
            writer = new ConsoleWriter(this, previousOut);
            Console.SetOut(writer);

            timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => Flush();
            timer.Start();
        }

        void Append(string s)
        {
            lock (textBox)
                textBox.AppendToFifo(s);
        }

        void Flush()
        {
            lock (textBox)
                textBox.ApplyText();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
                if (Console.Out == writer)
                    Console.SetOut(previousOut);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Writes through to the previous console and into the form.
        /// </summary>
        sealed class ConsoleWriter : TextWriter
        {
            readonly ConsoleForm form;
            readonly TextWriter inner;

            public ConsoleWriter(ConsoleForm form, TextWriter inner)
            {
                this.form = form;
                this.inner = inner;
            }

            public override Encoding Encoding => inner.Encoding;

            public override void Write(char value)
            {
                inner.Write(value);
                form.Append(value.ToString());
            }

            public override void Write(string value)
            {
                inner.Write(value);
                if (value != null)
                    form.Append(value);
            }

            public override void WriteLine(string value)
            {
                inner.WriteLine(value);
                form.Append((value ?? string.Empty) + Environment.NewLine);
            }
        }
    }
}
