/*
 * Defines containers and kinds of choices. A Decision holds a sequence of choices, and its generic
 * form presents them as one choice type. ActivateableChoice produces further choices on demand
 * through a function supplied at construction. NugetChoice wraps a NuGet package, taking its label
 * from the first word of the package's full name and its tags from the comma-separated tag string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using NuGet;

namespace VL.Model
{
    public class Decision
    {
        public IEnumerable<IChoice> Choices;

        public Decision() {}

        public Decision(IEnumerable<IChoice> newChoices)
        {
            this.Choices = newChoices;
        }
    }

    public class Decision<TChoice> : Decision
        where TChoice : class, IChoice
    {
        /// <summary>
        /// Cast is lazy, so an element that is not a TChoice throws only when it is reached during
        /// enumeration. If Choices is null, as after the parameterless constructor, calling Cast
        /// throws.
        /// </summary>
        new public IEnumerable<TChoice> Choices => base.Choices.Cast<TChoice>();
    
        public Decision() {}

        public Decision(IEnumerable<TChoice> newChoices)
        {
            base.Choices = newChoices;
        }
    }

    public class ActivateableChoice : Choice, IActivateableChoice
    {
        private Func<ActivateableChoice, IEnumerable<IChoice>> Activator;

        public ActivateableChoice(ElementKind kind, string label, string sortKey, Func<ActivateableChoice, IEnumerable<IChoice>> activator) : base(kind, label, sortKey)
        { 
            this.Activator = activator;
        }

        /// <summary>
        /// Each call runs the activator again with this choice as its argument, so results are not
        /// cached.
        /// </summary>
        public IEnumerable<IChoice> Unfold() => this.Activator(this);
    }

    public class NugetChoice : IChoice
    {
        public NugetChoice(IPackage package)
        {
            this.Package = package;
            // The label is the text before the first space of the package's full name.
            this.Label = this.Package.GetFullName().Split(' ').First();

            if (!String.IsNullOrWhiteSpace(this.Package.Tags))
            {
                // Tags are split on commas, empty entries are dropped and the rest are trimmed, so
                // "a, b,,c" gives a, b, c. An entry made only of spaces survives the split and
                // becomes an empty tag.
                this.Tags = Package.Tags.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToImmutableArray();
            }
            else
            {
                this.Tags = ImmutableArray<string>.Empty;
            }
        }

        public IPackage Package { get; }

        public bool Fixed => false;

        public bool IsPrimitive => false;

        public ElementKind Kind => ElementKind.FromNuget;

        public TextSpanList Label { get; }
        public ImmutableArray<string> Tags { get; }

        public string SortKey => this.Label;

        /// <summary>
        /// The clone wraps the same package and works out its label and tags again.
        /// </summary>
        public object Clone() => new NugetChoice(this.Package);
    }
}
