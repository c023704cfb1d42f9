using System;
using System.Composition;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using VL.Core;
using VL.Core.Import;

namespace VL.Lang
{

    /// <summary>
    /// Kind of user input expected. Each member names the form of value being entered, such as
    /// identifiers with versions or type annotations.
    /// </summary>
    public enum UserInputPurpose
    {
        GeneralString,
        GeneralStringSingleline,
        Char,
        Color,
        Boolean,
        Integer,
        Float,
        Identifier,
        IdentifierWithVersion,
        IdentifierWithSpaces,
        Category,
        Categories,
        TypeAnnotation,
        IdentifierWithVersionAndTypeParameters,

        /// <summary>
        /// One-shot actions and buttons: no text is entered, and a value editor keeps its value
        /// on Alt+middle click.
        /// </summary>
        Activate,
        Lock,
        Apply,
        Destroy,
        Create,
        Pin,
        Button,

        /// <summary>
        /// The editor's names, each checked like the form it enters: free text (String and
        /// MultiLineString are kept untrimmed), a single line, numbers, node and patch names,
        /// pin and control point names, categories.
        /// </summary>
        Default = GeneralString,
        Text = GeneralString,
        String = GeneralString,
        MultiLineString = GeneralString,
        MultiLine = GeneralString,
        NotesLabel = GeneralString,
        Viewing = GeneralString,
        EditorValue = GeneralString,
        SingleLine = GeneralStringSingleline,
        Name = GeneralStringSingleline,
        DocumentName = GeneralStringSingleline,
        EnumEntry = GeneralStringSingleline,
        NumberInput = Integer,
        Parameterization = Boolean,
        Toggle = Boolean,
        TypeReference = TypeAnnotation,
        EditNodeName = IdentifierWithVersionAndTypeParameters,
        PatchName = IdentifierWithVersionAndTypeParameters,
        TypeOrPatchOrAttributeName = IdentifierWithVersionAndTypeParameters,
        RenameOperation = IdentifierWithVersion,
        RenameInterface = IdentifierWithVersion,
        RenameProperty = IdentifierWithSpaces,
        Alias = IdentifierWithSpaces,
        DecisionOnTextualLevel = IdentifierWithSpaces,
        CategoryName = Categories,
    }
}
