/*
 * Builds a grouped grid of rows for a type, in the constructor only. First it adds one row for
 * each input of the type's first operation named "Create". Then, if the type is imported from a
 * Roslyn symbol, it adds one row for each writable property. Each row holds a checkbox, the member
 * name, the member's type name and an empty text box. The type name is left out when the type is
 * the platform's Object.
 */
using System.Linq;
using Microsoft.CodeAnalysis;
using System.Windows.Forms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;

namespace VL.UI.Forms.Attributes
{
    class AttributeControl : UserControl
    {
        private GroupBox groupBox;
        private TableLayoutPanel tablePanel;

        public AttributeControl(IConcreteTypeSymbol type, Scope scope, SymbolSourceProvider symbolSourceProvider)
        {
            groupBox = new GroupBox()
            {
                Text = type.Name,
                Dock = DockStyle.Fill
            };
            this.Controls.Add(groupBox);

            // The four auto-sized columns hold, in order, the checkbox, the name, the type name
            // and the value box, and the column indexes passed to Controls.Add below follow that
            // order.
            tablePanel = new TableLayoutPanel()
            {
                ColumnCount = 4,
                Dock = DockStyle.Fill,
            };
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            groupBox.Controls.Add(tablePanel);

            var controls = tablePanel.Controls;

            var platformTypes = scope.Compilation.SymbolSourceProvider.PlatformTypes;

            // Only the first operation named "Create" counts, and if there is none, no input rows
            // are added.
            var op = type.OperationDefinitions.FirstOrDefault(o => o.Name == "Create");
            if(op != null)
            {
                var inputs = op.Inputs;
                foreach(var input in inputs)
                {
                    // RowCount++ yields the old count as this row's index while growing the grid,
                    // so rows are 0, 1, 2 and so on, and each one gets its own AutoSize row style.
                    var row = tablePanel.RowCount++;
                    tablePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                    // Checkboxes on Create inputs are fixed as checked and disabled, so the user
                    // cannot toggle them.
                    controls.Add(new CheckBox()
                    {
                        Enabled = false,
                        Checked = true
                    }, 0, row);

                    controls.Add(new Label()
                    {
                        Text = input.Name
                    }, 1, row);

                    // When the input is typed as the platform Object, column 2 stays empty in this
                    // row.
                    if (!input.Type.Equals(platformTypes.Object))
                    {
                        controls.Add(new Label()
                        {
                            Text = input.Type.Name
                        }, 2, row);
                    }

                    controls.Add(new TextBox(), 3, row);
                }
            }

            if (type is ImportedConcreteTypeSymbol ct)
            {
                var symbol = ct.Symbol;

                var propertySymbols = symbol.GetMembers().OfType<Microsoft.CodeAnalysis.IPropertySymbol>();
                foreach (var propertySymbol in propertySymbols)
                {
                    // Properties without a setter are skipped, so only properties that can be
                    // assigned get a row.
                    if (propertySymbol.IsReadOnly)
                        continue;

                    var row = tablePanel.RowCount++;
                    tablePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                    // Unlike the Create rows, this checkbox starts unchecked and can be toggled.
                    controls.Add(new CheckBox()
                    {

                    }, 0, row);

                    controls.Add(new Label()
                    {
                        Text = propertySymbol.Name
                    }, 1, row);

                    // The Roslyn property type is mapped to a VL type symbol, so it can be
                    // compared with the platform Object in the same way as the Create inputs.
                    var propertyTypeSymbol = symbolSourceProvider.GetTypeSymbol(propertySymbol.Type, true);
                    if (!propertyTypeSymbol.Equals(platformTypes.Object))
                    {
                        controls.Add(new Label()
                        {
                            Text = propertyTypeSymbol.Name
                        }, 2, row);
                    }

                    controls.Add(new TextBox(), 3, row);
                }
            }
        }
    }
}
