/*
 * Renames a patch by swapping its green node. The string and NameAndVersion entry points both lead
 * to one method. That method returns the patch unchanged for an invalid identifier and otherwise
 * builds a renamed green.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using VL.Lang.Symbols;
using VL.Lang;
using Microsoft.CodeAnalysis.Shared.Extensions;

using Link = VL.Model.Link;
using System.Diagnostics.Contracts;
using SkiaSharp;

#nullable enable

namespace VL.Model
{
    public sealed partial class Patch : NodeOrPatch, IRenameable<Patch>, INamed
    {
        Patch IRenameable<Patch>.WithName(string value)
        {
            return WithName((NameAndVersion)value);
        }

        public Patch WithName(NameAndVersion value)
        {
            return WithName(value, false);
        }

        public Patch WithName(NameAndVersion value, bool allowEmptyName)
        {
            if (!UserInputParsing.IsValidIdentifierWithVersionAndTypeParameters((string)value, allowEmptyName))
                return this;

            var element = this.WithGreen<Patch>(Green.WithName(value));
            // Fragments are re-synced only when a new element resulted; a rename that changes
            // nothing returns this as is.
            if (element != this)
                return SyncFragments(element);

            return element;
        }
    }
}
