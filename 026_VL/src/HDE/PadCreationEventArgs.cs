/*
 * Describes a pad, IO box, comment or pin to be created in a patch, as immutable event data.
 * Callers normally use one of the static factories, which fill in the kind, type, value and
 * value-box settings for each case. The constructor ensures that ValueBoxSettings is never null,
 * falling back to the empty dictionary.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.HDE
{
    public class PadCreationEventArgs : EventArgs
    {
        public readonly string Name;
        public readonly Patch Patch;
        public readonly ElementKind Kind;
        public readonly string Comment;
        public readonly TypeReference TypeAnnotation;
        public readonly CompileTimeValue Value;
        public readonly bool ShowValueBox;
        public readonly ImmutableDictionary<string, object> ValueBoxSettings;

        public PadCreationEventArgs(string name, Patch patch, ElementKind kind, string comment, TypeReference annotation, CompileTimeValue value, bool showValueBox, ImmutableDictionary<string, object> valueBoxSettings = null)
        {
            Name = name;
            Patch = patch;
            Kind = kind;
            Comment = comment;
            TypeAnnotation = annotation;
            Value = value;
            ShowValueBox = showValueBox;
            ValueBoxSettings = valueBoxSettings ?? ImmutableDictionary<string, object>.Empty;
        }

        public static PadCreationEventArgs GetPad(string name, Patch patch)
        {
            return new PadCreationEventArgs(name, patch, (ElementKind)262144, null, null, null, false);
        }

        public static PadCreationEventArgs GetComment(Patch patch, string comment, bool isLink)
        {
            // The comment text becomes a String-typed value shown in a value box, while Name and
            // Comment stay null. The settings pick the copyable comment box style for links, and
            // set the lower-cased key fontsize to 9.
            return new PadCreationEventArgs(null, patch, (ElementKind)262144, null, new TypeReference("String"), new CompileTimeValue(comment), true, ImmutableDictionary<string, object>.Empty.Add("stringtype", isLink ? StringType.CopyableCommentBox : StringType.CommentBox).Add("FontSize".ToLower(), 9));
        }
        
        public static PadCreationEventArgs GetIOBox(Patch patch, string comment, CompileTimeValue value, TypeReference reference, ImmutableDictionary<string, object> valueBoxSettings = null)
        {
            // Unlike GetComment, the text here goes into the Comment field, and the caller
            // supplies the type, value and settings.
            return new PadCreationEventArgs(null, patch, (ElementKind)262144, comment, reference, value, true, valueBoxSettings);
        }
        
        public static PadCreationEventArgs GetPin(Patch patch, string name, ElementKind kind)
        {
            return new PadCreationEventArgs(name, patch, kind, null, null, null, false);
        }
    }
}
