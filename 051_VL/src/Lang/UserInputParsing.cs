/*
 * Validates and splits text typed by the user according to a UserInputPurpose: complete input is
 * checked strictly, while partial input typed so far is checked only loosely. Character-class
 * strings are spliced into regexes that are compiled once as static fields. The validators first
 * apply BasicsValid's rules on emptiness and on the first and last characters, then the regex.
 * Splitting helpers pull a name, a version in parentheses, type parameters in angle brackets or a
 * category in square brackets out of one string, and turn dotted category text into chains of
 * CategoryReference.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using VL.Core;

namespace VL.Lang
{
    public static class UserInputParsing
    {
        /// <summary>
        /// The first two sets are identical. File names leave out * / &lt; &gt;, which are path
        /// separators or not allowed in file names.
        /// </summary>
        static string IdentifierCharacters = @"[a-zA-Z0-9\+\-\*/=~<>!_]";
        static string CategoryCharacters = @"[a-zA-Z0-9\+\-\*/=~<>!_]";
        static string FileNameCharacters = @"[a-zA-Z0-9\+\-=~!_]";
        /// <summary>
        /// Unlike the first three sets, this one and the next two begin with ^ themselves, so the
        /// regexes built from them are anchored at the start without adding ^ there.
        /// </summary>
        static string ColorCharacters = "^[a-zA-Z0-9:#., ]";
        static string TypeAnnotationCharacters = @"^[a-zA-Z0-9\+\-\*/=~<,>!_() .\[\]`]";
        static string IdentifierWithVersionAndTypeParametersCharacters = @"^[a-zA-Z0-9\+\-\*/=~<,>!_() ]";

        /// <summary>
        /// (?!\d) rejects a leading digit, so x2 matches and 2x does not; every character must come
        /// from the identifier set.
        /// </summary>
        static Regex FIdentifierRegex = new Regex($"^(?!\\d){IdentifierCharacters}+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// A space may appear only when the next character is not a space, so a b matches and a
        /// followed by two spaces and b does not. A leading space is refused by BasicsValid in the
        /// caller, not by this regex.
        /// </summary>
        static Regex FIdentifierRegexSpaces = new Regex($"^(?!\\d)(?:{IdentifierCharacters}|\\x20(?!\\x20))+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        static Regex FCategoryRegex = new Regex($"^{CategoryCharacters}+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// A dot may appear only when no second dot follows it, so A.B matches and A..B does not.
        /// Leading and trailing dots are refused by the caller's BasicsValid.
        /// </summary>
        static Regex FCategoriesRegex = new Regex($"^(?:{CategoryCharacters}|\\.(?!\\.))+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// These three regexes are used only for partial input and check the character set alone,
        /// not the structure.
        /// </summary>
        static Regex FAllowedTypeAnnotationCharsRegex = new Regex($"{TypeAnnotationCharacters}+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        static Regex FAllowedIdentifierWithVersionAndTypeParametersCharsRegex = new Regex($"{IdentifierWithVersionAndTypeParametersCharacters}+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        static Regex FAllowedColorCharsRegex = new Regex($"{ColorCharacters}+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// This uses the same dot rule as categories, with the narrower file-name character set.
        /// </summary>
        static Regex FFileNameRegex = new Regex($"^(?:{FileNameCharacters}|\\.(?!\\.))+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// allowEmpty reaches only the validators that take it; Char, Color, Boolean, Integer and
        /// Float ignore it.
        /// </summary>
        public static bool IsValidString(string userInput, UserInputPurpose purpose, bool allowEmpty = false)
        {
            switch (purpose)
            {
                case UserInputPurpose.GeneralString:
                case UserInputPurpose.GeneralStringSingleline:
                    // A general string only has to be non-empty, or may be empty when allowEmpty
                    // is set.
                    return BasicsValid(userInput, allowEmpty);
                case UserInputPurpose.Char:
                    // Empty text counts as a valid Char.
                    return userInput.Length <= 1;
                case UserInputPurpose.Color:
                    userInput = userInput.Trim();
                    // Text starting with H: or R:, in either case, is accepted without checking
                    // what follows.
                    var success = userInput.StartsWith("H:", StringComparison.OrdinalIgnoreCase) || userInput.StartsWith("R:", StringComparison.OrdinalIgnoreCase);
                    if (!success)
                    {
                        userInput = userInput.TrimStart('x', 'X', '#'); // Skip HEX identifiers
                        // The rest must parse as a hexadecimal int. For example, #FF8800 becomes
                        // FF8800 and passes, while more than eight hex digits overflow int and
                        // fail.
                        success = int.TryParse(userInput, System.Globalization.NumberStyles.HexNumber, null, out var _);
                    }
                    return success;
                case UserInputPurpose.Boolean:
                    return CanParseBool(userInput);
                case UserInputPurpose.Integer:
                    return CanParseInt(userInput);
                case UserInputPurpose.Float:
                    return CanParseFloat(userInput);
                case UserInputPurpose.Identifier:
                    return IsValidIdentifier(userInput, allowEmpty);
                case UserInputPurpose.IdentifierWithVersion:
                    return IsValidIdentifierWithVersion(userInput, allowEmpty);
                case UserInputPurpose.IdentifierWithSpaces:
                    return IsValidIdentifierWithSpaces(userInput, allowEmpty);
                case UserInputPurpose.Category:
                    return IsValidCategory(userInput, allowEmpty);
                case UserInputPurpose.Categories:
                    return IsValidCategories(userInput, allowEmpty);
                case UserInputPurpose.TypeAnnotation:
                    return IsValidTypeAnnotation(userInput, allowEmpty);
                case UserInputPurpose.IdentifierWithVersionAndTypeParameters:
                    return IsValidIdentifierWithVersionAndTypeParameters(userInput, allowEmpty);
                // Any purpose without a case here is never valid.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Partial input is the text typed so far, and every branch here accepts empty text.
        /// </summary>
        public static bool IsValidPartialString(string userInput, UserInputPurpose purpose)
        {
            bool allowEmpty = true;
            switch (purpose)
            {
                case UserInputPurpose.GeneralString:
                case UserInputPurpose.GeneralStringSingleline:
                case UserInputPurpose.Boolean:
                case UserInputPurpose.Integer:
                case UserInputPurpose.Float:
                    // Boolean and number purposes are not parsed here, so any text passes for them
                    // while the user is typing.
                    return BasicsValid(userInput, allowEmpty);
                case UserInputPurpose.Char:
                    return userInput.Length <= 1;
                case UserInputPurpose.Color:
                    // Only the character set is checked, so text such as #FF or H:0.5 passes
                    // before it forms a complete color.
                    return string.IsNullOrWhiteSpace(userInput) || FAllowedColorCharsRegex.IsMatch(userInput);
                case UserInputPurpose.Identifier:
                    return IsValidIdentifier(userInput, allowEmpty);
                case UserInputPurpose.IdentifierWithVersion:
                    // Any text that contains a parenthesis passes, so a version still being typed,
                    // such as Foo (1., is not refused.
                    return IsValidIdentifierWithSpaces(userInput, allowEmpty) || userInput.Contains("(") || userInput.Contains(")");
                case UserInputPurpose.IdentifierWithSpaces:
                    return IsValidIdentifierWithSpaces(userInput, allowEmpty);
                case UserInputPurpose.Category:
                    return IsValidCategory(userInput, allowEmpty);
                case UserInputPurpose.Categories:
                    // A trailing dot is allowed here, so A.B. passes while the next category is
                    // being typed; IsValidCategories alone would refuse it.
                    return IsValidCategories(userInput, allowEmpty) || userInput.EndsWith(".");
                case UserInputPurpose.TypeAnnotation:
                    return string.IsNullOrWhiteSpace(userInput) || FAllowedTypeAnnotationCharsRegex.IsMatch(userInput);
                case UserInputPurpose.IdentifierWithVersionAndTypeParameters:
                    return string.IsNullOrWhiteSpace(userInput) || FAllowedIdentifierWithVersionAndTypeParametersCharsRegex.IsMatch(userInput);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every typed TryParse wrapper below goes through this one helper, passing in that type's
        /// own TryParse method.
        /// </summary>
        static bool TryParseValue<T>(string value, TryParseDelegate<T> tryMethod, out T result)
        {
            return ParseUtils.TryParseValue(value, tryMethod, out result);
        }

        public static bool CanParseBool(string value)
        {
            return bool.TryParse(value, out var _);
        }

        public static bool CanParseInt(string value)
        {
            return TryParseInt(value, out var _);
        }

        public static bool TryParseByte(string value, out byte result)
        {
            return TryParseValue(value, byte.TryParse, out result);
        }

        public static bool TryParseSByte(string value, out sbyte result)
        {
            return TryParseValue(value, sbyte.TryParse, out result);
        }

        public static bool TryParseShort(string value, out short result)
        {
            return TryParseValue(value, short.TryParse, out result);
        }

        public static bool TryParseUShort(string value, out ushort result)
        {
            return TryParseValue(value, ushort.TryParse, out result);
        }

        public static bool TryParseInt(string value, out int result)
        {
            return TryParseValue(value, int.TryParse, out result);
        }
        public static bool TryParseUInt(string value, out uint result)
        {
            return TryParseValue(value, uint.TryParse, out result);
        }

        public static bool TryParseLong(string value, out long result)
        {
            return TryParseValue(value, long.TryParse, out result);
        }

        public static bool TryParseULong(string value, out ulong result)
        {
            return TryParseValue(value, ulong.TryParse, out result);
        }

        public static bool CanParseFloat(string value)
        {
            return TryParseFloat(value, out var _);
        }

        public static bool TryParseFloat(string value, out float result)
        {
            return TryParseValue(value, float.TryParse, out result);
        }

        public static bool TryParseDouble(string value, out double result)
        {
            return TryParseValue(value, double.TryParse, out result);
        }

        /// <summary>
        /// The split uses the first openingChar and the last closingChar. It requires the opening
        /// char to sit past index 0 and the closing char to come after it; otherwise prefix is the
        /// whole input and enclosedString is null, so (x) is not split.
        /// </summary>
        public static void SplitStringIntoPrefixAndEnclosedString(string userInput, out string prefix, out string enclosedString, char openingChar, char closingChar)
        {
            var openingBracketIndex = userInput.IndexOf(openingChar);
            var closingBracketIndex = userInput.LastIndexOf(closingChar);
            var hasBracket = openingBracketIndex > 0 && closingBracketIndex > openingBracketIndex;

            // Text after the closing char is dropped, so A(b)c gives prefix A and enclosed text b.
            // The prefix loses its trailing spaces, while the enclosed text keeps its own.
            prefix = hasBracket
                ? userInput.Substring(0, openingBracketIndex).TrimEnd()
                : userInput;

            enclosedString = hasBracket
                ? userInput.Substring(openingBracketIndex + 1, closingBracketIndex - openingBracketIndex - 1)
                : null;
        }

        public static void GetNameAndVersion(string userInput, out string name, out string version)
        {
            SplitStringIntoPrefixAndEnclosedString(userInput, out name, out version, '(', ')');
        }

        public static void GetNameVersionAndTypeParameters(string userInput, out string name, out string version, out string[] typeParameters)
        {
            // Angle brackets are split off first, then parentheses from the text in front of them.
            // For example, Foo (2) <A, B> gives name Foo, version 2 and the type parameters A and
            // B, each trimmed.
            SplitStringIntoPrefixAndEnclosedString(userInput, out var nameAndVersion, out var typeParametersString, '<', '>');
            SplitStringIntoPrefixAndEnclosedString(nameAndVersion, out name, out version, '(', ')');
            typeParameters = (typeParametersString != null)
                ? typeParametersString.Split(',').Select(p => p.Trim()).ToArray()
                : new string[] { }; //this input has no `<...>` part
        }

        public static string GetNamePart(string fullName)
        {
            // As in SplitStringIntoPrefixAndEnclosedString, a parenthesis at index 0 does not
            // start a version.
            var versionStart = fullName.IndexOf('(');
            if (versionStart > 0)
                return fullName.Substring(0, versionStart).Trim();
            else
                return fullName;
        }

        public static string GetVersionPart(string fullName)
        {
            var versionStart = fullName.IndexOf('(');
            if (versionStart > 0)
            {
                var versionEnd = fullName.LastIndexOf(')');
                // The result is null when there is no ( past index 0 or no ) after it. The version
                // is trimmed, so Foo ( 2 ) gives 2.
                if (versionEnd > versionStart)
                    return fullName.Substring(versionStart + 1, versionEnd - versionStart - 1).Trim();
            }
            return null;
        }

        public static Model.NameAndVersion GetNameAndVersion(string userInput)
        {
            // Null input yields NameAndVersion.Empty instead of being split.
            if (userInput == null)
                return Model.NameAndVersion.Empty;

            GetNameAndVersion(userInput, out var name, out var version);
            return new Model.NameAndVersion(name, version);
        }

        public static Model.NameAndVersion GetNameAndVersion(string name, string version)
        {
            return new Model.NameAndVersion(name, version);
        }

        static Model.CategoryReference GetCategoryReference(string categoryDescription)
        {
            Model.CategoryReference categoryReference = null;
            if (categoryDescription != null)
            {
                // Each segment becomes a child of the previous one, and the last segment is
                // returned. For example, A.B.C gives C, whose parent is B, whose parent is A. A
                // null description yields null.
                var cats = categoryDescription.Split('.');
                foreach (var cat in cats)
                    categoryReference = new Model.CategoryReference(cat, categoryReference, true, false);
            }
            return categoryReference;
        }

        public static void GetCategoryReferenceAndWhatEverIsInFront(string userInput, out string prefix, out Model.CategoryReference categoryRef)
        {
            // For example, Foo [A.B] gives prefix Foo and the chain B under A; without square
            // brackets categoryRef is null.
            SplitStringIntoPrefixAndEnclosedString(userInput, out prefix, out var categoryString, '[', ']');
            categoryRef = GetCategoryReference(categoryString);
        }

        internal static void GetCategoryAndTypeFromDottedDescription(string categoryAndTypeDescription, out string typeDescription, out Model.CategoryReference categoryReference)
        {
            var splittedDescription = categoryAndTypeDescription.Split('.');
            categoryReference = null;
            // Every segment except the last forms the category chain, and the last segment is the
            // type. A.B.T gives type T under B under A, and text without dots gives a null
            // category.
            foreach (var item in splittedDescription.SkipLast(1))
            {
                categoryReference = new Model.CategoryReference(item, categoryReference, true, false);
            }
            typeDescription = splittedDescription.Last();
        }

        public static void GetDefinitionAndSpecializationArguments(string userInput, out string definition, out string[] specializationArgs)
        {
            SplitStringIntoPrefixAndEnclosedString(userInput, out definition, out var typeParametersString, '<', '>');
            if(typeParametersString != null)
            {
                // The arguments are not trimmed, and without angle brackets the result is null
                // rather than an empty array. For example, List <A, B> yields List with the
                // arguments A and " B".
                specializationArgs = typeParametersString.Split(',');
            }
            else
            {
                specializationArgs = null;
            }
        }

        /// <summary>
        /// Forwards to the full overload with no restriction on the last character.
        /// </summary>
        static bool BasicsValid(string userInput, bool allowEmpty, params char[] cannotStartWith)
        {
            return BasicsValid(userInput, allowEmpty, cannotStartWith, null);
        }

        static bool BasicsValid(string userInput, bool allowEmpty, char[] cannotStartWith, char[] cannotEndWith)
        {
            // Null and empty input are decided by allowEmpty alone, before any character rule is
            // applied.
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            if (cannotStartWith != null)
            {
                foreach (var c in cannotStartWith)
                {
                    if (userInput.StartsWith(c.ToString()))
                        return false;
                }
            }

            if (cannotEndWith != null)
            {
                foreach (var c in cannotEndWith)
                {
                    if (userInput.EndsWith(c.ToString()))
                        return false;
                }
            }

            return true;
        }

        public static bool IsValidIdentifier(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            if (!BasicsValid(userInput, allowEmpty))
                return false;

            return FIdentifierRegex.IsMatch(userInput);
        }

        public static bool IsValidIdentifierWithSpaces(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            // Passing ' ' refuses a leading space, which the regex alone would accept.
            if (!BasicsValid(userInput, allowEmpty, ' '))
                return false;

            return FIdentifierRegexSpaces.IsMatch(userInput);
        }

        public static bool IsValidCategory(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            if (!BasicsValid(userInput, allowEmpty))
                return false;

            return FCategoryRegex.IsMatch(userInput);
        }

        public static bool IsValidCategories(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            // A leading space or dot and a trailing dot are refused here; the regex then refuses
            // two dots in a row.
            char[] cannotStartWith = [' ', '.'];
            char[] cannotEndWith = ['.'];
            if (!BasicsValid(userInput, allowEmpty, cannotStartWith, cannotEndWith))
                return false;

            return FCategoriesRegex.IsMatch(userInput);
        }

        /// <summary>
        /// Applies the same rules as IsValidCategories but with the file-name character set, so
        /// A.txt passes and a/b does not.
        /// </summary>
        public static bool IsValidFileName(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            char[] cannotStartWith = [' ', '.'];
            char[] cannotEndWith = ['.'];
            if (!BasicsValid(userInput, allowEmpty, cannotStartWith, cannotEndWith))
                return false;

            return FFileNameRegex.IsMatch(userInput);
        }

        public static bool IsValidIdentifierWithVersion(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            // A trailing space is refused before splitting, because the split drops text after the
            // closing parenthesis, so Foo (1) with a trailing space would otherwise split cleanly.
            if (userInput.EndsWith(" ", StringComparison.OrdinalIgnoreCase))
                return false;

            var name = "";
            var version = "";
            GetNameAndVersion(userInput, out name, out version); //split it if its in the format ~ident(version)

            // The name must be a plain identifier, so for Foo (1.0) only Foo is checked here.
            var nameValid = IsValidIdentifier(name, allowEmpty);
            var versionValid = version == null || IsValidIdentifier(name, allowEmpty: true); //version can be null or valid name
            return nameValid && versionValid;
        }

        public static bool IsValidIdentifierWithVersionAndTypeParameters(string userInput, bool allowEmpty = false)
        {
            if (string.IsNullOrEmpty(userInput))
                return allowEmpty;

            if (userInput.EndsWith(" ", StringComparison.OrdinalIgnoreCase))
                return false;

            GetNameVersionAndTypeParameters(userInput, out var name, out var version, out var typeParameters);
            var nameValid = IsValidIdentifier(name, allowEmpty);
            var versionValid = version == null || IsValidIdentifier(name, allowEmpty: true); //version can be null or valid name
            // Each type parameter must be a non-empty identifier. Foo<> therefore fails, because
            // the empty text between the brackets splits into one empty entry.
            var typeParametersValid = typeParameters.All(p => IsValidIdentifier(p, allowEmpty: false));
            return nameValid && versionValid && typeParametersValid;
        }

        public static bool IsValidTypeAnnotation(string userInput, bool allowEmpty = false)
        {
            // Validity depends only on whether FromClosedTypeString returns a type reference.
            return Model.TypeReferenceHelpers.FromClosedTypeString(userInput) != null;
        }
    }
}
