/*
 * Carries a set of text-editing commands as one record: a string to insert plus boolean flags for
 * cursor moves, word jumps, erasing, tab or newline insertion, clipboard and selection. Instances
 * come from Create or the cached CreateDefault, and the Set methods change one group of flags by
 * routing through __With__, which copies every other field across. The grouped readers
 * (MoveCursor, Erase, Insert and the rest) return the same instance so calls can be chained, and
 * several of them also report a summary flag made by OR-ing their group. The default instance is
 * stored in a static field and shared by every caller of CreateDefault.
 */
using VL.Core;
using VL.Core.CompilerServices;

namespace _VL_Typewriter_.Text.Advanced
{
  [System.Serializable]
  [Element(TracingId = 22046u, PersistentId = "Cb2h9Zq5Hj9NUpyPY1xBds", IsImmutable = true)]
  public class ControlData_R : VLObject
  {
    /// <summary>
    /// Text to insert. An empty or null value means nothing to insert, because Insert sets
    /// Insert_Char_Out only when this string has content. CreateEmpty starts it as "".
    /// </summary>
    [Element(TracingId = 22071u, PersistentId = "EpuUDPhGjlDPlguquS0W7S", Name = "Char to Insert")]
    public string Char_to_Insert;
    [Element(TracingId = 22080u, PersistentId = "MdnBwl23YFpQHf0dTfuAfJ")]
    public bool Copy;
    [Element(TracingId = 22069u, PersistentId = "Eq9S7QJfAH5NZIzcz8mbMN")]
    public bool Down;
    [Element(TracingId = 22195u, PersistentId = "IZ7VwZdQDfKQDPtB6OFqq9")]
    public bool End;
    [Element(TracingId = 22055u, PersistentId = "N7ugjqKixi6NeBlVkySqzs", Name = "Erase Char Back")]
    public bool Erase_Char_Back;
    [Element(TracingId = 22053u, PersistentId = "Vl1xRQ6BhOCL9y5OgWRT3x", Name = "Erase Char Delete")]
    public bool Erase_Char_Delete;
    [Element(TracingId = 22057u, PersistentId = "BHZ56gD2lJNPjJo8jZc8Lx", Name = "Erase Selection")]
    public bool Erase_Selection;
    [Element(TracingId = 22188u, PersistentId = "RyXKEP3GQsHOTf1J574uXm")]
    public bool Home;
    [Element(TracingId = 22061u, PersistentId = "Eyso17QW0mWNFdF7o6Xrbz", Name = "Insert NewLine")]
    public bool Insert_NewLine;
    [Element(TracingId = 22059u, PersistentId = "TBPlkxvXfyQO7IEpzLJa0x", Name = "Insert Tab")]
    public bool Insert_Tab;
    [Element(TracingId = 22063u, PersistentId = "MKBAA7cHbsRPh8Eas8otl4")]
    public bool Left;
    [Element(TracingId = 22087u, PersistentId = "OXIpSljdhhhNqblCzdOpVJ", Name = "Move Left by Word")]
    public bool Move_Left_by_Word;
    [Element(TracingId = 22089u, PersistentId = "CfULueJMNwJLyQPLdKGcc6", Name = "Move Right by Word")]
    public bool Move_Right_by_Word;
    [Element(TracingId = 22206u, PersistentId = "Kuta3UT16KyP7Pp4vQcmxc")]
    public bool PageDown;
    [Element(TracingId = 22201u, PersistentId = "GwdjTZmWXpmQQgK8SuWdUN")]
    public bool PageUp;
    [Element(TracingId = 22082u, PersistentId = "V7PU9gZwwA1OYrQiw91xSG")]
    public bool Paste;
    [Element(TracingId = 22076u, PersistentId = "Dj7sEco6X4qPYbqHecg8dY", Name = "Reset Selection")]
    public bool Reset_Selection;
    [Element(TracingId = 22065u, PersistentId = "OW6hc2sB6H1LIUsDj19S9B")]
    public bool Right;
    [Element(TracingId = 22074u, PersistentId = "LarPYJmKRjWNKYEYv2EGrX", Name = "Select All")]
    public bool Select_All;
    [Element(TracingId = 22183u, PersistentId = "QNSSqYXR02DNd4TxBmxUfq", Name = "Selection Moved")]
    public bool Selection_Moved;
    [Element(TracingId = 22067u, PersistentId = "E51uslCLFMoO0xknWZpFyo")]
    public bool Up;

