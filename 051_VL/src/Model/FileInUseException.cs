/*
 * Exception raised when a file is in use and can't be overwritten; it carries the path.
 */
using System;

namespace VL.Model
{
    class FileInUseException : Exception
    {
        public FileInUseException(string filePath) : base(filePath + " is in use and can't be overwritten")
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
