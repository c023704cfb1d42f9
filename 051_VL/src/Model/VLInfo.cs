/*
 * Immutable metadata records: a plain summary, a tagged variant that adds remarks and tags, and a
 * document variant that adds authors, credits and two URIs. Each type serializes through
 * ObjectReader and ObjectWriter, keyed by property name. The reader constructors chain to the base
 * so the summary is read before derived properties, and each WriteTo calls the base first to keep
 * the same order. Every With method builds a new instance only when some value differs and
 * otherwise returns the same object, so callers can detect a change by reference.
 */
using System;
using System.Collections.Immutable;
using VL.Model.Serialization;

namespace VL.Model
{
    public class VLInfo : IObjectWriteable
    {
        public static readonly VLInfo Empty = new VLInfo(string.Empty);

        public string Summary { get; }

        public VLInfo(string summary)
        {
            Summary = summary;
        }

        internal VLInfo(ObjectReader reader)
        {
            Summary = reader.ReadProperty(nameof(Summary), default(string));
        }

        /// <summary>
        /// The interface method is explicit and forwards to the protected virtual WriteTo, so
        /// subclasses extend serialization by overriding it without exposing it publicly.
        /// </summary>
        void IObjectWriteable.WriteTo(ObjectWriter writer) => WriteTo(writer);

        protected virtual void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty(nameof(Summary), Summary, default(string));
        }

        /// <summary>
        /// With and WithSummary behave identically here. String != compares by value, so an equal
        /// summary returns this.
        /// </summary>
        public VLInfo With(string summary)
        {
            if (summary != Summary)
                return new VLInfo(summary);
            return this;
        }

        public VLInfo WithSummary(string value)
        {
            if (value != Summary)
                return new VLInfo(value);
            return this;
        }
    }

    public class VLTaggedInfo : VLInfo
    {
        /// <summary>
        /// new hides VLInfo.Empty so that this field is typed as the subclass. Both static fields
        /// exist separately, and VLInfo.Empty remains a plain VLInfo.
        /// </summary>
        public new static readonly VLTaggedInfo Empty = new VLTaggedInfo(string.Empty, string.Empty, ImmutableArray<string>.Empty);

        public string Remarks { get; }
        public ImmutableArray<string> Tags { get; }

        public VLTaggedInfo(string summary, string remarks, ImmutableArray<string> tags) : base(summary)
        {
            Remarks = remarks;
            Tags = tags;
        }

        internal VLTaggedInfo(ObjectReader reader) : base(reader) 
        { 
            Remarks = reader.ReadProperty(nameof(Remarks), default(string));
            // Tags is read as a flat range and frozen into an ImmutableArray, matching the flat
            // range that WriteTo writes.
            Tags = reader.ReadPropertyRange<string>(nameof(Tags)).ToImmutableArray();
        }

        protected override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty(nameof(Remarks), Remarks, default(string));
            writer.WritePropertyRangeFlat<ImmutableArray<string>, string>(nameof(Tags), Tags);
        }

        public VLTaggedInfo With(string summary, string remarks, ImmutableArray<string> tags)
        {
            // For ImmutableArray, != compares the underlying array reference, not the contents.
            // Passing a new array holding the same strings therefore still produces a new
            // instance.
            if (summary != Summary || remarks != Remarks || tags != Tags)
                return new VLTaggedInfo(summary, remarks, tags);
            return this;
        }

        /// <summary>
        /// These methods hide, rather than override, the base WithSummary. Calling WithSummary
        /// through a VLInfo-typed reference runs the base version, which yields a plain VLInfo
        /// without remarks or tags.
        /// </summary>
        public VLTaggedInfo WithSummary(string value)
        {
            if (value != Summary)
                return new VLTaggedInfo(value, Remarks, Tags);
            return this;
        }

        public VLTaggedInfo WithRemarks(string value)
        {
            if (value != Remarks)
                return new VLTaggedInfo(Summary, value, Tags);
            return this;
        }

        public VLTaggedInfo WithTags(ImmutableArray<string> value)
        {
            // Same reference comparison as in With: an array with equal contents but a different
            // backing array counts as a change.
            if (value != Tags)
                return new VLTaggedInfo(Summary, Remarks, value);
            return this;
        }
    }

    public class VLDocumentInfo : VLInfo
    {
        /// <summary>
        /// default(Uri) is null, so the empty document info has no license or project URL, while
        /// its three strings are empty.
        /// </summary>
        public new static readonly VLDocumentInfo Empty = new VLDocumentInfo(string.Empty, string.Empty, string.Empty, default(Uri), default(Uri));

        public string Authors { get; }
        public string Credits { get; }
        public Uri LicenseUrl { get; }
        public Uri ProjectUrl { get; }

        public VLDocumentInfo(string summary, string authors, string credits, Uri licenseUrl, Uri projectUrl) : base(summary) 
        {
            Authors = authors;
            Credits = credits;
            LicenseUrl = licenseUrl;
            ProjectUrl = projectUrl;
        }

        internal VLDocumentInfo(ObjectReader reader) : base(reader) 
        { 
            Authors = reader.ReadProperty(nameof(Authors), default(string));
            Credits = reader.ReadProperty(nameof(Credits), default(string));
            LicenseUrl = reader.ReadProperty(nameof(LicenseUrl), default(Uri));
            ProjectUrl = reader.ReadProperty(nameof(ProjectUrl), default(Uri));
        }

        protected override void WriteTo(ObjectWriter writer) 
        {
            base.WriteTo(writer);
            writer.WriteProperty(nameof(Authors), Authors, default(string));
            writer.WriteProperty(nameof(Credits), Credits, default(string));
            writer.WriteProperty(nameof(LicenseUrl), LicenseUrl, default(Uri));
            writer.WriteProperty(nameof(ProjectUrl), ProjectUrl, default(Uri));
        }

        public VLDocumentInfo With(string summary, string authors, string credits, Uri licenseUrl, Uri projectUrl)
        {
            // Uri's != operator compares by value, so two separate Uri objects for the same
            // address count as unchanged and this is returned.
            if (summary != Summary || authors != Authors || credits != Credits || licenseUrl != LicenseUrl || projectUrl != ProjectUrl)
                return new VLDocumentInfo(summary, authors, credits, licenseUrl, projectUrl);
            return this;
        }

        public VLDocumentInfo WithSummary(string value)
        {
            if (value != Summary)
                return new VLDocumentInfo(value, Authors, Credits, LicenseUrl, ProjectUrl);
            return this;
        }

        public VLDocumentInfo WithAuthors(string value)
        {
            if (value != Authors)
                return new VLDocumentInfo(Summary, value, Credits, LicenseUrl, ProjectUrl);
            return this;
        }

        public VLDocumentInfo WithCredits(string value)
        {
            if (value != Credits)
                return new VLDocumentInfo(Summary, Authors, value, LicenseUrl, ProjectUrl);
            return this;
        }

        public VLDocumentInfo WithLicenseUrl(Uri value)
        {
            // Null is an accepted value. Switching between null and a URI is detected by the
            // operator and creates a new instance.
            if (value != LicenseUrl)
                return new VLDocumentInfo(Summary, Authors, Credits, value, ProjectUrl);
            return this;
        }

        public VLDocumentInfo WithProjectUrl(Uri value)
        {
            if (value != ProjectUrl)
                return new VLDocumentInfo(Summary, Authors, Credits, LicenseUrl, value);
            return this;
        }
    }
}
