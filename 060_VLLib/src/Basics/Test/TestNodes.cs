/*
 * Assertion helpers for tests. Each helper looks up a model element by GUID in the current
 * session's solution, reads its symbol messages, and throws an NUnit AssertionException when the
 * expected error or warning state is not met.
 */
using System.Linq;

using NUnit.Framework;

using VL.Model;

namespace VL.Lib.Basics.Test
{
    public static class TestNodes
    {
        /// <summary>
        /// Throws AssertionException instead of going through NUnit's Assert class, so a false
        /// condition fails the running test with the given message.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new AssertionException(message);
            }
        }

        public static void AssertElementHasError(string elementGuid)
        {
            var el = GetElementByGuid(elementGuid);
            var messages = el.GetSymbolMessages();
            // Passes when at least one message has Error severity; warnings and other severities
            // are ignored.
            var hasError = messages.Any(m => m.Severity == VL.Lang.MessageSeverity.Error);
            if (!hasError)
                throw new AssertionException($"The element {el} should have a compile time error.");
        }

        public static void AssertElementHasNoError(string elementGuid)
        {
            var el = GetElementByGuid(elementGuid);
            var messages = el.GetSymbolMessages();
            // The assertion fails when the None check over error-severity messages returns false.
            var hasError = messages.None(m => m.Severity == VL.Lang.MessageSeverity.Error);
            if (!hasError)
                throw new AssertionException($"The element {el} should not have a compile time error.");
        }

        public static void AssertElementHasWarning(string elementGuid)
        {
            var el = GetElementByGuid(elementGuid);
            var messages = el.GetSymbolMessages();
            var hasWarning = messages.Any(m => m.Severity == VL.Lang.MessageSeverity.Warning);
            if (!hasWarning)
                throw new AssertionException($"The element {el} should have a compile time warning.");
        }

        /// <summary>
        /// A missing element becomes an assertion failure with the GUID in its text, so callers
        /// never go on with a null element.
        /// </summary>
        private static Model.Element GetElementByGuid(string elementGuid)
        {
            var el = VLSession.Instance.CurrentSolution.GetElementByGuid(elementGuid);
            if (el is null)
                throw new AssertionException("Couldn't find element with GUID " + elementGuid);
            return el;
        }
    }

}
