// Helper of the Aspose.Words stand-in (not an Aspose type): writes the node model of
// Aspose.Words.Document as a Word 2007+ (.docx) package through DocumentFormat.OpenXml.
// Fonts (ascii/hAnsi/eastAsia/cs), bold, size, alignment, line spacing, styles Normal and table
// styles, tables (fixed widths, gridSpan/vMerge merges, single borders, margins, row heights),
// inline pictures, header/footer with PAGE/NUMPAGES fields and the section's page setup.
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Stubs.Words
{
    internal class DocxWriter
    {
        private uint _pictureId;

        /// <summary>
        /// Builds the package in memory and writes it under fileName (whatever its extension).
        /// </summary>
        internal void Save(Document doc, string fileName)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (WordprocessingDocument package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                {
                    MainDocumentPart main = package.AddMainDocumentPart();
                    StyleDefinitionsPart stylesPart = main.AddNewPart<StyleDefinitionsPart>();
                    stylesPart.Styles = WriteStyles(doc.Styles);

                    // Only the first section is written, with its header and footer; Aspose.Words
                    // saves every section of the document.
                    Section section = doc.FirstSection;
                    W.Body body = new W.Body();
                    foreach (Node child in section.Body.Children)
                        body.Append(WriteBlock(child, main, null));
                    body.Append(WriteSectionProperties(section, main));
                    main.Document = new W.Document(body);
                }
                // Aspose.Words picks the save format from the file's extension, so a name ending
                // in .doc or .pdf gets that format there; here the bytes are always a .docx
                // package.
                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }

        private static int Twips(double points)
        {
            return (int)Math.Round(points * 20.0);
        }

        private static W.Styles WriteStyles(StyleCollection styles)
        {
            W.Styles result = new W.Styles();
            foreach (Style style in styles)
            {
                bool isTable = style.Type == StyleType.Table;
                W.Style ws = new W.Style();
                ws.Type = isTable ? W.StyleValues.Table : W.StyleValues.Paragraph;
                ws.StyleId = style.StyleId;
                if (style.Name == "Normal" || style.Name == "Table Normal")
                    ws.Default = true;
                ws.StyleName = new W.StyleName { Val = style.Name };
                W.StyleParagraphProperties ppr = new W.StyleParagraphProperties();
                AppendParagraphParts(ppr, style.ParagraphFormat, null);
                if (ppr.HasChildren)
                    ws.StyleParagraphProperties = ppr;
                W.StyleRunProperties rpr = new W.StyleRunProperties();
                AppendRunParts(rpr, style.Font, null);
                if (rpr.HasChildren)
                    ws.StyleRunProperties = rpr;
                if (isTable)
                {
                    ws.StyleTableProperties = new W.StyleTableProperties(
                        new W.TableIndentation { Width = 0, Type = W.TableWidthUnitValues.Dxa },
                        CellMargins(0.0, 5.4, 0.0, 5.4));
                }
                result.Append(ws);
            }
            return result;
        }

        /// <summary>
        /// Spacing then justification, the schema order of pPr. Unset values fall back to the
        /// table style's (fallback may be null).
        /// </summary>
        private static void AppendParagraphParts(OpenXmlCompositeElement ppr, ParagraphFormat format, ParagraphFormat fallback)
        {
            double? spacing = format.LineSpacingValue ?? (fallback == null ? null : fallback.LineSpacingValue);
            ParagraphAlignment? alignment = format.AlignmentValue ?? (fallback == null ? null : fallback.AlignmentValue);
            if (spacing.HasValue)
            {
                ppr.Append(new W.SpacingBetweenLines
                {
                    Line = Twips(spacing.Value).ToString(),
                    LineRule = W.LineSpacingRuleValues.Auto,
                });
            }
            if (alignment.HasValue)
            {
                W.JustificationValues jc = W.JustificationValues.Left;
                // Only Center and Right are kept here, and every other alignment, Justify and
                // Distributed among them, is written as left; Aspose.Words writes each of its
                // ParagraphAlignment values.
                if (alignment.Value == ParagraphAlignment.Center)
                    jc = W.JustificationValues.Center;
                else if (alignment.Value == ParagraphAlignment.Right)
                    jc = W.JustificationValues.Right;
                ppr.Append(new W.Justification { Val = jc });
            }
        }

        /// <summary>
        /// rFonts, b, sz, szCs in schema order. The font name goes to all four scripts, so Chinese
        /// text gets it as its East Asian font.
        /// </summary>
        private static void AppendRunParts(OpenXmlCompositeElement rpr, Font font, Font fallback)
        {
            string name = font.NameValue ?? (fallback == null ? null : fallback.NameValue);
            bool? bold = font.BoldValue ?? (fallback == null ? null : fallback.BoldValue);
            double? size = font.SizeValue ?? (fallback == null ? null : fallback.SizeValue);
            if (name != null)
                rpr.Append(new W.RunFonts { Ascii = name, HighAnsi = name, EastAsia = name, ComplexScript = name });
            if (bold.HasValue)
                rpr.Append(new W.Bold { Val = OnOffValue.FromBoolean(bold.Value) });
            if (size.HasValue)
            {
                string halfPoints = ((int)Math.Round(size.Value * 2.0)).ToString();
                rpr.Append(new W.FontSize { Val = halfPoints });
                rpr.Append(new W.FontSizeComplexScript { Val = halfPoints });
            }
        }

        private static W.TableCellMarginDefault CellMargins(double top, double left, double bottom, double right)
        {
            return new W.TableCellMarginDefault(
                new W.TopMargin { Width = Twips(top).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellLeftMargin { Width = (short)Twips(left), Type = W.TableWidthValues.Dxa },
                new W.BottomMargin { Width = Twips(bottom).ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.TableCellRightMargin { Width = (short)Twips(right), Type = W.TableWidthValues.Dxa });
        }

        private OpenXmlElement WriteBlock(Node node, OpenXmlPart part, Style tableStyle)
        {
            Table table = node as Table;
            if (table != null)
                return WriteTable(table, part);
            return WriteParagraph((Paragraph)node, part, tableStyle);
        }

        private W.Paragraph WriteParagraph(Paragraph paragraph, OpenXmlPart part, Style tableStyle)
        {
            W.Paragraph wp = new W.Paragraph();
            W.ParagraphProperties ppr = new W.ParagraphProperties();
            AppendParagraphParts(ppr, paragraph.ParagraphFormat, tableStyle == null ? null : tableStyle.ParagraphFormat);
            if (ppr.HasChildren)
                wp.Append(ppr);
            Font fallback = tableStyle == null ? null : tableStyle.Font;
            foreach (Node child in paragraph.Children)
            {
                if (child is Run)
                {
                    Run run = (Run)child;
                    wp.Append(NewRun(run.Font, fallback, new W.Text(run.Text) { Space = SpaceProcessingModeValues.Preserve }));
                }
                else if (child is FieldNode)
                {
                    FieldNode field = (FieldNode)child;
                    string code = " " + field.Code.ToUpperInvariant() + " ";
                    wp.Append(NewRun(field.Font, fallback, new W.FieldChar { FieldCharType = W.FieldCharValues.Begin }));
                    wp.Append(NewRun(field.Font, fallback, new W.FieldCode(code) { Space = SpaceProcessingModeValues.Preserve }));
                    wp.Append(NewRun(field.Font, fallback, new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }));
                    wp.Append(NewRun(field.Font, fallback, new W.Text("1")));
                    wp.Append(NewRun(field.Font, fallback, new W.FieldChar { FieldCharType = W.FieldCharValues.End }));
                }
                else if (child is Shape)
                {
                    wp.Append(new W.Run(WritePicture((Shape)child, part)));
                }
            }
            return wp;
        }

        private static W.Run NewRun(Font font, Font fallback, OpenXmlElement content)
        {
            W.Run run = new W.Run();
            W.RunProperties rpr = new W.RunProperties();
            AppendRunParts(rpr, font, fallback);
            if (rpr.HasChildren)
                run.Append(rpr);
            run.Append(content);
            return run;
        }

        private W.Drawing WritePicture(Shape shape, OpenXmlPart part)
        {
            ImagePart imagePart = AddImagePart(part, ImageType(shape.ImageBytes));
            using (MemoryStream ms = new MemoryStream(shape.ImageBytes))
                imagePart.FeedData(ms);
            string relId = part.GetIdOfPart(imagePart);
            long cx = (long)Math.Round(shape.Width * 12700.0);
            long cy = (long)Math.Round(shape.Height * 12700.0);
            uint id = ++_pictureId;

            return new W.Drawing(
                new DW.Inline(
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                    new DW.DocProperties { Id = id, Name = "Picture " + id },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    new A.Graphic(
                        new A.GraphicData(
                            new PIC.Picture(
                                new PIC.NonVisualPictureProperties(
                                    new PIC.NonVisualDrawingProperties { Id = 0U, Name = "image" + id },
                                    new PIC.NonVisualPictureDrawingProperties()),
                                new PIC.BlipFill(
                                    new A.Blip { Embed = relId },
                                    new A.Stretch(new A.FillRectangle())),
                                new PIC.ShapeProperties(
                                    new A.Transform2D(
                                        new A.Offset { X = 0L, Y = 0L },
                                        new A.Extents { Cx = cx, Cy = cy }),
                                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                        { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
                {
                    DistanceFromTop = 0U,
                    DistanceFromBottom = 0U,
                    DistanceFromLeft = 0U,
                    DistanceFromRight = 0U,
                });
        }

        private static PartTypeInfo ImageType(byte[] bytes)
        {
            if (bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
                return ImagePartType.Png;
            if (bytes.Length > 1 && bytes[0] == 0xFF && bytes[1] == 0xD8)
                return ImagePartType.Jpeg;
            if (bytes.Length > 1 && bytes[0] == 0x42 && bytes[1] == 0x4D)
                return ImagePartType.Bmp;
            if (bytes.Length > 2 && bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46)
                return ImagePartType.Gif;
            return ImagePartType.Tiff;
        }

        private static ImagePart AddImagePart(OpenXmlPart part, PartTypeInfo type)
        {
            if (part is HeaderPart)
                return ((HeaderPart)part).AddImagePart(type);
            if (part is FooterPart)
                return ((FooterPart)part).AddImagePart(type);
            return ((MainDocumentPart)part).AddImagePart(type);
        }

        /// <summary>
        /// Fixed layout with a grid made of every cell edge of every row, so a merged cell spans
        /// the grid columns between its edges. HorizontalMerge Previous joins a cell to the one
        /// before it (content of the joined cell is dropped); VerticalMerge becomes vMerge.
        /// </summary>
        private W.Table WriteTable(Table table, OpenXmlPart part)
        {
            List<Row> rows = table.Rows.Items;
            SortedSet<int> edges = new SortedSet<int>();
            edges.Add(0);
            foreach (Row row in rows)
            {
                int x = 0;
                foreach (Cell cell in row.Cells.Items)
                {
                    x += CellTwips(cell);
                    edges.Add(x);
                }
            }
            List<int> edgeList = new List<int>(edges);

            W.Table wt = new W.Table();
            W.TableProperties tpr = new W.TableProperties();
            if (table.Style != null)
                tpr.TableStyle = new W.TableStyle { Val = table.Style.StyleId };
            tpr.TableWidth = new W.TableWidth { Width = "0", Type = W.TableWidthUnitValues.Auto };
            if (!table.AllowAutoFit || table.FixedColumnWidths)
                tpr.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Fixed };
            tpr.TableCellMarginDefault = CellMargins(table.TopPadding, table.LeftPadding, table.BottomPadding, table.RightPadding);
            wt.Append(tpr);

            W.TableGrid grid = new W.TableGrid();
            for (int ii = 1; ii < edgeList.Count; ++ii)
                grid.Append(new W.GridColumn { Width = (edgeList[ii] - edgeList[ii - 1]).ToString() });
            wt.Append(grid);

            foreach (Row row in rows)
                wt.Append(WriteRow(row, edgeList, part, table.Style));
            return wt;
        }

        private static int CellTwips(Cell cell)
        {
            PreferredWidth width = cell.CellFormat.PreferredWidth;
            return Twips(width == null ? 72.0 : width.Points);
        }

        private W.TableRow WriteRow(Row row, List<int> edges, OpenXmlPart part, Style tableStyle)
        {
            W.TableRow wr = new W.TableRow();
            if (row.RowFormat.HeightRule != HeightRule.Auto)
            {
                wr.Append(new W.TableRowProperties(new W.TableRowHeight
                {
                    Val = (uint)Twips(row.RowFormat.Height),
                    HeightType = W.HeightRuleValues.AtLeast,
                }));
            }

            // Each written cell: the first model cell, its start and end edge.
            List<Cell> firsts = new List<Cell>();
            List<int> starts = new List<int>();
            List<int> ends = new List<int>();
            int x = 0;
            foreach (Cell cell in row.Cells.Items)
            {
                int w = CellTwips(cell);
                if (cell.CellFormat.HorizontalMerge == CellMerge.Previous && firsts.Count > 0)
                {
                    ends[ends.Count - 1] = x + w;
                }
                else
                {
                    firsts.Add(cell);
                    starts.Add(x);
                    ends.Add(x + w);
                }
                x += w;
            }

            for (int ii = 0; ii < firsts.Count; ++ii)
            {
                Cell cell = firsts[ii];
                CellFormat format = cell.CellFormat;
                W.TableCell wc = new W.TableCell();
                W.TableCellProperties tcpr = new W.TableCellProperties();
                tcpr.TableCellWidth = new W.TableCellWidth { Width = (ends[ii] - starts[ii]).ToString(), Type = W.TableWidthUnitValues.Dxa };
                int span = edges.IndexOf(ends[ii]) - edges.IndexOf(starts[ii]);
                if (span > 1)
                    tcpr.GridSpan = new W.GridSpan { Val = span };
                if (format.VerticalMerge == CellMerge.First)
                    tcpr.VerticalMerge = new W.VerticalMerge { Val = W.MergedCellValues.Restart };
                else if (format.VerticalMerge == CellMerge.Previous)
                    tcpr.VerticalMerge = new W.VerticalMerge();
                // Borders are written only for LineStyle.Single, and always as a 0.5 pt line (size
                // 4 is in eighths of a point) with one colour on all four sides; Aspose.Words also
                // writes its other line styles and the line width that was set.
                if (format.Borders.LineStyle == LineStyle.Single)
                {
                    string color = string.Format("{0:X2}{1:X2}{2:X2}", format.Borders.Color.R, format.Borders.Color.G, format.Borders.Color.B);
                    tcpr.TableCellBorders = new W.TableCellBorders(
                        new W.TopBorder { Val = W.BorderValues.Single, Size = 4U, Space = 0U, Color = color },
                        new W.LeftBorder { Val = W.BorderValues.Single, Size = 4U, Space = 0U, Color = color },
                        new W.BottomBorder { Val = W.BorderValues.Single, Size = 4U, Space = 0U, Color = color },
                        new W.RightBorder { Val = W.BorderValues.Single, Size = 4U, Space = 0U, Color = color });
                }
                tcpr.TableCellMargin = new W.TableCellMargin(
                    new W.TopMargin { Width = Twips(format.TopPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                    new W.LeftMargin { Width = Twips(format.LeftPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                    new W.BottomMargin { Width = Twips(format.BottomPadding).ToString(), Type = W.TableWidthUnitValues.Dxa },
                    new W.RightMargin { Width = Twips(format.RightPadding).ToString(), Type = W.TableWidthUnitValues.Dxa });
                if (format.VerticalAlignment == CellVerticalAlignment.Center)
                    tcpr.TableCellVerticalAlignment = new W.TableCellVerticalAlignment { Val = W.TableVerticalAlignmentValues.Center };
                wc.Append(tcpr);

                bool hasParagraph = false;
                foreach (Node child in cell.Children)
                {
                    OpenXmlElement block = WriteBlock(child, part, tableStyle);
                    wc.Append(block);
                    hasParagraph = block is W.Paragraph;
                }
                // A cell must end with a paragraph (a cell cloned without children has none).
                if (!hasParagraph)
                    wc.Append(new W.Paragraph());
                wr.Append(wc);
            }
            return wr;
        }

        private W.SectionProperties WriteSectionProperties(Section section, MainDocumentPart main)
        {
            W.SectionProperties spr = new W.SectionProperties();
            foreach (Node child in section.Children)
            {
                HeaderFooter hf = child as HeaderFooter;
                if (hf == null)
                    continue;
                if (hf.IsHeader)
                {
                    HeaderPart headerPart = main.AddNewPart<HeaderPart>();
                    W.Header header = new W.Header();
                    foreach (Node node in hf.Children)
                        header.Append(WriteBlock(node, headerPart, null));
                    headerPart.Header = header;
                    // Every header here becomes the default header, and every footer becomes the
                    // default footer, whatever their HeaderFooterType, so first-page and even-page
                    // headers and footers lose their kind; Aspose.Words keeps each type.
                    spr.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(headerPart) });
                }
                else
                {
                    FooterPart footerPart = main.AddNewPart<FooterPart>();
                    W.Footer footer = new W.Footer();
                    foreach (Node node in hf.Children)
                        footer.Append(WriteBlock(node, footerPart, null));
                    footerPart.Footer = footer;
                    spr.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(footerPart) });
                }
            }

            PageSetup ps = section.PageSetup;
            spr.Append(new W.PageSize { Width = (uint)Twips(ps.PageWidth), Height = (uint)Twips(ps.PageHeight) });
            spr.Append(new W.PageMargin
            {
                Top = Twips(ps.TopMargin),
                Right = (uint)Twips(ps.RightMargin),
                Bottom = Twips(ps.BottomMargin),
                Left = (uint)Twips(ps.LeftMargin),
                Header = (uint)Twips(ps.HeaderDistance),
                Footer = (uint)Twips(ps.FooterDistance),
                Gutter = 0U,
            });
            if (ps.LayoutMode == SectionLayoutMode.LineGrid && ps.LinesPerPage > 0)
            {
                double bodyHeight = ps.PageHeight - ps.TopMargin - ps.BottomMargin;
                spr.Append(new W.DocGrid { Type = W.DocGridValues.Lines, LinePitch = Twips(bodyHeight / ps.LinesPerPage) });
            }
            return spr;
        }
    }
}
