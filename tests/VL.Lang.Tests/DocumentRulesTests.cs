/*
 * Tests copy AddAndCount.vl into a session started by SessionHost, often rewriting its text first,
 * then load it and check the outcome. Each async test runs its body through PumpContext.Run and
 * starts its own host, which the using statement disposes at the end. Some tests then check
 * messages of error severity in the latest compilation, others run frames and read slot values of
 * the single implicit entry point instance. Others build solutions by hand and merge them with
 * ApplyDiff, and the last ones read files directly with Document.DeserializeFrom.
 */
using System;
using System.IO;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;
using Xunit;

namespace VL.Lang.Tests
{
    /// <summary>
    /// The rules the document jobs rest on, on variants of AddAndCount.vl: how links order the execution (pads, cycles),
    /// what a document with a broken reference reports, and how the ids of read documents are kept apart.
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class DocumentRulesTests
    {
        /// <summary>
        /// Name of the sample document that host.CopyDocument copies into the host's folder, with
        /// or without a text rewrite.
        /// </summary>
        const string DocumentFile = "AddAndCount.vl";

        // Ids of AddAndCount.vl
        const string IntAddNode = "LI5VZZiLHZk1kikZ9NFqTY";
        /// <summary>
        /// Serialized ids of elements that AddAndCount.vl declares, matched against message
        /// locations, pins and links below.
        /// </summary>
        const string FloatAddInput = "LTOJL2vo5rdXTAVYXaliGu";
        const string FloatAddOutput = "LZEGc2pVD8NZhGS3TaIEtA";
        const string SumPad = "LuLpXodP0dXa0DUg7pPNOo";

        /// <summary>
        /// Keeps only the latest compilation's messages of Error severity or worse, so warnings and
        /// infos never fail the Empty checks.
        /// </summary>
        static Message[] Errors(SessionHost host) =>
            host.Session.LatestCompilation.GetMessages(false).Where(m => m.Severity >= MessageSeverity.Error).ToArray();

        // Execution order

        [Fact]
        public void APadOffACycleHandsOnTheValueWrittenInTheSameFrame() => PumpContext.Run(async () =>
        {
            // Twice = Sum + Sum, read from the Sum pad that the float + writes in the same Update
            using var host = SessionHost.Start();
            // Each Replace changes the text only where its marker occurs exactly, including the \n
            // between the closing tags. The new node joins ParticipatingElements, its pad and the
            // Twice slot are added, and both of its inputs are linked to the Sum pad.
            var path = host.CopyDocument(DocumentFile, text => text
                .Replace("ParticipatingElements=\"LI5VZZiLHZk1kikZ9NFqTY,LxdNeqTg9k3VXkA7ApZVFF\"",
                         "ParticipatingElements=\"LI5VZZiLHZk1kikZ9NFqTY,LxdNeqTg9k3VXkA7ApZVFF,LTwiceNodeAAAAAAAAAAAAA\"")
                .Replace("        </Canvas>", @"          <Node Bounds=""300,250,25,19"" Id=""LTwiceNodeAAAAAAAAAAAAA"">
            <p:NodeReference LastCategoryFullName=""System.Single"" LastDependency=""mscorlib"">
              <Choice Kind=""OperationNode"" Name=""+"" />
              <FullNameCategoryReference ID=""System.Single"" />
            </p:NodeReference>
            <Pin Id=""LTwiceInputAAAAAAAAAAAA"" Name=""Input"" Kind=""InputPin"" />
            <Pin Id=""LTwiceInput2AAAAAAAAAAA"" Name=""Input 2"" Kind=""InputPin"" />
            <Pin Id=""LTwiceOutputAAAAAAAAAAA"" Name=""Output"" Kind=""OutputPin"" />
          </Node>
          <Pad Id=""LTwicePadAAAAAAAAAAAAAA"" SlotId=""LTwiceSlotAAAAAAAAAAAAA"" Bounds=""300,300,35,15"" />
        </Canvas>")
                .Replace("        <ProcessDefinition", @"        <Slot Id=""LTwiceSlotAAAAAAAAAAAAA"" Name=""Twice"" />
        <ProcessDefinition")
                .Replace("      </Patch>\n    </Node>", @"        <Link Id=""LTwiceLink1AAAAAAAAAAAA"" Ids=""LuLpXodP0dXa0DUg7pPNOo,LTwiceInputAAAAAAAAAAAA"" />
        <Link Id=""LTwiceLink2AAAAAAAAAAAA"" Ids=""LuLpXodP0dXa0DUg7pPNOo,LTwiceInput2AAAAAAAAAAA"" />
        <Link Id=""LTwiceLink3AAAAAAAAAAAA"" Ids=""LTwiceOutputAAAAAAAAAAA,LTwicePadAAAAAAAAAAAAAA"" />
      </Patch>
    </Node>"));
            // Loading compiles the rewritten document; the app only produces values once frames
            // are run.
            await host.Session.LoadDocumentAsync(path);

            // A single frame is enough: Sum is written and read by the new node within this same
            // Update.
            host.Run(frames: 1);

            Assert.Empty(host.Session.Exceptions);
            Assert.Empty(Errors(host));
            var instance = Assert.Single(host.Runtime.ImplicitEntryPointInstances);
            // Twice is Sum + Sum, so with Sum at 7 this frame the expected value is 7 + 7 = 14; a
            // value from the previous frame would not give this.
            Assert.Equal(7f, instance.App.ReadProperty("Sum"));
            Assert.Equal(14f, instance.App.ReadProperty("Twice"));
            // The pad on the cycle (Counter -> + -> Counter) still reads the value of the last frame
            Assert.Equal(1, instance.App.ReadProperty("Counter"));
        });

        /// <summary>
        /// A link from the float + node's output to its own first input closes a loop that has no
        /// pad to break it.
        /// </summary>
        [Fact]
        public void ACycleWithoutAPadIsReportedOnItsLinks() => PumpContext.Run(async () =>
        {
            // The float + feeds its own first input
            const string cycleLink = "LCycleLinkAAAAAAAAAAAAA";
            using var host = SessionHost.Start();
            // Uses the same closing-tag marker as above, so the cycle link lands inside the
            // patch's link list.
            var path = host.CopyDocument(DocumentFile, text => text
                .Replace("      </Patch>\n    </Node>", $@"        <Link Id=""{cycleLink}"" Ids=""{FloatAddOutput},{FloatAddInput}"" />
      </Patch>
    </Node>"));
            await host.Session.LoadDocumentAsync(path);

            // A cycle is expected as a compile message, not as a session exception.
            Assert.Empty(host.Session.Exceptions);
            // The error sits on the link (the patches around it only say that they contain errors)
            var error = Assert.Single(Errors(host), m => m.Location.ElementId == cycleLink);
            // Only the message's beginning is compared, so the rest of its wording may differ.
            Assert.StartsWith("Cycle detected", error.What);
        });

        // Generated code

        [Fact]
        public void ANewlineCharAsAPinValueCompilesAndRuns() => PumpContext.Run(async () =>
        {
            // Upper = Char.ToUpperInvariant of a newline given as the pin's value
            using var host = SessionHost.Start();
            // Adds a Char ToUpperInvariant node whose C pin has the XML character reference &#xA;
            // as its default, so the value is a single newline character once the file is read,
            // and links its output to a new Upper pad.
            var path = host.CopyDocument(DocumentFile, text => text
                .Replace("ParticipatingElements=\"LI5VZZiLHZk1kikZ9NFqTY,LxdNeqTg9k3VXkA7ApZVFF\"",
                         "ParticipatingElements=\"LI5VZZiLHZk1kikZ9NFqTY,LxdNeqTg9k3VXkA7ApZVFF,LCharNodeAAAAAAAAAAAAAA\"")
                .Replace("        </Canvas>", @"          <Node Bounds=""400,150,25,19"" Id=""LCharNodeAAAAAAAAAAAAAA"">
            <p:NodeReference LastCategoryFullName=""System.Char"" LastDependency=""mscorlib"">
              <Choice Kind=""OperationNode"" Name=""ToUpperInvariant"" />
              <FullNameCategoryReference ID=""System.Char"" />
            </p:NodeReference>
            <Pin Id=""LCharInputAAAAAAAAAAAAA"" Name=""C"" Kind=""InputPin"" DefaultValue=""&#xA;"" />
            <Pin Id=""LCharOutputAAAAAAAAAAAA"" Name=""Output"" Kind=""OutputPin"" />
          </Node>
          <Pad Id=""LCharPadAAAAAAAAAAAAAAA"" SlotId=""LCharSlotAAAAAAAAAAAAAA"" Bounds=""400,200,35,15"" />
        </Canvas>")
                .Replace("        <ProcessDefinition", @"        <Slot Id=""LCharSlotAAAAAAAAAAAAAA"" Name=""Upper"" />
        <ProcessDefinition")
                .Replace("      </Patch>\n    </Node>", @"        <Link Id=""LCharLinkAAAAAAAAAAAAAA"" Ids=""LCharOutputAAAAAAAAAAAA,LCharPadAAAAAAAAAAAAAAA"" />
      </Patch>
    </Node>"));
            await host.Session.LoadDocumentAsync(path);

            // One frame runs the generated code that holds the newline as a constant.
            host.Run(frames: 1);

            Assert.Empty(host.Session.Exceptions);
            Assert.Empty(Errors(host));
            var instance = Assert.Single(host.Runtime.ImplicitEntryPointInstances);
            // ToUpperInvariant leaves a newline unchanged, so the output equals the input.
            Assert.Equal('\n', instance.App.ReadProperty("Upper"));
        });

        // References

        [Fact]
        public void ANodeWithAMissingDefinitionLoadsWithAnErrorOnTheNode() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            // Only the Int32 + node's Choice is renamed; its category reference stays, so the
            // lookup fails for that node alone.
            var path = host.CopyDocument(DocumentFile, text => text.Replace(
                @"<Choice Kind=""OperationNode"" Name=""+"" />
              <FullNameCategoryReference ID=""System.Int32"" />",
                @"<Choice Kind=""OperationNode"" Name=""NoSuchOperation"" />
              <FullNameCategoryReference ID=""System.Int32"" />"));

            // The load is expected to succeed and hand back a document despite the unresolved
            // operation.
            var document = await host.Session.LoadDocumentAsync(path);

            Assert.Empty(host.Session.Exceptions);
            Assert.NotNull(document);
            Assert.Contains(Errors(host), m => m.Location.ElementId == IntAddNode);
            // The node stays in the document as written
            var master = document.Patch.Children.OfType<Node>().Single().Children.OfType<Patch>().First();
            // master is the first patch inside the document's single top-level node; the node
            // keeps its serialized id there.
            Assert.Contains(master.ActualNodes, n => n.SerializedId == IntAddNode);
        });

        [Fact]
        public void ANodeJustPlacedTakesANewReferenceBeforeItIsCompiled() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            var document = await host.Session.LoadDocumentAsync(path);
            var master = document.Patch.Children.OfType<Node>().Single().Children.OfType<Patch>().First();
            var intAdd = master.ActualNodes.Single(n => n.SerializedId == IntAddNode);
            var floatAdd = master.ActualNodes.Single(n => n.Pins.Any(p => p.SerializedId == FloatAddInput));
            // A fresh Int32 + node at (400,400), never compiled before WithNodeReference swaps its
            // reference.
            var placed = master.AddNode(new System.Drawing.PointF(400, 400), intAdd.NodeReference);

            // Swaps in the float + node's reference; the check is that the returned node carries
            // it.
            var changed = placed.WithNodeReference(floatAdd.NodeReference);

            Assert.Equal(floatAdd.NodeReference, changed.NodeReference);
        });

        [Fact]
        public void ADocumentDependencyOnAFileThatIsNoDocumentIsLeftOut() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            // Inserts a document dependency on a .txt file just before the platform dependency
            // element.
            var path = host.CopyDocument(DocumentFile, text => text.Replace(
                @"<PlatformDependency ",
                @"<DocumentDependency Id=""LQ8aQwVnbn5OrbQ3nYwSOk"" Location=""./Notes.txt"" />
  <PlatformDependency "));

            await host.Session.LoadDocumentAsync(path);

            Assert.Empty(host.Session.Exceptions);
            // The dependency list must hold no null entry for the file that is not a document.
            Assert.DoesNotContain(null, host.Session.LatestCompilation.GetDocSymbols(path).Dependencies);
        });

        // Loading

        [Fact]
        public void LoadingAPathThatIsOpenAlreadyGivesTheOpenDocument() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            var first = await host.Session.LoadDocumentAsync(path);

            // Loading the same path a second time must hand back the document already open.
            var second = await host.Session.LoadDocumentAsync(path);

            Assert.Equal(first.Identity, second.Identity);
            // Only one document in the current solution may point at the path.
            Assert.Single(host.Session.CurrentSolution.Documents, d => d.FilePath == path);
        });

        // Merging

        [Fact]
        public void AMergedChangeOfANodesHelpFocusIsKept() => PumpContext.Run(async () =>
        {
            // As the session merges the compilation's changes into the current solution
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            var document = await host.Session.LoadDocumentAsync(path);
            var application = document.Patch.Children.OfType<Node>().Single();
            var @base = host.Session.CurrentSolution;
            // A solution changed in one place only, the application node's help focus, standing in
            // for the compilation's side of the merge.
            var remote = application.WithHelpFocus(HelpPriority.Custom).Solution;

            // Base and local are the same green tree, so every difference in the diff comes from
            // remote; merged must take that change.
            var merged = @base.WithGreen(host.Session.ApplyDiff(@base.Green, @base.Green, remote.Green));

            Assert.Equal(HelpPriority.Custom, merged.GetNewElement(application).HelpFocus);
        });

        [Fact]
        public void AMergedChangeOfAPinsGroupAndHiddenFlagIsKept() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            var path = host.CopyDocument(DocumentFile);
            var document = await host.Session.LoadDocumentAsync(path);
            var application = document.Patch.Children.OfType<Node>().Single();
            var pin = application.InnerCanvas.Children.OfType<Node>().SelectMany(n => n.Children.OfType<Pin>()).Single(p => p.SerializedId == FloatAddInput);
            var @base = host.Session.CurrentSolution;
            // Both flags are changed on the same pin, so the merge must keep two property changes
            // of one element.
            var remote = pin.WithIsPinGroup(true).WithIsHidden(true).Solution;

            // Same three-way merge as above, with the current solution as both base and local.
            var merged = @base.WithGreen(host.Session.ApplyDiff(@base.Green, @base.Green, remote.Green));

            Assert.True(merged.GetNewElement(pin).IsPinGroup);
            Assert.True(merged.GetNewElement(pin).IsHidden);
        });

        // File names

        [Fact]
        public void AFileNameWithASlashAnAsteriskOrAnAngleBracketIsNotValid()
        {
            Assert.True(UserInputParsing.IsValidFileName("My_Patch-2"));
            Assert.False(UserInputParsing.IsValidFileName("Sub/Patch"));
            Assert.False(UserInputParsing.IsValidFileName("Patch*"));
            // A slash, an asterisk and angle brackets each make the name invalid; letters, digits,
            // underscore and hyphen pass.
            Assert.False(UserInputParsing.IsValidFileName("<Patch>"));
        }

        // Symbol names

        [Fact]
        public void ASymbolsSmellsReadAsTheirOwnNames()
        {
            // Each flag is written with a leading " - ", in the order shown.
            Assert.Equal(" - Obsolete - Foreign", (VL.Core.SymbolSmell.Obsolete | VL.Core.SymbolSmell.Foreign).ToVerboseString());
        }

        // Document ids

        [Fact]
        public void ASecondFileWithTheIdOfARereadDocumentGetsItsOwnIdAndIsUnsaved()
        {
            using var host = SessionHost.Start();
            var first = host.CopyDocument(DocumentFile);
            var second = Path.Combine(host.Folder, "Copy.vl");
            // Copy.vl has the same content, and therefore the same document id, as the first file.
            File.Copy(first, second);

            // The order of reads matters: the first file is read, then its copy, then the first
            // file again.
            var original = Document.DeserializeFrom(first);
            var copy = Document.DeserializeFrom(second);
            var originalAgain = Document.DeserializeFrom(first);

            Assert.True(original.IsSaved);
            // The copy, read second, gets a new id and counts as unsaved.
            Assert.NotEqual(original.SerializedId, copy.SerializedId);
            Assert.False(copy.IsSaved);
            // The file the id was first read from keeps it
            Assert.Equal(original.SerializedId, originalAgain.SerializedId);
            Assert.True(originalAgain.IsSaved);
        }

        [Fact]
        public void AnEmptyFileReadsAsANewDocumentWithItsApplication()
        {
            // The host is used here only for its folder; nothing is loaded into the session.
            using var host = SessionHost.Start();
            var path = Path.Combine(host.Folder, "Empty.vl");
            File.WriteAllText(path, "");

            // An empty file still deserializes; it gets a new id and an Application node, and
            // counts as saved at its path.
            var document = Document.DeserializeFrom(path);

            Assert.Equal(path, document.FilePath);
            Assert.True(document.IsSaved);
            Assert.False(string.IsNullOrEmpty(document.SerializedId));
            Assert.Equal("Application", document.Patch.Children.OfType<Node>().Single().Name.ToString());
        }
    }
}
