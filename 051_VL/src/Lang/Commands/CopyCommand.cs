/*
 * Captures a selection as an XML text when constructed and places that text on the Windows Forms
 * clipboard when executed. The nested serializer stores the command as a COPY element whose value
 * is the same text and rebuilds it through the private constructor, so the model is not serialized
 * again.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using VL.Core;
using VL.Core.Commands;
using VL.Core.Serialization;


namespace VL.Lang.Commands
{
    class CopyCommand : Command
    {
        internal class CopyCommandSerializer : ISerializer<CopyCommand>
        {
            public XElement Serialize(CopyCommand command, Serializer serializer)
            {
                return new XElement((XName)"COPY") { Value = command.text }; 
            }


            public CopyCommand Deserialize(XElement data, Type type, Serializer serializer)
            {
                return new CopyCommand(data.Value);
            }
        }

        private readonly string text;

        private CopyCommand(string text)
        {
            this.text = text;
        }


        public CopyCommand(ISelection selection)
        {
            var items = new XElement("IDItems");

            // Only the casts in the shallowest containing body are copied, together with the links
            // whose two ends both lie within them; loose links are dropped.
            var patchCasts = selection.OfType<Model.VLPatchCast>().GetOuterMostPatchCasts();
            var fixedLinks = patchCasts.GetFixedLinks();

            foreach (var item in patchCasts.Cast<IIDItem>().Concat(fixedLinks))
            {
                // Each item, casts first and links after, becomes one child element of IDItems
                // through its own serializer.
                var element = item.GetSerializer().Serialize(item);
                items.Add(element);
            }
            this.text = items.ToString();
        }

        public string Text
        {
            get { return text; }
        }
        

        public override void Execute()
        {
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetText(this.text);
        }

        public override void Undo()
        {
            // Undo clears the clipboard rather than restoring what it held before Execute.
            System.Windows.Forms.Clipboard.Clear();
        }

        public override bool HasUndo
        {
            get { return true; }
        }
    }
}
