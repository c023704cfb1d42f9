/*
 * Adapts a VL document to CCI's primary source document interface so the metadata layer can refer
 * to it. Only the path, the name and three empty GUIDs are answered. Every member that reads text,
 * measures length or maps positions throws NotSupportedException, so callers must not ask this
 * document for its source text.
 */
using Microsoft.Cci;
using System;
using VL.Lang.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    class Document : IPrimarySourceDocument
    {
        /// <summary>
        /// The shared name table that turns the VL document's name into a CCI name.
        /// </summary>
        public readonly INameTable NameTable;
        public readonly VLDocument VLDocument;

        public Document(INameTable nameTable, VLDocument document)
        {
            NameTable = nameTable;
            VLDocument = document;
        }

        public string Location => VLDocument.FullPath;

        /// <summary>
        /// The name is looked up in the table on every read rather than cached, so it follows the
        /// VL document's current name.
        /// </summary>
        public IName Name => NameTable.GetNameFor(VLDocument.Name);

        /// <summary>
        /// An empty GUID means no document type is reported; Language and LanguageVendor below
        /// follow the same rule.
        /// </summary>
        public Guid DocumentType => Guid.Empty;

        public IPrimarySourceLocation GetPrimarySourceLocation(int position, int length)
        {
            throw new NotSupportedException();
        }

        public Guid Language => Guid.Empty;

        public Guid LanguageVendor => Guid.Empty;

        public IPrimarySourceLocation PrimarySourceLocation => throw new NotSupportedException();

        public void ToLineColumn(int position, out int line, out int column)
        {
            throw new NotSupportedException();
        }

        public int CopyTo(int position, char[] destination, int destinationOffset, int length)
        {
            throw new NotSupportedException();
        }

        public ISourceLocation GetCorrespondingSourceLocation(ISourceLocation sourceLocationInPreviousVersionOfDocument)
        {
            throw new NotSupportedException();
        }

        public ISourceLocation GetSourceLocation(int position, int length)
        {
            throw new NotSupportedException();
        }

        public string GetText()
        {
            throw new NotSupportedException();
        }

        public bool IsUpdatedVersionOf(ISourceDocument sourceDocument)
        {
            throw new NotSupportedException();
        }

        public int Length => throw new NotSupportedException();

        public string SourceLanguage => throw new NotSupportedException();

        public ISourceLocation SourceLocation => throw new NotSupportedException();
    }
}
