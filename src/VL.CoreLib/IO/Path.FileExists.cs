namespace _CoreLibBasics_.IO.Path
{
    public static partial class _Operations_
    {
        /// <summary>True when the path names an existing file.</summary>
        public static void FileExists(global::VL.Lib.IO.Path Input_In, out bool Result_Out)
        {
            Result_Out = Input_In is not null && global::System.IO.File.Exists((string)Input_In);
        }
    }
}
