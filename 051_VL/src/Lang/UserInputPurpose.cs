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
        IdentifierWithVersionAndTypeParameters
    }
}
