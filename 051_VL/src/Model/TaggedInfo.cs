/*
 * Immutable metadata record that extends Info with remarks, tags, authors, credits and two URLs,
 * and that can be read from and written to the model's serialized form. An instance is never
 * changed in place: the tag helpers, With and the per-field With methods for these fields reach
 * WithFactory, which returns the same instance when nothing differs and otherwise builds a new
 * one. Edits keep the current Identity, while Create and CreateWithIdentity start from
 * DefaultInstance with a fresh or given identity. Unset optional arguments fall back to
 * DefaultInstance's values: empty strings, an empty tag array and null URLs.
 */
using VL.Model;
using VL.Model.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ImmutableObjectGraph;
using VL.Lang.PublicAPI;

namespace VL.Model
{
   /// <summary>
   /// Info with general purpose tags and descriptions.
   /// </summary>
   public class TaggedInfo : Info
   {
       private readonly string remarks;
       private readonly ImmutableArray<string> tags;
       private readonly string authors;
       private readonly string credits;
       private readonly Uri licenseUrl;
       private readonly Uri projectUrl;

       /// <summary>
       /// Base Info data is read first, then the six own fields; absent strings and URLs become
       /// null, and the tags are built from the range stored under "Tags".
       /// </summary>
       public TaggedInfo(ObjectReader reader)
           : base(reader)
       {
           this.remarks = reader.ReadProperty<string>("Remarks", default(string));
           this.tags = reader.ReadPropertyRange<string>("Tags").ToImmutableArray();
           this.authors = reader.ReadProperty<string>("Authors", default(string));
           this.credits = reader.ReadProperty<string>("Credits", default(string));
           this.licenseUrl = reader.ReadProperty<Uri>("LicenseUrl", default(Uri));
           this.projectUrl = reader.ReadProperty<Uri>("ProjectUrl", default(Uri));
      }

      /// <summary>
      /// Base data goes first, then the own fields under the same names the reader constructor
      /// looks up.
      /// </summary>
      protected override void WriteTo(ObjectWriter writer)
      {
          base.WriteTo(writer);
          writer.WriteProperty<string>("Remarks", Remarks, default(string));
          writer.WritePropertyRangeFlat<ImmutableArray<string>, string>("Tags", Tags);
          writer.WriteProperty<string>("Authors", Authors, default(string));
          writer.WriteProperty<string>("Credits", Credits, default(string));
          writer.WriteProperty<Uri>("LicenseUrl", LicenseUrl, default(Uri));
          writer.WriteProperty<Uri>("ProjectUrl", ProjectUrl, default(Uri));
      }
      /// <summary>
      /// Template and fallback source for Create and CreateWithIdentity; Empty is built separately
      /// by the same method, so the two are distinct instances with equal content and identity 0.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private static readonly TaggedInfo DefaultInstance = GetDefaultTemplate();
      public static readonly TaggedInfo Empty = GetDefaultTemplate();
      /// <summary>
      /// Scratch values filled by CreateDefaultTemplate; the two URL fields stay null because
      /// nothing assigns them.
      /// </summary>
      private struct Template
      {
          internal string Authors;
          internal string Credits;
          internal Uri LicenseUrl;
          internal Uri ProjectUrl;
          internal string Remarks;
          internal string Summary;
          internal ImmutableArray<string> Tags;
      }
      /// <summary>
      /// Draws a fresh identity and passes skipValidation as false to the base.
      /// </summary>
      [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
      public TaggedInfo(string Summary, string Remarks, ImmutableArray<string> Tags, string Authors, string Credits, Uri LicenseUrl, Uri ProjectUrl)
          : this(NewIdentity(), Summary, Remarks, Tags, Authors, Credits, LicenseUrl, ProjectUrl, false)
      {
      }
      /// <summary>
      /// Stores the values as given; identity and the skipValidation flag go to the Info base.
      /// </summary>
      protected TaggedInfo(uint identity, string summary, string remarks, ImmutableArray<string> tags, string authors, string credits, Uri licenseUrl, Uri projectUrl, bool skipValidation)
          : base(identity, summary, skipValidation)
      {
          this.remarks = remarks;
          this.tags = tags;
          this.authors = authors;
          this.credits = credits;
          this.licenseUrl = licenseUrl;
          this.projectUrl = projectUrl;
      }
      public string Authors { get { return this.authors; } }
      public string Credits { get { return this.credits; } }
      public Uri LicenseUrl { get { return this.licenseUrl; } }
      public Uri ProjectUrl { get { return this.projectUrl; } }
      public string Remarks { get { return this.remarks; } }
      public ImmutableArray<string> Tags { get { return this.tags; } }
      /// <summary>
      /// Unset arguments take DefaultInstance's values. Because a fresh identity is passed,
      /// WithFactory builds a new instance unless that identity and all values equal
      /// DefaultInstance's.
      /// </summary>
      public static TaggedInfo Create(string summary, Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<string> authors = default(Optional<string>), Optional<string> credits = default(Optional<string>), Optional<Uri> licenseUrl = default(Optional<Uri>), Optional<Uri> projectUrl = default(Optional<Uri>))
      {
          var identity = NewIdentity();
          return DefaultInstance.WithFactory(Optional.For(summary), Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), Optional.For<uint>(identity));
      }
      /// <summary>
      /// ImmutableArray.Add always returns a new array, so a new instance with the same identity
      /// results; duplicate tags are allowed.
      /// </summary>
      public TaggedInfo AddTag(string value)
      {
          return this.With(tags: this.tags.Add(value));
      }

