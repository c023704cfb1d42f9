using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// Records a window (the canvas editor of CanvasWindow.StartRecording) as an animated GIF: Start grabs
    /// the rectangle of the window fps times a second on the UI thread, Stop ends it, SaveGIF writes the
    /// frames (each quantized by the framework's GIF encoder) as one looping GIF89a.
    /// </summary>
    sealed class ScreenRecorder : IDisposable
    {
        readonly List<Bitmap> frames = new List<Bitmap>();
        System.Windows.Forms.Timer timer;
        int delayCentiseconds;
        bool loop;

        public void Start(IntPtr handle, int fps, System.Drawing.Rectangle rect, bool loop)
        {
            var control = Control.FromHandle(handle);
            this.loop = loop;
            fps = Math.Max(1, fps);
            delayCentiseconds = Math.Max(2, 100 / fps);
            timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, 1000 / fps) };
            timer.Tick += (s, e) =>
            {
                if (control.IsDisposed || rect.Width <= 0 || rect.Height <= 0)
                    return;
                using var full = new Bitmap(control.Width, control.Height);
                control.DrawToBitmap(full, new System.Drawing.Rectangle(0, 0, control.Width, control.Height));
                frames.Add(full.Clone(rect, PixelFormat.Format32bppArgb));
            };
            timer.Start();
        }

        public void Stop()
        {
            timer?.Stop();
        }

        public void SaveGIF(string filepath)
        {
            using var output = new BinaryWriter(File.Create(filepath));
            var size = frames.Count > 0 ? frames[0].Size : Size.Empty;
            output.Write(new[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a' });
            output.Write((ushort)size.Width);
            output.Write((ushort)size.Height);
            output.Write(new byte[] { 0, 0, 0 }); // no global color table
            if (loop)
            {
                // Netscape extension: loop forever
                output.Write(new byte[] { 0x21, 0xFF, 11 });
                output.Write(System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0"));
                output.Write(new byte[] { 3, 1, 0, 0, 0 });
            }
            foreach (var frame in frames)
            {
                byte[] gif;
                using (var stream = new MemoryStream())
                {
                    frame.Save(stream, ImageFormat.Gif);
                    gif = stream.ToArray();
                }
                WriteFrame(output, gif);
            }
            output.Write((byte)0x3B);
        }

        // Copies the image of a single-frame GIF as a frame with a local color table and the frame delay.
        void WriteFrame(BinaryWriter output, byte[] gif)
        {
            var packed = gif[10];
            var globalTable = (packed & 0x80) != 0 ? 3 * (2 << (packed & 7)) : 0;
            var pos = 13;
            var globalTableStart = pos;
            pos += globalTable;
            // skip extensions up to the image descriptor
            while (pos < gif.Length && gif[pos] == 0x21)
            {
                pos += 2;
                while (gif[pos] != 0)
                    pos += gif[pos] + 1;
                pos++;
            }
            if (pos >= gif.Length || gif[pos] != 0x2C)
                return;

            output.Write(new byte[] { 0x21, 0xF9, 4, 0 });
            output.Write((ushort)delayCentiseconds);
            output.Write(new byte[] { 0, 0 });

            var descriptorPacked = gif[pos + 9];
            output.Write(gif, pos, 9);
            if ((descriptorPacked & 0x80) == 0 && globalTable > 0)
            {
                output.Write((byte)((descriptorPacked & 0x40) | 0x80 | (packed & 7)));
                output.Write(gif, globalTableStart, globalTable);
                pos += 10;
            }
            else
            {
                var localTable = (descriptorPacked & 0x80) != 0 ? 3 * (2 << (descriptorPacked & 7)) : 0;
                output.Write(gif, pos + 9, 1 + localTable);
                pos += 10 + localTable;
            }
            // LZW minimum code size and the data sub-blocks up to the terminator
            var start = pos;
            pos++;
            while (gif[pos] != 0)
                pos += gif[pos] + 1;
            pos++;
            output.Write(gif, start, pos - start);
        }

        public void Dispose()
        {
            timer?.Dispose();
            foreach (var frame in frames)
                frame.Dispose();
            frames.Clear();
        }
    }
}
