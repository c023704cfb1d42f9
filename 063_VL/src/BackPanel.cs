/*
 * A user control that turns light gray when the mouse enters and goes back to the editor's patch
 * color when it leaves, in both cases only while Active is set. Its window procedure reports every
 * hit test as transparent.
 */
using System;
using System.Windows.Forms;

using VL.HDE.PatchEditor;

class BackPanel : UserControl
{
    private EditorControl Editor;
    private bool FActive;
    
    public BackPanel(EditorControl editor)
    {
        Editor = editor;
    }

    public bool Active
    {
        get { return FActive; }
        set { FActive = value; }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        if (FActive)
        {
            this.BackColor = System.Drawing.Color.LightGray;
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        if (FActive)
        {
            this.BackColor = Editor.PatchColor;
        }
    }

    const int WM_NCHITTEST = 0x0084;
    const int HTTRANSPARENT = -1;
    
    /// <summary>
    /// Answering WM_NCHITTEST with HTTRANSPARENT makes Windows send mouse input to the window
    /// underneath, while every other message takes the normal path.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_NCHITTEST: 
                m.Result = (IntPtr)HTTRANSPARENT; 
                break;
            default: 
                base.WndProc(ref m); 
                break;
        }
    }
}
