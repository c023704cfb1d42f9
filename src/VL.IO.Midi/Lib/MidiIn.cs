/*
 * Turns a MIDI input port into an observable stream and splits such a stream by message kind.
 * MidiIn holds at most one open port, reopens it only when Update gets a device with a different
 * name, and forwards the port's four message events into one subject. MessageSplitter subscribes
 * to whichever stream Update last gave it and republishes each message on the subject for its
 * kind, so a MidiIn's Messages can be fed straight into it.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Sanford.Multimedia.Midi;

namespace VL.Lib.IO.Midi
{
    /// <summary>
    /// Receives the messages of a MIDI input port: opens the port when the device changes, closes it on
    /// Dispose. Messages arrive on the driver's thread.
    /// </summary>
    public sealed class MidiIn : IDisposable
    {
        /// <summary>
        /// One subject outlives every port change, so subscribers of Messages keep receiving after
        /// the device switches.
        /// </summary>
        readonly Subject<IMidiMessage> messages = new Subject<IMidiMessage>();
        MidiInputDevice device;
        InputDevice port;

        public IObservable<IMidiMessage> Messages => messages;

        /// <summary>Whether the chosen port is open.</summary>
        public bool Connected => port != null;

        public void Update(MidiInputDevice device)
        {
            // object.Equals compares the devices by name, and two nulls count as equal. Passing
            // the same name again returns here, so it does not retry a port that was not found
            // before.
            if (Equals(device, this.device))
                return;
            // The old port is closed before the new device is recorded, even when the new one
            // can't be opened.
            Close();
            this.device = device;
            var index = device?.Index ?? -1;
            // A null device, or a name that matches no system port (Index -1), leaves no port, so
            // Connected is false.
            if (index < 0)
                return;
            port = new InputDevice(index);
            port.ChannelMessageReceived += (s, e) => messages.OnNext(e.Message);
            port.SysExMessageReceived += (s, e) => messages.OnNext(e.Message);
            port.SysCommonMessageReceived += (s, e) => messages.OnNext(e.Message);
            port.SysRealtimeMessageReceived += (s, e) => messages.OnNext(e.Message);
            // The events fire only after recording has started.
            port.StartRecording();
        }

        void Close()
        {
            // Disposing the port also drops the handlers attached in Update. With no port this
            // does nothing.
            port?.Dispose();
            port = null;
        }

        public void Dispose() => Close();
    }

    /// <summary>Splits a stream of MIDI messages by kind.</summary>
    public sealed class MessageSplitter : IDisposable
    {
        readonly SerialDisposable subscription = new SerialDisposable();
        readonly Subject<ChannelMessage> channelMessages = new Subject<ChannelMessage>();
        readonly Subject<SysCommonMessage> sysCommonMessages = new Subject<SysCommonMessage>();
        readonly Subject<SysRealtimeMessage> sysRealtimeMessages = new Subject<SysRealtimeMessage>();
        readonly Subject<SysExMessage> sysExMessages = new Subject<SysExMessage>();
        IObservable<IMidiMessage> input;

        public IObservable<ChannelMessage> ChannelMessages => channelMessages;
        public IObservable<SysCommonMessage> SysCommonMessages => sysCommonMessages;
        public IObservable<SysRealtimeMessage> SysRealtimeMessages => sysRealtimeMessages;
        public IObservable<SysExMessage> SysExMessages => sysExMessages;

        public void Update(IObservable<IMidiMessage> messages)
        {
            // A stream that is the same reference as before keeps the current subscription.
            if (ReferenceEquals(messages, input))
                return;
            input = messages;
            // Assigning to the SerialDisposable disposes the previous subscription. A null stream
            // leaves nothing subscribed.
            subscription.Disposable = messages?.Subscribe(m =>
            {
                // A message of any other kind matches no case and is dropped.
                switch (m)
                {
                    case ChannelMessage c: channelMessages.OnNext(c); break;
                    case SysCommonMessage c: sysCommonMessages.OnNext(c); break;
                    case SysRealtimeMessage r: sysRealtimeMessages.OnNext(r); break;
                    case SysExMessage x: sysExMessages.OnNext(x); break;
                }
            });
        }

        public void Dispose() => subscription.Dispose();
    }
}
