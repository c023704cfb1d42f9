/*
 * Reads metadata custom attributes into type and node attribute objects and turns their help text
 * into a plain string. Named arguments are looked up by exact name. A missing argument falls back
 * to default or null, and a non-constant value is rejected. Help prefers the plain Help string;
 * otherwise the summary of imported XML documentation is used, with see and paramref tags
 * flattened to text.
 */
using System;
using System.Linq;
using VL.Core;
using Microsoft.Cci;
using System.Text;
using System.Xml.Linq;

namespace VL.Lang
{
    public static class AttributeExtensions
    {
        /// <summary>
        /// Absent string arguments stay null; the _Nullable properties use the nullable reader, so
        /// an absent flag is distinguishable from an explicit false.
        /// </summary>
        public static TypeAttribute ToTypeAttribute(this ICustomAttribute customAttribute)
        {
            return new TypeAttribute
            {
                Author = customAttribute.GetArgumentValue<string>("Author"),
                Bugs = customAttribute.GetArgumentValue<string>("Bugs"),
                Category = customAttribute.GetArgumentValue<string>("Category"),
                Credits = customAttribute.GetArgumentValue<string>("Credits"),
                Name = customAttribute.GetArgumentValue<string>("Name"),
                KnownTypeStructure_Nullable = customAttribute.GetArgumentValueAsNullable<KnownTypeStructure>("KnownTypeStructure"),
                IsImmutable_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("IsImmutable"),
                IsBuiltin_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("IsBuiltin"),
                Tags = customAttribute.GetArgumentValue<string>("Tags"),
                Version = customAttribute.GetArgumentValue<string>("Version"),
                Warnings = customAttribute.GetArgumentValue<string>("Warnings"),
                Hidden_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("Hidden"),
                Help = customAttribute.GetArgumentValue<string>("Help"),
                ImportedHelp = customAttribute.GetArgumentValue<string>("ImportedHelp"),
            };
        }

        public static NodeAttribute ToNodeAttribute(this ICustomAttribute customAttribute)
        {
            // Unlike the other flags, ShowStateOutputOfProcessNode uses the non-nullable reader,
            // so a missing argument reads as false.
            return new NodeAttribute
            {
                Author = customAttribute.GetArgumentValue<string>("Author"),
                Bugs = customAttribute.GetArgumentValue<string>("Bugs"),
                Category = customAttribute.GetArgumentValue<string>("Category"),
                Credits = customAttribute.GetArgumentValue<string>("Credits"),
                Hidden_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("Hidden"),
                IsDefaultValue_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("IsDefaultValue"),
                Name = customAttribute.GetArgumentValue<string>("Name"),
                OperationsOfProcessNode = customAttribute.GetArgumentValue<string>("OperationsOfProcessNode"),
                Tags = customAttribute.GetArgumentValue<string>("Tags"),
                ShowCategory_Nullable = customAttribute.GetArgumentValueAsNullable<bool>("ShowCategory"),
                ShowStateOutputOfProcessNode = customAttribute.GetArgumentValue<bool>("ShowStateOutputOfProcessNode"),
                Version = customAttribute.GetArgumentValue<string>("Version"),
                Warnings = customAttribute.GetArgumentValue<string>("Warnings"),
                Help = customAttribute.GetArgumentValue<string>("Help"),
                ImportedHelp = customAttribute.GetArgumentValue<string>("ImportedHelp"),
                StateTypeParameter = customAttribute.GetArgumentValue<string>("StateTypeParameter"),
            };
        }

        public static IMetadataNamedArgument GetArgument(this ICustomAttribute attribute, string attributeName)
        {
            if (attribute == null)
                return null;

            // Matches the argument name exactly and case-sensitively; returns null when nothing
            // matches or the attribute itself is null.
            return attribute.NamedArguments.FirstOrDefault(arg => arg.ArgumentName.Value == attributeName);
        }

        /// <summary>
        /// A missing argument yields default(T), for example null for strings or false for bool; a
        /// present non-constant argument throws in the argument overload.
        /// </summary>
        public static T GetArgumentValue<T>(this ICustomAttribute attribute, string attributeName)
        {
            var arg = attribute.GetArgument(attributeName);
            if (arg != null)
                return arg.GetArgumentValue<T>();

            return default(T);
        }

        /// <summary>
        /// Returns null for a missing argument instead of default(T), so callers can tell an unset
        /// flag from one set to its default.
        /// </summary>
        public static T? GetArgumentValueAsNullable<T>(this ICustomAttribute attribute, string attributeName)
            where T : struct
        {
            var arg = attribute.GetArgument(attributeName);
            if (arg != null)
                return arg.GetArgumentValue<T>();

            return null;
        }

        public static T GetArgumentValue<T>(this IMetadataNamedArgument argument)
        {
            var arg = argument.ArgumentValue as IMetadataConstant;
            // For value types (T) is an unboxing cast, so a constant stored with a different type
            // throws InvalidCastException.
            if (arg != null)
                return (T)arg.Value;

            throw new NotSupportedException("Only constant argument values are supported.");
        }

        /// <summary>
        /// All three overloads share ParseHelpString, so Help takes precedence over ImportedHelp
        /// for nodes, types and pins alike.
        /// </summary>
        public static string GetHelpString(this NodeAttribute attr)
        {
            return ParseHelpString(attr.Help, attr.ImportedHelp);
        }

        public static string GetHelpString(this TypeAttribute attr)
        {
            return ParseHelpString(attr.Help, attr.ImportedHelp);
        }

        public static string GetHelpString(this PinAttribute attr)
        {
            return ParseHelpString(attr.Help, attr.ImportedHelp);
        }

        /// <summary>
        /// Returns Help when it has non-whitespace text. Otherwise it parses the XML and returns
        /// the text of its summary child, or an empty string if there is none. If both inputs are
        /// blank it returns null, and malformed XML makes XElement.Parse throw.
        /// </summary>
        static string ParseHelpString(string help, string importedXMLString)
        {
            StringBuilder text = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(help))
                return help;
            
            if(!string.IsNullOrWhiteSpace(importedXMLString))
            {
                XElement summary = XElement.Parse(importedXMLString).Element("summary");
                if (summary != null)
                {
                    string summaryText;

                    // ToList snapshots the matches because ReplaceWith edits the tree being
                    // iterated. Each see becomes its cref, else langword, else inner text; for
                    // example, <see cref="T:Foo"/> becomes T:Foo.
                    foreach (XElement el in summary.Elements("see").ToList())
                    {
                        el.ReplaceWith((string)el.Attribute("cref") ?? (string)el.Attribute("langword") ?? el.Value);
                    }
                    foreach (XElement el in summary.Elements("paramref").ToList())
                    {
                        // Each paramref becomes its name, so <paramref name="x"/> reads as x.
                        el.ReplaceWith(el.Attribute("name").Value);
                    }
                    // XElement.Value concatenates all descendant text, including the XML's
                    // whitespace and line breaks, without trimming.
                    summaryText = summary.Value;
                    text.Append(summaryText);
                }          
                return text.ToString();
            }
            else
                return null;
        }
    }
}
