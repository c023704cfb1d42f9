/*
 * Wraps a NuGet package as a choice of kind NugetPackage. It is labelled with the text before the
 * first space of the package's full name and sorted by that label.
 */
using NuGet;
using System;
using System.Linq;

namespace VL.Model
{
    public class NugetChoice : IChoice
    {
        public IPackage Package { get; }

        public NugetChoice(IPackage package)
        {
            this.Package = package;
            Label = (TextSpanList)Package.GetFullName().Split(' ').First();
        }

        #region IChoice Members

        public bool Fixed => false;

        public bool IsPrimitive => false;

        public ElementKind Kind => ElementKind.NugetPackage;

        public TextSpanList Label { get; }

        public string SortKey => (string)this.Label;

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The clone wraps the same package and derives its label again.
            return new NugetChoice(this.Package);
        }

        #endregion
    }
}
