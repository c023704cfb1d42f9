/*
 * Completes a link drag by creating the element at its far end in targetPatch at endPoint and
 * returning that element's hub. The mouse button and modifiers choose what is built: Ctrl with the
 * left button builds a feedback control point, a sticky ball or a new pin, while Shift or the
 * middle button builds a delegate node or a variable pad. Each edit yields a new solution that is
 * stored in FCurrentSolution, and elements are re-resolved in it with GetFrom before further
 * edits. Static helpers guess names for new pins and pads from the start hub or, when its name is
 * generic, from hubs reached through its links.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using VL.Core.Viewer;
using VL.Core.View;
using VL.Lang.Symbols;
using VL.Model;


namespace VL.Lang.View
{
    public partial class CanvasView : CompoundView, ISelectionProvider
    {
        #region FinishConnectionMouseHandler
        internal partial class FinishConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            #region Static NameGuessing
            /// <summary>
            /// Names treated as generic; neither pin naming nor pad comments reuse them.
            /// </summary>
            static string[] SStandardNames = new[] { "Input", "Output", "Result", "Value" };
            // http://www.regular-expressions.info/examplesprogrammer.html
            static Regex SRegexRomans = new Regex("^M{0,4}(CM|CD|D?C{0,3})(XC|XL|L?X{0,3})(IX|IV|V?I{0,3})$", RegexOptions.Compiled);
            /// <summary>
            /// Not anchored, so a name that merely contains "Input", such as "MyInput2", counts as
            /// standard in IsStandardHubName; ApplyComment removes the matched part instead.
            /// </summary>
            static Regex SRegexInput = new Regex(@"Input\s*\d*", RegexOptions.Compiled);
            static Regex SRegexOutput = new Regex(@"Output\s*\d*", RegexOptions.Compiled);
            #endregion

            /// <summary>
            /// Returns the hub that becomes the link's other end in FCurrentSolution, or null when
            /// the modifiers match no branch. It also updates FTempLink and FCurrentSolution along
            /// the way.
            /// </summary>
            private DataHub FinishLinkWithNode(VMouseEventArgs arg, IConnectable start, Patch targetPatch, PointF endPoint, bool sinkToSource)
            {
                var startHub = start.DataHub;
                var sym = startHub.DataHubSymbol();
                ITypeSymbol keyType = sinkToSource ? sym?.SinkType : sym?.SourceType;

                DataHub otherHub = null;

                // Left button with Ctrl, with or without Shift; the kind of control point built
                // depends on what the parent node supports.
                if (arg.Button == MouseButtons.Left && (arg.CtrlKey || arg.CtrlKey && arg.ShiftKey)) // Ballistics
                {
                    // Create control points through creation of pins, feedback control points and sticky balls
                    DataHub cp = null;
                    var supportedBCPs = targetPatch.ParentNode.SupportedBorderControlPoints;
                    // Ctrl+Shift builds a feedback control point only when the parent node
                    // supports one; otherwise the press falls through to a sticky ball or a pin.
                    if (supportedBCPs.HasFlag(ControlPointKind.Feedback) && arg.CtrlKey && arg.ShiftKey)
                    {
                        cp = targetPatch.ParentNode.AddControlPoint(endPoint, sinkToSource ? Alignment.Left : Alignment.Right, startHub.Name);
                        FCurrentSolution = cp.Solution;
                    }
                    else if (supportedBCPs.HasFlag(ControlPointKind.StickyBall))
                    {
                        // A sticky ball is a left and right control point pair joined by a
                        // feedback link. Each call returns a hub in a newer solution, so the next
                        // step goes through the latest result's ParentNode.
                        var prev = targetPatch.ParentNode.AddControlPoint(endPoint, Alignment.Left, startHub.Name);
                        var next = prev.ParentNode.AddControlPoint(endPoint, Alignment.Right, startHub.Name);       // do not simplify; sticky ball also creates a control point on the original node
                        var link = next.ParentNode.SinglePatch.GetOrAddFeedbackLink(prev.GetFrom(next.ParentNode), next);
                        // Picks the side that matches the drag direction: the left point when
                        // dragging from a sink, otherwise the right one, both resolved in the
                        // link's definition.
                        cp = sinkToSource ? prev.GetFrom(link.ParentDefinition) : next.GetFrom(link.ParentDefinition);
                        FCurrentSolution = link.Solution;
                    }
                    else
                    {
                        // add new pin in the target patch
                        string name = GetNewPinName(sinkToSource, startHub);
                        cp = targetPatch.AddPin(name, sinkToSource, null).WithPosition(endPoint);
                        FCurrentSolution = cp.Solution;
                    }

                    // The first patch of the node not named "Create" receives the final reference
                    // link.
                    var applicationPatch = cp.ParentNode.Patches.FirstOrDefault(p => p.Name != "Create");
                    var tempCP = FTempControlPointId.GetFrom(cp.ParentDefinition);

                    // Make sure new hub is within control scope if the node is an application node
                    var node = applicationPatch.Parent as Node;
                    if (node != null && node.IsAnyApplication && !applicationPatch.ControlPoints.Contains(tempCP))
                    {
                        // Inserting the temporary point produces a new definition, so the patch
                        // and cp are re-resolved in it before linking.
                        tempCP = applicationPatch.Insert(tempCP).GetNewElement<DataHub>(tempCP);
                        applicationPatch = applicationPatch.GetFrom(tempCP.ParentDefinition);
                        cp = cp.GetFrom(tempCP.ParentDefinition);
                        FCurrentSolution = tempCP.Solution;
                    }
                    FTempLink = FTempLink.GetFrom(FCurrentSolution);
                    // The order of the two ends is swapped with the drag direction, so the
                    // reference link follows the direction of the link being drawn.
                    var finalLink = sinkToSource ? applicationPatch.GetOrAddReferenceLink(cp, tempCP) : applicationPatch.GetOrAddReferenceLink(tempCP, cp);
                    // Invalid elements in the link's definition are removed before the view is
                    // synchronised.
                    FCurrentSolution = finalLink.ParentDefinition.CleanInvalidElements().Solution;
                    FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution, true);
                    // Falls back to cp when the temporary control point is null.
                    otherHub = (tempCP ?? cp).GetFrom(FCurrentSolution);
                }
                else if (arg.ShiftKey || arg.MiddleButtonPressed())
                {
                    // Add a pad (variable or delegate) connected to the hub at which the link was started

                    if (sinkToSource && keyType != null && keyType.IsDelegate())
                    {
                        // Reached only for a drag from a sink whose type is a delegate; the node's
                        // first output takes the place of the temporary control point in
                        // FTempLink.
                        var delegateNode = targetPatch.AddDelegate(endPoint, (IConcreteTypeSymbol)keyType, Instance.Canvas);
                        FTempLink = FTempLink.GetFrom(delegateNode.Solution).RemoveAndReplaceHubOfLink(FTempControlPointId, delegateNode.Outputs[0]);
                        FCurrentSolution = Instance.SyncViewAndModel(FTempLink.Solution, true);
                        otherHub = delegateNode.GetFrom(FCurrentSolution).Outputs.FirstOrDefault();
                    }
                    else
                    {
                        // Add a variable pad
                        Pad pad;
                        // Shift takes precedence over the middle button when both are present: it
                        // gives an untyped, empty pad that is not opened, renamed to a guessed hub
                        // name when one is found.
                        if (arg.ShiftKey)
                        {
                            pad = targetPatch.AddPad(endPoint, Instance.Canvas, typeReference: null, value: null, openAutomatically: false);
                            var guessedName = FindNameUpOrDownStream(sinkToSource, startHub);
                            if (!string.IsNullOrWhiteSpace(guessedName))
                            {
                                pad = pad.WithName(guessedName);
                            }
                        }
                        else
                        {
                            // Middle button: FRuntimeValue is preferred over the symbol's default,
                            // both are skipped for border control point symbols, and any value
                            // whose type has no editor in Instance.Scope is discarded.
                            object initialValue = null;
                            if (!(sym is IBorderControlPointSymbol))
                            {
                                initialValue = FRuntimeValue ?? sym?.GetDefaultValue(sinkToSource);
                            }
                            if (initialValue != null && !VL.HDE.PatchEditor.Editors.EditorFactory.HasEditor(initialValue.GetType(), Instance.Scope, null))
                            {
                                initialValue = null;
                            }
                            // Type and value are set only when dragging from a sink; from a source
                            // the pad stays untyped and empty.
                            var type = sinkToSource ? keyType.ToTypeReference() as TypeReference : null;
                            object value = sinkToSource ? initialValue : null;
                            pad = targetPatch.AddPad(endPoint, Instance.Canvas, typeReference: type, value: value, openAutomatically: true);

                            pad = ApplyComment(pad, startHub);
                        }


                        FTempLink = FTempLink.GetFrom(pad.Solution);
                        // The pad replaces the temporary control point as the far end of
                        // FTempLink.
                        FTempLink = FTempLink.RemoveAndReplaceHubOfLink(FTempControlPointId, pad);
                        FCurrentSolution = FTempLink.Solution;
                        // If the common ancestor of the start hub and the pad is a patch, and the
                        // link's patch belongs to an application node, the link joins that
                        // ancestor's "Update" subpatch. Without such a subpatch nothing changes.
                        if (NeedsLinkAssignment(startHub, pad))
                        {
                            // Assign the start link to an "update" patch if inserted into an application node so that we can
                            // later change the variable if the node changes
                            var common = new[] { startHub.GetFrom(FCurrentSolution), pad.GetFrom(FCurrentSolution) }.GetCommonAncestor() as Patch;
                            if (common != null && FTempLink.ContainingPatch.ParentNode.Kind.HasFlag(ElementMask.CategoryAppNode))
                            {
                                var cp = common.SubPatches.Where(sub => sub.Name == "Update").FirstOrDefault();
                                if (cp != null)
                                {
                                    FCurrentSolution = cp.GetFrom(FCurrentSolution).AddParticipatingElement(FTempLink).Solution;
                                }
                            }
                        }

                        // The solution gets a temporary compilation before view and model are
                        // synchronised, and the pad is then resolved in the result.
                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution.WithTempCompilation(), true);
                        otherHub = pad.GetFrom(FCurrentSolution);
                    }
                }

                // Null, for example, for a plain left click without Ctrl or Shift.
                return otherHub;
            }

            /// <summary>
            /// Falls back to "Input" or "Output", depending on drag direction, when no name can be
            /// guessed.
            /// </summary>
            static string GetNewPinName(bool sinkToSource, DataHub linkStartHub)
            {
                var name = FindNameUpOrDownStream(sinkToSource, linkStartHub);
                if (!string.IsNullOrWhiteSpace(name))
                    return name;

                return sinkToSource ? "Input" : "Output";
            }

            public static string FindNameUpOrDownStream(bool sinkToSource, DataHub linkStartHub)
            {
                string linkStartName = linkStartHub?.Name;

                // We only want to name pads based on inner links if the start hub is a non-standard control point
                if (IsStandardHubName(linkStartName) && linkStartHub.IsBorderControlPoint())
                {
                    // A generic name on a border control point is replaced by one searched through
                    // its links, downstream when dragging from a sink. For example, a border point
                    // named "Input" linked to a pin "Speed" yields "Speed". Other hubs keep their
                    // own name, even a generic one.
                    return FindNameRecursive(linkStartHub, !sinkToSource);
                }

                return linkStartName;
            }

            /// <summary>
            /// Checks every direct link on the given side for a far hub with a non-standard name,
            /// then recurses into each far hub in order. Returns null when nothing is found or when
            /// the hub has no links.
            /// </summary>
            private static string FindNameRecursive(DataHub hub, bool upstream)
            {
                var links = hub.GetLinks(upstream: upstream);
                var result = links.FirstOrDefault(l => !IsStandardHubName(l.GetHub(upstream).Name));
                if (result != null)
                    return result.GetHub(upstream).Name;

                if (result == null && links.Any())
                {
                    foreach (var link in links)
                    {
                        var name = FindNameRecursive(link.GetHub(upstream), upstream);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            return name;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// A name counts as standard when it is empty or whitespace, is one of SStandardNames,
            /// contains Input or Output, or is a whole Roman numeral such as "IV".
            /// </summary>
            static bool IsStandardHubName(string name)
            {
                if (string.IsNullOrWhiteSpace(name))
                    return true;

                if (SStandardNames.Contains(name))
                    return true;

                if (SRegexInput.Match(name).Success)
                    return true;

                if (SRegexOutput.Match(name).Success)
                    return true;

                if (SRegexRomans.Match(name).Success)
                    return true;

                return false;
            }

            private Pad ApplyComment(Pad pad, DataHub commentSource)
            {
                var name = commentSource.Name;
                if (string.IsNullOrWhiteSpace(name))
                    return pad;

                if (SStandardNames.Contains(name))
                    return pad;

                // Strips the matches and ignores the name when only whitespace remains, so "Input
                // 2" gives no comment while "Input Speed" does.
                if (string.IsNullOrWhiteSpace(SRegexInput.Replace(name, "")) || // Means, name is just "Input" - ignore
                    string.IsNullOrWhiteSpace(SRegexOutput.Replace(name, "")) || // Means, name is just "Output" - ignore
                    string.IsNullOrWhiteSpace(SRegexRomans.Replace(name, ""))) // Means, name is just Roman numerals - ignore
                    return pad;

                return pad.WithComment(name);
            }

            /// <summary>
            /// Returns whether a border control point among the two hubs is linked from outside of its patch.
            /// </summary>
            private static bool IsLinkFromOutside(DataHub startHub, DataHub endHub)
            {
                // The first hub is checked when it is a border control point; the second is
                // checked only when it is not.
                ControlPoint startCP = null;
                if (startHub.IsBorderControlPoint(out startCP))
                {
                    return startCP.Ancestors.Contains(endHub.ParentPatch);
                }

                ControlPoint endCP = null;
                if (endHub.IsBorderControlPoint(out endCP))
                {
                    return endCP.Ancestors.Contains(startHub.ParentPatch);
                }

                return false;
            }
        }
        #endregion
    }
}
