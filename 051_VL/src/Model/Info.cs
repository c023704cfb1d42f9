/*
 * Serialization helpers and an immutable base for descriptive metadata such as summary, remarks,
 * tags, authors, credits and project links. Each Read method accepts two stored layouts: a nested
 * "Info" property holding a TaggedInfo55, or separate flat properties. The Write methods produce
 * only the flat layout. Info55 is an immutable base that keeps a summary and an identity number.
 * Its With methods return a changed copy through the subclass's WithCore, and ToTaggedInfo55
 * converts any instance to the tagged form while keeping the same identity.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Immutable;
using System.Threading;
using VL.Core;
using VL.Model.Serialization;

namespace VL.Model
{
    using ImmutableObjectGraph;
    public static class WeakReferenceExtensions
    {
        /// <summary>
        /// Turns a failed TryGetTarget into null, so callers test the result for null instead of
        /// using the out pattern.
        /// </summary>
        public static T GetTarget<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                return target;
            }

            return default;
        }
    }


    /// <summary>
    /// Placeholder metadata: null summary and remarks and an empty (not default) tag array, so Tags
    /// can be enumerated safely.
    /// </summary>
    public class DummyTaggedInfo : ITaggedInfo
    {
        public string Remarks => null;

        public string Summary => null;

        public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;
    }

    public static class InfoHelpers
    {
        public static void ReadInfo(ObjectReader reader, out string summary, out string remarks,
            TaggedInfo55 info = null)
        {
            // A caller that has already read "Info" passes it in, so the property is not read
            // twice. Otherwise it is read here, with TaggedInfo55.Empty as the "absent" marker.
            info = info ?? reader.ReadProperty("Info", TaggedInfo55.Empty);
            if (info != TaggedInfo55.Empty)
            {
                summary = info.Summary;
                remarks = info.Remarks;
            }
            else
            {
                // Flat layout: when a property is missing, its value comes back as null.
                summary = reader.ReadProperty("Summary", default(string));
                remarks = reader.ReadProperty("Remarks", default(string));
            }
        }

        /// <summary>
        /// Maps "" to null, so an empty summary or remarks is written the same way as a missing
        /// one.
        /// </summary>
        static string NullIfEmpty(string s)
        {
            if (!String.IsNullOrEmpty(s))
                return s;
            else return
                    null;
        }

        public static void WriteInfo(this IInfo x, ObjectWriter writer)
        {
            writer.WriteProperty("Summary", NullIfEmpty(x.Summary));
            writer.WriteProperty("Remarks", NullIfEmpty(x.Remarks));
        }

        public static void ReadTaggedInfo(ObjectReader reader, out string summary, out string remarks,
            out ImmutableArray<string> tags, TaggedInfo55 info = null)
        {
            // Reads "Info" once and hands it to ReadInfo, which then skips its own read because
            // the argument is not null.
            info = info ?? reader.ReadProperty("Info", TaggedInfo55.Empty);
            ReadInfo(reader, out summary, out remarks, info);
            if (info != TaggedInfo55.Empty)
            {
                tags = info.Tags;
            }
            else
            {
                // Tags only come from the flat "Tags" range when no nested Info was stored.
                tags = reader.ReadPropertyRange<string>("Tags");
            }
        }

        public static void WriteTaggedInfo(this ITaggedInfo x, ObjectWriter writer)
        {
            WriteInfo(x, writer);
            // Tags are written flat after Summary and Remarks, which is the same layout the flat
            // branch of ReadTaggedInfo reads back.
            writer.WritePropertyRangeFlat("Tags", x.Tags);
        }

        public static void ReadDocumentInfo(ObjectReader reader, out string summary, out string authors, out string credits,
            out Uri licenseUrl, out Uri projectUrl, TaggedInfo55 info = null)
        {
            info = info ?? reader.ReadProperty("Info", TaggedInfo55.Empty);
            if (info != TaggedInfo55.Empty)
            {
                summary = info.Summary;
                authors = info.Authors;
                credits = info.Credits;
                licenseUrl = info.LicenseUrl;
                projectUrl = info.ProjectUrl;
            }
            else
            {
                summary = reader.ReadProperty("Summary", default(string));
                authors = reader.ReadProperty("Authors", default(string));
                credits = reader.ReadProperty("Credits", default(string));
                // URLs are stored as strings. A stored string that is not an absolute URI makes
                // the Uri constructor throw UriFormatException.
                var s = reader.ReadProperty("LicenseUrl", default(string));
                licenseUrl = s != null ? new Uri(s) : null;
                s = reader.ReadProperty("ProjectUrl", default(string));
                projectUrl = s != null ? new Uri(s) : null;
            }
        }

        /// <summary>
        /// Unlike WriteInfo, empty strings are written as they are and not turned into null. Null
        /// URLs are written as null through ?.ToString().
        /// </summary>
        internal static void WriteDocumentInfo(this Internal.Document x, ObjectWriter writer)
        {
            writer.WriteProperty("Summary", x.Summary);
            writer.WriteProperty("Authors", x.Authors);
            writer.WriteProperty("Credits", x.Credits);
            writer.WriteProperty("LicenseUrl", x.LicenseUrl?.ToString());
            writer.WriteProperty("ProjectUrl", x.ProjectUrl?.ToString());
        }

        /// <summary>
        /// One shared placeholder instance, so no new DummyTaggedInfo is created for each empty
        /// value.
        /// </summary>
        public static ITaggedInfo EmptyTaggedInfo = new DummyTaggedInfo();

    }
}

namespace VL.Model
{
    using ImmutableObjectGraph;
    #region Info
    public abstract class Info55 : IObjectWriteable
    {
        private readonly string summary;

        /// <summary>
        /// Reading constructor. It sets only the summary, so identity keeps its default of 0.
        /// </summary>
        public Info55(ObjectReader reader)
        {
            summary = reader.ReadProperty("Summary", default(string));
        }

        void IObjectWriteable.WriteTo(ObjectWriter writer) => WriteTo(writer);

        protected virtual void WriteTo(ObjectWriter writer)
        {
            writer.WriteProperty("Summary", Summary);
        }

        /// <summary>
        /// Counter shared by every Info55 subclass. It is only advanced through NewIdentity.
        /// </summary>
        static int lastIdentityProduced = 0;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly uint identity;

        protected Info55(uint identity, string summary, bool skipValidation)
        {
            this.identity = identity;
            this.summary = summary;
        }
        protected abstract Info55 WithCore(Optional<string> summary = default(Optional<string>));
        public string Summary => summary;
        protected internal uint Identity => identity;
        public virtual TaggedInfo55 ToTaggedInfo55(
          Optional<string> remarks = default(Optional<string>),
          Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
          Optional<string> authors = default(Optional<string>),
          Optional<string> credits = default(Optional<string>),
          Optional<Uri> licenseUrl = default(Optional<Uri>),
          Optional<Uri> projectUrl = default(Optional<Uri>))
        {
            // Reuses this instance only when its runtime type is exactly TaggedInfo55 (not a
            // subclass) and every argument that was given equals the current value. For example,
            // on an instance with Remarks "a", passing remarks "a" returns the same object. Tags
            // are compared with ImmutableArray's ==, which compares the underlying arrays, so
            // equal contents held in a different array still lead to a new instance.
            if (this is TaggedInfo55 taggedInfo55 && this.GetType().Equals(typeof(TaggedInfo55)) && (!remarks.IsDefined || (remarks.Value == taggedInfo55.Remarks && (!tags.IsDefined || (tags.Value == taggedInfo55.Tags && (!authors.IsDefined || (authors.Value == taggedInfo55.Authors && (!credits.IsDefined || (credits.Value == taggedInfo55.Credits && (!licenseUrl.IsDefined || (licenseUrl.Value == taggedInfo55.LicenseUrl && (!projectUrl.IsDefined || projectUrl.Value == taggedInfo55.ProjectUrl))))))))))))
            {
                return taggedInfo55;
            }

            // Builds a tagged copy that keeps this summary and Identity. The remaining values come
            // from the optionals.
            return TaggedInfo55.CreateWithIdentity(Summary, remarks, tags, authors, credits, licenseUrl, projectUrl, Identity);
        }

        public Info55 With(Optional<string> summary = default(Optional<string>))
        {
            return WithCore(summary);
        }

        /// <summary>
        /// Returns the same instance when the summary is unchanged (strings are compared by value),
        /// so an unchanged summary creates no copy.
        /// </summary>
        public Info55 WithSummary(string value) => value == summary ? this : With(summary: value);

        protected static uint NewIdentity()
        {
            // Interlocked gives distinct values even to concurrent callers. The first call returns
            // 1, the next 2, and so on. Once the counter passes int.MaxValue the int becomes
            // negative, and the uint cast gives 2147483648 upward.
            return (uint)Interlocked.Increment(ref lastIdentityProduced);
        }
    }
    #endregion
}
