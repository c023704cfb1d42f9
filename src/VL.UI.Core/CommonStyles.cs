/*
 * Holds one shared set of styles, each looked up from the current Styles catalog by its selector
 * string when the instance is built. Instance builds the set on first use. Refresh replaces it
 * with a fresh instance, so later reads pick up the catalog as it is at that moment. Code that
 * kept a reference to the old instance still sees the old styles. The two constants name selectors
 * that other code can use as well.
 */
using VL.Core.Viewer;

namespace VL.UI.Core.Viewer
{
    /// <summary>
    /// The styles the editor's windows share, read from the style catalog of the current
    /// stylesheet. <see cref="Refresh"/> reads them again (called when the stylesheet changes).
    /// </summary>
    public class CommonStyles
    {
        public const string SUpdate = ".update";
        public const string SPinBar = ".pinbar";

        static CommonStyles FInstance;

        /// <summary>
        /// Built on first read and kept until Refresh replaces it.
        /// </summary>
        public static CommonStyles Instance => FInstance ??= new CommonStyles();

        public static void Refresh()
        {
            // The styles are replaced rather than updated: the properties are get-only and set in
            // initializers, so only a new instance reads the catalog again.
            FInstance = new CommonStyles();
        }

        static IStyle Catalog(string selector) => Styles.Instance.Catalog(selector);

        /// <summary>
        /// Property initializers run at construction in declaration order, each calling Catalog
        /// once. The stored values do not follow later catalog changes.
        /// </summary>
        public IStyle Patch { get; } = Catalog(".patch");
        public IStyle PatchDefinition { get; } = Catalog(".patch.definition");
        public IStyle PatchPaused { get; } = Catalog(".patch-paused");
        public IStyle Font { get; } = Catalog(".font");
        public IStyle Accent { get; } = Catalog(".accent");
        public IStyle Node { get; } = Catalog(".node");
        public IStyle NodeSelected { get; } = Catalog(".node-selected");
        /// <summary>
        /// Uses the SPinBar constant, so this lookup and other uses of the selector share one
        /// string.
        /// </summary>
        public IStyle PinBar { get; } = Catalog(SPinBar);
        public IStyle Control { get; } = Catalog(".control");
        public IStyle ControlFont { get; } = Catalog(".control-font");
        public IStyle ControlFontLight { get; } = Catalog(".control-font-light");
        public IStyle ControlHovered { get; } = Catalog(".control-hovered");
        public IStyle ControlSelected { get; } = Catalog(".control-selected");
        public IStyle NodeBrowser_Frame { get; } = Catalog(".nodebrowser-frame");
        public IStyle NodeBrowser_Pin { get; } = Catalog(".nodebrowser-pin");
        public IStyle SymbolBrowser { get; } = Catalog(".symbolbrowser");
        public IStyle SymbolBrowser_Category { get; } = Catalog(".symbolbrowser-category");
        public IStyle SymbolBrowser_Category_ForType { get; } = Catalog(".symbolbrowser-category-fortype");
        public IStyle SymbolBrowser_Checked { get; } = Catalog(".symbolbrowser-checked");
        public IStyle SymbolBrowser_Externals { get; } = Catalog(".symbolbrowser-externals");
        public IStyle SymbolBrowser_Font { get; } = Catalog(".symbolbrowser-font");
        public IStyle SymbolBrowser_Hovered { get; } = Catalog(".symbolbrowser-hovered");
        public IStyle SymbolBrowser_MadeChoices { get; } = Catalog(".symbolbrowser-madechoices");
        public IStyle SymbolBrowser_Node { get; } = Catalog(".symbolbrowser-node");
        public IStyle SymbolBrowser_PinBar { get; } = Catalog(".symbolbrowser-pinbar");
        public IStyle SymbolBrowser_Pressed { get; } = Catalog(".symbolbrowser-pressed");
        public IStyle SymbolBrowser_Region { get; } = Catalog(".symbolbrowser-region");
        public IStyle SymbolBrowser_Selected { get; } = Catalog(".symbolbrowser-selected");
        public IStyle SymbolBrowser_TypeIcon { get; } = Catalog(".symbolbrowser-typeicon");
    }
}
