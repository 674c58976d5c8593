/*
 * Shows a report in a preview window. A compiled FlowDocument template is loaded, sized from the
 * print page settings and filled by the renderer. It is then paginated with header and footer into
 * an in-memory XPS package, which a DocumentViewer displays. The loader is static, so the same
 * document can be built without opening a window. The package is registered in PackageStore under
 * one fixed pack URI, and closing the window releases it.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace SOLVEZA.Control.Print
{
    /// <summary>
    /// 打印预览：加载 FlowDocument 模板，用渲染器填入报告数据后按页显示。
    /// </summary>
    public class PrintPreviewWindow : Window
    {
        /// <param name="strTmplName">模板在工程中的位置，如 "\Control\Print\ReportDocument.xaml"</param>
        /// <param name="data">渲染数据(List&lt;ReportPageItem&gt;)</param>
        /// <param name="renderer">文档渲染器</param>
        public PrintPreviewWindow(string strTmplName, object data, IDocumentRenderer renderer)
        {
            Title = "Print Preview";
            Width = 900;
            Height = 1000;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // 与直通打印相同，经 PaginatorHeaderFooter 加上页眉页脚后写成内存中的 XPS 再显示
            FlowDocument doc = LoadDocumentAndRender(strTmplName, data, renderer);
            // The package lives in a MemoryStream, so nothing is written to disk.
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // PackageStore.AddPackage throws when the URI is already registered, so any earlier
            // entry under this fixed URI is removed first.
            PackageStore.RemovePackage(_packageUri);
            PackageStore.AddPackage(_packageUri, package);
            // The XpsDocument is given the same URI as the PackageStore key, so its parts resolve
            // to this package.
            XpsDocument xps = new XpsDocument(package, CompressionOption.NotCompressed, _packageUri.AbsoluteUri);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(new PaginatorHeaderFooter(((IDocumentPaginatorSource)doc).DocumentPaginator));
            Content = new DocumentViewer() { Document = xps.GetFixedDocumentSequence() };
            Closed += (s, e) => { xps.Close(); PackageStore.RemovePackage(_packageUri); package.Close(); };
        }

        private static readonly Uri _packageUri = new Uri("pack://printpreview.xps");

        /// <summary>
        /// 加载编译在程序集中的 FlowDocument 模板，按打印页面设置页面尺寸与边距，再调用渲染器。
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string strTmplName, object data, IDocumentRenderer renderer)
        {
            // 模板作为 Page 编译进程序集，路径中的 '\' 转为资源路径的 '/'
            Uri uri = new Uri(strTmplName.Replace('\\', '/'), UriKind.Relative);
            FlowDocument doc = (FlowDocument)Application.LoadComponent(uri);

            PrintPageInfo pageInfo = App.PrintPageInfo;
            // Page sizes and margins are stored in millimetres and converted to device-independent
            // pixels. A ColumnWidth equal to PageWidth gives one column per page instead of
            // FlowDocument's automatic multi-column layout.
            doc.PageWidth = PrintPageInfo.MillimetersToPixels(pageInfo.PageWidth);
            doc.PageHeight = PrintPageInfo.MillimetersToPixels(pageInfo.PageHeight);
            doc.ColumnWidth = doc.PageWidth;
            doc.PagePadding = new Thickness(PrintPageInfo.MillimetersToPixels(pageInfo.LeftMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.TopMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.RightMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.BottomMargin));
            // LineHeight is stored in points, hence the separate conversion.
            doc.LineHeight = PrintPageInfo.PointsToPixels(pageInfo.LineHeight);

            // Without a renderer the template is returned unfilled.
            if (renderer != null)
            {
                renderer.Render(doc, data);
            }
            return doc;
        }
    }
}
