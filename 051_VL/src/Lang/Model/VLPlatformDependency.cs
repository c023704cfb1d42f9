/*
 * A dependency on a file at a full path. It is valid when the session's target platform yields a
 * symbol source for that path, and the source is resolved on first use.
 */
using System;
using System.IO;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public sealed class VLPlatformDependency: VLDependency
    {
        private readonly Lazy<ISymbolSource> _symbolSource;
        private string details;

        internal VLPlatformDependency(string location, string fullPath)
            : base(location, fullPath)
        {
            _symbolSource = new Lazy<ISymbolSource>(() =>
            {
                return Session.TargetPlatform.GetSymbolSource(FullPath);
            });
        }

        public ISymbolSource SymbolSource => _symbolSource.Value;

        public override bool IsValid => _symbolSource.Value != null;

        public override string Details
        {
            get
            {
                // Computed once and then cached. Valid dependencies and missing files use the base
                // text, and only an existing file without a symbol source gets its own message.
                if (details == null)
                {
                    if (IsValid)
                        details = base.Details;
                    else if (!File.Exists(FullPath))
                        details = base.Details;
                    else
                        details = $"No symbol source available for '{FullPath}'.";
                }

                return details;
            }
        }
    }
}
