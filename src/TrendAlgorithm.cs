/*
 * Does the 2D geometry for trend-chart lines: it classifies how two segments meet in three
 * variants, measures point-to-segment distance, compares depth (y) ranges, and provides small
 * point helpers. Each intersection method first rejects zero-length segments and orders each
 * segment's ends with TrendPointF's `>` (x first, then y). It then settles shared endpoints and
 * parallel cases, runs cross-product side tests, and finally solves for the crossing point, using
 * the cross product of the two direction vectors as the denominator. Each variant uses its own
 * result codes: GetIntersectionString names Intersection's codes, and GetIntersectionExtendString
 * names the codes of TrendLineIntersection and DeepOverlap. TrendPointF is a class, so swaps
 * exchange references and an out point may be the same object as an input point.
 */
namespace SOLVEZA
{
    using SOLVEZA.Control.Utility;
    using System;

    /// <summary>
    /// 趋势图趋势线相交判断算法
    /// </summary>
    public class TrendAlgorithm
    {
        /// <summary>
        /// 交换两个点
        /// </summary>
        public static void swap(ref TrendPointF p1, ref TrendPointF p2)
        {
            // The references are exchanged, so the point objects the callers hold keep their
            // coordinates.
            TrendPointF tmp = p1;
            p1 = p2;
            p2 = tmp;
        }

