using System.Linq;
using System.Windows.Forms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;

namespace VL.UI.Forms.Attributes
{
    /// <summary>
    /// The dialog of "Configure Attributes": one AttributeControl (constructor inputs and settable properties) for each
    /// attribute the element's symbol carries, in the compilation of the canvas' solution.
    /// </summary>
    class AttributeInspektor : Form
    {
        public AttributeInspektor(VL.Model.Element element, VL.Model.Canvas canvas)
        {
            Text = "Attributes";
            StartPosition = FormStartPosition.CenterParent;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Controls.Add(panel);

            var compilation = canvas.Solution.Compilation;
            var scope = Scope.New(compilation);
            var symbolSourceProvider = compilation.SymbolSourceProvider;
            var attributes = element.GetSymbol()?.Attributes ?? default;
            foreach (var attribute in attributes.IsDefault ? Enumerable.Empty<AttributeData>() : attributes)
                panel.Controls.Add(new AttributeControl(attribute.AttributeClass, scope, symbolSourceProvider) { AutoSize = true });
        }
    }
}
