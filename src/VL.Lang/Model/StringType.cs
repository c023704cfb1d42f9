namespace VL.Model
{
    /// <summary>
    /// How a string pad shows its text (the "stringtype" value box setting): a plain string, a comment, a hyperlink,
    /// or the comment boxes the editor creates.
    /// </summary>
    public enum StringType
    {
        String,
        Comment,
        Hyperlink,
        CommentBox,
        CopyableCommentBox,
    }
}
