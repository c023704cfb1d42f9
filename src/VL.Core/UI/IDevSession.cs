using System;

namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// The development session (the editor) as seen by libraries; the editor registers itself as
    /// this service with its session.
    /// </summary>
    public interface IDevSession
    {
        void ReportException(Exception e);

        // What the editor offers libraries besides (its SessionManager implements all of them; the members that return the
        // model's ISolution are typed object, as VL.Core cannot name VL.Lang.PublicAPI.ISolution).
        VL.Core.Commands.ICommandList Commands { get; }
        object CurrentSolution { get; }
        object CloseDocumentOfNode(uint nodeID, bool showDialogIfChanged);
        object CloseDocumentOfNode(VL.Core.UniqueId nodeID, bool showDialogIfChanged);
        VL.Lib.IO.Keys OneUp { get; }
        void CloseDocument(VL.Lib.IO.Path filePath, bool showDialogIfChanged);
        void OpenDocument(VL.Lib.IO.Path filePath);
        void OpenDocuments(System.Collections.Generic.IEnumerable<VL.Lib.IO.Path> filePaths);
        void Paste(string modelSnippet, System.Drawing.PointF location);
        IDisposable RegisterNode(VL.Core.IVLObject node);
        void ShowPatchOfNode(uint nodeID);
        void ShowPatchOfNode(VL.Core.UniqueId nodeID, bool toDefinition);
        void ShowPatchOfNode(VL.Core.NodePath nodePath, bool toDefinition);
    }
}

namespace VL.Core
{
    public static class DevSessionExtensions
    {
        // IDevSession.Current: a static extension member, as net48 has no static interface members
        // (in VL.Core, so that callers naming VL.Lang.PublicAPI.IDevSession in full find it).
        extension(VL.Lang.PublicAPI.IDevSession)
        {
            /// <summary>
            /// The session registered with the current (or global) app host; null without one.
            /// </summary>
            public static VL.Lang.PublicAPI.IDevSession Current => AppHost.CurrentOrGlobal?.Services.GetService<VL.Lang.PublicAPI.IDevSession>();
        }
    }
}
