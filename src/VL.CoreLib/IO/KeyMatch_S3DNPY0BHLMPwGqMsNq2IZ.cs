/*
 * Checks a key name against the set of pressed keys. Update parses Key Name into a Keys value only
 * when the name differs from the last one, then reports whether that key is among Pressed Keys.
 * __With__ stores the name and the parsed key, copying the object in an immutable context and
 * changing it in place otherwise.
 */
namespace _CoreLibBasics_.IO.Keyboard
{
    /// <summary>
    /// Tells whether the key named by Key Name (a System.Windows.Forms.Keys name such as "R" or
    /// "ShiftKey", case ignored) is among the pressed keys. The parsed name is kept until it changes.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "S3DNPY0BHLMPwGqMsNq2IZ")]
    public class KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Key Name")]
        public string Key_Name;

        /// <summary>
        /// Null when the name is null or does not parse, and then Pressed is always false.
        /// </summary>
        [VL.Core.ElementAttribute(Name = "Key")]
        public global::System.Windows.Forms.Keys? Key;

        public KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ(global::VL.Core.NodeContext context, uint identity, string Key_Name, global::System.Windows.Forms.Keys? Key) :
                base(context, identity)
        {
            this.Key_Name = Key_Name;
            this.Key = Key;
        }

        public KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ __With__(string Key_Name, global::System.Windows.Forms.Keys? Key)
        {
            if (Context.IsImmutable)
            {
                // A new object is made only when the name changed. Key follows the name, so an
                // unchanged name means an unchanged key.
                return (Key_Name != this.Key_Name) ? new KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ(Context, Identity, Key_Name, Key) : this;
            }
            else
            {
                this.Key_Name = Key_Name;
                this.Key = Key;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ Create(global::VL.Core.NodeContext Node_Context)
        {
            // Throws instead of overflowing the stack when creation recurses deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ(Node_Context, VL.Core.VLObject.NewIdentity(), null, null);
        }

        public KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ Update(global::System.Collections.Generic.IReadOnlyCollection<global::System.Windows.Forms.Keys> Pressed_Keys_In, string Key_Name_In, out bool Pressed_Out)
        {
            var key = Key;
            // For example, "r" parses case-insensitively to Keys.R. "xyz" gives null, which is
            // kept until the name changes, so it is not parsed again each frame.
            if (Key_Name_In != Key_Name)
                key = global::System.Enum.TryParse<global::System.Windows.Forms.Keys>(Key_Name_In, true, out var parsed) ? parsed : (global::System.Windows.Forms.Keys?)null;
            // A null pressed-keys collection yields false.
            Pressed_Out = key.HasValue && Pressed_Keys_In != null && global::System.Linq.Enumerable.Contains(Pressed_Keys_In, key.Value);
            return this.__With__(Key_Name_In, key);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ CreateDefault()
        {
            return new KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), null, null);
        }
    }
}
