/*
 * Supplies shared, ready-made references to built-in types and helpers that build node, type and
 * category references from plain strings. The static fields are created once and shared by every
 * user. Each factory call returns a new reference, and category names are added as category
 * choices in the order they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public static class PrimitiveTypeReferences
    {
        public static readonly CategoryReference TextCategoryRef = new CategoryReference("Text", false, ChoiceKind.Category);
        public static readonly TypeReference BooleanRef = new TypeReference("Boolean", ChoiceKind.AnyType);
        public static readonly TypeReference Integer32Ref = new TypeReference("Integer32", ChoiceKind.AnyType);
        public static readonly TypeReference Integer64Ref = new TypeReference("Integer64", ChoiceKind.AnyType);
        public static readonly TypeReference Float32Ref = new TypeReference("Float32", ChoiceKind.AnyType);
        public static readonly TypeReference Float64Ref = new TypeReference("Float64", ChoiceKind.AnyType);

        public static readonly TypeReference Vector2Ref = new TypeReference("Vector2", ChoiceKind.AnyType);
        public static readonly TypeReference Vector3Ref = new TypeReference("Vector3", ChoiceKind.AnyType);
        public static readonly TypeReference Vector4Ref = new TypeReference("Vector4", ChoiceKind.AnyType);
        public static readonly TypeReference MatrixRef = new TypeReference("Matrix", ChoiceKind.AnyType);
        /// <summary>
        /// Unlike the other type references, TextRef is also given TextCategoryRef, so it shares
        /// that category reference instance.
        /// </summary>
        public static readonly TypeReference TextRef = new TypeReference("Text", TextCategoryRef, ChoiceKind.AnyType);
    }

    public static class ReferenceFactory
    {
        public static NodeReference Node(string name, string category, string version = null)
        {
            var r = new NodeReference(new NameAndVersion(name, version));
            // The dotted path becomes one category choice per segment, in order, and
            // RemoveEmptyEntries drops empty segments. For example, "Math..Vector." yields Math
            // and Vector. A null category throws here.
            var categories = category.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            r.AddChoices(categories.Select(s => new CategoryReference(s, false, ChoiceKind.Category)));
            return r;
        }

        public static NodeReference NodeNoCat(string name, string version = null)
        {
            // Passes an empty category list to the enumerable overload, so the reference carries
            // only its name and version.
            return Node(name, Enumerable.Empty<string>(), version);
        }

        public static NodeReference Node(string name, IEnumerable<string> categories, string version = null)
        {
            // The version stays null when the caller omits it, and each entry of categories
            // becomes one category choice in the order given.
            var r = new NodeReference(new NameAndVersion(name, version));
            r.AddChoices(categories.Select(c => new CategoryReference(c, false, ChoiceKind.Category)));
            return r;
        }

        public static TypeReference Type(string name)
        {
            return new TypeReference(name, ChoiceKind.AnyType);
        }

        public static CategoryReference Category(string name)
        {
            return new CategoryReference(name, false, ChoiceKind.Category);
        }
    }
}
