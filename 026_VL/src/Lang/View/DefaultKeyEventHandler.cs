/*
 * Tracks which keys are held and relays key events to subscribers. KeyDown and KeyUp add or remove
 * the key code and key value in two sets before raising their event. Every handler method returns
 * this, so the handler stays active. Reset empties the sets without raising events, and Dispose
 * drops all subscribers but leaves the sets as they are.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Disposables; 

using VL.Core.CompilerServices;
using VL.Core;
using VL.Core.Viewer;
using VL.Lib.IO;

namespace VL.Lang.View
{
    public class DefaultKeyEventHandler : IKeyEventHandler
    {
        public event EventHandler<VKeyEventArgs> KeyDownEvent;
        public event EventHandler<VKeyEventArgs> KeyUpEvent;
        public event EventHandler<VKeyPressEventArgs> KeyPressEvent;

        public DefaultKeyEventHandler(string userID)
        {
            UserID = userID;
            // Sets ignore duplicates, so auto-repeated key-downs of one key store it once, and a
            // single KeyUp removes it.
            PressedKeyValues = new HashSet<int>();
            PressedKeyCodes = new HashSet<Keys>();
        }

        public virtual void Dispose()
        {
            KeyDownEvent = null;
            KeyUpEvent = null;
            KeyPressEvent = null;
        }

        public string UserID
        {
            get;
            private set;
        }

        public HashSet<int> PressedKeyValues
        {
            get;
            private set;
        }

        public HashSet<Keys> PressedKeyCodes
        {
            get;
            private set;
        }

        public virtual IKeyEventHandler KeyDown(object sender, VKeyEventArgs arg)
        {
            PressedKeyCodes.Add(arg.KeyCode);
            PressedKeyValues.Add(arg.KeyValue);
            
            KeyDownEvent?.Invoke(sender, arg);
            return this; // Keep the handler active
        }

        public virtual IKeyEventHandler KeyPress(object sender, VKeyPressEventArgs arg)
        {
            KeyPressEvent?.Invoke(sender, arg);
            return this;
        }

        public virtual IKeyEventHandler KeyUp(object sender, VKeyEventArgs arg)
        {
            PressedKeyCodes.Remove(arg.KeyCode);
            PressedKeyValues.Remove(arg.KeyValue);
           
            KeyUpEvent?.Invoke(sender, arg);
            return this; // Keep the handler active
        }

        public virtual void Reset()
        {
            PressedKeyCodes.Clear();
            PressedKeyValues.Clear();
        }

        /// <summary>
        /// Checks only the key-code set, not the key values.
        /// </summary>
        public bool IsPressed(Keys keyCode) => PressedKeyCodes.Contains(keyCode);
    }
}
