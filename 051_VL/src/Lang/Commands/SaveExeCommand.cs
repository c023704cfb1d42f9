/*
 * A non-undoable command that exports the session's compiled program through its target platform.
 * A nested serializer stores the command as an empty EXE element.
 */
using System;
using System.Xml.Linq;
using VL.Core.Commands;
using VL.Core.Serialization;
using VL.Lang.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Commands
{
    class SaveExeCommand : Command
    {
        private readonly VLSession Session;

        public SaveExeCommand(VLSession session)
        {
            Session = session;
        }

        public override void Execute()
        {
            var platform = Session.TargetPlatform;
            // Recompiles only when the session has changes, so the export uses a current
            // PostCompilation.
            if (Session.IsChanged)
                Session.Compile(true);
            platform.Export(Session.PostCompilation);
        }

        /// <summary>
        /// Undo does nothing, matching HasUndo being false.
        /// </summary>
        public override void Undo()
        {
        }

        public override bool HasUndo
        {
            get { return false; }
        }


        internal class SaveExsCommandSerializer : ISerializer<SaveExeCommand>
        {
            public XElement Serialize(SaveExeCommand command, Serializer serializer)
            {
                return new XElement("EXE");
            }

            /// <summary>
            /// The session comes from the serializer's mapping registry, not from the XML data.
            /// </summary>
            public SaveExeCommand Deserialize(XElement data, Type type, Serializer serializer)
            {
                return new SaveExeCommand(serializer.MappingRegistry.LocateService<VLSession>());
            }
        }
    }
}
