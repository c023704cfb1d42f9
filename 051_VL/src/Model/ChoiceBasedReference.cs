/*
 * Base class for references that hold an immutable list of choices and single out one as the main
 * choice, from which Name, Kind, Label and SortKey are read. Subclasses pick the main choice in
 * FetchMainChoice, which runs whenever choices are replaced or removed, and on additions only
 * while the main choice is still the DummyChoice placeholder. The class also remembers the
 * dependency and category where the reference was last resolved, writes both alongside the
 * choices, and shows them in GetBigInfoString.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;

using VL.Model.Serialization;

namespace VL.Model
{
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class ChoiceBasedReference : IChoiceBasedSymbolReference, IObjectWriteable, ICloneable
    {
        public ImmutableArray<IChoice> Choices { get; private set; } = ImmutableArray<IChoice>.Empty;

        /// <summary>
        /// Comparisons against this placeholder use Choice value equality, so any choice of kind
        /// None with a default name and Fixed false counts as the placeholder.
        /// </summary>
        protected static readonly Choice DummyChoice = new Choice(ElementKind.None, default(NameAndVersion)); //needed at init, overwritten quickly
        private Choice FMainChoice = DummyChoice;

        public string LastDependency;
        public string LastCategoryFullName;
        /// <summary>
        /// The symbol source (file) the reference was last resolved in; kept in memory only.
        /// </summary>
        public string LastSymbolSource;

        public ChoiceBasedReference()
        {
        }

        /// <summary>
        /// AddChoices calls the abstract FetchMainChoice here, before any derived constructor body
        /// has run.
        /// </summary>
        public ChoiceBasedReference(IEnumerable<IChoice> choices)
        {
            this.AddChoices(choices);
        }

        /// <summary>
        /// The same choice instances are added, not clones.
        /// </summary>
        public ChoiceBasedReference(ChoiceBasedReference other)
        {
            AddChoices(other.Choices);

            LastCategoryFullName = other.LastCategoryFullName;
            LastDependency = other.LastDependency;
            LastSymbolSource = other.LastSymbolSource;
        }

        public abstract object Clone();

        internal ChoiceBasedReference(ObjectReader reader)
        {
            ReadFrom(reader);
        }

        internal virtual IEnumerable<IChoice> ReadChoices(ObjectReader reader)
        {
            return reader.ReadRange<IChoice>();
        }

        internal virtual IEnumerable<IChoice> GetFlattenedChoices() => Choices;

        /// <summary>
        /// When no LastDependency property exists, a LastSymbolSource property is read into
        /// LastDependency instead.
        /// </summary>
        public virtual void ReadFrom(ObjectReader reader)
        {
            LastCategoryFullName = reader.ReadProperty<string>(nameof(LastCategoryFullName), null)?.Intern();

            LastDependency = reader.ReadProperty<string>(nameof(LastDependency), null)?.Intern() ??
                             reader.ReadProperty<string>("LastSymbolSource", null)?.Intern();

            AddChoices(ReadChoices(reader));
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            if (!string.IsNullOrEmpty(LastCategoryFullName))
                writer.WriteProperty(nameof(LastCategoryFullName), LastCategoryFullName);
            if (!string.IsNullOrEmpty(LastDependency))
                writer.WriteProperty(nameof(LastDependency), LastDependency);

            // Choices go through GetFlattenedChoices, so a subclass can write a different list
            // than Choices.
            writer.WriteRange(GetFlattenedChoices());
        }

        /// <summary>
        /// Setting swaps main choices: the first element equal to the old one under Choice equality
        /// is removed, and the new one is appended at the end.
        /// </summary>
        internal Choice MainChoice
        {
            get => FMainChoice;
            set
            {
                if (FMainChoice != DummyChoice)
                {
                    Choices = Choices.Remove(FMainChoice);
                }

                FMainChoice = value;

                if (FMainChoice != DummyChoice)
                {
                    Choices = Choices.Add(value);
                }
            }
        }

        public NameAndVersion Name
        {
            get => MainChoice.Name;
            set
            {
                // Builds a new main choice with the current Kind, so renaming also moves the main
                // choice to the end of Choices.
                MainChoice = new Choice(Kind, value);
            }
        }

        public virtual ElementKind Kind => MainChoice.Kind;

        public TextSpanList Label => MainChoice.Label;
        public string SortKey => MainChoice.SortKey;
        public IEnumerable<IContainerReference> Categories => Choices.OfType<IContainerReference>();

        protected void RefreshMainChoice()
        {
            FMainChoice = FetchMainChoice();
        }

        protected abstract Choice FetchMainChoice();

        /// <summary>
        /// Both branches add; the main choice is looked up again only while it is still the
        /// placeholder, so adding a better candidate later does not change it.
        /// </summary>
        public void AddChoice(IChoice choice)
        {
            if (MainChoice != DummyChoice)
            {
                Choices = Choices.Add(choice);
            }
            else
            {
                Choices = Choices.Add(choice);
                RefreshMainChoice();
            }
        }

        public void SetChoices(IEnumerable<IChoice> newChoices)
        {
            Choices = Choices.Clear();
            Choices = Choices.AddRange(newChoices);
            RefreshMainChoice();
        }

        public void InsertChoice(int index, IChoice choice)
        {
            if (MainChoice != DummyChoice)
            {
                Choices = Choices.Insert(index, choice);
            }
            else
            {
                Choices = Choices.Insert(index, choice);
                RefreshMainChoice();
            }
        }

        public void AddChoices(IEnumerable<IChoice> choices)
        {
            if (MainChoice != DummyChoice)
            {
                Choices = Choices.AddRange(choices);
            }
            else
            {
                Choices = Choices.AddRange(choices);
                RefreshMainChoice();
            }
        }

        /// <summary>
        /// Removal always refreshes, so removing the main choice makes FetchMainChoice pick
        /// another.
        /// </summary>
        public void RemoveChoice(IChoice choice)
        {
            Choices = Choices.Remove(choice);
            RefreshMainChoice();
        }

        public void SyncToSymbol(VL.Lang.Symbols.ICategorizableSymbol symbol, VL.Lang.Symbols.LayerEntry foundVia)
        {
            if (symbol == null)
                return;

            // LastCategoryFullName becomes null when no parent category is found;
            // foundVia.IsForeign is passed on to that lookup.
            var symbolCategory = VL.Lang.Symbols.SymbolExtensions.GetParentCategory(symbol, foundVia.IsForeign);
            LastCategoryFullName = symbolCategory?.FullName;
            LastDependency = foundVia.Dependency.Identifier;
        }

        public override string ToString()
        {
            return $"ref:[{string.Join("|", Choices)}]";
        }

        public virtual string DebugInfo
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Appends the last-seen lines only when at least one value is known, e.g. "Foo", then
        /// "last seen via" and "  dependency: D" on new lines.
        /// </summary>
        internal string GetBigInfoString(string compactRendering)
        {
            var info = compactRendering;
            if (this.LastCategoryFullName != null || this.LastDependency != null)
            {
                info += Environment.NewLine + "last seen via";
                if (this.LastDependency != null)
                    info += Environment.NewLine + "  dependency: " + this.LastDependency;
                if (this.LastCategoryFullName != null)
                    info += Environment.NewLine + "  category: " + this.LastCategoryFullName;
            }
            return info;
        }
    }
}
