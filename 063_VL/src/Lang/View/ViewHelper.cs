/*
 * Groups small view helpers. One picks a style name for an operation patch among its siblings, two
 * scale sizes and points by a factor, and one queries Windows file-association strings through
 * Shlwapi's AssocQueryString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VL.Core.Viewer;
using VL.Lang.Symbols;
using VL.Model;
using System.Drawing;
using System.Runtime.InteropServices;

namespace VL.Lang.View
{
    public static class ViewHelper
    {
        // For use with the AssocQueryString method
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

        // For use with the AssocQueryString method
        // Most of these are identical to the ASSOCSTR enum values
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

        [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern UInt32 AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] System.Text.StringBuilder pszOut, [In][Out] ref UInt32 pcchOut);

        static bool IsIntrinsicName(string name)
        {
            // The intrinsic operations are Create, CreateDefault, Update and Destroy, compared by
            // name part only.
            return name == VL.Model.NameAndVersion.Create.NamePart
                || name == VL.Model.NameAndVersion.CreateDefault.NamePart
                || name == VL.Model.NameAndVersion.Update.NamePart
                || name == VL.Model.NameAndVersion.Destroy.NamePart;
        }

        public static string StyleFromPatch(IEnumerable<IPatchSymbol> siblings, IPatchSymbol patch)
        {
            // Default patches and patches without siblings keep the plain "Update" style.
            var styleName = "Update";
            if (patch.IsDefault || siblings.Count() == 1)
                return styleName;

            if (IsIntrinsicName(patch.Name))
            {
                // Intrinsic operations get a style named after themselves with a leading dot.
                styleName = "." + patch.Name;
            }
            else if (siblings != null)
            {
                // Other patches are numbered among their non-intrinsic siblings and cycle through
                // the operation styles, holding one style back. For example, with 5 styles the
                // divisor is 4, so index 5 gets ".operation1".
                siblings = siblings.Where(p => p != null && !IsIntrinsicName(p.Name));
                var i = siblings.ToList().IndexOf(patch);
                var numOperations = Styles.OperationsCount() - 1;
                // A patch that is not in the filtered list, or a catalog with no spare operation
                // styles, falls back to "Update".
                if (i >= 0 && numOperations > 0)
                    styleName = ".operation" + (i % numOperations);
            }

            return styleName;
        }

        public static SizeF Scale(this System.Drawing.SizeF size, float factor)
        {
            return new SizeF(size.Width * factor, size.Height * factor);
        }

        public static PointF Scale(this System.Drawing.PointF size, float factor)
        {
            return new PointF(size.X * factor, size.Y * factor);
        }

        public static string FileExtentionInfo(AssocStr assocStr, string doctype)
        {
            uint pcchOut = 0;
            // The first call, made without a buffer, reports the needed length in pcchOut. The
            // second call fills a buffer of that capacity.
            AssocQueryString(AssocF.Verify, assocStr, doctype, null, null, ref pcchOut);
            System.Text.StringBuilder pszOut = new System.Text.StringBuilder((int)pcchOut);
            AssocQueryString(AssocF.Verify, assocStr, doctype, null, pszOut, ref pcchOut);
            return pszOut.ToString();
        }
    }
}