        /// <summary>
        /// 趋势线相交判断(不考虑延长线相交)
        /// 算法不排除趋势线出现完全重合的情况:
        /// 1.趋势线相交于趋势线
        ///     要求相交的趋势线不能完全重合，同一测试段完全重合的趋势线肯定可以相交。
        ///     跨测试段的趋势线可能出现相交且部分重合。
        /// 2.趋势线相交于端点
        ///     要求相交的两条趋势线必须产生切割线。
        /// </summary>
        /// <param name="p1">趋势线1 起点p1、终点p2</param>
        /// <param name="p2">趋势线1 起点p1、终点p2</param>
        /// <param name="p3">趋势线2 起点p3、终点p4</param>
        /// <param name="p4">趋势线2 起点p3、终点p4</param>
        /// <param name="Int">输出相交点</param>
        /// <returns>
        /// -1: 传入参数错误
        /// 0:  无交点
        /// 1:  交点为两线段组合叉积等于0的情况
        /// 2:  相交于线上
        /// 3:  端点相交
        /// 4:  部分重合
        /// 5:  1个端点重合且共线
        /// 6:  完全重合
        /// </returns>
        public static int Intersection(TrendPointF p1, TrendPointF p2, TrendPointF p3, TrendPointF p4, out TrendPointF Int)
        {
            // 初始化交点
            Int = new TrendPointF(0, 0);

            // Points are compared with MyMath.Equal through TrendPointF's ==, so a segment whose
            // ends differ only within that comparison is also rejected as degenerate.
            if (p1 == p2 || p3 == p4)
            {
                return -1;
            }

            // 先保证起点的x、y永远不比终点小
            if (p1 > p2) { swap(ref p1, ref p2); }
            // `>` is true when x is larger, or x is exactly equal and y is larger. After these
            // swaps p1 is not greater than p2 and p3 is not greater than p4, and the later range
            // tests rely on that.
            if (p3 > p4) { swap(ref p3, ref p4); }

            // The segments were ordered first, so the same segment drawn in opposite directions
            // still counts as full coincidence (6).
            if (p1 == p3 && p2 == p4)
            {
                return 6;
            }

            /*快速可判定结果的情况*/
            TrendPointF vx = new TrendPointF((p2.x - p1.x), (p2.y - p1.y));           // 向量1 
            TrendPointF vy = new TrendPointF((p4.x - p3.x), (p4.y - p3.y));           // 向量2 
            double refe = vx ^ vy;                 // 计算两个向量的叉积, 用来判断是否平行, 若平行, 则不相交，负责下面计算交点的公式分母为0

            // 不常见的特殊情况
            /*1.向量1(p1,p2)的起点重合*/
            if (p1 == p3)
            {
                // Int now refers to the caller's p1 object itself, not a copy.
                Int = p1;
                if (!MyMath.Equal(refe, 0))
                {
                    // 线L2的两端点，一个在线L1上，另一个在线L1之外。
                    return 3;
                }
                else
                {
                    return 5;
                }
            }

            /*2.向量1(p1,p2)的终点重合*/
            if (p2 == p4)
            {
                Int = p2;
                if (!MyMath.Equal(refe, 0))
                {
                    // 线L2的两端点，一个在线L1上，另一个在线L1之外。
                    return 3;
                }
                else
                {
                    return 5;
                }
            }

            /*3.向量2的终点与向量1的起点重合*/
            if (p1 == p4)
            {
                // An end-to-start touch returns 3 without checking refe, so two collinear segments
                // that meet end to start also give 3.
                Int = p1;
                return 3;
            }

            /*4.向量2的起点与向量1的终点重合*/
            if (p2 == p3)
            {
                Int = p2;
                return 3;
            }

            // Makes segment 1 the one whose start comes first in point order. Its vector is
            // swapped along with it, and refe is recomputed; the swap negates it. Example: refe -8
            // becomes 8.
            if (p1 > p3)
            {
                // 交换p1、p3
                swap(ref p1, ref p3);
                // 交换p2、p4
                swap(ref p2, ref p4);
                // 交换向量
                swap(ref vx, ref vy);
                refe = vx ^ vy;
            }

            /***线段*/
            if (MyMath.Equal(refe, 0)) // 两线段平行
            {
                // vz runs from p1 to p3. Since p1 is not after p3 and shared ends were handled
                // above, collinear with p2 > p3 means the segments overlap past p3. The result is
                // 4, with Int at p3.
                TrendPointF vz = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
                if (MyMath.Equal((vx ^ (vz)), 0) && p2 > p3)             // 与vz也平行, 则共线 考虑p1的边界规则
                {
                    Int = p3;                                             // 相交于p3
                    return 4;                                             //交于边界
                }
                return 0;                                                // 若不在边界则平行无交点
            }

            /***线段*/
            double ymax11 = p1.y;           // 先默认p1.y较大
            // These four values give each segment's y bounds for the bounding-box test. The x
            // bounds come straight from the ordered points.
            double ymin11 = p2.y;
            double ymax22 = p3.y;           // 先默认p3.y较大
            double ymin22 = p4.y;

            if (ymax11 < ymin11)                // 若p1.y较小, 则交换
            {
                MyMath.swap<double>(ref ymax11, ref ymin11);
            }
            if (ymax22 < ymin22)
            {
                MyMath.swap<double>(ref ymax22, ref ymin22);
            }

            // 快速排斥实验
            if ((p1.x > p4.x) || (p2.x < p3.x) || (ymax11 < ymin22) || (ymax22 < ymin11))
            {
                return 0;
            }

            // 跨立实验
            TrendPointF v1 = new TrendPointF((p1.x - p3.x), (p1.y - p3.y));
            TrendPointF v2 = new TrendPointF((p2.x - p3.x), (p2.y - p3.y));     // 矢量v1||v2
            TrendPointF v3 = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
            TrendPointF v4 = new TrendPointF((p4.x - p1.x), (p4.y - p1.y));     // 矢量v3||v4
            double d0 = 0;
            double d1 = 0;
            double d2 = 0;
            double d3 = 0;

            //如果d0 ==0 是相交 边界包含在内
            if (MyMath.Equal((d0 = v1 ^ vy), 0) && (p4 > p1) && (p1 > p3))
            {
                Int = p1;
                return 2;
            }
            else if (MyMath.Equal((d1 = v2 ^ (vy)), 0) && (p4 > p2) && (p2 > p3))
            {
                Int = p2;
                return 2;
            }
            else if (MyMath.Equal((d2 = v3 ^ vx), 0) && (p3 > p1) && (p2 > p3))
            {
                Int = p3;
                return 2;
            }
            else if (MyMath.Equal((d3 = v4 ^ vx), 0) && (p2 > p4) && (p4 > p1))
            {
                Int = p4;
                return 2;                                                // 相交
            }
            else if (d0 * d1 > 0 || d2 * d3 > 0)                         // 无交点
            {
                return 0;
            }

            // 求交点
            double a0 = p1.x * vx.y - p1.y * vx.x;
            double b0 = p3.x * vy.y - p3.y * vy.x;
            // refe is not zero here, because the parallel case has already returned. Int is still
            // the fresh object made at the start, so only that object's coordinates change.
            Int.x = (b0 * (vx.x) - a0 * vy.x) / refe;
            Int.y = (b0 * vx.y - a0 * vy.y) / refe;
            return 1;                                                     // 线段相交
        }

