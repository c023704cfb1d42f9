/*
 * Carries everything needed to create a pad in a Patch as read-only fields, with static factories
 * for plain pads, comment boxes, IO boxes and pins. Only GetComment and GetIOBox request a value
 * box.
 */
using System;
using VL.Model;
using System.Collections.Immutable;

namespace VL.HDE
{
    public class PadCreationEventArgs : EventArgs
    {
        public readonly string Name;
        public readonly Patch Patch;  
        public readonly ElementKind Kind;
        public readonly string Comment;
        public readonly TypeReference TypeAnnotation;
        public readonly object Value;
        public readonly bool ShowValueBox;
        public readonly ImmutableDictionary<string, object> ValueBoxSettings;

        public PadCreationEventArgs(string name, Patch patch, ElementKind kind, string comment, TypeReference annotation, object value, bool showValueBox, ImmutableDictionary<string, object> valueBoxSettings = null)
        {
            this.Name = name;
            this.Patch = patch;
            this.Kind = kind;
            this.Comment = comment;
            this.TypeAnnotation = annotation;
            this.Value = value;
            this.ShowValueBox = showValueBox;
            // A null settings map becomes the empty map, so readers never need a null check on
            // ValueBoxSettings.
            this.ValueBoxSettings = valueBoxSettings ?? ImmutableDictionary<string, object>.Empty;
        }

        public static PadCreationEventArgs GetPad(string name, Patch patch)
        {
            return new PadCreationEventArgs(name, patch, ElementKind.Pad, null, null, null, false);
        }

        public static PadCreationEventArgs GetComment(Patch patch, string comment)
        {
            // A comment is a String-typed pad whose text goes into Value, not Comment. It is shown
            // in a value box set to multiline text at font size 9, and the setting keys are lower
            // case.
            return new PadCreationEventArgs(null, patch, ElementKind.Pad, null, new TypeReference((NameAndVersion)"String", ElementKind.Projection), 
                comment, true, 
                ImmutableDictionary<string, object>.Empty
                    .Add("stringtype", VL.Core.StringType.MultiLine)
                    .Add("FontSize".ToLower(), 9));
        }

        public static PadCreationEventArgs GetIOBox(Patch patch, string comment, object value, TypeReference reference)
        {
            // Here the comment goes into Comment, and the caller's value and type reference are
            // kept.
            return new PadCreationEventArgs(null, patch, ElementKind.Pad, comment, reference, value, true);
        }

        public static PadCreationEventArgs GetPin(Patch patch, string name, ElementKind kind)
        {
            // Unlike GetPad, the caller chooses the kind here.
            return new PadCreationEventArgs(name, patch, kind, null, null, null, false);
        }
    }
}
