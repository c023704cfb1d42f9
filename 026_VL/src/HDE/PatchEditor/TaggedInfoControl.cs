/*
 * Shows and edits an element's documentation: summary, remarks and tags, plus descriptions for
 * slots, inputs and outputs when the element is a patch or a defining node with a single patch.
 * InitializeEntries builds the entries from the current solution. It takes fallback text from the
 * operation that the element's symbol forwards to, and it keys slot and pin entries by identity.
 * WriteInfo fetches the element again, applies the general fields, then picks an overload by
 * runtime type to write the patch descriptions before making the result current.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;
using WeifenLuo.WinFormsUI.Docking;

namespace VL.HDE.PatchEditor
{
      public class TaggedInfoControl : InfoControl
      {
            public TaggedInfoControl(VLSession session, ElementId infoElementId)
                  : base(session, infoElementId)
            {
                  
            }

            protected override void InitializeEntries()
            {
                  var element = CurrentSolution.GetDescendent(FElementId);
                  var taggedInfo = element as ITaggedInfo;
                  // The symbol is used only when it is an operation definition. Resolving its
                  // forward gives the operation whose docs become foreign text, which turns on an
                  // entry's Reset button when that text differs from the edited one.
                  var forwardedOperation = element.GetSymbol() as IOperationDefinitionSymbol;
                  //resolve forward
                  forwardedOperation = forwardedOperation?.GetForwardedOperation(CurrentSolution.Compilation);


                  //summary
                  var entry = new DocumentationEntryControl("Summary", "summary", taggedInfo?.Summary, forwardedOperation?.Summary);
                  AddEntry(entry);

                  //remarks
                  entry = new DocumentationEntryControl("Remarks", "remarks", taggedInfo?.Remarks, forwardedOperation?.Remarks, multiLine: true);
                  // Remarks is multi-line and grows up to five lines while typed, so this control
                  // recomputes its own height whenever the entry's height changes.
                  entry.HeightChanged = () => UpdateHeight();
                  AddEntry(entry);

                  //tags
                  var tags = taggedInfo != null ? string.Join(" ", taggedInfo.Tags) : "";
                  // Tags are joined with single spaces, the same separator the autocompleting text
                  // box splits words on.
                  entry = new DocumentationEntryControl("Tags", "a space-separated list of tags", tags, "", autoCompleteList: FSession.GetInfoTags());
                  AddEntry(entry);

                  var patch = element as Patch;
                  if (patch != null)
                  {
                        InitPatchEntries(patch, null);
                  }

                  var node = element as Node;
                  // This condition matches the one in WriteInfo(Node), so the entries built for a
                  // node's patch are exactly the ones written back.
                  if (node != null && node.SinglePatch != null && node.IsAnyDefinition)
                  {
                        InitPatchEntries(node.SinglePatch, forwardedOperation);
                  }
            }

            /// <summary>
            /// Foreign text is given only to inputs and outputs, matched by name to the forwarded
            /// operation's pins. A plain patch passes null, so its pin entries offer no Reset.
            /// </summary>
            private void InitPatchEntries(Patch patch, IOperationDefinitionSymbol forwardedOperation)
            {

                  //slots
                  if (patch.Slots.Any())
                  {
                        AddSeparator("Properties");
                        foreach (var prop in patch.Slots)
                        {
                              var entry = new DocumentationEntryControl(prop.Name, "description for the property: " + prop.Name, prop.Summary, "");
                              // WriteInfo(Patch) uses the identity string as the key to find this
                              // entry again.
                              AddEntry(entry, prop.Identity.ToString());
                        }
                  }

                  //patch inputs
                  if (patch.Inputs.Any())
                  {
                        AddSeparator("Inputs");
                        foreach (var input in patch.Inputs)
                        {
                              var foreignPinInfo = forwardedOperation?.Inputs.FirstOrDefault(i => i.Name == input.Name);
                              var entry = new DocumentationEntryControl(input.Name, "description for the input: " + input.Name, input.Summary, foreignPinInfo?.Summary);
                              AddEntry(entry, input.Identity.ToString());
                        }
                  }

                  //patch outputs
                  if (patch.Outputs.Any())
                  {
                        AddSeparator("Outputs");
                        foreach (var output in patch.Outputs)
                        {
                              var foreignPinInfo = forwardedOperation?.Outputs.FirstOrDefault(o => o.Name == output.Name);
                              var entry = new DocumentationEntryControl(output.Name, "description for the output: " + output.Name, output.Summary, foreignPinInfo?.Summary);
                              AddEntry(entry, output.Identity.ToString());
                        }
                  }
            }

            public override void WriteInfo()
            {
                  var element = CurrentSolution.GetDescendent(FElementId);

                  if (element is IEditableInfo<Element>)
                  {
                        element = (element as IEditableInfo<Element>).WithSummary(Entries["Summary"].Text);
                        element = (element as IEditableInfo<Element>).WithRemarks(Entries["Remarks"].Text);
                  }

                  if (element is IEditableTaggedInfo<Element>)
                  {
                        var tags = InfoUtils.ParseTags(Entries["Tags"].Text);
                        element = (element as IEditableTaggedInfo<Element>).WithTags(tags);
                  }

                  // The dynamic cast defers the choice of overload to run time. A Patch or Node
                  // reaches its own WriteInfo, and any other element goes to the pass-through
                  // overload.
                  element = WriteInfo((dynamic)element);
                  element.Solution.MakeCurrent();
            }


            //writing the dynamically gathered info.

            private Element WriteInfo(Element element)
            {
                  return element;
            }

            /// <summary>
            /// Every WithSummary returns an updated slot or pin whose ParentPatch is the patch
            /// holding that change. Reassigning patch chains the edits so none is lost. Items are
            /// read by index from the latest patch on each pass: with two inputs, input 1 is taken
            /// from the copy that already holds input 0's summary.
            /// </summary>
            private Element WriteInfo(Patch patch)
            {
                  //slots
                  var slotCount = patch.Slots.ToImmutableArray().Length;
                  for (int i = 0; i < slotCount; i++)
                  {
                        var prop = patch.Slots.ToImmutableArray()[i];
                        patch = prop.WithSummary(Entries[prop.Identity.ToString()].Text).ParentPatch;
                  }
                  //inputs
                  for (int i = 0; i < patch.Inputs.Length; i++)
                  {
                        var input = patch.Inputs[i];
                        patch = input.WithSummary(Entries[input.Identity.ToString()].Text).ParentPatch;
                  }
                  //outputs
                  for (int i = 0; i < patch.Outputs.Length; i++)
                  {
                        var output = patch.Outputs[i];
                        patch = output.WithSummary(Entries[output.Identity.ToString()].Text).ParentPatch;
                  }
                  return patch;
            }

            //for a node the info mustm be written in the patch definition
            private Element WriteInfo(Node node)
            {
                  if (node.SinglePatch != null && node.IsAnyDefinition)
                  {
                        // The patch is rewritten first, then ParentNode climbs from the new patch
                        // to the node that now owns it.
                        node = WriteInfo(node.SinglePatch).ParentNode;
                  }

                  return node;
            }
      }
}
