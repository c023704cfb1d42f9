/*
 * Adds SizeF and PointF scaling extensions, plus a wrapper around the Windows Shlwapi
 * AssocQueryString call that looks up association strings for a file extension or type.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VL.Lang.View
{
    public static class ViewHelper
    {
        /// <summary>
        /// Flag values passed to AssocQueryString; Init_ByExeName and Open_ByExeName share the
        /// value 0x2.
        /// </summary>
        [Flags]
        public enum AssocF
        {
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200
        }

        /// <summary>
        /// Selects which association string to query; values run from 1 for Command to 10 for
        /// DDETopic.
        /// </summary>
        public enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic
        }

        /// <summary>
        /// CharSet.Auto makes the marshaller pick the Unicode entry point on current Windows.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string? pszExtra,
            [Out] StringBuilder? pszOut, [In, Out] ref uint pcchOut);
        /// <summary>
        /// Multiplies width and height by the same factor.
        /// </summary>
        public static System.Drawing.SizeF Scale(this System.Drawing.SizeF size, float factor)
        {
            return new System.Drawing.SizeF(size.Width * factor, size.Height * factor);
        }
        public static System.Drawing.PointF Scale(this System.Drawing.PointF size, float factor)
        {
            return new System.Drawing.PointF(size.X * factor, size.Y * factor);
        }
        public static string FileExtentionInfo(AssocStr assocStr, string doctype)   { 
            uint pcchOut = 0;
            // The first call passes no buffer, so only the required length is written to pcchOut.
            AssocQueryString(AssocF.Verify, assocStr, doctype, null, null, ref pcchOut);

            // The buffer gets the length reported by the first call, and the second call fills it.
            StringBuilder? pszOut = new StringBuilder((int)pcchOut);
            AssocQueryString(AssocF.Verify, assocStr, doctype, null, pszOut, ref pcchOut);
            return pszOut.ToString();
        }

    }
}
