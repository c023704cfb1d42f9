/*
 * Holds one value change: the new and old value, whether it is the initial value, and whether it
 * is to be added to history. All fields are readonly and set once in the constructor, and
 * OriginalSender stays null unless the caller passes it.
 */
using VL.Core;
using VL.Core.Viewer;
using System;
using System.Runtime.CompilerServices;

namespace VL.HDE.PatchEditor.Editors
{
    public class ValueChangedEventArgs : EventArgs
    {
        public readonly object OldValue;
        public readonly object Value;
        public readonly bool IsInitialValue;
        public readonly bool AddToHistory;

        public readonly object OriginalSender;

        public ValueChangedEventArgs(object value, object oldValue, bool isInitialValue, bool addToHistory, object originalSender = null)
        {
            this.OldValue = oldValue;
            this.Value = value;
            this.IsInitialValue = isInitialValue;
            this.AddToHistory = addToHistory;
            this.OriginalSender = originalSender;
        }
    }
}
