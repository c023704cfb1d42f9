/*
 * Event argument types passed during solution updates, compilation and target compilation, each
 * carrying a cancellation token and a progress sink. LoadMessage is the progress payload: an
 * optional header, text and fraction.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// Every part is optional; ToString writes only the parts that are set.
    /// </summary>
    public class LoadMessage
    {
        public readonly string Header;
        public readonly string Text;
        public readonly float? Progress;

        public LoadMessage(string header = null, string text = null, float? progress = default)
        {
            Header = header;
            Text = text;
            Progress = progress;
        }

        /// <summary>
        /// Each present part goes on its own line. Progress uses the invariant "P" format, so 0.5f
        /// is written as "50.00 %".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (Header != null)
                sb.AppendLine(Header);
            if (Text != null)
                sb.AppendLine(Text);
            if (Progress.HasValue)
                sb.AppendLine(Progress.Value.ToString("P", CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Base for the update arguments, so handlers can observe cancellation and report progress the
    /// same way.
    /// </summary>
    public abstract class UpdateEventArgs : EventArgs
    {
        public readonly CancellationToken Token;
        public readonly IProgress<LoadMessage> Progress;

        public UpdateEventArgs(CancellationToken token, IProgress<LoadMessage> progress)
        {
            Token = token;
            Progress = progress;
        }
    }

    public class SolutionUpdateEventArgs : UpdateEventArgs
    {
        /// <summary>
        /// Unlike the other members, this property has a setter.
        /// </summary>
        public Solution Solution { get; set; }

        public SolutionUpdateKind Kind { get; }

        /// <summary>
        /// Null unless the creator passes a tracker; the constructor defaults it to null.
        /// </summary>
        internal ValueTracker ValueTracker { get; }

        internal SolutionUpdateEventArgs(CancellationToken token, IProgress<LoadMessage> progress, Solution solution, SolutionUpdateKind kind, ValueTracker valueTracker = null)
            : base(token, progress)
        {
            Solution = solution;
            Kind = kind;
            ValueTracker = valueTracker;
        }
    }

    public class CompilationUpdateEventArgs : UpdateEventArgs
    {
        public readonly Solution Solution;
        public readonly PreCompilation Compilation;
        /// <summary>
        /// Taken from the constructor's incremental flag.
        /// </summary>
        public readonly bool IsIncremental;

        public CompilationUpdateEventArgs(CancellationToken token, IProgress<LoadMessage> progress, Solution solution, PreCompilation compilation, bool incremental)
            : base(token, progress)
        {
            Solution = solution;
            Compilation = compilation;
            IsIncremental = incremental;
        }
    }

    public class TargetCompilationUpdateEventArgs : UpdateEventArgs
    {
        public readonly ITargetCompilation Compilation;

        public TargetCompilationUpdateEventArgs(CancellationToken token, IProgress<LoadMessage> progress, ITargetCompilation compilation)
            : base(token, progress)
        {
            Compilation = compilation;
        }
    }
}
