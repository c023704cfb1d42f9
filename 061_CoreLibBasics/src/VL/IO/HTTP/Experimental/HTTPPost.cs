/*
 * Models an HTTP POST node whose request runs off the calling frame and whose last completed
 * result is held across frames. Create builds the async task and a HoldLatest seeded with an empty
 * result. Each Update builds the request input only when Refresh_In is set and hands the work to
 * the async task. It then reads the latest finished result from HoldLatest and, on completion,
 * replaces the stored status, header and body. The method ends with With, so the stored outputs
 * carry over to later frames that have no new completion.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.IO;
using VL.Lib.Primitive;
using VL.Lib.Reactive;
using Result = System.Tuple<string, string, VL.Lib.Collections.Spread<byte>>;

namespace VL.IO.HTTP.Experimental
{
    /// <summary>
    /// Status, Header and Body hold the outputs of the last completed request; Update reports them
    /// unchanged on frames where nothing completes.
    /// </summary>
    [Serializable]
    public class HTTPPost : VLObject, IDisposable
    {
        public static string URL = "http://www.xroxy.com/proxy-port.htm";
        public static string note = "use SetProxy if you need a proxy";

        /// <summary>
        /// Empty status, header and byte tuple built through Witness; it seeds HoldLatest so
        /// GetData has a value before the first request finishes.
        /// </summary>
        private static Result InitialResult = _CoreLibBasics_.Primitive.Tuple__3_Items.Advanced._Operations_.CreateDefault<Witness, string, string, Spread<byte>>();
        /// <summary>
        /// Body reported when reading the response throws.
        /// </summary>
        private static Spread<byte> EmptyBytes = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<byte>();

        public AsyncTask<Result> asyncTask;
        public HoldLatest<Result> holdLatest;
        public IResourceProvider<Stream> Body;
        public string Header;
        public string Status;

        public HTTPPost(NodeContext context, uint identity, AsyncTask<Result> asyncTask, HoldLatest<Result> holdLatest, IResourceProvider<Stream> Body, string Header, string Status)
            : base(context, identity)
        {
            this.asyncTask = asyncTask;
            this.holdLatest = holdLatest;
            this.Body = Body;
            this.Header = Header;
            this.Status = Status;
        }

        /// <summary>
        /// In an immutable context it returns this when every argument matches (references for
        /// objects, value equality for strings), otherwise a copy with the same Identity; in a
        /// mutable context it overwrites the fields and returns this.
        /// </summary>
        public HTTPPost With(AsyncTask<Result> asyncTask, HoldLatest<Result> holdLatest, IResourceProvider<Stream> Body, string Header, string Status)
        {
            if (Context.IsImmutable)
            {
                var unchanged = ReferenceEquals(asyncTask, this.asyncTask)
                                && ReferenceEquals(holdLatest, this.holdLatest)
                                && ReferenceEquals(Body, this.Body)
                                && Header == this.Header
                                && Status == this.Status;
                return unchanged ? this : new HTTPPost(Context, Identity, asyncTask, holdLatest, Body, Header, Status);
            }

            this.asyncTask = asyncTask;
            this.holdLatest = holdLatest;
            this.Body = Body;
            this.Header = Header;
            this.Status = Status;
            return this;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static HTTPPost Create(NodeContext Node_Context)
        {
            // HoldLatest starts at InitialResult, so a read before any completion yields empty
            // status, header and bytes.
            var holdLatest = new HoldLatest<Result>(InitialResult);
            // The async task gets its own subcontext of the node context.
            var asyncTask = _VL_Reactive_.Reactive.AsyncTask._Operations_.Create<Result>(Node_Context.CreateSubContext(35714u));
            return new HTTPPost(Node_Context, NewIdentity(), asyncTask, holdLatest,
                                _CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Witness, Stream>(), "", "");
        }

        public HTTPPost Update(
            string URL_In,
            IEnumerable<string> Names_In,
            IEnumerable<string> Values_In,
            IEnumerable<string> Headers_In,
            string Username_In, 
            string Password_In,
            bool Refresh_In,
            out string Status_Out,
            out string Header_Out,
            out IResourceProvider<Stream> Body_Out, 
            out bool In_Progress_Out, 
            out bool On_Completed_Out)
        {
            
            // When Refresh_In is false, Input is the default tuple, so the delegate below captures
            // a real URL, credential and header list only on frames where Refresh_In is true. The
            // URL is URL_In with the Names_In/Values_In pairs appended by NameValuePair.
            var Input = Refresh_In
                ? Tuple.Create(StringExtensions.Plus(URL_In, Operations.NameValuePair(Names_In, Values_In)),
                               new NetworkCredential(Username_In, Password_In), 
                               Headers_In)
                : _CoreLibBasics_.Primitive.Tuple__3_Items.Advanced._Operations_.CreateDefault<Witness, string, NetworkCredential, IEnumerable<string>>();
 
            // The delegate builds and sends the request and returns the State paired with the
            // result tuple; Refresh_In is passed alongside it, and In_Progress_32 reports the
            // task's running flag.
            var results = asyncTask.Update<State>(() => new State(Context, NewIdentity()), (state, Cancellation_In) =>
            {
                var (Input_1, Credentials, Header_In) = Input;
                var Webrequest = System.Net.WebRequest.Create(Input_1);
                Webrequest.Method = "POST";

                // Only the first header entry is tested: for ["", "X: 1"] the first entry is
                // empty, so no headers at all are added.
                var Headers_15 = EnumerableNodes.FirstOrDefault<string, IEnumerable<string>>(Header_In, "", out var Headers_15_0);
                var Webrequest_1 = !string.IsNullOrWhiteSpace(Headers_15_0)
                                       ? VL.Lib.IO.WebRequest.Webrequest.AddHeaders(Webrequest, Headers_15)
                                       : Webrequest;

                // ContentLength 0 means the request carries no body; form values travel only in
                // the URL built above.
                Webrequest_1.ContentType = "application/x-www-form-urlencoded";
                Webrequest_1.ContentLength = 0;
                Webrequest_1.Credentials = Credentials;

                // The status comes back from GetHttpResponse before the TryCatch, so the error
                // branch can still report it.
                IResourceProvider<WebResponse> Input_29 = VL.Lib.IO.WebRequest.Webrequest.GetHttpResponse(Webrequest_1, out var Status_27);

                // Any exception while reading headers or the body yields (status, "", EmptyBytes)
                // instead of propagating.
                var resOp = TryCatchUtils.TryCatch(() =>
                {
                    var response = VL.Lib.IO.WebRequest.Webrequest.GetHeaders(Input_29, out var Headers_30);
                    // Header lines are joined with newlines into one string.
                    var headerText = string.Join(StringExtensions.NewLine, Headers_30);
                    StreamUtils.ReadAllBytes(VL.Lib.IO.WebRequest.Webrequest.GetResponseStream(response), out var ReadAllBytes_35);
                    return Tuple.Create(Status_27, headerText, ReadAllBytes_35);
                },
                error => Tuple.Create(Status_27, "", EmptyBytes));

                return Tuple.Create(state, resOp);
            }, Refresh_In, false, out var In_Progress_32);

            // Stores the task's result, and GetData then returns the latest held value plus a flag
            // that is true on a completion.
            holdLatest.Update(results, false);
            holdLatest.GetData(out var Holdlatest_7, out var On_Completed_36);

            // Default outputs are the previous frame's values, so outputs stay stable until a
            // request completes.
            string Status_Out_34_0 = Status;
            string Header_Out_20_0 = Header;
            IResourceProvider<Stream> Body_Out_4_0 = Body;

            if (On_Completed_36)
            {
                var (status, headerText, bytes) = Holdlatest_7;
                // The completed bytes are wrapped as a stream provider; this new provider replaces
                // Body.
                Body_Out_4_0 = StreamUtils.ToStream(bytes, false);
                Header_Out_20_0 = headerText;
                Status_Out_34_0 = status;
            }

            Status_Out = Status_Out_34_0;
            Header_Out = Header_Out_20_0;
            Body_Out = Body_Out_4_0;
            In_Progress_Out = In_Progress_32;
            On_Completed_Out = On_Completed_36;

            // Persists the chosen outputs so the next Update falls back to them.
            return With(asyncTask, holdLatest, Body_Out_4_0, Header_Out_20_0, Status_Out_34_0);
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static HTTPPost CreateDefault()
        {
            // Unlike Create, this default has null asyncTask and holdLatest and only an empty body
            // provider, so it is a placeholder value rather than a working node.
            return new HTTPPost(NodeContext.Default, NewIdentity(), null, null,
                                _CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<Witness, Stream>(), "", "");
        }
        
        /// <summary>
        /// Runs Update with fixed inputs and refresh off, so Input is the default tuple; all out
        /// values are discarded and only the updated instance is returned.
        /// </summary>
        public static HTTPPost HTTPPostImpl(HTTPPost Input_In)
        {
            var input   = "https://site.example";
            var names   = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<string>();
            var values  = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<string>();
            var headers = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<string>();
            var username = "";
            var password = "";
            var refresh = false;
            string status, header;
            IResourceProvider<Stream> body;
            bool inProgress, done;
            var Update = Input_In.Update(input, names, values, headers, username, password, refresh, out status, out header, out body, out inProgress, out done);
            return Update;
        }

        void IDisposable.Dispose()
        {
            // Disposes the async task and the holder; the Body provider is not disposed here.
            CompilationHelper.SafeDispose(asyncTask as IDisposable);
            CompilationHelper.SafeDispose(holdLatest as IDisposable);
        }

        /// <summary>
        /// Per-task state created by the factory passed to asyncTask.Update; it carries no request
        /// data and always uses a mutable context.
        /// </summary>
        [Serializable]
        public class State : VLObject
        {
            public static string Method = "POST";
            public static string ContentType = "application/x-www-form-urlencoded";

            public State(NodeContext context, uint identity)
                : base(context.WithIsImmutable(false), identity)
            {
            }
        }

        /// <summary>
        /// Supplies type defaults to the adaptive CreateDefault calls above (InitialResult, the
        /// default Input tuple and the default stream provider), one overload per element type.
        /// </summary>
        private struct Witness :
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Spread<byte>>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<string>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Stream>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<IEnumerable<string>>,
            _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<NetworkCredential>
        {
            public void CreateDefault(out Spread<byte> Output)
            {
                Output = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<byte>();
            }

            public void CreateDefault(out string Output)
            {
                Output = _CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            }

            public void CreateDefault(out Stream Output)
            {
                Output = _CoreLibBasics_.IO.Stream.Experimental._Operations_.CreateDefault();
            }

            public void CreateDefault(out IEnumerable<string> Output)
            {
                Output = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<string>();
            }

            public void CreateDefault(out NetworkCredential Output)
            {
                // The credential default comes from CompilationHelper.DEFAULT rather than a
                // constructed object.
                Output = CompilationHelper.DEFAULT<NetworkCredential>();
            }
        }
    }
}
