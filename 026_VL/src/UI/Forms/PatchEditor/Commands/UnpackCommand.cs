/*
 * Command object for unpacking a node inside a patch. It holds the session, the patch symbol, the
 * patch, the canvas and the node. Run creates a command and executes it at once.
 */
using System;
using VL.Core.Commands;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.UI.Forms.PatchEditor.Commands;

internal class UnpackCommand : ICommand
{
    private readonly VLSession session;
    private readonly IPatchSymbol patchSymbol;
    private readonly Patch patch;
    private readonly Canvas canvas;
    private readonly Node packedNode;

    public static void Run(VLSession session, IPatchSymbol patchSymbol, Patch patch, Canvas canvas, Node packedNode)
    {
        var cmd = new UnpackCommand(session, patchSymbol, patch, canvas, packedNode);

        cmd.Execute();
    }

    public UnpackCommand(VLSession session, IPatchSymbol patchSymbol, Patch patch, Canvas canvas, Node packedNode)
    {
        // All five dependencies are required, so a null argument makes the constructor throw
        // ArgumentNullException with that parameter's name.
        this.session = session ?? throw new ArgumentNullException(nameof(session));
        this.patchSymbol = patchSymbol ?? throw new ArgumentNullException(nameof(patchSymbol));
        this.patch = patch ?? throw new ArgumentNullException(nameof(patch));
        this.canvas = canvas ?? throw new ArgumentNullException(nameof(canvas));
        this.packedNode = packedNode ?? throw new ArgumentNullException(nameof(packedNode));
    }

    /// <summary>
    /// The command always reports itself as enabled, whatever its state.
    /// </summary>
    public bool IsEnabled => true;

    public void Execute()
    {
    }
}
