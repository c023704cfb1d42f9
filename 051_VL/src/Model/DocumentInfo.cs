/*
 * Holds document metadata (authors, credits, license and project URLs) in readonly fields on top
 * of Info, which supplies the identity and summary. Create, CreateWithIdentity, With and the
 * single-property With methods all end in WithFactory, which compares the requested values with
 * the current ones and either returns the same instance or builds a new one. The Create methods
 * start from a hidden default instance with empty strings and null URLs, so any omitted argument
 * takes those values. The reader constructor and WriteTo handle the four added properties after
 * the base data, keyed by property name.
 */
using ImmutableObjectGraph;
using System;
using VL.Core;
using VL.Model.Serialization;

namespace VL.Model
{
    using ImmutableObjectGraph;
    public class DocumentInfo : Info
    {
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public DocumentInfo(string Summary, string Authors, string Credits, Uri LicenseUrl, Uri ProjectUrl)
            : this(Info.NewIdentity(), Summary, Authors, Credits, LicenseUrl, ProjectUrl, false) { }

        /// <summary>
        /// Shared by every construction path; skipValidation is passed through to the base and is
        /// true only for the default template built below.
        /// </summary>
        protected DocumentInfo(uint identity, string summary, string authors, string credits, Uri licenseUrl, Uri projectUrl, bool skipValidation)
            : base(identity, summary, skipValidation)
        {
            this.authors = authors;
            this.credits = credits;
            this.licenseUrl = licenseUrl;
            this.projectUrl = projectUrl;
        }

        /// <summary>
        /// A separate instance from DefaultInstance but with the same content: identity 0, empty
        /// summary, authors and credits, and null URLs.
        /// </summary>
        public static readonly DocumentInfo Empty = GetDefaultTemplate();

        private readonly string authors;
        
        private readonly string credits;
        
        private readonly Uri licenseUrl;
        
        private readonly Uri projectUrl;

        public string Authors
        {
            get { return this.authors; }
        }

        public string Credits
        {
            get { return this.credits; }
        }

        public Uri LicenseUrl
        {
            get { return this.licenseUrl; }
        }

        public Uri ProjectUrl
        {
            get { return this.projectUrl; }
        }

