/*
 * Downloads a remote file to a local path. Each Update can start a download through
 * Advanced._Operations_.DownloadFile, which wraps the HttpClient task in an observable, and then
 * watches that observable for completion and errors. A ProgressReporter_C instance is passed to
 * the download as IProgress<float> and keeps the last reported value. The next Update reads that
 * value and outputs it while the downloading flip-flop is set. An error that arrives while the
 * stored CancellationTokenSource is cancelled is reported as a cancellation. Cancel and Dispose_
 * act on the token source stored by the last Update, so they only reach a download started
 * earlier.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.IO;
using VL.Lib.IO.Net;
using VL.Lib.Reactive;
using VL.Lib.Collections;
using VL.Lib.Experimental;

using _CoreLibBasics_.Control;
using _CoreLibBasics_.Primitive.Exception.Advanced;

using TogEdge = _CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr;
using FlipFlop = _CoreLibBasics_.Control.FlipFlop_CJjTkCTbntqL2s5d9CL0vC;
using UnitErrorHolder = _VL_Reactive_.Reactive.HoldLatestError_NZSiSuCpMvdPCnpJ1Mpmkx<System.Reactive.Unit>;


namespace _VL_HTTP_.IO.HTTP.FileDownloader
{
    #pragma warning disable 0067

    /// <summary>
    /// Holds the most recent progress value pushed into it, so the node can read it back on a later
    /// call.
    /// </summary>
    [Serializable]
    public class ProgressReporter_C : VLObject, IProgress<float>
    {
        /// <summary>
        /// Last value passed to Report_, starting at 0 from Create and CreateDefault; each report
        /// overwrites it rather than adding to it.
        /// </summary>
        public float Value;

        /// <summary>
        /// Forces a mutable context whatever the caller passes, so __With__ writes in place for
        /// every instance built here.
        /// </summary>
        public ProgressReporter_C(NodeContext context, uint identity, float Value)
            : base(context.WithIsImmutable(false), identity)
        {
            this.Value = Value;
        }

        /// <summary>
        /// The immutable branch would copy only when the value differs; with the context set by the
        /// constructor, the value is assigned in place and this same instance is returned.
        /// </summary>
        public ProgressReporter_C __With__(float Value)
        {
            if (Context.IsImmutable)
                return Value != this.Value ? new ProgressReporter_C(Context, Identity, Value) : this;

            this.Value = Value;
            return this;
        }

        [CreateNew]
        public static ProgressReporter_C Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            return new ProgressReporter_C(Node_Context, VLObject.NewIdentity(), 0f);
        }

        /// <summary>
        /// Reads without changing state; FileDownloaderNode.Update calls it first to get what was
        /// reported since the previous call.
        /// </summary>
        public ProgressReporter_C Update(out float Value_Out)
        {
            Value_Out = Value;
            return this;
        }

        /// <summary>
        /// Reached from the download through IProgress&lt;float&gt;.Report, and from
        /// FileDownloaderNode.Cancel to write ResetProgressValue.
        /// </summary>
        public ProgressReporter_C Report_(float Value_In)
        {
            Value = Value_In;
            return this;
        }

        [CreateDefault]
        public static ProgressReporter_C CreateDefault()
        {
            return new ProgressReporter_C(NodeContext.Default, VLObject.NewIdentity(), 0f);
        }

        /// <summary>
        /// Reads the value and then writes 0, so Value is 0 after this call whatever was reported
        /// before.
        /// </summary>
        public static ProgressReporter_C __RunProgressReporter(ProgressReporter_C Input_In)
        {
            float value;
            var reporter = Input_In.Update(out value);
            return reporter.Report_(0f);
        }

        /// <summary>
        /// Explicit implementation that routes the download's progress reports into Report_, so
        /// they land in the instance the node keeps.
        /// </summary>
        void IProgress<float>.Report(float value)
        {
            Report_(value);
        }
    }
}

namespace _VL_HTTP_.IO.HTTP
{
    #pragma warning disable 0067
    
    /// <summary>
    /// State of one downloader: each field holds a sub-node or value from the previous call and is
    /// replaced through __With__ at the end of Update and Cancel.
    /// </summary>
    [Serializable]
    public class FileDownloaderNode : VLObject, IDisposable
    {
        /// <summary>
        /// Two-element spread of 0 and the last reported progress, rebuilt on every Update; Switch
        /// picks from it by the downloading state.
        /// </summary>
        public Spread<float> ProgressInputs;
        public UnitErrorHolder ErrorHolder;
        public TogEdge ErrorEdge;
        public IObservable<System.Reactive.Unit> DownloadObservable;
        public FileDownloader.ProgressReporter_C ProgressReporter;
        public TogEdge DownloadEdge;
        public HoldLatest<System.Reactive.Unit> CompletionHolder;
        public FlipFlop IsDownloading;
        /// <summary>
        /// Token source of the current download: null until a download starts, and replaced by a
        /// fresh one on each new start.
        /// </summary>
        public CancellationTokenSource CancellationSource;

        /// <summary>
        /// Passed as the force flag to both TryDisposeCacheRegion calls in Update.
        /// </summary>
        public static bool CacheForceDispose = false;
        /// <summary>
        /// Value written into the progress reporter by Cancel.
        /// </summary>
        public static float ResetProgressValue = 0f;
        private static VL.Lib.IO.Path DefaultFilePath = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();

        public FileDownloaderNode(NodeContext context, uint identity, Spread<float> progressInputs, UnitErrorHolder errorHolder, TogEdge errorEdge, IObservable<System.Reactive.Unit> downloadObservable, FileDownloader.ProgressReporter_C progressReporter, TogEdge downloadEdge, HoldLatest<System.Reactive.Unit> completionHolder, FlipFlop isDownloading, CancellationTokenSource cancellationSource)
            : base(context, identity)
        {
            ProgressInputs = progressInputs;
            ErrorHolder = errorHolder;
            ErrorEdge = errorEdge;
            DownloadObservable = downloadObservable;
            ProgressReporter = progressReporter;
            DownloadEdge = downloadEdge;
            CompletionHolder = completionHolder;
            IsDownloading = isDownloading;
            CancellationSource = cancellationSource;
        }

        /// <summary>
        /// In an immutable context every field is compared by reference, and a new node is built
        /// only if one differs; otherwise the fields are overwritten and this instance is returned.
        /// </summary>
        public FileDownloaderNode __With__(Spread<float> progressInputs, UnitErrorHolder errorHolder, TogEdge errorEdge, IObservable<System.Reactive.Unit> downloadObservable, FileDownloader.ProgressReporter_C progressReporter, TogEdge downloadEdge, HoldLatest<System.Reactive.Unit> completionHolder, FlipFlop isDownloading, CancellationTokenSource cancellationSource)
        {
            if (Context.IsImmutable)
            {
                bool unchanged = ReferenceEquals(progressInputs, ProgressInputs)
                    && ReferenceEquals(errorHolder, ErrorHolder)
                    && ReferenceEquals(errorEdge, ErrorEdge)
                    && ReferenceEquals(downloadObservable, DownloadObservable)
                    && ReferenceEquals(progressReporter, ProgressReporter)
                    && ReferenceEquals(downloadEdge, DownloadEdge)
                    && ReferenceEquals(completionHolder, CompletionHolder)
                    && ReferenceEquals(isDownloading, IsDownloading)
                    && ReferenceEquals(cancellationSource, CancellationSource);
                return unchanged
                    ? this
                    : new FileDownloaderNode(Context, Identity, progressInputs, errorHolder, errorEdge, downloadObservable, progressReporter, downloadEdge, completionHolder, isDownloading, cancellationSource);
            }

            ProgressInputs = progressInputs;
            ErrorHolder = errorHolder;
            ErrorEdge = errorEdge;
            DownloadObservable = downloadObservable;
            ProgressReporter = progressReporter;
            DownloadEdge = downloadEdge;
            CompletionHolder = completionHolder;
            IsDownloading = isDownloading;
            CancellationSource = cancellationSource;
            return this;
        }

        /// <summary>
        /// Sub-nodes get their own sub-contexts, the completion holder is seeded with a default
        /// Unit, and no token source exists yet, so Cancel does nothing before the first download.
        /// </summary>
        [CreateNew]
        public static FileDownloaderNode Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var isDownloading = FlipFlop.Create(Node_Context.CreateSubContext(38559u));
            var errorHolder = UnitErrorHolder.Create<AdaptiveDefaults>(Node_Context.CreateSubContext(38576u), _CoreLibBasics_.Primitive.Exception.Advanced._Operations_.CreateDefault());
            var progressReporter = FileDownloader.ProgressReporter_C.Create(Node_Context.CreateSubContext(38274u));
            var completionHolder = new HoldLatest<System.Reactive.Unit>(default(System.Reactive.Unit));
            var errorEdge = TogEdge.Create(Node_Context.CreateSubContext(38665u));
            var downloadEdge = TogEdge.Create(Node_Context.CreateSubContext(38548u));
            return new FileDownloaderNode(Node_Context, VLObject.NewIdentity(),
                _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>(),
                errorHolder,
                errorEdge,
                _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.Reactive.Unit>(),
                progressReporter,
                downloadEdge,
                completionHolder,
                isDownloading,
                null);
        }

        /// <summary>
        /// Each call reads the last progress and may start a download. It then checks the current
        /// download observable for errors and completion, which drive the downloading flag and the
        /// two event outputs.
        /// </summary>
        public FileDownloaderNode Update(HttpClient Http_Client_In, string Remote_File_Url_In, VL.Lib.IO.Path File_Path_In, bool Download_In, out float Progress_Out, out bool On_Canceled_Out, out bool On_Completed_Out)
        {
            float reportedProgress;
            var progressReporter = ProgressReporter.Update(out reportedProgress);
            IProgress<float> progress = progressReporter;

            bool downloadTriggered, downloadReleased;
            var downloadEdge = DownloadEdge.Update(Download_In, out downloadTriggered, out downloadReleased);
            // Only the first out flag of DownloadEdge starts a download; the second one is not
            // used.
            bool startDownload = downloadTriggered;

            // Yields the observable kept from earlier calls, which is used unchanged whenever no
            // new download starts.
            var cachedObservable = VL.Lib.Primitive.IDisposableUtils.TryDisposeCacheRegion<IObservable<System.Reactive.Unit>>(DownloadObservable, startDownload, CacheForceDispose);
            // The previous download's token is signalled before its source is replaced, so the
            // older download is asked to stop when a new one begins.
            if (startDownload && CancellationSource != null)
                CancellationSource.Cancel();
            var cachedSource = VL.Lib.Primitive.IDisposableUtils.TryDisposeCacheRegion<CancellationTokenSource>(CancellationSource, startDownload, CacheForceDispose);

            IObservable<System.Reactive.Unit> download;
            CancellationTokenSource cancellationSource;
            if (startDownload)
            {
                bool clientAssigned, clientMissing;
                VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(Http_Client_In, out clientAssigned, out clientMissing);

                HttpClient client;
                // When no client is wired in, one shared HttpClient is created on first use and
                // reused for later downloads.
                if (clientMissing)
                    client = SingleInstanceHelper<HttpClient>.SingleInstance(false, () => new HttpClient());
                else
                    client = Http_Client_In;

                bool directoryCreated;
                // Creates the target's directory if needed and returns the path string passed to
                // the download.
                string filePath = _CoreLibBasics_.IO.Path._Operations_.MakeSureDirectoryExists((string)File_Path_In, out directoryCreated);

                cancellationSource = new CancellationTokenSource();
                // The reporter from this call is passed as IProgress<float>, so its reports reach
                // the Value read at the start of later Updates.
                download = Advanced._Operations_.DownloadFile(client, Remote_File_Url_In, filePath, progress, cancellationSource.Token);
            }
            else
            {
                // Without a new start, the previous download and its token source carry over, so
                // completion, errors and Cancel keep referring to them.
                download = cachedObservable;
                cancellationSource = cachedSource;
            }

            System.Exception error;
            string errorMessage;
            bool errorOccurred;
            // Watches the current download observable; errorOccurred feeds the edge detector
            // below.
            var errorHolder = ErrorHolder.Update<IObservable<System.Reactive.Unit>>(download, false, out error, out errorMessage, out errorOccurred);

            bool errorRaised, errorCleared;
            var errorEdge = ErrorEdge.Update(errorOccurred, out errorRaised, out errorCleared);

            // The flag is set in the same call that starts the download.
            var isDownloading = downloadTriggered ? IsDownloading.Set() : IsDownloading;

            var completionHolder = CompletionHolder;
            // completed comes from a HoldLatest that follows the same observable, which is
            // replaced whenever a new download starts.
            completionHolder.Update(download, false);
            System.Reactive.Unit completion;
            bool completed;
            completionHolder.GetData(out completion, out completed);

            bool sourceAssigned, sourceMissing;
            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(cancellationSource, out sourceAssigned, out sourceMissing);
            // True only when a source exists and its token was cancelled, for example by Cancel.
            bool cancellationRequested = sourceAssigned && cancellationSource.Token.IsCancellationRequested;

            // A cancelled task ends the observable with an error, so cancellation is recognised as
            // the error edge arriving while the token reports cancellation.
            bool canceled = errorRaised & cancellationRequested;
            // Either a finished download or a cancellation clears the downloading flag in this
            // same call.
            if (completed | canceled)
                isDownloading = isDownloading.Reset();

            bool downloading;
            isDownloading = isDownloading.GetState(out downloading);

            // Index 0 holds 0 and index 1 holds the last reported progress; the builder may reuse
            // ProgressInputs.
            var builder = CollectionBuilders.GetBuilder<float>(ProgressInputs, 2);
            builder.Add(0f);
            builder.Add(reportedProgress);
            var progressInputs = builder.Commit();

            // Example: while downloading, index 1 is chosen, so a reported 0.42 is output; once
            // the flag is reset, the output is 0 even if the reporter still holds 1.
            Progress_Out = _CoreLibBasics_.Control._Operations_.Switch<AdaptiveDefaults, float>(Convert.ToInt32(downloading), progressInputs);
            On_Canceled_Out = canceled;
            On_Completed_Out = completed;
            // All new sub-node states are stored together, so the next call sees this call's
            // download and token source.
            return __With__(progressInputs, errorHolder, errorEdge, download, progressReporter, downloadEdge, completionHolder, isDownloading, cancellationSource);
        }

        /// <summary>
        /// Resets the reporter and signals the stored token. The flag and event outputs change only
        /// on the next Update, where the error edge with a cancelled token raises On_Canceled_Out.
        /// </summary>
        public FileDownloaderNode Cancel()
        {
            bool sourceAssigned, sourceMissing;
            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(CancellationSource, out sourceAssigned, out sourceMissing);

            var progressReporter = ProgressReporter.Report_(ResetProgressValue);
            if (sourceAssigned)
                CancellationSource.Cancel();

            return __With__(ProgressInputs, ErrorHolder, ErrorEdge, DownloadObservable, progressReporter, DownloadEdge, CompletionHolder, IsDownloading, CancellationSource);
        }

        /// <summary>
        /// Cancels any running download before disposing its token source and the holders that
        /// follow the download observable.
        /// </summary>
        public FileDownloaderNode Dispose_()
        {
            bool sourceAssigned, sourceMissing;
            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(CancellationSource, out sourceAssigned, out sourceMissing);
            if (sourceAssigned)
            {
                CancellationSource.Cancel();
                CancellationSource.Dispose();
            }

            CompilationHelper.SafeDispose(ErrorHolder);
            CompilationHelper.SafeDispose(CompletionHolder);
            CompilationHelper.SafeDispose(CancellationSource);
            return this;
        }

        /// <summary>
        /// Uses the default context and default sub-nodes; the completion holder and token source
        /// start as null.
        /// </summary>
        [CreateDefault]
        public static FileDownloaderNode CreateDefault()
        {
            return new FileDownloaderNode(NodeContext.Default, VLObject.NewIdentity(),
                _VL_Collections_.Collections.Spread._Operations_.CreateDefault<float>(),
                UnitErrorHolder.CreateDefault<AdaptiveDefaults>(),
                TogEdge.CreateDefault(),
                _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.Reactive.Unit>(),
                FileDownloader.ProgressReporter_C.CreateDefault(),
                TogEdge.CreateDefault(),
                null,
                FlipFlop.CreateDefault(),
                null);
        }

        /// <summary>
        /// Runs one Update with no client, an empty URL, the default path and Download false, then
        /// calls Cancel on the result.
        /// </summary>
        public static FileDownloaderNode __RunFileDownloader(FileDownloaderNode Input_In)
        {
            var Http_Client_In = default( HttpClient );
            var Remote_File_Url_In = "";
            var File_Path_In = DefaultFilePath;
            var Download_In = default( bool );
            var Progress_Out = default( float );
            var On_Canceled_Out = default( bool );
            var On_Completed_Out = default( bool );


            var updated = Input_In.Update(Http_Client_In, Remote_File_Url_In, File_Path_In, Download_In, out Progress_Out, out On_Canceled_Out, out On_Completed_Out);
            return ( updated.Cancel() );
        }
        
        void IDisposable.Dispose()
        {
            Dispose_();
        }

        /// <summary>
        /// Supplies default values to the generic helpers that require an IAdaptiveCreateDefault
        /// type, such as the error holder's Create and Switch; each method returns its type's
        /// default.
        /// </summary>
        private struct AdaptiveDefaults :
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Reactive.Unit>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<float>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SplitterNode<System.Reactive.Unit>>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<HoldLatest<System.Reactive.Unit>>
        {
            public void CreateDefault(out System.Reactive.Unit Output)
            {
                Output = CompilationHelper.DEFAULT<System.Reactive.Unit>();
            }

            public void CreateDefault(out float Output)
            {
                Output = CompilationHelper.DEFAULT<float>();
            }

            public void CreateDefault(out SplitterNode<System.Reactive.Unit> Output)
            {
                Output = CompilationHelper.DEFAULT<SplitterNode<System.Reactive.Unit>>();
            }

            public void CreateDefault(out HoldLatest<System.Reactive.Unit> Output)
            {
                Output = CompilationHelper.DEFAULT<HoldLatest<System.Reactive.Unit>>();
            }
        }
    }
}

namespace _VL_HTTP_.IO.HTTP.Advanced
{
    #pragma warning disable 0067
    
    [Serializable]
    public static class _Operations_
    {
        /// <summary>
        /// The extension is invoked here, so the download task exists as soon as this method is
        /// called, not when the observable is subscribed. ToObservable then signals a Unit on
        /// success, or an error if the task fails or is cancelled.
        /// </summary>
        public static IObservable<System.Reactive.Unit> DownloadFile( HttpClient Client_In , string Url_In , string File_Path_In , IProgress<float> Progress_In , System.Threading.CancellationToken Cancellation_Token_In )
        {
            Task _DownloadFile_ = Client_In.DownloadFile( Url_In , File_Path_In , Progress_In , Cancellation_Token_In );
            System.IObservable<System.Reactive.Unit>       DONE_______ = _DownloadFile_.ToObservable();
            return ( DONE_______ );
        }
    }
}
