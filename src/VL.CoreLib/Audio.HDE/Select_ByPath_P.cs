/*
 * Turns a record channel into a channel of one named field, synchronized both ways. Update
 * resubscribes when the channel reference or the path changes, pushing the current record first,
 * and each record read through ReadProperty updates the output. A value written to the output from
 * elsewhere is merged into a copy of the record with With and set back on the record channel. It
 * is tagged with Author so the node ignores its own writes.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    /// <summary>
    /// A channel of one field of the records in a channel, found by its path (the field name): it
    /// follows the record channel, and a value written to it writes a changed record back.
    /// </summary>
    public sealed class Select_ByPath_P<TRecord, TValue> : IDisposable
    {
        const string Author = "Select (ByPath)";
        readonly Channel<TValue> output = new Channel<TValue>();
        IChannel<TRecord> input;
        string path;
        IDisposable inputSubscription;
        readonly IDisposable outputSubscription;

        Select_ByPath_P()
        {
            outputSubscription = output.Subscribe(value =>
            {
                if (output.LatestAuthor == Author || input is null || !(input.Value is IVLObject record))
                    return;
                // Skips the write when the record already holds that value, so no new record is
                // made.
                if (Equals(record.ReadProperty(path), value))
                    return;
                var changed = record.With(new Dictionary<string, object> { { path, value } });
                input.SetValue((TRecord)changed, Author);
            });
        }

        public static Select_ByPath_P<TRecord, TValue> Create(NodeContext Node_Context) => new Select_ByPath_P<TRecord, TValue>();

        public static Select_ByPath_P<TRecord, TValue> CreateDefault() => new Select_ByPath_P<TRecord, TValue>();

        public Select_ByPath_P<TRecord, TValue> Update(IChannel<TRecord> Input, string Path, out IChannel<TValue> Output)
        {
            if (!ReferenceEquals(Input, input) || Path != path)
            {
                inputSubscription?.Dispose();
                input = Input;
                path = Path;
                if (input != null)
                {
                    Push(input.Value);
                    inputSubscription = input.Subscribe(Push);
                }
            }
            Output = output;
            return this;
        }

        void Push(TRecord record)
        {
            // A field that reads as null, or as something other than a TValue, leaves the output
            // unchanged, as does a value equal to the current one.
            if (record is IVLObject o && o.ReadProperty(path) is TValue value && !Equals(value, output.Value))
                output.SetValue(value, Author);
        }

        public void Dispose()
        {
            inputSubscription?.Dispose();
            outputSubscription.Dispose();
        }
    }
}
