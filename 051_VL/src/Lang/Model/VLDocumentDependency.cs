/*
 * Links a dependency's path to the open document with that path, and allows renaming only to names
 * that contain no characters invalid in file names.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using VL.Core;
using System.IO;

namespace VL.Lang.Model
{
    public sealed class VLDocumentDependency : VLDependency, IRenameable
    {
        internal VLDocumentDependency(string location, string fullPath) : base(location, fullPath)
        {
        }

        /// <summary>
        /// Corresponding document
        /// </summary>
        public VLDocument Document
        {
            get
            {
                if (Session != null)
                {
                    // Paths match case-insensitively and the first match wins; with no match, or
                    // no session, the property returns null.
                    return Session.Documents.OfType<VLDocument>().FirstOrDefault(d => string.Equals(d.FullPath, FullPath, StringComparison.OrdinalIgnoreCase));    
                }

                return null;
            }
        }

        public override bool CanRenameTo(string value)
        {
            var illegalCharacters = Path.GetInvalidFileNameChars();
            // A name containing '/' is rejected, for example.
            return !illegalCharacters.Any(c => value.Contains(c));
        }
    }
}
