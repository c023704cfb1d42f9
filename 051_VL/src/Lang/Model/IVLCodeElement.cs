/*
 * Declares code elements with a tooltip and a session, layerable elements holding a layer
 * reference property, and data hubs that keep a set of links, report source, sink and direction
 * roles, and name their patch cast.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.Model;
using VL.Model;

namespace VL.Lang.Model
{
    public interface IVLCodeElement
    {
        String GetTooltip();

        VLSession Session { get; }
    }

    public interface IVLLayerable : IVLCodeElement
    {
        EditableProperty<LayerReference> LayerProperty { get; }
    }
    public interface IVLDataHub : IIDItem, INamed, IVLLayerable
    {
        HashSet<VLLink> Links { get; }

        bool IsSource { get; }

        bool IsSink { get; }

        bool IsInput { get; }
        bool IsOutput { get; }

        VLPatchCast PatchCast { get; }
    }
}