      public TaggedInfo AddTags(IEnumerable<string> values)
      {
          return this.With(tags: this.tags.AddRange(values));
      }

      public TaggedInfo AddTags(params string[] values)
      {
          return this.With(tags: this.tags.AddRange(values));
      }

      /// <summary>
      /// ImmutableArray.Remove drops only the first equal tag and returns the same array when none
      /// is found, in which case WithFactory hands back this instance.
      /// </summary>
      public TaggedInfo RemoveTag(string value)
      {
          return this.With(tags: this.tags.Remove(value));
      }

      public TaggedInfo RemoveTags()
      {
          return this.With(tags: this.tags.Clear());
      }

      public TaggedInfo RemoveTags(params string[] values)
      {
          return this.With(tags: this.tags.RemoveRange(values));
      }

      public TaggedInfo RemoveTags(IEnumerable<string> values)
      {
          return this.With(tags: this.tags.RemoveRange(values));
      }

      /// <summary>
      /// Unset arguments keep the current values; the call goes through the virtual WithCore.
      /// </summary>
      public TaggedInfo With(Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<string> authors = default(Optional<string>), Optional<string> credits = default(Optional<string>), Optional<Uri> licenseUrl = default(Optional<Uri>), Optional<Uri> projectUrl = default(Optional<Uri>))
      {
          return this.WithCore(summary, remarks, tags, authors, credits, licenseUrl, projectUrl);
      }

      /// <summary>
      /// An equal value returns this without a rebuild; strings compare by content, and the Uri
      /// variants below use Uri's equality operator.
      /// </summary>
      public TaggedInfo WithAuthors(string value)
      {
          if (value == this.authors)
              return this;

          return this.With(authors: value);
      }

      public TaggedInfo WithCredits(string value)
      {
          if (value == this.credits)
              return this;

          return this.With(credits: value);
      }

      public TaggedInfo WithLicenseUrl(Uri value)
      {
          if (value == this.licenseUrl)
              return this;

          return this.With(licenseUrl: value);
      }

      public TaggedInfo WithProjectUrl(Uri value)
      {
          if (value == this.projectUrl)
              return this;

          return this.With(projectUrl: value);
      }

      public TaggedInfo WithRemarks(string value)
      {
          if (value == this.remarks)
              return this;

          return this.With(remarks: value);
      }

      /// <summary>
      /// Hides the base method to return TaggedInfo; the cast expects the base call to reach the
      /// WithCore override below, which builds a TaggedInfo.
      /// </summary>
      public new TaggedInfo WithSummary(string value)
      {
          return (TaggedInfo)base.WithSummary(value);
      }

      public TaggedInfo WithTags(params string[] values)
      {
          return this.With(tags: this.tags.ResetContents(values));
      }

      /// <summary>
      /// ImmutableArray equality compares the backing array, not the elements, so a different array
      /// with equal contents still yields a new instance.
      /// </summary>
      public TaggedInfo WithTags(ImmutableArray<string> value)
      {
          if (value == this.tags)
              return this;

          return this.With(tags: value);
      }