        /// <summary>
        /// Each call draws a fresh identity, and unspecified optionals fall back to
        /// DefaultInstance's values. A null summary is still wrapped as defined, so it differs from
        /// the default's empty string and yields a new instance.
        /// </summary>
        public static DocumentInfo Create(
            string summary,
            Optional<string> authors = default(Optional<string>),
            Optional<string> credits = default(Optional<string>),
            Optional<Uri> licenseUrl = default(Optional<Uri>),
            Optional<Uri> projectUrl = default(Optional<Uri>))
        {
            var identity = Optional.For(Info.NewIdentity());
            return DefaultInstance.WithFactory(
                Optional.For(summary), 
                Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), 
                Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), 
                Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), 
                Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), 
                identity);
        }

        /// <summary>
        /// Dispatches through the virtual WithCore so a derived type's override decides what gets
        /// built; undefined arguments keep the current values.
        /// </summary>
        public DocumentInfo With(
            Optional<string> summary = default(Optional<string>),
            Optional<string> authors = default(Optional<string>),
            Optional<string> credits = default(Optional<string>),
            Optional<Uri> licenseUrl = default(Optional<Uri>),
            Optional<Uri> projectUrl = default(Optional<Uri>))
        {
            return WithCore(summary, authors, credits, licenseUrl, projectUrl);
        }

        public DocumentInfo WithAuthors(string value)
        {
            // String == compares by value, so setting the same text returns this unchanged instead
            // of allocating.
            if (value == this.Authors)
                return this;
            else
                return With(authors: Optional.For(value));
        }

        public DocumentInfo WithCredits(string value)
        {
            if (value == this.Credits)
                return this;
            else
                return With(credits: Optional.For(value));
        }

        public DocumentInfo WithLicenseUrl(Uri value)
        {
            // Uri overloads ==, so an equal address with a different reference still counts as
            // unchanged.
            if (value == this.LicenseUrl)
                return this;
            else
                return With(licenseUrl: Optional.For(value));
        }

        public DocumentInfo WithProjectUrl(Uri value)
        {
            if (value == this.ProjectUrl)
                return this;
            else
                return With(projectUrl: Optional.For(value));
        }

        /// <summary>
        /// Hides the base method only to narrow the return type. The cast holds as long as the base
        /// result comes from the WithCore override below, which always yields a DocumentInfo.
        /// </summary>
        public new DocumentInfo WithSummary(string value)
        {
            return (DocumentInfo)base.WithSummary(value);
        }

        /// <summary>
        /// Same as Create, except that a supplied identity is kept; for example, passing 42
        /// produces an instance whose Identity is 42. A new identity is drawn only when none is
        /// given.
        /// </summary>
        internal static DocumentInfo CreateWithIdentity(
            string summary,
            Optional<string> authors = default(Optional<string>),
            Optional<string> credits = default(Optional<string>),
            Optional<Uri> licenseUrl = default(Optional<Uri>),
            Optional<Uri> projectUrl = default(Optional<Uri>),
            Optional<uint> identity = default(Optional<uint>))
        {
            if (!identity.IsDefined) identity = Info.NewIdentity();
            return DefaultInstance.WithFactory(
                Optional.For(summary), 
                Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), 
                Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), 
                Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), 
                Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), 
                identity);
        }

        /// <summary>
        /// Leaves identity undefined, so WithFactory keeps the current Identity while replacing
        /// only the summary.
        /// </summary>
        protected override Info WithCore(Optional<string> summary = default(Optional<string>))
        {
            return WithFactory(summary: summary);
        }

        protected virtual DocumentInfo WithCore(
            Optional<string> summary = default(Optional<string>),
            Optional<string> authors = default(Optional<string>),
            Optional<string> credits = default(Optional<string>),
            Optional<Uri> licenseUrl = default(Optional<Uri>),
            Optional<Uri> projectUrl = default(Optional<Uri>))
        {
            // Passing the current Identity explicitly never counts as a change, so only the five
            // data values decide whether a new instance is made.
            return WithFactory(summary: summary, authors: authors, credits: credits, licenseUrl: licenseUrl, projectUrl: projectUrl, identity: Optional.For(Identity));
        }
        
        /// <summary>
        /// Leaves LicenseUrl and ProjectUrl at their default null.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Summary = string.Empty;
            template.Authors = string.Empty;
            template.Credits = string.Empty;
        }
        
        private static DocumentInfo GetDefaultTemplate()
        {
            Template template = default(Template);
            CreateDefaultTemplate(ref template);
            // Identity 0 and skipValidation true apply only to this template instance.
            return new DocumentInfo(0, template.Summary, template.Authors, template.Credits, template.LicenseUrl, template.ProjectUrl, true);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly DocumentInfo DefaultInstance = GetDefaultTemplate();

        /// <summary>
        /// For example, if this has Authors "A", passing authors "A" returns this, while passing
        /// "B" builds a new instance with Authors "B" and every other field copied, with validation
        /// on. With no arguments defined, the result is always this.
        /// </summary>
        private DocumentInfo WithFactory(
            Optional<string> summary = default(Optional<string>),
            Optional<string> authors = default(Optional<string>),
            Optional<string> credits = default(Optional<string>),
            Optional<Uri> licenseUrl = default(Optional<Uri>),
            Optional<Uri> projectUrl = default(Optional<Uri>),
            Optional<uint> identity = default(Optional<uint>))
        {
            if ((identity.IsDefined && identity.Value != this.Identity)
                || (summary.IsDefined && summary.Value != this.Summary)
                || (authors.IsDefined && authors.Value != this.Authors)
                || (credits.IsDefined && credits.Value != this.Credits)
                || (licenseUrl.IsDefined && licenseUrl.Value != this.LicenseUrl)
                || (projectUrl.IsDefined && projectUrl.Value != this.ProjectUrl))
            {
                return new DocumentInfo(
                    identity.GetValueOrDefault(Identity),
                    summary.GetValueOrDefault(Summary),
                    authors.GetValueOrDefault(Authors),
                    credits.GetValueOrDefault(Credits),
                    licenseUrl.GetValueOrDefault(LicenseUrl),
                    projectUrl.GetValueOrDefault(ProjectUrl),
                    false);
            }
            else
            {
                return this;
            }
        }
        /// <summary>
        /// A mutable scratch holder that CreateDefaultTemplate fills in by ref before its fields
        /// are copied into the readonly instance.
        /// </summary>
        private struct Template
        {
            internal string Authors;
            internal string Credits;
            internal Uri LicenseUrl;
            internal Uri ProjectUrl;
            internal string Summary;
        }

        internal DocumentInfo(ObjectReader reader)
            : base(reader)
        {
            // A property missing from the stream reads as null; the base constructor has already
            // read the inherited data.
            this.authors = reader.ReadProperty<string>(nameof(Authors), default(string));
            this.credits = reader.ReadProperty<string>(nameof(Credits), default(string));
            this.licenseUrl = reader.ReadProperty<Uri>(nameof(LicenseUrl), default(Uri));
            this.projectUrl = reader.ReadProperty<Uri>(nameof(ProjectUrl), default(Uri));
        }

        /// <summary>
        /// Writes the base data first, then the same four names the reader constructor reads, so a
        /// written instance reads back with equal values.
        /// </summary>
        protected override void WriteTo(ObjectWriter writer)
		{
			base.WriteTo(writer);
            writer.WriteProperty(nameof(Authors), this.Authors, default(string));
            writer.WriteProperty(nameof(Credits), this.Credits, default(string));
            writer.WriteProperty(nameof(LicenseUrl), this.LicenseUrl, default(Uri));
            writer.WriteProperty(nameof(ProjectUrl), this.ProjectUrl, default(Uri));
		}
    }
}
