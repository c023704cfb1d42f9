/*
 * Exception wrapping the error that made saving a file fail, and keeping that file's path.
 */
using System;

namespace VL.Model
{
    class FileSaveException : Exception
    {
        public FileSaveException(string filePath, Exception innerException) : base($"Failed to save {filePath}", innerException)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