      public TaggedInfo WithTags(IEnumerable<string> values)
      {
          return this.With(tags: this.tags.ResetContents(values));
      }

      /// <summary>
      /// A caller-given identity is kept; a new one is drawn only when none is supplied.
      /// </summary>
      internal static TaggedInfo CreateWithIdentity(string summary, Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<string> authors = default(Optional<string>), Optional<string> credits = default(Optional<string>), Optional<Uri> licenseUrl = default(Optional<Uri>), Optional<Uri> projectUrl = default(Optional<Uri>), Optional<uint> identity = default(Optional<uint>))
      {
          if (!identity.IsDefined)
              identity = NewIdentity();

          return DefaultInstance.WithFactory(Optional.For(summary), Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), identity);
      }

      /// <summary>
      /// Passes only summary, leaving identity undefined, so WithFactory keeps the current one.
      /// </summary>
      protected override Info WithCore(Optional<string> summary = default(Optional<string>))
      {
          return WithFactory(
              summary: summary);
      }

      /// <summary>
      /// Passes the current Identity explicitly, so edits keep identity and the identity check in
      /// WithFactory never forces a rebuild by itself.
      /// </summary>
      protected virtual TaggedInfo WithCore(Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<string> authors = default(Optional<string>), Optional<string> credits = default(Optional<string>), Optional<Uri> licenseUrl = default(Optional<Uri>), Optional<Uri> projectUrl = default(Optional<Uri>))
      {
          return WithFactory(
              summary: summary,
              remarks: remarks,
              tags: tags,
              authors: authors,
              credits: credits,
              licenseUrl: licenseUrl,
              projectUrl: projectUrl,
              identity: Identity);
      }



      /// <summary>
      /// Builds an instance with identity 0 and validation skipped, from the template's values.
      /// </summary>
      private static TaggedInfo GetDefaultTemplate()
      {
          var template = new Template();
          CreateDefaultTemplate(ref template);
          return new TaggedInfo(0U, template.Summary, template.Remarks, template.Tags, template.Authors, template.Credits, template.LicenseUrl, template.ProjectUrl, true);
      }

      private static void CreateDefaultTemplate(ref Template template)
      {
          template.Summary = string.Empty;
          template.Remarks = string.Empty;
          template.Tags = ImmutableArray<string>.Empty;
          template.Summary = string.Empty;
          template.Authors = string.Empty;
          template.Credits = string.Empty;
      }

      /// <summary>
      /// A rebuild happens only if at least one defined argument differs from the current value;
      /// undefined arguments keep the current values. Example: WithFactory(remarks: Remarks)
      /// returns this, while WithFactory(remarks: "x") when Remarks is "" returns a new instance
      /// with every other field copied and skipValidation false. Tags compare by backing array, as
      /// in WithTags.
      /// </summary>
      private TaggedInfo WithFactory(Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<string> authors = default(Optional<string>), Optional<string> credits = default(Optional<string>), Optional<Uri> licenseUrl = default(Optional<Uri>), Optional<Uri> projectUrl = default(Optional<Uri>), Optional<uint> identity = default(Optional<uint>))
      {
          if ((identity.IsDefined && identity.Value != this.Identity) || (summary.IsDefined && summary.Value != this.Summary) || (remarks.IsDefined && remarks.Value != this.Remarks) || (tags.IsDefined && tags.Value != this.Tags) || (authors.IsDefined && authors.Value != this.Authors) || (credits.IsDefined && credits.Value != this.Credits) || (licenseUrl.IsDefined && licenseUrl.Value != this.LicenseUrl) || (projectUrl.IsDefined && projectUrl.Value != this.ProjectUrl))
          {
              return new TaggedInfo(identity.GetValueOrDefault(this.Identity), summary.GetValueOrDefault(this.Summary), remarks.GetValueOrDefault(this.Remarks), tags.GetValueOrDefault(this.Tags), authors.GetValueOrDefault(this.Authors), credits.GetValueOrDefault(this.Credits), licenseUrl.GetValueOrDefault(this.LicenseUrl), projectUrl.GetValueOrDefault(this.ProjectUrl), false);
          }

          return this;
      }
   }
}