        /// <summary>
        /// 趋势线相交判断(不考虑延长线相交)，主要用于传感器标定的相交判断
        /// 算法不排除趋势线出现完全重合的情况:
        /// 1.趋势线相交于趋势线
        ///     要求相交的趋势线不能完全重合，传感器标定只需要判断修改一条趋势线是否画在另一条趋势线上，可以不需判断相交和跨测试段相交。
        /// 2.趋势线相交于端点
        ///     要求相交的两条趋势线必须产生切割线,传感器标定只需要判断修改一条趋势线是否与另一条趋势线的端点是否出现共线的情况。
        /// </summary>
        /// <param name="p1">趋势线1 起点p1、终点p2</param>
        /// <param name="p2">趋势线1 起点p1、终点p2</param>
        /// <param name="p3">趋势线2 起点p3、终点p4</param>
        /// <param name="p4">趋势线2 起点p3、终点p4</param>
        /// <param name="Int">输出相交点</param>
        /// <returns>
        /// -3/-2: 深度重叠
        /// -1: 传入参数错误
        /// 0:  无交点
        /// 1:  完全重合
        /// 2:  共线
        /// 3:  相交于线上
        /// 4:  交于延长线上
        /// </returns>
        public static int TrendLineIntersection(TrendPointF p1, TrendPointF p2, TrendPointF p3, TrendPointF p4, out TrendPointF Int)
        {
            // 初始化交点
            Int = new TrendPointF(0, 0);

            // Zero-length segments give -1 before DeepOverlap is consulted.
            if (p1 == p2 || p3 == p4)
            {
                return -1;
            }

            // 先保证起点的x、y永远不比终点小
            if (p1 > p2) { swap(ref p1, ref p2); }
            if (p3 > p4) { swap(ref p3, ref p4); }

            // From here each segment runs from its smaller end. DeepOverlap's non-zero codes are
            // returned unchanged: 1 for full coincidence, and -2 or -3 when one depth range lies
            // strictly inside the other.
            int DeepResult = DeepOverlap(p1, p2, p3, p4);
            if (DeepResult != 0)
            {
                return DeepResult;
            }

            /*快速可判定结果的情况*/
            TrendPointF vx = new TrendPointF((p2.x - p1.x), (p2.y - p1.y));           // 向量1 
            TrendPointF vy = new TrendPointF((p4.x - p3.x), (p4.y - p3.y));           // 向量2 
            double refe = vx ^ vy;                 // 计算两个向量的叉积, 用来判断是否平行, 若平行, 则不相交，负责下面计算交点的公式分母为0

            // 不常见的特殊情况
            /*1.向量1(p1,p2)和向量2(p3,p4)的起点重合*/
            if (p1 == p3)
            {
                // Int refers to the caller's p1. All four shared-endpoint cases return 3 for
                // non-parallel segments and 2 for parallel (collinear) ones.
                Int = p1;
                if (!MyMath.Equal(refe, 0))
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }

            /*2.向量1(p1,p2)的起点p1与向量2的终点p4重合*/
            if (p1 == p4)
            {
                Int = p1;
                if (!MyMath.Equal(refe, 0))
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }


            /*3.向量1(p1,p2)的终点p2与向量2的终点p4重合*/
            if (p2 == p4)
            {
                Int = p2;
                if (!MyMath.Equal(refe, 0))
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }

            /*4.向量2的起点p3与向量1的终点p2重合*/
            if (p2 == p3)
            {
                Int = p2;
                if (!MyMath.Equal(refe, 0))
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }

            /***线段*/
            if (MyMath.Equal(refe, 0)) // 两线段平行
            {
                // Unlike Intersection, no p1/p3 reordering is done. Any collinear pair that
                // reaches this point returns 2, whether or not the segments overlap. Parallel
                // lines that are not collinear return 0.
                TrendPointF vz = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
                //向量 p1p2 x 向量 p1p3 = 0 说明两向量平行 则 p1p2 和 p1p3共线
                if (MyMath.Equal((vx ^ (vz)), 0))             // 与vz也平行, 则共线
                {
                    return 2;                                 // 一条线在另一条线上
                }
                /*因为在最开始已经判断了起点、中间部分、终点有没有重合，以下只判断平行且不重合的情况*/
                return 0;
            }

            /*此时可以得到结论，传感器标定跨测试段的趋势线绝对不可能出现重合的情况*/

            // 跨立实验
            TrendPointF v1 = new TrendPointF((p1.x - p3.x), (p1.y - p3.y));
            TrendPointF v2 = new TrendPointF((p2.x - p3.x), (p2.y - p3.y));     // 矢量v1||v2
            TrendPointF v3 = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
            TrendPointF v4 = new TrendPointF((p4.x - p1.x), (p4.y - p1.y));     // 矢量v3||v4
            double d0 = 0;
            double d1 = 0;
            double d2 = 0;
            double d3 = 0;
            /*
            向量叉积为0则两向量平行
            这里最好不要用跨立实验，因为跨立实验各自算的叉积放在一个集合中，
            如 v1.cross(vy) ，可能会出现这样的情况 其中vy={0,0} 但 v1.cross(vy) 为0
             */
            if (MyMath.Equal((d0 = v1 ^ vy), 0))                              // 如果vy为0矢量，必定为相交
            {
                Int = p1;
                // p1 lies on segment 2's line. Strictly between p3 and p4 in point order gives 3;
                // otherwise it lies on the extension and gives 4.
                if ((p1 > p3) && (p1 < p4))
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else if (MyMath.Equal((d1 = v2 ^ (vy)), 0))                      // 如果vy为0矢量，必定为相交
            {
                Int = p2;
                if ((p4 > p2) && (p2 > p3))
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else if (MyMath.Equal((d2 = v3 ^ vx), 0))                       // 如果vx为0矢量，必定为相交
            {
                Int = p3;
                if ((p3 > p1) && (p2 > p3))
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else if (MyMath.Equal((d3 = v4 ^ vx), 0))                        // 如果vx为0矢量，必定为相交
            {
                Int = p4;
                if ((p2 > p4) && (p4 > p1))
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }

            // Reaching here, no endpoint lies on the other line. Opposite-sign products mean a
            // real crossing (3); same sign means the lines meet only outside a segment (4), and
            // that point is still computed.
            DeepResult = 3;
            if (d0 * d1 > 0 || d2 * d3 > 0)                           // 交于延长线上
            {
                // Example: (0,0)-(1,1) against (3,0)-(4,-2) gives d0=6 and d1=3, so the result is
                // 4. Here refe=-3 and b0=-6, which gives Int=(2,2) on both extended lines.
                DeepResult = 4;
            }
            /*三点共线不在测试段内的情况考虑到在传感器标定中没有意义故忽略该情况*/

            // 求交点
            double a0 = p1.x * vx.y - p1.y * vx.x;
            double b0 = p3.x * vy.y - p3.y * vy.x;
            Int.x = (b0 * (vx.x) - a0 * vy.x) / refe;
            Int.y = (b0 * vx.y - a0 * vy.y) / refe;
            // Returns 3 or 4 from the sign test above; Int holds the computed meeting point.
            return DeepResult;                                                     // 线段相交
        }

        /// <summary>
        /// 缺陷和趋势线判定是否相交
        /// 缺陷目前只是坐标，用两个点，趋势线有方向性
        /// 算法不排除趋势线出现完全重合的情况:
        /// 1.趋势线相交于趋势线
        ///     要求相交的趋势线不能完全重合，同一测试段完全重合的趋势线肯定可以相交。
        /// 2.趋势线相交于端点
        ///     要求相交的两条趋势线必须产生切割线。
        /// </summary>
        /// <param name="p1">缺陷框趋势线1起点p1</param>
        /// <param name="p2">缺陷框趋势线1终点p2</param>
        /// <param name="p3">趋势线2起点p3</param>
        /// <param name="p4">趋势线2终点p4</param>
        /// <param name="Int">输出相交点</param>
        /// <returns>
        /// -1: 传入参数错误
        /// 0:  无交点
        /// 1:  两线完全重合
        /// 2:  缺陷线上下界与趋势线共线
        /// 3:  另一条趋势线的端点在缺陷线（不含上下界）上面
        /// 4:  发生相交（不含上下界） 这种情况不代表i两条线完全没有相交在端点，要注意
        /// </returns>
        public static int DefectIntersection(TrendPointF p1, TrendPointF p2, TrendPointF p3, TrendPointF p4, out TrendPointF Int)
        {
            // 初始化交点
            Int = new TrendPointF(p2.x, p2.y);

            // Every path that returns -1, 0, 1 or 3 leaves Int as the copy of the caller's
            // original p2, taken before ordering.
            if (p1 == p2 || p3 == p4)
            {
                return -1;
            }

            // 先保证起点的x、y永远不比终点小
            if (p1 > p2) { swap(ref p1, ref p2); }
            if (p3 > p4) { swap(ref p3, ref p4); }

            if (p1 == p3 && p2 == p4)
            {
                return 1;
            }

            /*快速可判定结果的情况*/
            TrendPointF vx = new TrendPointF((p2.x - p1.x), (p2.y - p1.y));           // 向量1 
            TrendPointF vy = new TrendPointF((p4.x - p3.x), (p4.y - p3.y));           // 向量2 
            double refe = vx ^ vy;                 // 计算两个向量的叉积, 用来判断是否平行, 若平行, 则不相交，负责下面计算交点的公式分母为0

            // 不常见的特殊情况
            /*1.向量1(p1,p2)的起点重合*/
            if (p1 == p3)
            {
                Int = p1;
                // These shared-endpoint checks compare refe with an exact != 0 instead of
                // MyMath.Equal. A shared endpoint gives 4 when not parallel and 2 when collinear.
                if (refe != 0)
                {
                    // 线L2的两端点，一个在线L1上，另一个在线L1之外。
                    return 4;
                }
                else
                {
                    return 2;
                }
            }

            /*2.向量1(p1,p2)的起点p1与向量2的终点p4重合*/
            if (p1 == p4)
            {
                Int = p1;
                if (refe != 0)
                {
                    return 4;
                }
                else
                {
                    return 2;
                }
            }

            /*3.向量1(p1的起点，p2的终点)与向量2(p3的起点，p4的终点)的终点p2重合*/
            if (p2 == p3)
            {
                Int = p2;
                if (refe != 0)
                {
                    return 4;
                }
                else
                {
                    return 2;
                }
            }

            /*4.向量2的终点p4与向量1的终点p2重合*/
            if (p2 == p4)
            {
                Int = p2;
                if (refe != 0)
                {
                    return 4;
                }
                else
                {
                    return 2;
                }
            }

            /***线段*/
            if (refe == 0) // 两线段平行
            {
                // Parallel segments return 3 when collinear and 0 when apart.
                TrendPointF vz = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
                if (MyMath.Equal((vx ^ (vz)), 0))             // 与vz也平行, 则共线
                {
                    return 3;
                }
                return 0;
            }

            /***线段*/
            TrendPointF vq = new TrendPointF((p3.x - p1.x), (p3.y - p1.y));
            TrendPointF vr = new TrendPointF((p4.x - p1.x), (p4.y - p1.y));
            double d0 = vx ^ (vq);
            double d1 = vx ^ (vr);

            // Both ends of segment 2 must have a non-positive cross product against vx. Any
            // positive value, or p4 lying on the defect line, returns -1, the same code used for
            // bad input.
            if (d0 > 0 || d1 > 0 || MyMath.Equal(d1, 0)) //向量p1p3和向量p1p4在向量p1p2的右侧或者向量p1p4与向量p1p2共线 立马排除
                return -1;

            // p3 on the defect line below p2's y is reported as meeting at p3.
            if (MyMath.Equal((vx ^ (vq)), 0) && p3.y < p2.y)                              // 与vz也平行, 则共线 考虑p1的边界规则
            {
                Int = p3;                                             // 相交于p3
                return 4;                                             //交于边界
            }


            // 求交点
            double a0 = p1.x * vx.y - p1.y * vx.x;
            double b0 = p3.x * vy.y - p3.y * vy.x;
            Int.x = (b0 * (vx.x) - a0 * vy.x) / refe;
            Int.y = (b0 * vx.y - a0 * vy.y) / refe;
            return 4;                                                // 相交
        }

        /// <summary>
        /// 空间点p0(x, y, z)到直线p1p2的距离d
        /// 及垂足的公式，同时用来计算(空间)点p0(x, y, z)到线段P1P2(P1(x1, y1, z1)，P2(x2, y2, z2) )的距离。
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="ps">线段P1P2的起点.</param>
        /// <param name="pe">线段P1P2的终点.</param>
        /// <param name="dis">返回距离</param>
        /// <returns>
        /// -1: 参数异常
        ///  0: 点在线段上
        ///  1: 点不在线段上
        /// </returns>
        public static int PointToLineDistance(TrendPointF p1, TrendPointF ps, TrendPointF pe, out double dis)
        {
            // dis stays 0 whenever the result is -1 or 0.
            dis = 0.0;
            if (ps == pe)
            {
                return -1;
            }

            // A point equal to an end is on the segment, so 0 is returned with distance 0.
            if (p1 == ps || p1 == pe)
            {
                return 0;
            }

            // A point whose foot falls beyond either end is not on the segment, and its distance
            // is the one to the nearer end.
            double along = (p1.x - ps.x) * (pe.x - ps.x) + (p1.y - ps.y) * (pe.y - ps.y);
            // along is the projection of ps→p1 onto ps→pe. Outside 0 to the squared length, the
            // foot lies past an end. Example: p1=(3,0) on ps=(0,0), pe=(2,0) gives along 6 > 4, so
            // dis is 1, the distance to pe.
            if (along < 0 || along > (pe.x - ps.x) * (pe.x - ps.x) + (pe.y - ps.y) * (pe.y - ps.y))
            {
                dis = Math.Min(Distance(p1, ps), Distance(p1, pe));
                return 1;
            }

            TrendPointF va = new TrendPointF((ps.x - p1.x), (ps.y - p1.y));
            TrendPointF vb = new TrendPointF((pe.x - p1.x), (pe.y - p1.y));

            double refe = va ^ (vb);

            // The foot lies within the segment here, so a zero cross product puts the point on it.
            if (MyMath.Equal(refe, 0))
            {
                return 0;
            }

            // |cross| is twice the triangle area; dividing by the base gives the height. Example:
            // p1=(1,1), ps=(0,0), pe=(2,0) gives va^vb=2 and length 2, so dis is 1.
            dis = Math.Abs(refe / TrendAlgorithm.Distance(ps, pe));

            return 1;
        }

        /// <summary>
        /// 对于交叉点为边界的交点进行特殊处理
        /// 1.当L1(x1,x2)与L2(x3,x4)发生了完全重合，则算作深度重叠
        /// 2.L1(x1,x2)与L2(x3,x4)的深度范围一条完全处于另一条之内，但是不是完全重合
        ///   不包括处于边界点如:L1(x1,x2) L2(x2,x3)之类的
        /// </summary>
        /// <returns>
        /// -3: 趋势线1的深度范围严格处于趋势线2的深度范围之内
        /// -2: 趋势线2的深度范围严格处于趋势线1的深度范围之内
        /// 0:  其他情况
        /// 1:  趋势线1和趋势线2 完全重合 L1(x1,x2) L2(x3,x4) x1=x3 且x2=x4 返回1
        /// </returns>
        public static int DeepOverlap(TrendPointF p1, TrendPointF p2, TrendPointF p3, TrendPointF p4)
        {
            // 先保证起点的x、y永远不比终点小
            if (p1 > p2) { swap(ref p1, ref p2); }
            // The points are ordered here as well, so DeepOverlap gives the same answer when
            // called directly with unordered ends.
            if (p3 > p4) { swap(ref p3, ref p4); }

            if (p1 == p3 && p2 == p4)
            {
                return 1;
            }

            // Only y (depth) is compared after this point; x plays no part except in the
            // coincidence test above.
            double ymax11 = p2.y;           // 先默认p2.y较大
            double ymin11 = p1.y;
            double ymax22 = p4.y;           // 先默认p4.y较大
            double ymin22 = p3.y;

            if (ymax11 < ymin11)                // 若p2.y较小, 则交换
            {
                MyMath.swap<double>(ref ymax11, ref ymin11);
            }
            if (ymax22 < ymin22)
            {
                MyMath.swap<double>(ref ymax22, ref ymin22);
            }

            // Strict comparisons exclude ranges that share a bound. Example: y ranges [0,10] and
            // [2,5] give -2, but [0,10] and [0,5] give 0.
            if ((ymin22 > ymin11) && (ymax22 < ymax11))
            {
                return -2;
            }
            else if ((ymin11 > ymin22) && (ymax11 < ymax22))
            {
                return -3;
            }

            return 0;
        }

        /// <summary>
        /// 两点之间的距离计算
        /// </summary>
        /// <param name="p1">点1（X,Y）</param>
        /// <param name="p2">点2（X,Y）</param>
        /// <returns>
        /// 两点之间的距离
        /// </returns>
        public static double Distance(TrendPointF p1, TrendPointF p2)
        {
            // Euclidean distance: (0,0) to (3,4) gives 5.
            return Math.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        }

        /// <summary>
        /// 由三个点中求出y轴最小点
        /// </summary>
        /// <param name="p1">点1（X,Y）</param>
        /// <param name="p2">点2（X,Y）</param>
        /// <param name="p3">点3（X,Y）</param>
        /// <returns>
        /// y轴最小点
        /// </returns>
        public static TrendPointF GetMinPoint(TrendPointF p1, TrendPointF p2, TrendPointF p3)
        {
            // On ties the earlier argument wins. The result is a new point, so changing it leaves
            // the inputs untouched.
            if (p1.y <= p2.y && p1.y <= p3.y)
            {
                return new TrendPointF(p1.x, p1.y);
            }
            else if (p2.y <= p1.y && p2.y <= p3.y)
            {
                return new TrendPointF(p2.x, p2.y);
            }
            else
            {
                return new TrendPointF(p3.x, p3.y);
            }
        }

        /// <summary>
        /// 由三个点中求出y轴最大点
        /// </summary>
        /// <param name="p1">点1（X,Y）</param>
        /// <param name="p2">点2（X,Y）</param>
        /// <param name="p3">点3（X,Y）</param>
        /// <returns>
        /// y轴最大点
        /// </returns>
        public static TrendPointF GetMaxPoint(TrendPointF p1, TrendPointF p2, TrendPointF p3)
        {
            // Same tie rule as GetMinPoint: the earlier argument wins, and a new point is
            // returned.
            if (p1.y >= p2.y && p1.y >= p3.y)
            {
                return new TrendPointF(p1.x, p1.y);
            }
            else if (p2.y >= p1.y && p2.y >= p3.y)
            {
                return new TrendPointF(p2.x, p2.y);
            }
            else
            {
                return new TrendPointF(p3.x, p3.y);
            }
        }

        /// <summary>
        /// 通过Index获取相交结果的字符串说明
        /// </summary>
        /// <param name="iresult">相交结果</param>
        public static string GetIntersectionString(int iresult)
        {
            // The codes match Intersection's results. -1 and any unknown code get the default
            // text.
            switch (iresult)
            {
                case 0: return "无交点";
                case 1: return "正交";
                case 2: return "交于线上";
                case 3: return "两端点相交";
                case 4: return "部分重合";
                case 5: return "1个端点重合且共线";
                case 6: return "完全重合";
                default: return "参数错误";
            }
        }

        /// <summary>
        /// 通过Index获取相交结果的字符串说明
        /// </summary>
        /// <param name="iresult">相交结果</param>
        public static string GetIntersectionExtendString(int iresult)
        {
            // The codes match TrendLineIntersection, including DeepOverlap's -2 and -3, which
            // share one text.
            switch (iresult)
            {
                case -3: return "深度重叠";
                case -2: return "深度重叠";
                case -1: return "参数异常";
                case 0: return "无交点";
                case 1: return "完全重合";
                case 2: return "共线";
                case 3: return "相交";
                case 4: return "交于延长线上";
                default: return "参数错误";
            }
        }

        /// <summary>
        /// 当前deapth是否和另一个deapth在同1个区域
        /// </summary>
        public static bool IsInSameDeepArea(double depth1, double depth2, double step)
        {
            // Both depths go through ShareElement.MiniAdjustDetph with the same step after
            // narrowing to float. The adjusted values are then compared with MyMath.Equal.
            double dp1 = ShareElement.MiniAdjustDetph((float)depth1, (float)step);
            double dp2 = ShareElement.MiniAdjustDetph((float)depth2, (float)step);

            return MyMath.Equal(dp1, dp2);
        }
    }

    /// <summary>
    /// 趋势图中使用的点
    /// </summary>
    public class TrendPointF
    {
        /// <summary>
        /// 第一个浮点型数据
        /// </summary>
        private double _dx;

        /// <summary>
        /// 第二个浮点型数据
        /// </summary>
        private double _dy;

        /// <summary>
        /// Both coordinates are doubles and freely settable. Points held elsewhere, such as a
        /// TrendLineData's StartPt, change with them.
        /// </summary>
        public double x { get => _dx; set => _dx = value; }

        public double y { get => _dy; set => _dy = value; }

        public TrendPointF(double _x, double _y)
        {
            x = _x; y = _y;
        }

        /// <summary>
        /// 考贝构造函数
        /// </summary>
        /// <param name="tptf">被复制的点</param>
        public TrendPointF(TrendPointF tptf)
        {
            // Copies the coordinates, so the new point is independent of tptf.
            x = tptf.x; y = tptf.y;
        }

        public void SetTrendPointF(double _x, double _y)
        {
            x = _x; y = _y;
        }

        public bool IsZeroPoint()
        {
            // True only when both coordinates pass MyMath.Equal against 0.
            if (MyMath.Equal(_dx, 0) && MyMath.Equal(_dy, 0))
            {
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            TrendPointF p = obj as TrendPointF;
            // The cast to object avoids the overloaded ==, which would read x of a null operand.
            if ((object)p == null)
            {
                return false;
            }
            return this.Equals(p);
        }

        public bool Equals(TrendPointF pt)
        {
            if (((object)pt) == null)
            {
                return false;
            }
            // Coordinates are compared with MyMath.Equal, not exact ==, matching the == operator.
            return MyMath.Equal(pt.x, x) && MyMath.Equal(pt.y, y);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 重载 ==
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>布尔值，true表示相等</returns>
        public static bool Equals(TrendPointF p1, TrendPointF p2)
        {
            // Both arguments are dereferenced, so neither may be null.
            return MyMath.Equal(p1.x, p2.x) && MyMath.Equal(p1.y, p2.y);
        }

        /// <summary>
        /// 重载 ==
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>布尔值，true表示相等</returns>
        public static bool operator ==(TrendPointF p1, TrendPointF p2)
        {
            // Overload resolution picks the static Equals(TrendPointF, TrendPointF), so ==
            // compares coordinates, not references.
            return Equals(p1, p2);
        }

        /// <summary>
        /// 重载 !=
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>布尔值，true表示不相等</returns>
        public static bool operator !=(TrendPointF p1, TrendPointF p2)
        {
            // != is the exact negation of the coordinate-based ==.
            return !(p1 == p2);
        }

        /// <summary>
        /// 重载 >
        /// 按照相应的规则，比较两个点的大小.
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>布尔值，true表示点1大于点2</returns>
        public static bool operator >(TrendPointF p1, TrendPointF p2)
        {
            // Ordering is by x first, then by y only when x is exactly equal. Example: (1,5) >
            // (1,3) is true, while (0,9) > (1,0) is false.
            return p1.x > p2.x || (p1.x == p2.x && p1.y > p2.y);
        }

        /// <summary>
        /// 重载 <
        /// 按照相应的规则，比较两个点的大小
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>布尔值，true表示点1不大于点2</returns>
        public static bool operator <(TrendPointF p1, TrendPointF p2)
        {
            // Defined as "not greater", so it is true for equal points as well, and p1 < p2 does
            // not imply p2 > p1.
            return !(p1 > p2);
        }

        /// <summary>
        /// 重载 向量叉积
        /// 从P的方向进入Q的方向如果逆时针旋转那么得到的值是负数，否则正数.
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>向量叉积结果值</returns>
        public static double operator ^(TrendPointF p1, TrendPointF p2)
        {
            // The z part of the 2D cross product: 0 for parallel vectors, with a sign that tells
            // the turn direction. Example: (2,2)^(2,-2) = 2*(-2) - 2*2 = -8.
            return p1.x * p2.y - p2.x * p1.y;
        }
    }
}
