using System.Collections.Generic;

namespace VL.Model.Serialization
{
    /// <summary>
    /// Parses and creates serialized object ids from and to values
    /// </summary>
    /// <typeparam name="To">Type of the parsed values</typeparam>
    public interface IObjectIdGenerator<To>
    {
        /// <summary>
        /// Reads the id under propertyName, also returning its raw serialized text; mustBeUnique
        /// asks the generator to reject repeats.
        /// </summary>
        To GetId(ObjectReader reader, string propertyName, bool mustBeUnique, out string serializedId);

        /// <summary>
        /// Get the Id of the parent of reader
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="propertyName"></param>
        /// <returns>the id range</returns>
        /// <exception cref="ParsingException">when propertyName is not a array</exception>
        IEnumerable<To> GetIdRange(ObjectReader reader, string propertyName);
    }
}
