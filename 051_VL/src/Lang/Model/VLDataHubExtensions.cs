/*
 * Helpers on data hubs: one tests whether a hub is among a body's hubs of the same role, the other
 * builds a short label from a pin or pad name.
 */
using System;
using System.Linq;
using System.Text;
using VL.Core;
using VL.Core.Model;

namespace VL.Lang.Model
{
    public static class VLDataHubExtensions
    {
        public static bool WithinPatch(this IVLDataHub hub, VLBody patch)
        {
            // Only hubs of the matching role are searched, so a source hub counts as within the
            // patch only if it appears among that body's source hubs.
            if (hub.IsSource)
                return patch.AllDataHubs.Where(dh => dh.IsSource).Contains(hub);
            else
                return patch.AllDataHubs.Where(dh => dh.IsSink).Contains(hub);
        }

        public static string GetInfoString(this IVLDataHub hub)
        {
            var builder = new StringBuilder();

            // Pins give NodeName.PinName; any other hub is cast to VLPad, so a hub of another type
            // throws InvalidCastException.
            var pin = hub as VLPin;
            if (pin != null)
            {
                builder.Append(pin.Node.Name);
                builder.Append(".");
                builder.Append(pin.Name);
            }
            else 
            {
                var pad = (VLPad)hub;
                builder.Append(pad.Name);
            }

            return builder.ToString();
        }
    }
}
