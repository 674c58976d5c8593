using System;
namespace SOLVEZA
{
	//==============================================================
	/// <summary>
	/// 此类保存桩基波形分析结果的节点数据
	/// </summary>
	public class sPSTNode : IDisposable
	{
		#region 外部属性
		/// <summary>
		/// 桩体编号
		/// </summary>
		public string[] HeaderValues { set; get; }
		/// <summary>
		/// 桩号个数
		/// </summary>
		public int HeaderCount { set; get; }
		/// <summary>
		/// 初至延时
		/// </summary>
		public int DelayT { set; get; }
		/// <summary>
		/// 间隔深度
		/// </summary>
		public float Interval { set; get; }
		/// <summary>
		/// 采样点数
		/// </summary>
		public int SampleLength { set; get; }
		/// <summary>
		/// 检测道数
		/// </summary>
		public int DeepCount { set; get; }
		/// <summary>
		/// 向下偏离深度(测点深度偏离，偏离比值)
		/// </summary>
		public float ShiftDepth { set; get; }
		/// <summary>
		/// 波形图形文件路径
		/// </summary>
		public string TrainWaveGraphPath { set; get; }
		/// <summary>
		/// 时深曲线图形文件路径
		/// </summary>
		public string DeepTimeGraphPath { set; get; }
		/// <summary>
		/// 速度直方图形文件路径
		/// </summary>
		public string VelocityHistogramPath { set; get; }
		/// <summary>
		/// 波速表数据项
		/// </summary>
		public expDataTableItem[] expDataItems { set; get; }

		/// <summary>
		/// 趋势线个数
		/// </summary>
		public int TrendLineCount { set; get; }
		/// <summary>
		/// 趋势线
		/// </summary>
		public TrendLineData[] trendLines { set; get; }
		#endregion
		#region 析构函数
		/// <summary>
		/// 析构，这里要继承IDispose，以支持Using关键词
		/// </summary>
		~sPSTNode()
		{
			// Finalizer path passes false, so the array clean-up below is skipped.
			Dispose(false);
		}
		#endregion
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public sPSTNode()
		{
			HeaderCount = 0;
			HeaderValues = null;
			expDataItems = null;

			TrainWaveGraphPath = "";
			DeepTimeGraphPath = "";
			VelocityHistogramPath = "";

			TrendLineCount = 0;
			trendLines = null;
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		public sPSTNode(int _hcount)
		{
			// A negative count throws on the array allocation; HeaderValues length always equals
			// HeaderCount from this constructor.
			HeaderCount = _hcount;
			HeaderValues = new string[_hcount];
			DeepCount = 0;
			expDataItems = null;

			TrainWaveGraphPath = "";
			DeepTimeGraphPath = "";
			VelocityHistogramPath = "";

			TrendLineCount = 0;
			trendLines = null;
		}
		#endregion
		#region 实现接口IDisposable
		bool IsDisposed;
		public void Dispose()
		{
			// 必须为true
			Dispose(true);
			// 通知垃圾回收机制不再调用终结器（析构器）
			GC.SuppressFinalize(this);
		}
		protected void Dispose(bool Disposing)
		{
			if (!IsDisposed)
			{
				if (Disposing) // 托管资源处理
				{
					if (HeaderValues != null)
					{
						// Relies on HeaderCount not exceeding the array length; a larger count set
						// afterwards throws here.
						for (int i = 0; i < HeaderCount; i++)
						{
							HeaderValues[i] = null;
						}
						HeaderValues = null;
					}
					if (expDataItems != null)
					{
						expDataItems = null;
					}
					// TrendLineCount above zero with trendLines still null, or shorter than the
					// count, throws here.
					if (TrendLineCount > 0)
					{
						for (int i = 0; i < TrendLineCount; i++)
						{
							trendLines[i] = null;
						}
					}
					trendLines = null;
				}
				IsDisposed = true;
			}
		}
		#endregion
		#region 内部工具函数
		/// <summary>
		/// 统计波速表中存在判定的次数
		/// </summary>
		/// <returns></returns>
		public int CalcJudgeEleCount()
		{
			// An empty table or no data gives zero rather than an error.
			if (DeepCount == 0 || expDataItems == null)
			{
				return 0;
			}
			int n = 0;
			// Counts only the first DeepCount entries; expDataItems must hold at least that many
			// or this throws.
			for (int i = 0; i < DeepCount; i++)
			{
				if (expDataItems[i].IsJudge == true)
				{
					n++;
				}
			}
			return n;
		}
		#endregion
	}
	//==============================================================
    /// <summary>
    /// 记录波速表数据项
    /// </summary>
    public struct expDataTableItem
    {
        /// <summary>
        /// 测点序号
        /// </summary>
        public int Number { set; get; }
        /// <summary>
        /// 测点深度
        /// </summary>
        public float Depth { set; get; }
        /// <summary>
        /// 检测声时(VP)
        /// </summary>
        public float Tp { set; get; }
        /// <summary>
        /// 波速
        /// </summary>
        public float Vp { set; get; }
        /// <summary>
        /// 两侧波速比(前)
        /// </summary>
        public float Vpe { set; get; }
        /// <summary>
        /// 两侧波速比(后)
        /// </summary>
        public float Tpe { set; get; }
        /// <summary>
        /// 是否判定
        /// </summary>
        public bool IsJudge { set; get; }
    }
}
