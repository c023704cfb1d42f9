/*
 * Models a link from a source data hub to a sink data hub, with editable bend segments, and keeps
 * both hubs' Links sets in step with the link's rooting. Its containing body and both relative IDs
 * are taken from the source side.
 */
using System;
using System.Collections.Generic;

using VL.Lang.PatchImport;
using System.Drawing;
using Fasterflect;
using VL.Core;
using VL.Core.Model;

namespace VL.Lang.Model
{
    public class VLLink : VLCodeElement
    {
        public readonly IVLDataHub Sink;
        public readonly IVLDataHub Source;

        public VLBody ContainingBody
        {
            get { return Source.PatchCast.ContainingBody; }
        }

        public string RelativeSourceID
        {
            get { return Source.GetIDRelativeTo(ContainingBody); }
        }

        public string RelativeSinkID
        {
            get { return Sink.GetIDRelativeTo(ContainingBody); }
        }

        public VLLink(IVLDataHub source, IVLDataHub sink, PointF[] segments = null) : base("Link")
        {
            Source = source;
            Sink = sink;

            // A null segment array becomes an empty one, so Segments.Value is not null right after
            // construction.
            Segments = new EditableProperty<PointF[]>("Segments", segments ?? new PointF[0]);
        }

        public VLPatchCast SourcePatchCast { get { return Source.PatchCast; } }

        public VLPatchCast SinkPatchCast { get { return Sink.PatchCast; } }

        protected override void OnRootingChanged(RootingAction rooting)
        {
            // Rooted adds the link to both hubs' Links sets and ToBeUnrooted removes it from both;
            // other rooting actions only reach the base handler.
            switch (rooting)
            {
                case RootingAction.Rooted:
                    Sink.Links.Add(this);
                    Source.Links.Add(this);
                    break;
                case RootingAction.ToBeUnrooted:
                    Sink.Links.Remove(this);
                    Source.Links.Remove(this);
                    break;
            }
            base.OnRootingChanged(rooting);
        }

        public IEditableProperty<System.Drawing.PointF[]> Segments { get; private set; }

        private static PointF RoughPosition(IVLDataHub hub)
        {
            var p = hub.PatchCast.Position.Value;
            if (hub is VLPin && ((VLPin)hub).IsOutput)
            {
                var size = ((VL.Lang.Model.VLNodeInPatch)hub.PatchCast).Size.Value;
                // A non-positive node height falls back to 30, so an output pin of a node with
                // height 0 is placed 30 below the node's position.
                var height = size.Height > 0 ? size.Height : 30;
                p = new PointF(p.X, p.Y + height);
            }
            return p;
        }

        internal int RoughHeight()
        {
            var srcPos = Source.PatchCast.Position.Value;
            var dstPos = Sink.PatchCast.Position.Value;

            // The result is the absolute Y of srcPos.Minus(dstPos), truncated to int.
            return (int) Math.Abs(srcPos.Minus(dstPos).Y);
        }
    }
}
