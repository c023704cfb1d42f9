/*
 * Owns the registered window factories and the list of live WindowContexts, and saves and loads
 * the docking layout. CreateContext is where contexts are made: it adds the context to the list,
 * removes it again when the context raises Closed, and asks it to create its window. Load
 * reconciles the list with a set of descriptions by Id, so DisposeAll is a Load with nothing.
 * Saving writes the DockPanel XML plus the main form's bounds and state. Loading hands each
 * persisted string to a callback that deserializes a WindowDescription and creates an unshown
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using VL.Core;
using VL.Lib.Collections;
using Stride.Core.Mathematics;
using VL.Core.Diagnostics;
using System.IO;
using System.Xml.Linq;
using System.ComponentModel;
using VL.UI.Forms;
using System.Drawing;
using VL.Skia;
using System.Text;
using Microsoft.Extensions.Logging;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE
{
    public sealed class WindowManager : IDisposable
    {
        public const string WindowLayoutFileExtension = ".xml";

        private readonly List<WindowContext> contexts = new();
        /// <summary>
        /// A set, so registering the same factory instance twice keeps one entry.
        /// </summary>
        private readonly HashSet<IWindowFactory> factories = new();

        internal WindowManager(SessionManager sessionManager)
        { 
            SessionManager = sessionManager;
        }

        internal SessionManager SessionManager { get; }

        /// <summary>
        /// Set only inside LoadFromStream, where IsLoading is true and LoadDocuments takes the
        /// passed value; both are restored afterwards, even when loading throws.
        /// </summary>
        internal bool IsLoading { get; private set; }

        internal bool LoadDocuments { get; private set; }

        /// <summary>
        /// Throws InvalidOperationException while the session's main form is not a MainForm, so
        /// saving and loading need that form first.
        /// </summary>
        internal MainForm MainForm => SessionManager.MainForm as MainForm ?? throw new InvalidOperationException("Not initialized yet");

        /// <summary>
        /// Signals changes to the available window factories.
        /// </summary>
        public event EventHandler FactoriesUpdated;

        /// <summary>
        /// Fires when dumping / saving of the window layout is about to start. Opened windows should update what their model would be when created.
        /// </summary>
        public event EventHandler SavingStarted;

        public string GetDefaultLayoutFile()
        {
            // Path.ChangeExtension turns "layout" into "layout.xml" inside the session directory.
            return Path.Combine(SessionManager.GetDefaultSessionDirectory(), Path.ChangeExtension("layout", WindowLayoutFileExtension));
        }

        public System.IDisposable RegisterWindowFactory(IWindowFactory factory)
        {
            // FactoriesUpdated fires only for a newly added factory. Disposing the returned handle
            // removes the factory without raising the event. Duplicates share one set entry, so
            // disposing any of their handles removes it.
            if (factories.Add(factory))
            {
                FactoriesUpdated?.Invoke(this, EventArgs.Empty);
            }
            return System.Reactive.Disposables.Disposable.Create(factory, (f) =>
            {
                factories.Remove(f);
            });
        }

        private WindowContext CreateContext(WindowDescription windowDescription, bool show)
        {
            if (windowDescription.Model != null && windowDescription.Model.GetType() == typeof(object))
            {
                windowDescription = windowDescription with { Model = null };
            }
           
            var context = new WindowContext(this, windowDescription);
            contexts.Add(context);
            // This handler keeps closed contexts out of the list, and Load relies on it when it
            // closes contexts while indexing the list.
            context.Closed += (s, e) => contexts.Remove(context);

            // The window may stay null when no factory matches the name; the context is kept
            // anyway.
            context.TryCreateWindow(show);

            return context;
        }

        internal IWindowFactory FindWindowFactory(string factoryName)
        {
            return factories.FirstOrDefault(f => f.Name == factoryName);
        }

        /// <summary>
        /// Loads these descriptions without creating a new UI.
        /// </summary>
        public void Load(IEnumerable<WindowDescription> windowDescriptions)
        {
            // Remove all that are currently there but not in the load list
            for (var i = contexts.Count - 1; i >= 0; i--)
            {
                // Walks backwards because Close raises Closed, whose handler removes the context
                // from this list; going down keeps the remaining indices valid. Matching is by Id,
                // not by name, so a description with the same name but a new Id replaces the old
                // context.
                var context = contexts[i];
                if (windowDescriptions.None(description => description.Id == context.WindowDescription.Id))
                {
                    context.Close();
                }
            }
            // Then go through our load list, all those that are not there, add
            foreach (var description in windowDescriptions)
            {
                // Creates and shows a context only for Ids not yet present, so loading the same
                // descriptions twice leaves existing windows alone.
                if (contexts.FirstOrDefault(c => c.WindowDescription.Id == description.Id) == null)
                {
                    CreateContext(description, show: true);
                }
            }
        }

        public void DumpToFile(string fileName)
        {
            using (var stream = System.IO.File.Create(fileName))
                DumpToStream(stream);
        }

        public void DumpToStream(Stream stream)
        {
            // Allow everything to update its models 
            SavingStarted?.Invoke(this, EventArgs.Empty);

            // Store all docs
            var panel = MainForm;
            var dockPanel = panel.EditorControl.DockPanel;
            var encoding = Encoding.UTF8;
   
            // Save layout -> remove auto property comments
            // DockPanel stores a comment for every property
            var memBuffer = new MemoryStream();
            // The layout goes to a memory buffer first so its comment nodes can be dropped with
            // LINQ to XML before the document reaches the caller's stream.
            dockPanel.SaveAsXml(memBuffer, encoding);
            memBuffer.Position = 0;
            var doc = XDocument.Load(memBuffer);
            foreach (var node in doc.Nodes())
            {
                if (node.NodeType == System.Xml.XmlNodeType.Comment)
                {
                    node.Remove();
                }
            }

            // Get the root element
            var root = doc.Element("DockPanel") ?? new XElement("DockPanel");

            // Save the panels bounds
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Rectangle));
            // When the form is maximized or minimized, its restore bounds are saved, so reopening
            // gets the normal size. Only the size is converted to logical units; the location
            // stays in device pixels. The invariant converter writes text like "10, 20, 800, 600".
            var bounds = panel.WindowState == FormWindowState.Normal ? panel.Bounds : panel.RestoreBounds;
            bounds.Size = panel.DeviceToLogicalUnits(bounds.Size);
            root.SetAttributeValue("Bounds", converter.ConvertToInvariantString(bounds));
            // The state is saved by enum name, such as "Maximized", which LoadFromStream parses
            // back.
            root.SetAttributeValue("WindowState", panel.WindowState.ToString());

            // Save the layout
            doc.Save(stream);
        }

        public bool CanRestore()
        {
            return CanRestore(GetDefaultLayoutFile());
        }

        public bool CanRestore(string fileName)
        {
            return System.IO.File.Exists(fileName);
        }

        /// <summary>
        /// Tries to restore the layout from the default file.
        /// </summary>
        public void Restore(bool loadDocuments = true, bool loadBounds = true)
        {
            Restore(GetDefaultLayoutFile(), loadDocuments: loadDocuments, loadBounds: loadBounds);
        }

        /// <summary>
        /// Recreates all window contexts from the provided layout file.
        /// </summary>
        /// <param name="fileName">The layout file created with DumpToFile.</param>
        public void Restore(string fileName, bool loadDocuments = true, bool loadBounds = true)
        {
            // Close everything first
            DisposeAll();

            // Then load with constructing windows
            LoadFromFile(fileName, loadDocuments: loadDocuments, loadBounds: loadBounds);
        }

        public void LoadFromFile(string fileName, bool loadDocuments = true, bool loadBounds = true)
        {
            using var rs = System.IO.File.OpenRead(fileName);
            LoadFromStream(rs, loadDocuments: loadDocuments, loadBounds: loadBounds);
        }

        public void LoadFromStream(Stream xmlStream, bool loadDocuments = true, bool loadBounds = true)
        {
            var panel = MainForm;
            var dockPanel = panel.EditorControl.DockPanel;

            // The previous flag values are kept so that a nested load gets them back in the
            // finally block.
            var wasLoading = IsLoading;
            var wasLoadingDocuments = LoadDocuments;
            IsLoading = true;
            LoadDocuments = loadDocuments;
            try
            { 
                // Create new.. (from a copy: DockPanelSuite 3.1.1 closes the stream it reads, the bounds are read below)
                var layoutStream = new MemoryStream();
                xmlStream.CopyTo(layoutStream);
                layoutStream.Position = 0;
                // DockPanel calls this for each persisted content string. Each string is parsed as
                // a serialized WindowDescription and gets a context created unshown, leaving
                // placement to the DockPanel. The callback returns null when the window is missing
                // or is not dock content, and when parsing fails, which is logged.
                dockPanel.LoadFromXml(layoutStream, (s) =>
                {
                    try
                    {
                        var element = XElement.Parse(s);

                        // Deserialize window desc
                        var description = Serialization.Deserialize<WindowDescription>(NodeContext.CurrentRoot, element);
                        // Create window context
                        return CreateContext(description, show: false).Window as IDockContent;
                    }
                    catch (Exception e)
                    {
                        ((AppHost)SessionManager.Session).DefaultLogger.LogError(e, "Failed to deserialize window description");
                        return null;
                    }
                });
                // Rereads the original stream, which must therefore be seekable when loadBounds is
                // true.
                if (loadBounds)
                {
                    // Restore size if passed by
                    xmlStream.Position = 0;
                    var root = XDocument.Load(xmlStream).Element("DockPanel") ?? new XElement("DockPanel");
                    // A missing Bounds attribute becomes an empty string, which the converter
                    // turns into null, so the form keeps its current bounds.
                    var value = (System.Drawing.Rectangle?)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Rectangle)).ConvertFromInvariantString(root.Attribute("Bounds")?.Value ?? "");
                    if (value.HasValue)
                    {
                        panel.Visible = true;
                        // The saved size is in logical units and is converted back to device
                        // units; the location is used as saved.
                        panel.Bounds = new System.Drawing.Rectangle(value.Value.Location, panel.LogicalToDeviceUnits(value.Value.Size));
                    }
                    var state = root.Attribute("WindowState")?.Value ?? FormWindowState.Normal.ToString();
                    // Enum.Parse throws on an unknown name, and the exception leaves this method
                    // after the flags are restored. Only Maximized is applied; any other saved
                    // state leaves the current one.
                    var windowState = Enum.Parse<FormWindowState>(state);
                    if (windowState == FormWindowState.Maximized)
                    {
                        panel.WindowState = windowState;
                    }
                }
            }
            finally
            {
                IsLoading = wasLoading;
                LoadDocuments = wasLoadingDocuments;
            }
        }

        /// <summary>
        /// Skips contexts whose factory was missing, so this can list fewer windows than there are
        /// contexts.
        /// </summary>
        public IEnumerable<IWindow> Windows => contexts.Select(w => w.Window).Where(w => w != null);

        public WindowContext FindContext(string name)
        {
            return contexts.FirstOrDefault(c => c.WindowDescription.Name == name);
        }

        public IWindow CreateWindow(string name, object windowModel = null, RectangleF? bounds = null, bool show = true)
        {
            // The serialized text becomes the description's Model, the form that WindowModelReader
            // later parses with XElement.Parse. The returned window is null when no factory has
            // this name.
            string modelJson = Serialization.Serialize(NodeContext.CurrentRoot, windowModel, lazyParse: false)?.ToString();
            var windowDescription = new WindowDescription(name, modelJson, bounds);
            return this.CreateWindow(windowDescription, show: show);
        }

        public IWindow CreateWindow(WindowDescription windowDescription, bool show = true)
        {
            return CreateContext(windowDescription, show: show)?.Window;
        }

        public IWindow EnsureWindow(string name, object windowModel = null, Func<WindowContext, bool> predicate = null)
        {
            // Reuses the first context with this name that also passes the predicate; only when
            // none does is a new one created and shown. Either way, Activate then creates a
            // missing window and raises Activated, whose linked handler brings a form to front.
            var context = contexts.FirstOrDefault(c => c.WindowDescription.Name == name && (predicate == null || predicate(c)));
            if (context == null)
            {
                string modelJson = Serialization.Serialize(NodeContext.CurrentRoot, windowModel, lazyParse: false)?.ToString();
                var windowDescription = new WindowDescription(name, modelJson);
                context = CreateContext(windowDescription, show: true);
            }
            context.Activate();
            return context.Window;
        }

        /// <summary>
        /// Closes all windows and loads the default layout.
        /// </summary>
        public void Reset()
        {
            // Closes every context before loading, so the template layout starts from an empty
            // list.
            DisposeAll();
            LoadDefaultLayout();
        }

        /// <summary>
        /// Loads the default layout bundled with this assembly.
        /// </summary>
        public void LoadDefaultLayout()
        {
            // The template is looked up next to the application binaries, and nothing is loaded
            // when it is absent. Documents and main form bounds are never taken from it.
            var path = Path.Combine(AppContext.BaseDirectory, "layout.template.xml");
            if (File.Exists(path))
            {
                LoadFromFile(path, loadDocuments: false, loadBounds: false);
            }
        }

        public void Dispose() => DisposeAll();

        public void DisposeAll()
        {
            // Loading an empty set closes every context through Load's removal pass.
            Load(Enumerable.Empty<WindowDescription>());
        }
    }
}
