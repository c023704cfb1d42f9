/*
 * Wraps XmlReader.Read so that any exception is reported as false, the same result as reaching the
 * end of input.
 */
using System;
using System.Xml;

namespace VL.Lang
{
    /// <summary>
    /// Best effort XML logic.
    /// </summary>
    internal static class XmlUtils
    {
        public static bool TryRead(this XmlReader reader)
        {
            try
            {
                return reader.Read();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
