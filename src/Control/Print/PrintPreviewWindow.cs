using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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

            FlowDocumentPageViewer viewer = new FlowDocumentPageViewer();
            viewer.Document = LoadDocumentAndRender(strTmplName, data, renderer);
            Content = viewer;
        }

        /// <summary>
        /// 加载编译在程序集中的 FlowDocument 模板，按打印页面设置页面尺寸与边距，再调用渲染器。
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string strTmplName, object data, IDocumentRenderer renderer)
        {
            // 模板作为 Page 编译进程序集，路径中的 '\' 转为资源路径的 '/'
            Uri uri = new Uri(strTmplName.Replace('\\', '/'), UriKind.Relative);
            FlowDocument doc = (FlowDocument)Application.LoadComponent(uri);

            PrintPageInfo pageInfo = App.PrintPageInfo;
            doc.PageWidth = PrintPageInfo.MillimetersToPixels(pageInfo.PageWidth);
            doc.PageHeight = PrintPageInfo.MillimetersToPixels(pageInfo.PageHeight);
            doc.ColumnWidth = doc.PageWidth;
            doc.PagePadding = new Thickness(PrintPageInfo.MillimetersToPixels(pageInfo.LeftMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.TopMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.RightMargin),
                                            PrintPageInfo.MillimetersToPixels(pageInfo.BottomMargin));
            doc.LineHeight = PrintPageInfo.PointsToPixels(pageInfo.LineHeight);

            if (renderer != null)
            {
                renderer.Render(doc, data);
            }
            return doc;
        }
    }
}
