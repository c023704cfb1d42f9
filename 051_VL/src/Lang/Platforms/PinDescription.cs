/*
 * Describes one pin of a plugin node: kind, name, CLR type, optional default, visibility and
 * fragment, with summary and remarks read from an optional info object. FromVLPinDescription
 * builds one from a core pin description.
 */
using System;
using System.IO.IsolatedStorage;
using VL.Core;
using VL.Model;

namespace VL.Lang.Platforms
{
    public class PinDescription : VL.Core.IInfo
    {
        public static PinDescription FromVLPinDescription(IVLPinDescription pin, ElementKind kind, string fragmentName)
        {
            return new PinDescription(kind, pin.Name, pin.Type, pin as IInfo)
            {
                Visibility = pin is VL.Core.IVLPinDescriptionWithVisibility visibilityPin && !visibilityPin.IsVisible ? PinVisibility.Hidden : PinVisibility.Shown,
                DefaultValue = pin.DefaultValue,
                FragmentId = fragmentName
            };
        }

        readonly IInfo Info;

        /// <summary>
        /// Pins not assigned another fragment belong to "Update".
        /// </summary>
        public string FragmentId { get; set; } = "Update";

        public PinDescription(ElementKind kind, string name, Type type, IInfo info = null)
        {
            // Only null is rejected; an empty name passes this check.
            if (name is null)
                throw new ArgumentException("Name must not be empty.", nameof(name));

            this.Kind = kind;
            this.Name = name;
            this.Type = type;
            this.Info = info;
        }

        public ElementKind Kind { get; }

        public string Name { get; }

        public Type Type { get; }

        public object DefaultValue { get; set; }

        public PinVisibility Visibility { get; set; }

        /// <summary>
        /// Null when no info object was given.
        /// </summary>
        public string Summary => Info?.Summary;

        public string Remarks => Info?.Remarks;
    }
}
