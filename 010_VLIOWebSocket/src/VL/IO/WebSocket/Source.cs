/*
 * Counts tasks still running: Update adds NumTasksStarted to a Counter at once, then a
 * continuation logs any fault and adds NumTasksCompleted when the task ends. With the defaults of
 * 1 and -1, each task raises the count and lowers it again on completion, so Counter.Value reports
 * how many are in flight.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Net.WebSockets;
using System.Net.Http;
using WatsonWebsocket;
using VL.Lib.Collections;
using VL.Lib.IO.Net;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Security.Cryptography.X509Certificates;

namespace VL.IO.WebSocket
{
    public class TaskHandler<T>
    {
        /// <summary>
        /// Static, so one value is shared by every TaskHandler of the same T, and changing it
        /// affects all of them.
        /// </summary>
        public static int NumTasksStarted = 1;
        public static int NumTasksCompleted = -1;
        public static LogLevel LogLevel = LogLevel.Error;
        public static Spread<object> Args = VL.Lib.Collections.Spread<object>.Empty;

        public TaskHandler<T> Update<T2>(Task<T> Input, Counter Counter, T2 Logger) where T2 : ILogger
        {
            Counter.Update(NumTasksStarted);

            Input.ContinueWith(Input_In =>
            {
                if (Input_In.Exception is not null)
                {
                    Logger.Log("Sending failed!", LogLevel, Args, Input_In.Exception, default);
                }
                // Runs whether the task faulted, was cancelled or succeeded, so the count never
                // stays raised.
                Counter.Update(NumTasksCompleted);
            });

            return this;
        }
    }

    public class Counter
    {
        int C = 0;

        public Counter Update(int Increment) {

            lock (this)
            {
                C += Increment;
            }
            return this;
        }

        public Counter Value(out int Value)
        {
            lock (this)
            {
                Value = C;
            }
            return this;
        }
    }
}