    /// <summary>
    /// Filled on the first CreateDefault call and returned unchanged after that, so every caller
    /// gets the same object.
    /// </summary>
    private static ControlData_R defaultInstance;

    /// <summary>
    /// The identity passed in is kept, and __With__ hands the same Identity to each replacement, so
    /// changed copies keep the identity of the instance they came from.
    /// </summary>
    public ControlData_R(NodeContext context, uint identity, string Char_to_Insert, bool Copy, bool Down, bool End, bool Erase_Char_Back, bool Erase_Char_Delete, bool Erase_Selection, bool Home, bool Insert_NewLine, bool Insert_Tab, bool Left, bool Move_Left_by_Word, bool Move_Right_by_Word, bool PageDown, bool PageUp, bool Paste, bool Reset_Selection, bool Right, bool Select_All, bool Selection_Moved, bool Up)
      : base(context.WithIsImmutable(true), identity)
    {
      Assign(Char_to_Insert, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
    }

    /// <summary>
    /// Copies the arguments into the fields without checks, so a null Char_to_Insert is stored as
    /// given.
    /// </summary>
    private void Assign(string Char_to_Insert, bool Copy, bool Down, bool End, bool Erase_Char_Back, bool Erase_Char_Delete, bool Erase_Selection, bool Home, bool Insert_NewLine, bool Insert_Tab, bool Left, bool Move_Left_by_Word, bool Move_Right_by_Word, bool PageDown, bool PageUp, bool Paste, bool Reset_Selection, bool Right, bool Select_All, bool Selection_Moved, bool Up)
    {
      this.Char_to_Insert = Char_to_Insert;
      this.Copy = Copy;
      this.Down = Down;
      this.End = End;
      this.Erase_Char_Back = Erase_Char_Back;
      this.Erase_Char_Delete = Erase_Char_Delete;
      this.Erase_Selection = Erase_Selection;
      this.Home = Home;
      this.Insert_NewLine = Insert_NewLine;
      this.Insert_Tab = Insert_Tab;
      this.Left = Left;
      this.Move_Left_by_Word = Move_Left_by_Word;
      this.Move_Right_by_Word = Move_Right_by_Word;
      this.PageDown = PageDown;
      this.PageUp = PageUp;
      this.Paste = Paste;
      this.Reset_Selection = Reset_Selection;
      this.Right = Right;
      this.Select_All = Select_All;
      this.Selection_Moved = Selection_Moved;
      this.Up = Up;
    }

    /// <summary>
    /// Arguments are positional and follow alphabetical field order, not the parameter order of the
    /// Set method that calls it. Swapping two bool arguments still compiles but writes the wrong
    /// flag.
    /// </summary>
    public ControlData_R __With__(string Char_to_Insert, bool Copy, bool Down, bool End, bool Erase_Char_Back, bool Erase_Char_Delete, bool Erase_Selection, bool Home, bool Insert_NewLine, bool Insert_Tab, bool Left, bool Move_Left_by_Word, bool Move_Right_by_Word, bool PageDown, bool PageUp, bool Paste, bool Reset_Selection, bool Right, bool Select_All, bool Selection_Moved, bool Up)
    {
      // In an immutable context this never alters this instance. A changed value produces a new
      // object, so any holder of the old reference still sees the old values.
      if (Context.IsImmutable)
      {
        // Every field must match for the current instance to be reused. String equality here
        // compares content, so passing a different string object with the same text still counts
        // as unchanged.
        bool unchanged = Char_to_Insert == this.Char_to_Insert
          && Copy == this.Copy
          && Down == this.Down
          && End == this.End
          && Erase_Char_Back == this.Erase_Char_Back
          && Erase_Char_Delete == this.Erase_Char_Delete
          && Erase_Selection == this.Erase_Selection
          && Home == this.Home
          && Insert_NewLine == this.Insert_NewLine
          && Insert_Tab == this.Insert_Tab
          && Left == this.Left
          && Move_Left_by_Word == this.Move_Left_by_Word
          && Move_Right_by_Word == this.Move_Right_by_Word
          && PageDown == this.PageDown
          && PageUp == this.PageUp
          && Paste == this.Paste
          && Reset_Selection == this.Reset_Selection
          && Right == this.Right
          && Select_All == this.Select_All
          && Selection_Moved == this.Selection_Moved
          && Up == this.Up;

        // Returning this lets a caller treat reference equality as "nothing changed". For example,
        // calling SetClipboard(true, false) on the default instance creates a new object, and
        // calling it again with the same values on that result returns that same object.
        if (unchanged)
          return this;

        return new ControlData_R(Context, Identity, Char_to_Insert, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
      }

      // When the context is not immutable, the fields are overwritten in place and the same
      // reference is returned.
      Assign(Char_to_Insert, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
      return this;
    }

    /// <summary>
    /// Unlike CreateDefault, each call builds a fresh instance with its own NewIdentity.
    /// </summary>
    [CreateNew]
    public static ControlData_R Create(NodeContext Node_Context)
    {
      // Throws InsufficientExecutionStackException when the stack is nearly exhausted, which ends
      // deep recursion with an exception rather than a stack overflow.
      System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
      Node_Context = Node_Context.WithIsImmutable(true);
      return CreateEmpty(Node_Context);
    }

    private static ControlData_R CreateEmpty(NodeContext context)
    {
      // This is the all-off state: an empty string and every flag false.
      return new ControlData_R(context, NewIdentity(), "", false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false);
    }

    /// <summary>
    /// Returns the instance itself. The fields are public, so callers read them directly from the
    /// result.
    /// </summary>
    public ControlData_R Split()
    {
      return this;
    }

    /// <summary>
    /// The eight flags are passed through unchanged.
    /// </summary>
    public ControlData_R MoveCursor(out bool Left_Out, out bool Right_Out, out bool Up_Out, out bool IsMoved_Out, out bool Down_Out, out bool Home_Out, out bool End_Out, out bool PageUp_Out, out bool PageDown_Out)
    {
      Left_Out = Left;
      Right_Out = Right;
      Up_Out = Up;
      Down_Out = Down;
      Home_Out = Home;
      End_Out = End;
      PageUp_Out = PageUp;
      PageDown_Out = PageDown;
      // The word-jump flags are not included here. For example, Home alone set gives true, but
      // Move_Left_by_Word alone gives false. Those flags are reported by MoveCursorByWord.
      IsMoved_Out = Left | Right | Up | Down | Home | End | PageUp | PageDown;
      return this;
    }

    public ControlData_R MoveCursorByWord(out bool Left_Out, out bool Right_Out, out bool IsMoved_Out)
    {
      Left_Out = Move_Left_by_Word;
      Right_Out = Move_Right_by_Word;
      IsMoved_Out = Move_Left_by_Word | Move_Right_by_Word;
      return this;
    }

    /// <summary>
    /// Only passes the three flags through. Unlike the other readers, it gives no combined flag, so
    /// callers test each output themselves.
    /// </summary>
    public ControlData_R Erase(out bool Erase_Char_Back_Out, out bool Erase_Char_Delete_Out, out bool Erase_Selection_Out)
    {
      Erase_Char_Back_Out = Erase_Char_Back;
      Erase_Char_Delete_Out = Erase_Char_Delete;
      Erase_Selection_Out = Erase_Selection;
      return this;
    }

    public ControlData_R Insert(out bool Insert_Tab_Out, out bool Insert_NewLine_Out, out string Char_to_Insert_Out, out bool Insert_Char_Out)
    {
      Insert_Tab_Out = Insert_Tab;
      Insert_NewLine_Out = Insert_NewLine;
      Char_to_Insert_Out = Char_to_Insert;
      // Derived only from the string, so Insert_Tab and Insert_NewLine do not affect it. For
      // example, "a" gives true, while "" or null gives false.
      Insert_Char_Out = !string.IsNullOrEmpty(Char_to_Insert);
      return this;
    }

    public ControlData_R Clipboard(out bool Copy_Out, out bool Paste_Out)
    {
      Copy_Out = Copy;
      Paste_Out = Paste;
      return this;
    }

    public ControlData_R Selection(out bool Select_All_Out, out bool Reset_Selection_Out, out bool Selection_Moved_Out)
    {
      Select_All_Out = Select_All;
      Reset_Selection_Out = Reset_Selection;
      // Also true when Select_All or Reset_Selection is set, even if the Selection_Moved field
      // itself is false. For example, Select_All alone gives true.
      Selection_Moved_Out = Select_All | Reset_Selection | Selection_Moved;
      return this;
    }

    /// <summary>
    /// Returns this or a new instance depending on the context, so callers must use the returned
    /// object rather than the one they called on.
    /// </summary>
    public ControlData_R SetErase(bool Erase_Char_Back_In, bool Erase_Char_Delete_In, bool Erase_Selection_In)
    {
      return __With__(Char_to_Insert, Copy, Down, End, Erase_Char_Back_In, Erase_Char_Delete_In, Erase_Selection_In, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
    }

    public ControlData_R SetInsert(bool Insert_Tab_In, bool Insert_NewLine_In, string Char_to_Insert_In)
    {
      return __With__(Char_to_Insert_In, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine_In, Insert_Tab_In, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
    }

    public ControlData_R SetMoveCursor(bool Left_In, bool Right_In, bool Up_In, bool Down_In, bool Home_In, bool End_In, bool PageUp_In, bool PageDown_In)
    {
      // The inputs are placed by the field order of __With__. Down_In goes third and Left_In,
      // Right_In and Up_In go near the end, which is why the order differs from this method's own
      // parameter list.
      return __With__(Char_to_Insert, Copy, Down_In, End_In, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home_In, Insert_NewLine, Insert_Tab, Left_In, Move_Left_by_Word, Move_Right_by_Word, PageDown_In, PageUp_In, Paste, Reset_Selection, Right_In, Select_All, Selection_Moved, Up_In);
    }

    public ControlData_R SetSelection(bool Select_All_In, bool Reset_Selection_In, bool Selection_Moved_In)
    {
      // Reset_Selection_In is placed before Select_All_In to match the field order, the reverse of
      // this method's parameter order.
      return __With__(Char_to_Insert, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste, Reset_Selection_In, Right, Select_All_In, Selection_Moved_In, Up);
    }

    public ControlData_R SetClipboard(bool Copy_In, bool Paste_In)
    {
      return __With__(Char_to_Insert, Copy_In, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word, Move_Right_by_Word, PageDown, PageUp, Paste_In, Reset_Selection, Right, Select_All, Selection_Moved, Up);
    }

    public ControlData_R SetMoveCursorByWord(bool Move_Left_by_Word_In, bool Move_Right_by_Word_In)
    {
      return __With__(Char_to_Insert, Copy, Down, End, Erase_Char_Back, Erase_Char_Delete, Erase_Selection, Home, Insert_NewLine, Insert_Tab, Left, Move_Left_by_Word_In, Move_Right_by_Word_In, PageDown, PageUp, Paste, Reset_Selection, Right, Select_All, Selection_Moved, Up);
    }

    [CreateDefault]
    public static ControlData_R CreateDefault()
    {
      // The first call builds the instance and later calls return the cached one. Because it is
      // immutable, the Set methods give back new objects and leave this shared instance unchanged.
      return defaultInstance ?? (defaultInstance = CreateDefaultValue());
    }

    internal static ControlData_R CreateDefaultValue()
    {
      // Uses NodeContext.Default instead of a caller's context. CreateEmpty then marks it
      // immutable through the constructor.
      return CreateEmpty(NodeContext.Default);
    }
  }
}
