/*
 * Builds the text that tooltips show for model elements and links. An element is described by its
 * symbol, rendered with an optional part hint, or by its ToString when it has no symbol. User
 * settings add documentation, source-to-sink lines and identities. GetTooltip wraps that info
 * string, renames IOBox pad labels and appends the element's distinct symbol messages and runtime
 * messages.
 */
using System;
using System.Linq;
using System.Text;
using VL.Lang.Symbols;
using VL.Lang.Symbols.SymbolRendering;
using VL.Model;
using VL.Core.Viewer;
using VL.Core.Properties;

namespace VL.Lang.View
{
    /// <summary>
    /// Provides information about elements
    /// </summary>
    public static class InfoAndErrorExtensions
    {
        /// <summary>
        /// Returns an infostring for this element
        /// </summary>
        public static string GetInfoString(this Element element)
        {
            return GetInfoString(element, ElementPart.None);
        }

        /// <summary>
        /// Returns an infostring for this element that focuses on the given part
        /// </summary>
        public static string GetInfoString(this Element element, ElementPart partHint)
        {
            string info;
            var symbol = element.GetSymbol();
            if (symbol != null)
            {
                // The part hint lets the rendering focus on one side of the element, as the link
                // overload below does with Output and Input.
                var rendering = SymbolRendering.DefaultRendering.WithPartHint(partHint);

                // Exclude the hidden smell from flexible types; there are many
                if (symbol is ITypeSymbol t && t.IsFlexible())
                    rendering = rendering.WithExcludeHiddenSmell(true);

                info = symbol.GetInfoString(rendering);

                // Summary and remarks are appended on their own lines, and only when the setting
                // is on and the symbol supplies them.
                if (Settings.Default.TooltipShowDocumentation)
                {
                    if (symbol is IInfo i && !string.IsNullOrEmpty(i.Summary))
                    {
                        info += Environment.NewLine + i.Summary;
                    }
                    if (symbol is IInfo i2 && !string.IsNullOrEmpty(i2.Remarks))
                    {
                        info += Environment.NewLine + $"Remarks: {i2.Remarks}";
                    }
                }
            }
            else
            {
                info = element.GetFallbackInfoString();
            }

            // The identity is appended whether or not a symbol was found.
            if (Settings.Default.TooltipShowLocalID)
            {
                info += $"{Environment.NewLine}ID: {element.Identity}";
            }

            return info;
        }

        /// <summary>
        /// Returns an infostring for this link
        /// </summary>
        public static string GetInfoString(this Link link)
        {
            var infoStringBuilder = new System.Text.StringBuilder();

            var dataHub = link.Source;
            // A link is described first by the hub's source type when the symbol provides one.
            // Otherwise the hub itself is described from its output side.
            var hubSymbol = dataHub.GetSymbol() as IDataHubSymbol;
            if (hubSymbol?.SourceType != null)
            {
                infoStringBuilder.Append(hubSymbol.SourceType. GetInfoString());
            }
            else
            {
                infoStringBuilder.Append(GetInfoString(dataHub, ElementPart.Output));
            }

            // The optional second line reads "source -> sink", describing each end from the side
            // the link touches.
            if (Settings.Default.TooltipShowFromTo)
            {
                infoStringBuilder.AppendLine();
                infoStringBuilder.Append(GetInfoString(link.Source, ElementPart.Output));
                infoStringBuilder.Append(" -> ");
                infoStringBuilder.Append(GetInfoString(link.Sink, ElementPart.Input));
            }

            if (Settings.Default.TooltipShowLocalID)
            {
                infoStringBuilder.Append($"{Environment.NewLine}ID: {link.Identity}");
            }

            return infoStringBuilder.ToString();
        }

        /// <summary>
        /// Returns a fallback infostring for this element
        /// </summary>
        public static string GetFallbackInfoString(this Element element)
        {
            return element?.ToString() ?? "Argh..element is null?!";
        }

        public static string GetTooltip(this Element element, ElementPart partHint)
        {
            var tooltip = element.GetInfoString(partHint);

            // A pad name is replaced by "IOBox" up to the first colon. For example, "__pad_x:
            // Float32" becomes "IOBox: Float32".
            if (element.IsIOBox() && tooltip.StartsWith("__pad_"))
            {
                tooltip = "IOBox" + tooltip.Substring(tooltip.IndexOf(':'));
            }

            var b = new StringBuilder(tooltip);
            var messages = element.GetSymbolMessages();
            // On definitions, messages below Error severity are dropped.
            if (element.Kind.IsAnyDefinition())
                messages = messages.Where(m => m.Severity >= MessageSeverity.Error);
            if (messages.Any())
            {
                b.AppendLine();
                // Distinct removes repeated texts, so the same message reported several times
                // shows once.
                b.AppendLine(string.Join(Environment.NewLine, messages.Select(m => m.Text).Distinct()));
            }

            var errors = element.GetRuntimeMessages();
            if (errors.Any())
            {
                b.AppendLine();
                b.AppendLine(string.Join(Environment.NewLine, errors.Select(m => m.Text).Distinct()));
            }

            // Trim removes the trailing newline left by AppendLine.
            return b.ToString().Trim();
        }
    }
}
