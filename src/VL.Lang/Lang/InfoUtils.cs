using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;

namespace VL.Lang
{
    /// <summary>
    /// Summary, remarks and tags of symbols that are only looked at when shown (read once, on first use).
    /// </summary>
    public static class InfoUtils
    {
        public static ITaggedInfo CreateInfo(Func<string> summary, Func<string> remarks, Func<ImmutableArray<string>> tags = null)
            => new LazyInfo(summary, remarks, tags);

        /// <summary>
        /// Tags as the user types them: separated by spaces (as documents stored them). Further tags are appended,
        /// each tag once.
        /// </summary>
        public static ImmutableArray<string> ParseTags(string tags, IEnumerable<string> moreTags = null)
        {
            var parsed = (tags ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return parsed.Concat(moreTags ?? Enumerable.Empty<string>()).Distinct().ToImmutableArray();
        }

        sealed class LazyInfo : ITaggedInfo
        {
            readonly Lazy<string> summary;
            readonly Lazy<string> remarks;
            readonly Lazy<ImmutableArray<string>> tags;

            public LazyInfo(Func<string> summary, Func<string> remarks, Func<ImmutableArray<string>> tags)
            {
                this.summary = new Lazy<string>(summary ?? (() => null));
                this.remarks = new Lazy<string>(remarks ?? (() => null));
                this.tags = new Lazy<ImmutableArray<string>>(tags ?? (() => ImmutableArray<string>.Empty));
            }

            public string Summary => summary.Value;
            public string Remarks => remarks.Value;
            public ImmutableArray<string> Tags => tags.Value.IsDefault ? ImmutableArray<string>.Empty : tags.Value;
        }
    }
}
