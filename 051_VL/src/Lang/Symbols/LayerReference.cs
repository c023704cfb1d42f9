/*
 * A layer choice identified by name and optional version, usable as a reference that resolves to
 * Layer symbols. Create and Update are shared ready-made references with no version.
 */
using VL.Core;
using VL.Core.Model;
using VL.Lang.Model;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class LayerReference : Choice, ISymbolReference<Layer>
    {
        public static readonly LayerReference Create = new LayerReference("Create");
        public static readonly LayerReference Update = new LayerReference("Update");

        public LayerReference(string name, string version = null)
            : base(ChoiceKind.Layer, name, version)
        { 
        }

        public LayerReference(LayerReference other)
            : base(other)
        { 
        }

        public LayerReference(VLLayer layer)
            : this (layer.Name, layer.Version.Value)
        { 
        }

        public override object Clone()
        {
            return new LayerReference(this);
        }

        public IEnumerable<Layer> ResolveMany(IResolver scope)
        {
            // Name lookup alone is not enough; the combined NameAndVersion must equal the layer's,
            // so an unversioned reference skips versioned layers.
            return scope.ResolveByName<Layer>(Name).Where(s => this.NameAndVersion == s.NameAndVersion).Memoize();
        }
    }
}
