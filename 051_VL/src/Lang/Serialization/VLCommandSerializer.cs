/*
 * Deserializes commands, falling back to fixed replacements chosen by XML element name when the
 * base serializer returns null. A COPY element becomes the empty command, and an EXE element
 * becomes a new save-executable command bound to the session found in the serializer's registry.
 * Any other unknown element throws NotSupportedException.
 */
using System;
using System.Xml.Linq;
using VL.Core.Commands;
using VL.Core.Serialization;
using VL.Lang.Commands;

namespace VL.Lang.Serialization
{
    class VLCommandSerializer : Command.CommandSerializer
    {
        public override Command Deserialize(XElement data, Type type, Serializer serializer)
        {
            // Take care of commands that have been modified and can't be found anymore.
            var command = base.Deserialize(data, type, serializer);
            if (command == null)
            {
                switch (data.Name.LocalName)
                {
                    case "COPY":
                        return Command.Empty;
                    case "EXE":
                        return new SaveExeCommand(serializer.MappingRegistry.LocateService<Model.VLSession>());
                    default:
                        throw new NotSupportedException(string.Format("Can't deserialize command '{0}'.", data.Name.LocalName));
                }
            }
            return command;
        }
    }
}
