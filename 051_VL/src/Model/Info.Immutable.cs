/*
 * An immutable info record holding a summary string and a numeric identity. It offers copy-style
 * With methods, conversion to TaggedInfo, and reading and writing under the key Summary. No
 * instance is ever modified: With and WithSummary delegate to the subclass's WithCore, which
 * returns another object. Warning CS0108, about members hiding inherited ones, is switched off for
 * the file.
 */
#pragma warning disable 108

using System;
using System.Collections.Immutable;
using ImmutableObjectGraph;

using SC = System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace VL.Model
{
	using VL.Model.Serialization;
	public abstract class Info : IObjectWriteable
	{
		protected abstract Info WithCore(Optional<string> summary = default(Optional<string>));
		public Info(VL.Model.Serialization.ObjectReader reader)
		{
			// The same null is passed as the third argument here and in WriteTo for the Summary
			// key.
			summary = reader.ReadProperty<string>("Summary", null);
		}

		void global::VL.Model.Serialization.IObjectWriteable.WriteTo(global::VL.Model.Serialization.ObjectWriter writer)
		{
			WriteTo(writer);
		}

		protected virtual void WriteTo(VL.Model.Serialization.ObjectWriter writer)
		{
			writer.WriteProperty<string>("Summary", Summary, null);
		}


		protected Info(uint identity, string summary, bool skipValidation)
		{
			this.identity = identity;
			this.summary = summary;
		}
		private readonly string summary;
		public string Summary
		{
			get
			{
				return summary;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly uint identity;
		protected internal uint Identity { get { return this.identity; } }

		public virtual TaggedInfo ToTaggedInfo(ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<string>>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>))
		{
			var taggedInfo = this as TaggedInfo;
			// Reuses this only when it is exactly a TaggedInfo, not a subclass, and every optional
			// argument is either undefined or equal to the current value. Tags compare with
			// ImmutableArray's ==, which checks the underlying array reference rather than the
			// items.
			if (taggedInfo != null && this.GetType().Equals(typeof(TaggedInfo)))
				if (!remarks.IsDefined || remarks.Value == taggedInfo.Remarks)
					if (!tags.IsDefined || tags.Value == taggedInfo.Tags)
						if (!authors.IsDefined || authors.Value == taggedInfo.Authors)
							if (!credits.IsDefined || credits.Value == taggedInfo.Credits)
								if (!licenseUrl.IsDefined || licenseUrl.Value == taggedInfo.LicenseUrl)
									if (!projectUrl.IsDefined || projectUrl.Value == taggedInfo.ProjectUrl)
										return taggedInfo;

			// Otherwise builds a new TaggedInfo with the current summary and the same identity
			// number.
			return TaggedInfo.CreateWithIdentity(this.Summary, remarks, tags, authors, credits, licenseUrl, projectUrl, (uint)this.Identity);
		}

		public Info With
		(
			ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>)
		)
		{
			return WithCore(summary: summary);
		}

		public Info WithSummary(string value)
		{
			// Returns the same instance when the summary is unchanged. String == compares text, so
			// an equal but separate string also avoids a copy.
			if (value == this.summary)
				return this;

			return this.With(summary: value);
		}

		private static int lastIdentityProduced;

		protected static uint NewIdentity()
		{
			// Interlocked.Increment gives concurrent callers distinct numbers. The first call
			// returns 1, and past int.MaxValue the counter wraps to int.MinValue, which the uint
			// cast turns into 2147483648.
			return (uint)Interlocked.Increment(ref Info.lastIdentityProduced);
		}
	}
}
