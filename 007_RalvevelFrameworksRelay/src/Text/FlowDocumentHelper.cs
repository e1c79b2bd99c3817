/*
 * Moves text between RTF strings and WPF FlowDocuments, and builds tables for such documents.
 * ConvertTextToRtf escapes plain text the way it appears inside RTF, which ReplaceRtf relies on to
 * substitute literal text in RTF. TryParseString and ParseString load RTF into a new document,
 * while ParseFlowDocument and GenerateRtfDocument save a document back to RTF. Create supplies
 * styled tables and cells, and JoinTables merges several tables side by side by moving their
 * columns and cells into a new table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ralvevel.Frameworks.Relay.Text
{
    public static class FlowDocumentHelper
    {
        public static string ConvertTextToRtf(string input)
        {
            var sb = new StringBuilder(input);
            // Backslashes must be doubled first; otherwise the backslashes added for braces would
            // be doubled again.
            sb.Replace("\\", "\\\\");
            sb.Replace("{", "\\{");
            sb.Replace("}", "\\}");

            var escaped = new StringBuilder();
            foreach (var h in sb.ToString())
            {
                if (h > sbyte.MaxValue)
                    escaped.Append("\\u" + Convert.ToUInt32(h) + "?");
                else
                    escaped.Append(h);
            }

            return escaped.ToString();
        }

        /// <summary>
        /// The string is encoded as UTF-8 before loading. Any exception during loading yields false
        /// with a null result, as does null or empty input.
        /// </summary>
        public static bool TryParseString(string s, out FlowDocument result)
        {
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    var doc = new FlowDocument();
                    new TextRange(doc.ContentStart, doc.ContentEnd).Load(new MemoryStream(Encoding.UTF8.GetBytes(s)), DataFormats.Rtf);
                    result = doc;
                    return true;
                }
                catch { }
            }

            result = null;
            return false;
        }

        public static FlowDocument ParseString(string s, bool throwOnError = true)
        {
            FlowDocument result;
            if (!TryParseString(s, out result) && throwOnError)
                throw new ArgumentException();
            return result;
        }

        public static string ParseFlowDocument(FlowDocument doc)
        {
            string content = null;

            // Returns null for a document with no blocks, or when its first and last insertion
            // positions coincide or are missing, which means there is no content to save.
            if (doc.Blocks.Count != 0)
            {
                var start = doc.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
                var end = doc.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);
                if (start != null && end != null && start.CompareTo(end) != 0)
                {
                    using (MemoryStream ms = new MemoryStream()) {
                        // The whole content is saved as RTF and the bytes are decoded as UTF-8.
                        new TextRange(doc.ContentStart, doc.ContentEnd).Save(ms, DataFormats.Rtf);
                        content = Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Wraps the block in a new document with an Arial 16 default font. The result is null when
        /// the block has no content, as in ParseFlowDocument.
        /// </summary>
        public static string GenerateRtfDocument(Block container)
        {
            FlowDocument document = new FlowDocument(container);
            document.FontFamily = new FontFamily("Arial");
            document.FontSize = 16;
            return ParseFlowDocument(document);
        }

        public static string ReplaceRtf(this string s, string oldValue, string newValue)
        {
            // Both texts are escaped, so the match is against the literal text as ConvertTextToRtf
            // writes it; text split by RTF control words is not found.
            return s.Replace(ConvertTextToRtf(oldValue), ConvertTextToRtf(newValue));
        }

        /// <summary>
        /// The source tables are emptied: their columns and cells are moved, not copied. Rows are
        /// aligned by index across tables. A spacing column of the given width goes between tables,
        /// and each row a later table contributes to gets an empty hidden cell in that column.
        /// </summary>
        public static Table JoinTables(int spacing, params Table[] tables)
        {
            var tab = new Table()
            {
                CellSpacing = 0,
                BorderThickness = new Thickness(0),
                BorderBrush = new SolidColorBrush(Colors.Transparent),
                Background = new SolidColorBrush(Colors.Transparent),
                Margin = new Thickness(0),
            };

            var rowg = new TableRowGroup();
            tab.RowGroups.Add(rowg);

            int crow, maxrows = 0;
            int len = tables.Length;
            for (int i = 0; i < len; i++)
            {
                crow = 0;
                var item = tables[i];
                if (i > 0 && spacing > 0)
                    tab.Columns.Add(new TableColumn()
                    {
                        Width = new GridLength(spacing)
                    });

                var cola = item.Columns.ToArray();
                foreach (var col in cola)
                {
                    item.Columns.Remove(col);
                    tab.Columns.Add(col);
                }

                foreach (var rg in item.RowGroups)
                {
                    foreach (var r in rg.Rows)
                    {
                        crow++;
                        // A table with more rows than any earlier one opens a new row. That row
                        // begins with a hidden cell spanning all earlier columns, so its cells
                        // land under the right columns.
                        if (maxrows < crow)
                        {
                            maxrows = crow;
                            var newRow = new TableRow();
                            // Counts the columns that came before this table and its spacer. With
                            // a 2-column first table, spacing 10 and a 3-column second table,
                            // Columns is 2+1+3=6, so prevCols is 6-3-1=2.
                            int prevCols = tab.Columns.Count - cola.Length - (i > 0 && spacing > 0 ? 1 : 0);
                            if (prevCols > 0)
                                newRow.Cells.Add(Create.HiddenCell("", prevCols));
                            rowg.Rows.Add(newRow);
                        }

                        var row = rowg.Rows[crow - 1];

                        if (i > 0 && spacing > 0)
                        {
                            var cell = Create.HiddenCell("");
                            row.Cells.Add(cell);
                        }

                        var cells = r.Cells.ToArray();
                        foreach (var cll in cells)
                        {
                            r.Cells.Remove(cll);
                            row.Cells.Add(cll);
                        }
                    }
                }
            }

            return tab;
        }

        public static class Create
        {
            /// <summary>
            /// Every column width is a fixed GridLength in device-independent pixels, and the table
            /// gets a thin black border.
            /// </summary>
            public static Table Table(params double[] columnWidths)
            {
                var tab = new Table() {
                    CellSpacing = 0,
                    BorderThickness = new Thickness(0.1),
                    BorderBrush = new SolidColorBrush(Colors.Black),
                    Background = new SolidColorBrush(Colors.Transparent),
                    Margin = new Thickness(0),
                };

                columnWidths.ForEach(x => tab.Columns.Add(new TableColumn() { Width = new GridLength(x) }));
                return tab;
            }

            /// <summary>
            /// A borderless, transparent cell with 16-point text, used as filler and spacer in
            /// JoinTables.
            /// </summary>
            public static TableCell HiddenCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Left)
            {
                return new TableCell(new Paragraph(new Run(item) { FontSize = 16 })) {
                    BorderThickness = new Thickness(0),
                    BorderBrush = new SolidColorBrush(Colors.Green),
                    Background = new SolidColorBrush(Colors.Transparent),
                    TextAlignment = alignment,
                    ColumnSpan = columnSpan,
                    RowSpan = rowSpan
                };
            }

            public static TableCell HiddenBoldCell(string item, TextAlignment alignment = TextAlignment.Left)
            {
                return new TableCell(new Paragraph(new Run(item) { FontSize = 16, FontWeight = FontWeights.Bold })) {
                    BorderThickness = new Thickness(0),
                    BorderBrush = new SolidColorBrush(Colors.Transparent),
                    Background = new SolidColorBrush(Colors.Transparent),
                    TextAlignment = alignment,
                };
            }

            /// <summary>
            /// A thin black border with the given background; DataCell and HeadCell differ only by
            /// their white or light gray colour.
            /// </summary>
            public static TableCell Cell(string item, Color background, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
            {
                return new TableCell(new Paragraph(new Run(item))) {
                    BorderThickness = new Thickness(0.1),
                    BorderBrush = new SolidColorBrush(Colors.Black),
                    Background = new SolidColorBrush(background),
                    TextAlignment = alignment,
                    ColumnSpan = columnSpan,
                    RowSpan = rowSpan
                };
            }

            public static TableCell DataCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
            {
                return Cell(item, Colors.White, columnSpan, rowSpan, alignment);
            }

            public static TableCell HeadCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
            {
                return Cell(item, Colors.LightGray, columnSpan, rowSpan, alignment);
            }

            public static TableCell HeadBoldCell(string item, int columnSpan = 1, int rowSpan = 1, TextAlignment alignment = TextAlignment.Center)
            {
                // Like HeadCell, but the text run is bold.
                return new TableCell(new Paragraph(new Run(item) { FontWeight = FontWeights.Bold })) {
                    BorderThickness = new Thickness(0.1),
                    BorderBrush = new SolidColorBrush(Colors.Black),
                    Background = new SolidColorBrush(Colors.LightGray),
                    TextAlignment = alignment,
                    ColumnSpan = columnSpan,
                    RowSpan = rowSpan
                };
            }
        }
    }
}
