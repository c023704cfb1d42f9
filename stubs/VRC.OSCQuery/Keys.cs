// Stand-in for VRC.OSCQuery (not served): the attribute names of the OSCQuery protocol.
namespace VRC.OSCQuery.Attributes
{
    public static class Keys
    {
        public const string ACCESS = "ACCESS";
        public const string CLIPMODE = "CLIPMODE";
        public const string CONTENTS = "CONTENTS";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string FULL_PATH = "FULL_PATH";
        public const string HOST_INFO = "HOST_INFO";
        public const string RANGE = "RANGE";
        public const string TYPE = "TYPE";
        public const string VALUE = "VALUE";
    }
}
