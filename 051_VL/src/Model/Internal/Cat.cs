/*
 * Describes how a reference's category (its container path) is matched and rewritten while
 * converting documents. A Cat has one of four modes: an exact dotted full name, a set of
 * categories that must all be present, a set of categories to drop, or NoOp. Matches tests a
 * ChoiceBasedReference against the description, and ModifyReference rewrites that reference's
 * container choices in place. For full names, the constructor also splits off the last segment as
 * TypeName and builds TypeCat from the rest, so the same description can address type references.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Model.Internal
{
    public class Cat
    {
        /// <summary>
        /// NoOp matches every reference, and ModifyReference has no case for its mode, so it leaves
        /// references unchanged; FromAny and Keep refer to this same instance.
        /// </summary>
        public static Cat NoOp = new Cat(CategoryDescriptionMode.NoOp, null, null, true);
        public static Cat FromAny = NoOp;
        public static Cat Keep = NoOp;

        public readonly CategoryDescriptionMode Mode;
        public readonly string FullCategory;
        public readonly string[] Categories;
        /// <summary>
        /// TypeName and TypeCat are set only when convertTypeAswell is true and a full category is
        /// given; otherwise they stay null.
        /// </summary>
        public NameAndVersion? TypeName { get; internal set; }
        public Cat TypeCat { get; internal set; }

        public Cat(CategoryDescriptionMode mode, string fullCategory, string[] categories, bool convertTypeAswell = true)
        {
            Mode = mode;
            FullCategory = fullCategory;
            Categories = categories;

            // Example: "A.B.C" gives TypeName "C" and TypeCat = From("A.B"), which in turn gets
            // TypeName "B" and TypeCat "A"; a single segment "C" gives only TypeName, so the
            // recursion stops there.
            if (convertTypeAswell && fullCategory != null)
            {
                var splitted = fullCategory.Split('.');
                TypeName = new NameAndVersion(splitted.LastOrDefault());
                if (splitted.Length > 1)
                {
                    TypeCat = Cat.From(string.Join(".", splitted.SkipLast(1)));
                }
            }
        }

        public static Cat From(string fullName, bool convertTypeAswell = true)
        {
            return new Cat(CategoryDescriptionMode.FullName, fullName, null, convertTypeAswell);
        }

        /// <summary>
        /// Materialises the sequence once so that later matching can enumerate it repeatedly.
        /// </summary>
        public static Cat From(IEnumerable<string> categories)
        {
            return new Cat(CategoryDescriptionMode.Categories, null, categories.ToArray());
        }

        public static Cat Containing(params string[] categories)
        {
            return new Cat(CategoryDescriptionMode.Categories, null, categories);
        }

        public static Cat To(string fullName)
        {
            return new Cat(CategoryDescriptionMode.FullName, fullName, null);
        }

        /// <summary>
        /// Builds the same Categories-mode description as From and Containing.
        /// </summary>
        public static Cat KeepThese(IEnumerable<string> categories)
        {
            return new Cat(CategoryDescriptionMode.Categories, null, categories.ToArray());
        }

        public static Cat KeepThese(params string[] categories)
        {
            return new Cat(CategoryDescriptionMode.Categories, null, categories);
        }

        /// <summary>
        /// Drop mode is only handled by ModifyReference; Matches throws NotImplementedException for
        /// it, so a Drop description can serve as a target but not as a source.
        /// </summary>
        public static Cat DropThese(IEnumerable<string> categories)
        {
            return new Cat(CategoryDescriptionMode.Drop, null, categories.ToArray());
        }

        public static Cat DropThese(params string[] categories)
        {
            return new Cat(CategoryDescriptionMode.Drop, null, categories);
        }

        /// <summary>
        /// A null string becomes NoOp, which matches any category and changes nothing.
        /// </summary>
        public static implicit operator Cat(string fullName)
        {
            if (fullName == null)
                return NoOp;

            return new Cat(CategoryDescriptionMode.FullName, fullName, null);
        }

        /// <summary>
        /// A FullName description compares its name exactly with the reference's
        /// LastCategoryFullName.
        /// </summary>
        internal bool Matches(ChoiceBasedReference reference)
        {
            switch (Mode)
            {
                case CategoryDescriptionMode.FullName:
                    return FullCategory == reference.LastCategoryFullName;
                case CategoryDescriptionMode.Categories:

                    string[] refCats;
                    // If any category choice is literally "Adaptive", each category choice's whole
                    // dotted string becomes one entry to compare against; otherwise the last full
                    // name is split into segments, e.g. "Primitive.Math" gives
                    // ["Primitive","Math"], which matches Categories {"Math"}.
                    if (reference.Categories.Any(c => c.DotSeparatedString == "Adaptive"))
                    {
                        refCats = reference.Categories.Select(c => c.DotSeparatedString).ToArray();
                    }
                    else if (reference.LastCategoryFullName is string lastCategory)
                    {
                        refCats = lastCategory.Split('.');
                    }
                    else
                    {
                        return false;
                    }
                    // Every listed category must appear; an empty list matches any reference that
                    // reached this point.
                    return Categories.All(c => refCats.Contains(c));
                case CategoryDescriptionMode.NoOp:
                    return true;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Mutates the reference in place. FullName replaces all container choices with one
        /// FullNameCategoryReference; Categories replaces them with one CategoryReference per entry
        /// and clears LastCategoryFullName; Drop removes only the listed containers.
        /// </summary>
        public void ModifyReference(ChoiceBasedReference reference)
        {
            switch (Mode)
            {
                case CategoryDescriptionMode.FullName:
                    reference.LastCategoryFullName = FullCategory;
                    reference.SetChoices(reference.Choices.Where(c => !(c is IContainerReference)).Append(new FullNameCategoryReference(FullCategory)));
                    break;
                case CategoryDescriptionMode.Categories:
                    reference.LastCategoryFullName = null;
                    reference.SetChoices(reference.Choices.Where(c => !(c is IContainerReference)).Concat(Categories.Select(c => new CategoryReference(c, false, ElementKind.Category))));
                    break;
                case CategoryDescriptionMode.Drop:
                    reference.LastCategoryFullName = null;
                    reference.SetChoices(reference.Choices.Where(c => !(c is IContainerReference cc) || !Categories.Contains(cc.DotSeparatedString)));
                    break;
            }
        }
    }
}
