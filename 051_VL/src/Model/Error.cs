/*
 * ModelSyncException is an exception whose text reports that an old solution was not expected, and
 * ModelError pairs an error kind with the element it concerns and optional extra text.
 */
namespace VL.Model
{
    using System;

    public class ModelSyncException : Exception
    {
        public ModelSyncException()
        {
        }

        public override string ToString()
        {
            return "Didn't expect old solution.";
        }
    }

    public class ModelError
    {
        public ModelErrorKind Error;
        public Element Element;
        public string ExtraInfo;

        public ModelError(ModelErrorKind error, Element element, string extraInfo = null)
        {
            Error = error;
            Element = element;
            ExtraInfo = extraInfo;
        }

        /// <summary>
        /// ExtraInfo is appended directly after the kind with no separator; a null ExtraInfo gives
        /// just the kind in brackets.
        /// </summary>
        public override string ToString() => "[" + Error.ToString() + ExtraInfo + "]";
    }
}
