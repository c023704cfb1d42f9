/*
 * Models references to categories: CategoryReference is a named Choice that can point to an outer
 * CategoryReference, forming a chain from innermost to outermost, while FullNameCategoryReference
 * holds a whole dotted path in one ID string. A CategoryReference label is built from that chain
 * through Choice's cached Label, unless SyncLabelToSymbol has already stored a label taken from a
 * resolved symbol category. Choice caches the first computed label and never calls ComputeLabel
 * again, so SyncLabelToSymbol must run before Label is first read. Both types read back the same
 * property names they write.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using VL.Lang.Symbols;
using VL.Model.Serialization;

namespace VL.Model
{
    public class CategoryReference : Choice, ISymbolReference, IContainerReference
    {
        /// <summary>
        /// Shared predefined top-level categories with no outer reference; every user of one of
        /// these fields gets the same instance.
        /// </summary>
        public static readonly IContainerReference Primitive = new CategoryReference("Primitive");
        public static readonly IContainerReference Collections = new CategoryReference("Collections");
        public static readonly IContainerReference Control = new CategoryReference("Control");
        public static readonly IContainerReference _2D = new CategoryReference("2D");
        public static readonly IContainerReference _3D = new CategoryReference("3D");
        public static readonly IContainerReference Color = new CategoryReference("Color");
        public static readonly IContainerReference IO = new CategoryReference("IO");

        /// <summary>
        /// Label produced by SyncLabelToSymbol; when set, ComputeLabel returns it in preference to
        /// the name-based label.
        /// </summary>
        TextSpanList LabelIncludingymbolInfo;

        public CategoryReference(string name, bool directParent = false, ElementKind kind = ElementKind.Category)
            : base(kind, name)
        {
            this.NeedsToBeDirectParent = directParent;
        }

        public CategoryReference(string name, CategoryReference outer, bool directParent = false, bool isGlobal = false)
            : this(name, directParent, ElementKind.Category)
        {
            this.OuterCategoryReference = outer;
            this.IsGlobal = isGlobal;
        }

        /// <summary>
        /// Copies name, flags and the synced label; the outer reference object is shared with
        /// other, not cloned.
        /// </summary>
        public CategoryReference(CategoryReference other)
            : this(other.Name, other.OuterCategoryReference, other.NeedsToBeDirectParent, other.IsGlobal)
        {
            this.LabelIncludingymbolInfo = other.LabelIncludingymbolInfo;
        }

        /// <summary>
        /// Reads the outer reference as a nested CategoryReference, so a whole chain is restored
        /// recursively; missing flags default to false and a missing outer reference to null.
        /// </summary>
        internal CategoryReference(ObjectReader reader)
            : base(reader)
        {
            this.NeedsToBeDirectParent = reader.ReadProperty(nameof(NeedsToBeDirectParent), false);
            this.IsGlobal = reader.ReadProperty(nameof(IsGlobal), false);
            this.OuterCategoryReference = reader.ReadProperty<CategoryReference>(nameof(OuterCategoryReference), null);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);

            writer.WriteProperty(nameof(NeedsToBeDirectParent), NeedsToBeDirectParent, false);
            writer.WriteProperty(nameof(IsGlobal), IsGlobal, false);
            writer.WriteProperty(nameof(OuterCategoryReference), OuterCategoryReference, null);
        }

        public override object Clone()
        {
            return new CategoryReference(this);
        }

        public CategoryReference OuterCategoryReference { get; set; }

        public bool NeedsToBeDirectParent
        {
            get;
            set;
        }

        public bool IsGlobal { get; set; }

        /// <summary>
        /// Accessed through IChoice, the sort key is the full label text such as
        /// "Collections.Spread", not the name-based SortKey that Choice computes.
        /// </summary>
        string IChoice.SortKey => Label;

        /// <summary>
        /// Order of precedence: synced label, then empty text for a blank name, then the bare name
        /// when there is no named outer reference, else the outer label, a dot and the name. For
        /// "Spread" with outer "Collections" this gives "Collections.Spread"; the outer's Label
        /// recurses up its own chain.
        /// </summary>
        protected override TextSpanList ComputeLabel()
        {
            if (LabelIncludingymbolInfo != null)
                return LabelIncludingymbolInfo;

            if (string.IsNullOrWhiteSpace(Name))
                return "";

            if (OuterCategoryReference == null || string.IsNullOrWhiteSpace(OuterCategoryReference.Name))
                return (string)Name;

            return $"{OuterCategoryReference.Label}.{Name}";
        }


        /// <summary>
        /// Walks the outer reference chain and the symbol's parent categories in step, prefixing
        /// symbol category names, so the visible part has as many leading segments as the shorter
        /// chain allows. Example: name "Spread", one outer reference, symbol parents Collections,
        /// Foo, root: the loop yields "Collections.Spread" and stops at Foo. With prefix the
        /// remaining ancestors become a dimmed leading "Foo."; without it a dimmed trailing "
        /// [Foo]". If the walk already reached the root and prefix is false, the stored label stays
        /// unchanged.
        /// </summary>
        public void SyncLabelToSymbol(Category category, bool prefix = false)
        {
            var sb = new StringBuilder(Name);
            var currentCategory = OuterCategoryReference;
            var currentSymbolCategory = category.ParentCategory;

            while (currentCategory != null && !currentSymbolCategory.IsRoot)
            {
                sb.Insert(0, currentSymbolCategory.Name + ".");
                currentCategory = currentCategory.OuterCategoryReference;
                currentSymbolCategory = currentSymbolCategory.ParentCategory;
            }

            if (prefix)
            {
                var tsb = new TextSpanBuilder(sb.ToString());
                sb = new StringBuilder();
                while (!currentSymbolCategory.IsRoot)
                {
                    sb.Insert(0, currentSymbolCategory.Name + ".");
                    currentSymbolCategory = currentSymbolCategory.ParentCategory;
                }

                tsb.Insert(0, TextSpan.DimmedSpan(sb.ToString()));
                LabelIncludingymbolInfo = tsb.ToTextSpan();
            }

            //symbol category root
            else if (!currentSymbolCategory.IsRoot)
            {
                var tsb = new TextSpanBuilder(sb.ToString());
                sb = new StringBuilder(currentSymbolCategory.Name);
                currentSymbolCategory = currentSymbolCategory.ParentCategory;
                while (!currentSymbolCategory.IsRoot)
                {
                    sb.Insert(0, currentSymbolCategory.Name + ".");
                    currentSymbolCategory = currentSymbolCategory.ParentCategory;
                }

                sb.Insert(0, " [");
                sb.Append("]");

                tsb.Add(TextSpan.DimmedSpan(sb.ToString()));
                LabelIncludingymbolInfo = tsb.ToTextSpan();
            }
        }

        /// <summary>
        /// Unlike Label, uses only Name values and ignores any synced label: the chain is pushed
        /// innermost first and popped outermost first, joined by dots, so outer "Collections" and
        /// self "Spread" give "Collections.Spread".
        /// </summary>
        public string DotSeparatedString
        {
            get
            {
                var categories = new Stack<CategoryReference>(capacity: 1);

                var current = this;
                var sb = new StringBuilder();
                while (current != null)
                {
                    categories.Push(current);
                    current = current.OuterCategoryReference;
                }

                while (categories.Count > 0)
                {
                    sb.Append(categories.Pop().Name);

                    if (categories.Count > 0)
                        sb.Append(".");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Chosen by static type, so it is used when both operands are typed CategoryReference; a
        /// null left side equals only a null right side.
        /// </summary>
        public static bool operator ==(CategoryReference a, CategoryReference b)
        {
            if (a is object)
                return a.Equals(b);
            else
                return b is null;
        }

        public static bool operator !=(CategoryReference a, CategoryReference b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CategoryReference);
        }

        /// <summary>
        /// Outer references are compared through the == operator above, so whole chains are
        /// compared recursively; labels and synced labels play no part.
        /// </summary>
        public bool Equals(CategoryReference other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            if (other is null)
                return false;

            return Kind == other.Kind && Name == other.Name && Fixed == other.Fixed && OuterCategoryReference == other.OuterCategoryReference && IsGlobal == other.IsGlobal && NeedsToBeDirectParent == other.NeedsToBeDirectParent;
        }

        /// <summary>
        /// Consistent with Equals because equal references must have equal names.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a category by a single full ID string instead of a chain; the ID serves as label,
    /// dotted string and sort key, and is serialized under "ID".
    /// </summary>
    public class FullNameCategoryReference : ISymbolReference, IContainerReference, IObjectWriteable
    {
        global::System.Collections.Immutable.ImmutableArray<string> global::VL.Model.IChoice.Tags => global::VL.Model.IChoiceDefaults.Tags(this);

        public readonly string ID;

        public ElementKind Kind
            => ElementKind.FullCategory;

        public TextSpanList Label => ID;

        public string DotSeparatedString => ID;

        public bool Fixed { get; set; }

        public bool Extra { get; set; }

        public string SortKey => Label;

        public bool Favor => false;

        public int? Weight => null;

        public FullNameCategoryReference(string id)
        {
            ID = id;
        }

        internal FullNameCategoryReference(ObjectReader reader)
        {
            ID = reader.ReadProperty("ID", default(string));
        }

        public void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty("ID", ID);
        }

        public object Clone()
        {
            return new FullNameCategoryReference(ID);
        }
    }
}
