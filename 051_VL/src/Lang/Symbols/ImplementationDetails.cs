/*
 * Holds free-form descriptive text about an implementation, such as authors, credits, warnings and
 * file names.
 */
namespace VL.Lang.Symbols
{
    public class ImplementationDetails
    {
        public string Authors { get; set; }
        public string Credits { get; set; }
        public string Bugs { get; set; }
        public string Warnings { get; set; }
        public string Filename { get; set; }
        public string PlatformName { get; set; }
    }
}
