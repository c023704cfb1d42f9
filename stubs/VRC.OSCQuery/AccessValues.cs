// Stand-in for VRC.OSCQuery (not served): the ACCESS attribute values of the OSCQuery protocol.
namespace VRC.OSCQuery.Attributes
{
    public enum AccessValues
    {
        NoValue = 0,
        ReadOnly = 1,
        WriteOnly = 2,
        ReadWrite = 3,
    }
}
