#pragma warning disable 436
namespace VL.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;
	using ImmutableObjectGraph;
	
	/// <summary>Immutable implementation of an AST.</summary>
	public class TaggedInfo55 : Info55
	{
		#region factories
	
		/// <summary>Constructs a instance with the specified values.</summary>
		/// <remarks>This constructor is meant for use with deserializers. Use the static Create factory methods for general construction of nodes.</remarks>
		[global::System.ObsoleteAttribute(@"This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public TaggedInfo55(string Summary, string Remarks, global::System.Collections.Immutable.ImmutableArray<string> Tags, string Authors, string Credits, global::System.Uri LicenseUrl, global::System.Uri ProjectUrl)
			: this(Info55.NewIdentity(), Summary, Remarks, Tags, Authors, Credits, LicenseUrl, ProjectUrl, skipValidation: false)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="TaggedInfo55"/> with the specified values.
		/// </summary>
		public static TaggedInfo55 Create(
			string summary,
			global::ImmutableObjectGraph.Optional<string> remarks = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> tags = default(global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>>),
			global::ImmutableObjectGraph.Optional<string> authors = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> credits = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> licenseUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> projectUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>))
		{
			// Fields left undefined fall back to the default template's values. A fresh identity
			// is always drawn, so two Create calls never share an identity even when all their
			// values match.
			return DefaultInstance.WithFactory(
				global::ImmutableObjectGraph.Optional.For(summary),
				global::ImmutableObjectGraph.Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
				global::ImmutableObjectGraph.Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
				global::ImmutableObjectGraph.Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)),
				global::ImmutableObjectGraph.Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)),
				global::ImmutableObjectGraph.Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)),
				global::ImmutableObjectGraph.Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)),
				global::ImmutableObjectGraph.Optional.For(Info55.NewIdentity()));
		}

		/// <summary>
		/// This value is used internally during deserialization.
		/// </summary>
		internal static TaggedInfo55 CreateWithIdentity(
			string summary,
			global::ImmutableObjectGraph.Optional<string> remarks = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> tags = default(global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>>),
			global::ImmutableObjectGraph.Optional<string> authors = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> credits = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> licenseUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> projectUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<uint> identity = default(global::ImmutableObjectGraph.Optional<uint>))
		{
			// Deserialized nodes pass their stored identity so references to them stay valid. A
			// new identity is drawn only when the caller supplies none.
			if (!identity.IsDefined)
			{
				identity = Info55.NewIdentity();
			}
			// Passing identity through WithFactory means the result differs from DefaultInstance
			// (identity 0) whenever identity is non-zero. So a new instance is built rather than
			// the shared template being returned.
			return DefaultInstance.WithFactory(
				global::ImmutableObjectGraph.Optional.For(summary),
				global::ImmutableObjectGraph.Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
				global::ImmutableObjectGraph.Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
				global::ImmutableObjectGraph.Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)),
				global::ImmutableObjectGraph.Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)),
				global::ImmutableObjectGraph.Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)),
				global::ImmutableObjectGraph.Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)),
				identity);
		}

		/// <summary>
		/// Scratch holder for default values. Fields it does not set keep their CLR default, so
		/// both URIs stay null.
		/// </summary>
		private struct Template
		{
			internal string Authors;
			internal string Credits;
			internal global::System.Uri LicenseUrl;
			internal global::System.Uri ProjectUrl;
			internal string Remarks;
			internal string Summary;
			internal global::System.Collections.Immutable.ImmutableArray<string> Tags;
		}
		#endregion

		#region default template

		/// <summary>An instance that serves as a template for default values.</summary>
		public static readonly TaggedInfo55 Empty = GetDefaultTemplate();
		/// <summary>
		/// This is a separate template instance from Empty. Factories compare against it and may
		/// return it when nothing differs, so it is hidden from the debugger.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly TaggedInfo55 DefaultInstance = GetDefaultTemplate();

		/// <summary>
		/// LicenseUrl and ProjectUrl are not assigned here, so the default template carries null
		/// URIs.
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template)
		{
			template.Summary = string.Empty;
			template.Remarks = string.Empty;
			template.Tags = global::System.Collections.Immutable.ImmutableArray<string>.Empty;
			template.Summary = string.Empty;
			template.Authors = string.Empty;
			template.Credits = string.Empty;
		}

		/// <summary>
		/// Built with identity 0 and validation skipped, so the template can exist before any
		/// identity is issued or any validation rule is satisfiable.
		/// </summary>
		private static TaggedInfo55 GetDefaultTemplate()
		{
			var template = default(Template);
			CreateDefaultTemplate(ref template);
			return new TaggedInfo55(
				identity: 0u,
				summary: template.Summary,
				remarks: template.Remarks,
				tags: template.Tags,
				authors: template.Authors,
				credits: template.Credits,
				licenseUrl: template.LicenseUrl,
				projectUrl: template.ProjectUrl,
				skipValidation: true);
		}
		#endregion

		private readonly string remarks;
		private readonly global::System.Collections.Immutable.ImmutableArray<string> tags;
		private readonly string authors;
		private readonly string credits;
		private readonly global::System.Uri licenseUrl;
		private readonly global::System.Uri projectUrl;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaggedInfo55"/> class.
		/// </summary>
		/// <param name="identity">The unique <see cref="Identity"/> of this instance.</param>
		/// <param name="summary">The initialized value for the <see cref="Summary"/> property.</param>
		/// <param name="remarks">The initialized value for the <see cref="Remarks"/> property.</param>
		/// <param name="tags">The initialized value for the <see cref="Tags"/> property.</param>
		/// <param name="authors">The initialized value for the <see cref="Authors"/> property.</param>
		/// <param name="credits">The initialized value for the <see cref="Credits"/> property.</param>
		/// <param name="licenseUrl">The initialized value for the <see cref="LicenseUrl"/> property.</param>
		/// <param name="projectUrl">The initialized value for the <see cref="ProjectUrl"/> property.</param>
		/// <param name="skipValidation">Receives whether validation can be skipped.</param>
		protected TaggedInfo55(
			uint identity,
			string summary,
			string remarks,
			global::System.Collections.Immutable.ImmutableArray<string> tags,
			string authors,
			string credits,
			global::System.Uri licenseUrl,
			global::System.Uri projectUrl,
			bool skipValidation)
			: base(identity, summary, skipValidation)
		{
			// Fields are assigned as given with no copying or null checks. Immutability relies on
			// string, Uri and ImmutableArray being immutable.
			this.remarks = remarks;
			this.tags = tags;
			this.authors = authors;
			this.credits = credits;
			this.licenseUrl = licenseUrl;
			this.projectUrl = projectUrl;
		}

		#region Constructor for deserialization
			/// <summary>
			/// Initializes a new instance of the <see cref="TaggedInfo55"/> class
			/// based on data coming from a reader.
			/// </summary>
			public TaggedInfo55(global::VL.Model.Serialization.ObjectReader reader)
				: base(reader)
			{
				// Property names must match those written in WriteTo, or round-tripped values come
				// back as their defaults.
				this.remarks = reader.ReadProperty<string>("Remarks", default, null);
				this.tags = reader.ReadPropertyRange<string>("Tags");
				this.authors = reader.ReadProperty<string>("Authors", default, null);
				this.credits = reader.ReadProperty<string>("Credits", default, null);
				this.licenseUrl = reader.ReadProperty<global::System.Uri>("LicenseUrl", default, null);
				this.projectUrl = reader.ReadProperty<global::System.Uri>("ProjectUrl", default, null);
			}
			
			/// <summary>
			/// The base class writes its own properties first. The order here mirrors the read
			/// order in the deserialization constructor.
			/// </summary>
			protected override void WriteTo(global::VL.Model.Serialization.ObjectWriter writer)
			{
				base.WriteTo(writer);
				writer.WriteProperty("Remarks", Remarks, default, null, false);
				// Tags are written flat as a range and read back with ReadPropertyRange under the
				// same name.
				writer.WritePropertyRangeFlat<global::System.Collections.Immutable.ImmutableArray<string>, string>("Tags", this.Tags);
				writer.WriteProperty("Authors", Authors, default, null, false);
				writer.WriteProperty("Credits", Credits, default, null, false);
				writer.WriteProperty("LicenseUrl", LicenseUrl, default, null, false);
				writer.WriteProperty("ProjectUrl", ProjectUrl, default, null, false);
			}
			#endregion

		/// <summary>Authors of this piece of software.</summary>
		public string Authors
		{
			get { return this.authors; }
		}

		/// <summary>Credits to other people that made this patch possible.</summary>
		public string Credits
		{
			get { return this.credits; }
		}

		/// <summary>Link to the license of this piece of software.</summary>
		public global::System.Uri LicenseUrl
		{
			get { return this.licenseUrl; }
		}

		/// <summary>Project website.</summary>
		public global::System.Uri ProjectUrl
		{
			get { return this.projectUrl; }
		}

		/// <summary>General information about the sketch on how to use it.</summary>
		public string Remarks
		{
			get { return this.remarks; }
		}

		/// <summary>List of words used in search.</summary>
		public global::System.Collections.Immutable.ImmutableArray<string> Tags
		{
			get { return this.tags; }
		}

		#region With methods
		/// <summary>
		/// Creates a new instance of <see cref="TaggedInfo55"/> that is prepopulated with the values from this instance,
		/// but with any specified values substituted.
		/// </summary>
		/// <returns>
		/// This instance if no changes would be made as a result of substituting the specified value(s).
		/// </returns>
		public TaggedInfo55 With(
			global::ImmutableObjectGraph.Optional<string> summary = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> remarks = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> tags = default(global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>>),
			global::ImmutableObjectGraph.Optional<string> authors = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> credits = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> licenseUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> projectUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>))
		{
			// This routes through the virtual WithCore so that derived types can return their own
			// type with their extra fields kept.
			return WithCore(summary, remarks, tags, authors, credits, licenseUrl, projectUrl);
		}

		/// <summary>Creates a new instance of <see cref="TaggedInfo55" /> with changes made to list of tags.</summary>
		/// <param name="values">The values to use to replace the existing collection.</param>
		/// <returns>An instance with the updated collection, or this instance if the new collection was identical to the existing one.</returns>
		public TaggedInfo55 WithTags(params string[] values)
		{
			// ResetContents replaces the whole collection. The With call then yields this instance
			// when the resulting array is unchanged.
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.ResetContents(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Creates a new instance of <see cref="TaggedInfo55" /> with changes made to list of tags.</summary>
		/// <param name="values">The values to use to replace the existing collection.</param>
		/// <returns>An instance with the updated collection, or this instance if the new collection was identical to the existing one.</returns>
		public TaggedInfo55 WithTags(global::System.Collections.Generic.IEnumerable<string> values)
		{
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.ResetContents(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>List of words used in search.</summary>
		/// <param name="value">The value to set on a new instance.</param>
		public TaggedInfo55 WithTags(global::System.Collections.Immutable.ImmutableArray<string> value)
		{
			// The ImmutableArray equality operator compares the underlying array reference, not
			// the elements. An element-wise equal but distinct array therefore still produces a
			// new instance.
			if (value == this.tags)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, default, optional, default, default, default, default);
		}

		/// <summary>Adds values to the list of tags.</summary>
		/// <param name="value">The value to add to the list.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 AddTag(string value)
		{
			// Duplicates are not filtered, so adding an existing tag appends a second copy.
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.Add(value);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Adds values to the list of tags.</summary>
		/// <param name="values">The values to add to the list.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 AddTags(params string[] values)
		{
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.AddRange(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Adds values to the list of tags.</summary>
		/// <param name="values">The values to add to the list.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 AddTags(global::System.Collections.Generic.IEnumerable<string> values)
		{
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.AddRange(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Removes a value from list of tags.</summary>
		/// <param name="value">The value to remove from the set.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 RemoveTag(string value)
		{
			// Removes only the first matching element. If the value is absent, the array is
			// unchanged and this instance is returned.
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.Remove(value);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Removes values from list of tags.</summary>
		/// <param name="values">The values to remove from the set.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 RemoveTags(params string[] values)
		{
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.RemoveRange(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Removes values from list of tags.</summary>
		/// <param name="values">The values to remove from the set.</param>
		/// <returns>
		/// A new instance of <see cref="TaggedInfo55" /> with changes made to its member collection;
		/// or this instance if no changes were made.
		/// </returns>
		public TaggedInfo55 RemoveTags(global::System.Collections.Generic.IEnumerable<string> values)
		{
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.RemoveRange(values);
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>Removes all values from list of tags.</summary>
		/// <returns>A new instance of <see cref="TaggedInfo55" /> with an empty collection.</returns>
		public TaggedInfo55 RemoveTags()
		{
			// Clearing an already empty list returns this instance, because WithFactory finds no
			// difference.
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> n12 = this.tags.Clear();
			return this.With(default, default, n12, default, default, default, default);
		}

		/// <summary>
		/// Creates a new instance of <see cref="TaggedInfo55"/> that is prepopulated with the values from this instance,
		/// but with any specified values substituted.
		/// </summary>
		/// <returns>
		/// This instance if no changes would be made as a result of substituting the specified value(s).
		/// </returns>
		protected override Info55 WithCore(
			global::ImmutableObjectGraph.Optional<string> summary = default(global::ImmutableObjectGraph.Optional<string>))
		{
			// The base-typed override forwards only the summary. The other fields keep this
			// instance's values, and the identity is left undefined, so it is preserved.
			return WithFactory(
				summary: summary);
		}

		/// <summary>Creates a new instance of <see cref="TaggedInfo55" /> with the specified summary.</summary>
		/// <param name="value">The value to set on a new instance.</param>
		/// <returns>A new instance of <see cref="TaggedInfo55" /> with the specified value set; or this instance, if <paramref name="value" /> matches the value of this instance.</returns>
		public TaggedInfo55 WithSummary(string value)
		{
			// The base implementation goes through the overridden WithCore, so the result is
			// always a TaggedInfo55 and the cast holds.
			return (TaggedInfo55)base.WithSummary(value);
		}

		/// <summary>General information about the sketch on how to use it.</summary>
		public TaggedInfo55 WithRemarks(string value)
		{
			// Strings compare by value here. An equal summary-free edit therefore costs no
			// allocation.
			if (value == this.remarks)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, optional, default, default, default, default, default);
		}

		/// <summary>Authors of this piece of software.</summary>
		public TaggedInfo55 WithAuthors(string value)
		{
			if (value == this.authors)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, default, default, optional, default, default, default);
		}

		/// <summary>Credits to other people that made this patch possible.</summary>
		public TaggedInfo55 WithCredits(string value)
		{
			if (value == this.credits)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, default, default, default, optional, default, default);
		}

		/// <summary>Link to the license of this piece of software.</summary>
		public TaggedInfo55 WithLicenseUrl(global::System.Uri value)
		{
			// Uri equality compares by value, so an equivalent but distinct Uri also returns this
			// instance.
			if (value == this.licenseUrl)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, default, default, default, default, optional, default);
		}

		/// <summary>Project website.</summary>
		public TaggedInfo55 WithProjectUrl(global::System.Uri value)
		{
			if (value == this.projectUrl)
			{
				return this;
			}

			var optional = global::ImmutableObjectGraph.Optional.For(value);
			return this.With(default, default, default, default, default, default, optional);
		}

		/// <summary>
		/// Creates a new instance of <see cref="TaggedInfo55"/> that is prepopulated with the values from this instance,
		/// but with any specified values substituted.
		/// </summary>
		/// <returns>
		/// This instance if no changes would be made as a result of substituting the specified value(s).
		/// </returns>
		protected virtual TaggedInfo55 WithCore(
			global::ImmutableObjectGraph.Optional<string> summary = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> remarks = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> tags = default(global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>>),
			global::ImmutableObjectGraph.Optional<string> authors = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> credits = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> licenseUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> projectUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>))
		{
			// The current identity is passed explicitly, so edits keep the node's identity and
			// only its values change.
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

		private TaggedInfo55 WithFactory(
			global::ImmutableObjectGraph.Optional<string> summary = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> remarks = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>> tags = default(global::ImmutableObjectGraph.Optional<global::System.Collections.Immutable.ImmutableArray<string>>),
			global::ImmutableObjectGraph.Optional<string> authors = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<string> credits = default(global::ImmutableObjectGraph.Optional<string>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> licenseUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<global::System.Uri> projectUrl = default(global::ImmutableObjectGraph.Optional<global::System.Uri>),
			global::ImmutableObjectGraph.Optional<uint> identity = default(global::ImmutableObjectGraph.Optional<uint>))
		{
			// A new instance is built only when at least one defined argument differs from the
			// current value. Otherwise the caller gets this same reference, which lets callers
			// detect "no change" by reference equality.
			if (identity.IsDefined && identity.Value != this.Identity ||
				summary.IsDefined && summary.Value != this.Summary ||
				remarks.IsDefined && remarks.Value != this.Remarks ||
				tags.IsDefined && tags.Value != this.Tags ||
				authors.IsDefined && authors.Value != this.Authors ||
				credits.IsDefined && credits.Value != this.Credits ||
				licenseUrl.IsDefined && licenseUrl.Value != this.LicenseUrl ||
				projectUrl.IsDefined && projectUrl.Value != this.ProjectUrl)
			{
				// Undefined arguments fall back to this instance's values. Validation runs on
				// every instance built this way, unlike the default template.
				return new TaggedInfo55(identity.GetValueOrDefault(this.Identity), summary.GetValueOrDefault(this.Summary), remarks.GetValueOrDefault(this.Remarks), tags.GetValueOrDefault(this.Tags), authors.GetValueOrDefault(this.Authors), credits.GetValueOrDefault(this.Credits), licenseUrl.GetValueOrDefault(this.LicenseUrl), projectUrl.GetValueOrDefault(this.ProjectUrl), skipValidation: false);
			}

			return this;
		}
		#endregion
	}
}
