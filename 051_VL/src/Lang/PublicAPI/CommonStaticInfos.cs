/*
 * Holds the static information that patch element infos share. It requires a pre-compilation and
 * has settable fields for documentation, messages, usage, moments, tags and an optional element
 * ID. Subclasses supply the element name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// Stuff all patch elements have in common
    /// </summary>
    abstract class CommonStaticInfos : IElementInfo
    {
        public CommonStaticInfos(PreCompilation compilation)
        {
            // Passing a null compilation throws ArgumentNullException, so Compilation is never
            // null on a constructed instance.
            this.Compilation = compilation ?? throw new ArgumentNullException(nameof(compilation));
        }

        public PreCompilation Compilation { get; }

        /// <summary>
        /// Reads the lazy value on first access, and yields null while no lazy value has been
        /// assigned.
        /// </summary>
        public string SymbolInfoString => SymbolInfoStringLazy?.Value;

        public Lazy<string> SymbolInfoStringLazy { private get; set; }

        public uint? ElementID { get; set;}

        public string Summary { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The collections default to empty rather than null, so readers can enumerate them without
        /// checks.
        /// </summary>
        public IEnumerable<Lang.Message> CompilerMessages { get; set; } = Array.Empty<Lang.Message>();

        public bool IsUnused { get; set; }

        public IEnumerable<IMomentInfo> Moments { get; set; } = Enumerable.Empty<IMomentInfo>();

        public IEnumerable<string> Tags { get; set; } = Enumerable.Empty<string>();

        public abstract string ElementName { get; }
    }
}
