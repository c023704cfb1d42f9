// Stand-in for WatsonWebsocket's Statistics: counts of messages and bytes sent and received.
using System;
using System.Threading;

namespace WatsonWebsocket
{
    public class Statistics
    {
        long _receivedBytes, _receivedMessages, _sentBytes, _sentMessages;

        public DateTime StartTime { get; } = DateTime.Now.ToUniversalTime();
        public TimeSpan UpTime => DateTime.Now.ToUniversalTime() - StartTime;
        public long ReceivedBytes => Interlocked.Read(ref _receivedBytes);
        public long ReceivedMessages => Interlocked.Read(ref _receivedMessages);
        public long SentBytes => Interlocked.Read(ref _sentBytes);
        public long SentMessages => Interlocked.Read(ref _sentMessages);

        internal void AddReceived(int bytes) { Interlocked.Add(ref _receivedBytes, bytes); Interlocked.Increment(ref _receivedMessages); }
        internal void AddSent(int bytes) { Interlocked.Add(ref _sentBytes, bytes); Interlocked.Increment(ref _sentMessages); }

        public override string ToString()
        {
            return "--- Statistics ---" + Environment.NewLine +
                "    Started        : " + StartTime.ToString() + Environment.NewLine +
                "    Uptime         : " + UpTime.ToString() + Environment.NewLine +
                "    Received       : " + Environment.NewLine +
                "       Bytes       : " + ReceivedBytes + Environment.NewLine +
                "       Messages    : " + ReceivedMessages + Environment.NewLine +
                "    Sent           : " + Environment.NewLine +
                "       Bytes       : " + SentBytes + Environment.NewLine +
                "       Messages    : " + SentMessages + Environment.NewLine;
        }
    }
}
