/*
 * Declares three callback delegate types: a plain sender notification, a button click that carries
 * a state object, and a text change that carries the new text.
 */
#nullable enable
using Stride.Core.Mathematics;
using System.Windows.Forms;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;

namespace VL.HDE
{
    public delegate void NotifyDelegate(object sender);

    public delegate void ButtonClickDelegate(Button sender, object state);

    public delegate void TextChangedDelegate(string text, TextEditor sender);
}
