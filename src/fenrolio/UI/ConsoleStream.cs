using System;
using System.IO;
using System.Text;

namespace ConsoleWidget
{
    /// <summary>
    /// The console's writer (ConsoleTextBox makes it Console.Out): text written on any thread is collected in the box's
    /// fifo and shown on the box's thread once the context is created (the box has loaded).
    /// </summary>
    class ConsoleStream : TextWriter
    {
        readonly RichTextBoxExt box;
        bool contextCreated, posted;

        public ConsoleStream(RichTextBoxExt box)
        {
            this.box = box;
        }

        public bool ContextCreated
        {
            get => contextCreated;
            set
            {
                contextCreated = value;
                Show();
            }
        }

        public override Encoding Encoding => Encoding.Unicode;

        public override void Write(char value) => Write(value.ToString());

        public override void Write(char[] buffer, int index, int count) => Write(new string(buffer, index, count));

        public override void Write(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            lock (box)
                box.AppendToFifo(value);
            Show();
        }

        void Show()
        {
            if (!contextCreated || !box.IsHandleCreated)
                return;
            lock (box)
            {
                if (posted)
                    return;
                posted = true;
            }
            box.BeginInvoke(new Action(() =>
            {
                lock (box)
                {
                    posted = false;
                    box.ApplyText();
                }
            }));
        }
    }
}
