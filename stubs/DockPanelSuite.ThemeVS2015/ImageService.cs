// Stand-in for DockPanelSuite.ThemeVS2015's image service (package not served): the images of the dock panel's
// buttons and indicators, taken from the core library's built-in theme (see VS2015Themes.cs).
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace WeifenLuo.WinFormsUI.ThemeVS2012
{
    public class ImageService : IImageService
    {
        readonly IImageService images;

        /// <summary>
        /// The theme argument is ignored and every image comes from the built-in VS2015 theme,
        /// unlike the library's service, which draws its images in the given theme's colors.
        /// </summary>
        public ImageService(ThemeBase theme)
        {
            images = VS2015ThemeBase.BuiltIn.ImageService;
        }

        public Bitmap Dockindicator_PaneDiamond => images.Dockindicator_PaneDiamond;
        public Bitmap Dockindicator_PaneDiamond_Fill => images.Dockindicator_PaneDiamond_Fill;
        public Bitmap Dockindicator_PaneDiamond_Hotspot => images.Dockindicator_PaneDiamond_Hotspot;
        public Bitmap DockIndicator_PaneDiamond_HotspotIndex => images.DockIndicator_PaneDiamond_HotspotIndex;
        public Image DockIndicator_PanelBottom => images.DockIndicator_PanelBottom;
        public Image DockIndicator_PanelFill => images.DockIndicator_PanelFill;
        public Image DockIndicator_PanelLeft => images.DockIndicator_PanelLeft;
        public Image DockIndicator_PanelRight => images.DockIndicator_PanelRight;
        public Image DockIndicator_PanelTop => images.DockIndicator_PanelTop;
        public Bitmap DockPane_Close => images.DockPane_Close;
        public Bitmap DockPane_List => images.DockPane_List;
        public Bitmap DockPane_Dock => images.DockPane_Dock;
        public Bitmap DockPaneActive_AutoHide => images.DockPaneActive_AutoHide;
        public Bitmap DockPane_Option => images.DockPane_Option;
        public Bitmap DockPane_OptionOverflow => images.DockPane_OptionOverflow;
        public Bitmap DockPaneActive_Close => images.DockPaneActive_Close;
        public Bitmap DockPaneActive_Dock => images.DockPaneActive_Dock;
        public Bitmap DockPaneActive_Option => images.DockPaneActive_Option;
        public Bitmap DockPaneHover_Close => images.DockPaneHover_Close;
        public Bitmap DockPaneHover_List => images.DockPaneHover_List;
        public Bitmap DockPaneHover_Dock => images.DockPaneHover_Dock;
        public Bitmap DockPaneActiveHover_AutoHide => images.DockPaneActiveHover_AutoHide;
        public Bitmap DockPaneHover_Option => images.DockPaneHover_Option;
        public Bitmap DockPaneHover_OptionOverflow => images.DockPaneHover_OptionOverflow;
        public Bitmap DockPanePress_Close => images.DockPanePress_Close;
        public Bitmap DockPanePress_List => images.DockPanePress_List;
        public Bitmap DockPanePress_Dock => images.DockPanePress_Dock;
        public Bitmap DockPanePress_AutoHide => images.DockPanePress_AutoHide;
        public Bitmap DockPanePress_Option => images.DockPanePress_Option;
        public Bitmap DockPanePress_OptionOverflow => images.DockPanePress_OptionOverflow;
        public Bitmap DockPaneActiveHover_Close => images.DockPaneActiveHover_Close;
        public Bitmap DockPaneActiveHover_Dock => images.DockPaneActiveHover_Dock;
        public Bitmap DockPaneActiveHover_Option => images.DockPaneActiveHover_Option;
        public Image TabActive_Close => images.TabActive_Close;
        public Image TabInactive_Close => images.TabInactive_Close;
        public Image TabLostFocus_Close => images.TabLostFocus_Close;
        public Image TabHoverActive_Close => images.TabHoverActive_Close;
        public Image TabHoverInactive_Close => images.TabHoverInactive_Close;
        public Image TabHoverLostFocus_Close => images.TabHoverLostFocus_Close;
        public Image TabPressActive_Close => images.TabPressActive_Close;
        public Image TabPressInactive_Close => images.TabPressInactive_Close;
        public Image TabPressLostFocus_Close => images.TabPressLostFocus_Close;
    }
}
