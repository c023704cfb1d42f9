/*
 * Checks that pointing the stylesheet setting at a CSS file fills the style catalog with its rules
 * and updates the common styles.
 */
using System.IO;
using SkiaSharp;
using VL.Core.Viewer;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using Xunit;

namespace Editor.Tests
{
    public class StyleTests
    {
        [Fact]
        public void TheStylesheetSettingLoadsStylesIntoTheCatalog()
        {
            var file = Path.Combine(Path.GetTempPath(), "editor-tests-theme.css");
            File.WriteAllText(file, ".patch { fill: rgb(10, 20, 30); }\n.node { fill: rgb(200, 100, 50); fill-opacity: 0.5; stroke: rgb(1, 2, 3); stroke-width: 2px; }\n.window-title-bar { fill: rgb(0, 0, 0); }\n");

            // Setting the stylesheet loads the file, and Styles.Instance then reads from it.
            SettingsManager.Settings.Stylesheet.Value = file;
            var styles = Styles.Instance;

            Assert.Equal(new SKColor(10, 20, 30), styles.Catalog(".patch").Fill.Color);
            // CommonStyles picks up the .patch fill from the same file.
            Assert.Equal(new SKColor(10, 20, 30), CommonStyles.Instance.Patch.Fill.Color);
            var node = styles.Catalog(".node");
            // A fill-opacity of 0.5 of 255 comes out as an alpha of 127.
            Assert.Equal(new SKColor(200, 100, 50, 127), node.Fill.Color);
            Assert.Equal(new SKColor(1, 2, 3), node.Stroke.Color);
            Assert.True(styles.IsDarkTheme);
            // An unknown selector gives the default style.
            Assert.Same(styles.Catalog("default"), styles.Catalog(".no-such-class"));
        }
    }
}
