/*
 * Holds data in two mutable classes whose constructors only copy their arguments into settable
 * properties, with no checks. Tag groups an element identity, a parent MenuEntry, a set of
 * document ids and a removal flag. NugetTag groups a document id, a package id and a NuGet
 * semantic version.
 */
using System;
using System.Collections.Generic;

using VL.Lang.Menu;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    public class Tag
    {
        public ElementId Identity { get; set; }
        public MenuEntry ParentMenuEntry { get; set; }
        public HashSet<DocumentId> DocumentIDs { get; set; }
        public bool AllowRemove { get; set; }

        public Tag(ElementId id, MenuEntry parentMenuEntry, HashSet<DocumentId> documents, bool allowRemove)
        {
            this.Identity = id;
            this.ParentMenuEntry= parentMenuEntry;
            // The caller's set is stored by reference, so later changes to it show through
            // DocumentIDs.
            this.DocumentIDs = documents;
            this.AllowRemove = allowRemove;
        }
    }

    public class NugetTag
    {
        public DocumentId DocumentId { get; set; }
        public string PackageId { get; set; }
        public NuGet.SemanticVersion Version { get; set; }
        public NugetTag(DocumentId documentId, string packageId, NuGet.SemanticVersion version)
        {
            this.DocumentId = documentId;
            this.PackageId = packageId;
            this.Version = version;
        }
    }
}
