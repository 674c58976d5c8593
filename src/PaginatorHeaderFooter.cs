/*
 * Wraps another DocumentPaginator so that each page it returns can carry a header and a footer
 * drawn over the original page content. GetPage fetches the inner page, builds header and footer
 * DrawingVisuals from the shared App.PrintPageInfo settings, and places them in a new
 * ContainerVisual together with the page visual. Page count, page size and source come straight
 * from the wrapped paginator, so the page count and page size are not changed. Footer lines are
 * stacked upward from the bottom margin, and each band is set off from the body by a thin rule
 * across the content box.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Markup;

namespace SOLVEZA
{
    public class PaginatorHeaderFooter : DocumentPaginator
    {
        private readonly DocumentPaginator m_paginator;
        public PaginatorHeaderFooter(DocumentPaginator paginator)
        {
            m_paginator = paginator;
        }
        public override void ComputePageCount()
        {
            base.ComputePageCount();
        }
        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is zero-based here, and the footer shows pageNumber + 1.
            DocumentPage docpage = m_paginator.GetPage(pageNumber);
            ContainerVisual visual = new ContainerVisual();
            DrawingVisual headerItem = null;
            DrawingVisual footerItem = null;
            headerItem = DrawingHeader(docpage);
            footerItem = DrawingFooter(docpage, pageNumber);
            ContainerVisual child = new ContainerVisual();
            // The original visual is added first, so the header and footer, added later, render on
            // top of it.
            child.Children.Add(docpage.Visual);
            visual.Children.Add(child);
            if (headerItem != null)
                visual.Children.Add(headerItem);
            if (footerItem != null)
                visual.Children.Add(footerItem);
            // Reuses the inner page's size, bleed box and content box, so the page keeps its
            // geometry.
            return new DocumentPage(visual, docpage.Size, docpage.BleedBox, docpage.ContentBox);
        }
        private DrawingVisual DrawingFooter(DocumentPage page, int pageNumber)
        {
            // Returns null when neither footer text nor page numbers are enabled, and GetPage then
            // adds nothing.
            if ((!App.PrintPageInfo.ShouldPrintFooter && !App.PrintPageInfo.IsPrintNumber))
            {
                return null;
            }

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext ctx = visual.RenderOpen())
            {
                // The starting line sits HeaderDistance (millimetres converted to scaled pixels)
                // above the page bottom, mirroring the header's distance from the top.
                double y = page.Size.Height - DrawImageTool.ScaleUIPixel(PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.HeaderDistance));
                double node = y;
                if (App.PrintPageInfo.IsPrintNumber)
                {
                    // The page number is drawn first, and y becomes the top of its text.
                    y = DrawBottomText(page, ctx, App.PrintPageInfo.GetPageNumberText(pageNumber + 1, PageCount), App.PrintPageInfo.NumberPosIndex, y);
                    // When the footer shares the number's position, it is stacked above the
                    // number; otherwise both start from the same bottom line. For example, with y
                    // = 1000 and a number 15 high, the footer then starts from 985.
                    if (App.PrintPageInfo.FootPosIndex == App.PrintPageInfo.NumberPosIndex)
                    {
                        node = y;
                    }
                }
                if (App.PrintPageInfo.ShouldPrintFooter)
                {
                    node = DrawBottomText(page, ctx, App.PrintPageInfo.FootContent, App.PrintPageInfo.FootPosIndex, node);
                }
                // The rule goes at the higher of the two tops, the smaller y, so it clears both
                // lines of text.
                y = Math.Min(node, y);
                ctx.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, y), new Point(page.ContentBox.Right, y));
            }
            return visual;
        }

        /// <summary>
        /// 显示页码
        /// </summary>
        private double DrawBottomText(DocumentPage page, DrawingContext ctx, string strText, int nAlignment, double dY)
        {
            // FootHeight is passed as the text size to the formatter.
            double num = App.PrintPageInfo.FootHeight;
            FormattedText text = ShareElement.GetFormattedText(strText, num, App.PrintPageInfo.GetFontName(App.PrintPageInfo.FootFontIndex), FlowDirection.LeftToRight, 0, null);
            // Width is capped at MainViewPageWidth, and longer text is cut at a word boundary with
            // an ellipsis.
            text.MaxTextWidth = DrawImageTool.ScaleUIPixel(PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.MainViewPageWidth));
            text.Trimming = TextTrimming.WordEllipsis;
            double textPosX = GetTextPosX(nAlignment, page, text.WidthIncludingTrailingWhitespace);
            // The text is drawn entirely above dY, and its top is returned so callers can stack
            // more lines above it.
            dY -= text.Height;
            ctx.DrawText(text, new Point(textPosX, dY));
            return dY;
        }
        private DrawingVisual DrawingHeader(DocumentPage page)
        {
            if (!App.PrintPageInfo.ShouldPrintHeader)
            {
                return null;
            }

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext ctx = visual.RenderOpen())
            {
                var pix = App.PrintPageInfo.HeadHeight;
                FormattedText text = ShareElement.GetFormattedText(App.PrintPageInfo.HeadContent, pix, App.PrintPageInfo.GetFontName(App.PrintPageInfo.HeadFontIndex), FlowDirection.LeftToRight, 0, null);
                text.MaxTextWidth = DrawImageTool.ScaleUIPixel(PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.MainViewPageWidth));
                text.Trimming = TextTrimming.WordEllipsis;
                double textPosX = GetTextPosX(App.PrintPageInfo.HeadPosIndex, page, text.WidthIncludingTrailingWhitespace);
                // The header's top edge sits HeaderDistance below the page top.
                double y = DrawImageTool.ScaleUIPixel(PrintPageInfo.MillimetersToPixels(App.PrintPageInfo.HeaderDistance));
                ctx.DrawText(text, new Point(textPosX, y));
                // The rule is drawn just under the header text's bottom.
                y += text.Height;
                ctx.DrawLine(new Pen(Brushes.Black, 0.5), new Point(page.ContentBox.Left, y), new Point(page.ContentBox.Right, y));
            }
            return visual;
        }
        public override bool IsPageCountValid
        {
            get
            {
                // All pagination state is delegated to the wrapped paginator.
                return m_paginator.IsPageCountValid;
            }
        }
        public override int PageCount
        {
            get
            {
                return m_paginator.PageCount;
            }
        }
        public override Size PageSize
        {
            get
            {
                return m_paginator.PageSize;
            }
            set
            {
                m_paginator.PageSize = value;
            }
        }
        public override IDocumentPaginatorSource Source
        {
            get { return m_paginator.Source; }
        }

        private string GetFontFamilyName(int nIndex)
        {
            // Index 0 and 1 map to localized font resource names, and any other index falls back
            // to the first.
            switch (nIndex)
            {
                case 0:
                    return CLanguageHelper.FromResourceDictionary("PrintPage.Font.One");
                case 1:
                    return CLanguageHelper.FromResourceDictionary("PrintPage.Font.Two");
            }
            return CLanguageHelper.FromResourceDictionary("PrintPage.Font.One");
        }
        private double GetTextPosX(int nPosIndex, DocumentPage page, double dTextWidth)
        {
            // 0 aligns left, 2 aligns right, and any other value centres. For example, with a
            // content box from 100 to 700 and text 200 wide, centring gives 100 + 300 − 100 = 300.
            if (nPosIndex == 0)
                return page.ContentBox.Left;
            else if (nPosIndex == 2)
                return page.ContentBox.Right - dTextWidth;
            else
                return page.ContentBox.Left + (page.ContentBox.Right - page.ContentBox.Left) / 2 - dTextWidth / 2;
        }
    }
}
