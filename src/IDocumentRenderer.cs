using System.Windows.Documents;

namespace SOLVEZA
{
    /// <summary>
    /// 文档渲染器接口
    /// </summary>
    public interface IDocumentRenderer
    {
        /// <summary>
        /// 渲染文档
        /// </summary>
        /// <param name="doc">文档对象</param>
        /// <param name="data">数据参数</param>
        void Render(FlowDocument doc, object data);
    }
}
