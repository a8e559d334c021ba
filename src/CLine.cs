/*
 * Holds one contour line's points in several coordinate forms and turns the mapped points into
 * either a dense interpolated point list or a GraphicsPath with a gap at each end. Setting
 * DotCount allocates every per-point array at once, so it must come before any point is written,
 * and it wipes earlier contents. PwPlatLine reads m_pointMap and writes PlatPoint2, with SumBiao
 * as the last filled index. AddPath reads m_pointMap, appends figures to m_pathCaption and logs
 * start indices in CaptionNo through CountCaptionNo.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace renvofen.micaps3
{
    /// <summary>
    /// 插值直线
    /// </summary>
    class CLine
    {
        #region 成员变量和访问属性

        //插值点数
        private int _dotCount = 0;

        public int DotCount
        {
            get
            {
                return this._dotCount;
            }

            set
            {
                this._dotCount = value;

                // Sizes follow their readers. m_pointMap2 has slot 0 and two slots past the copied
                // points for padding. PlatPoint2 holds the first point plus 10 per segment, so 5
                // points give 1 + 4*10 = 41 = 5*10-9. A value below 1 makes that length negative,
                // so the allocation throws.
                this.X = new float[value + 1];
                this.Y = new float[value + 1];
                m_pointGeo = new System.Drawing.PointF[value + 1];
                m_pointMap = new System.Drawing.PointF[value];
                m_pointMap2 = new System.Drawing.PointF[value + 3];
                PlatPoint2 = new System.Drawing.PointF[value * 10 - 9];
                CaptionNo = new int[value];
            }
        }

        //插值点数组
        public float[] X, Y;

        //地理坐标
        public System.Drawing.PointF[] m_pointGeo;

        //颜色值
        public float m_color;

        //数值值
        public float m_value;

        //映射后的点
        public System.Drawing.PointF[] m_pointMap;

        //样条插值轴
        public GraphicsPath m_pathCaption = new GraphicsPath();

        //样条插值后的点
        public long SumBiao = 0;

        //存储样条3次Point
        public System.Drawing.PointF[] m_pointMap2;

        // 存储Buffer边界三角形的数组点
        public System.Drawing.PointF[] PlatPoint2;

        /// <summary>
        /// Index of the last CaptionNo entry written; -1 means none, so the first record lands in
        /// slot 0.
        /// </summary>
        public int CountCaptionNo = -1;

        //记录每一样条后的数目
        public int CountCaptionPoint = 0;

        //记录需要打印标记点的点
        public int[] CaptionNo;

        //标记线路的起点和终点
        private System.Drawing.PointF _startCut = new System.Drawing.PointF();
        private System.Drawing.PointF _endCut = new System.Drawing.PointF();

        #endregion

        /// <summary>
        /// 缓冲带面积网格点数组
        /// </summary>
        /// <param name="k"></param>
        public void PwPlatLine(int k)
        {
            SumBiao = 0;

            // 为增加速度，缓冲带走势线幅值 m_pointMap 到 k 个点，即一次样条法，底层算法采用二次样条拟合
            k = 10;

            int i;
            int j, nCount;
            float u, u2, u3, b1, b2, b3, b4;
            int count = 0;
            // Copies the points one slot to the right, so m_pointMap2[i+1] is m_pointMap[i] and
            // slot 0 is free for padding.
            while (count < _dotCount)
            {
                m_pointMap2[count + 1] = m_pointMap[count];
                count = count + 1;
            }
            nCount = _dotCount;

            // Pads both ends as if the line were closed: slot 0 gets m_pointMap[n-2], and slots n
            // and n+1 get m_pointMap[0] and m_pointMap[1], which replaces the copy of
            // m_pointMap[n-1]. When the last point repeats the first, each end gets its true
            // neighbour.
            m_pointMap2[0].X = m_pointMap2[nCount - 1].X;
            m_pointMap2[0].Y = m_pointMap2[nCount - 1].Y;
            m_pointMap2[nCount].X = m_pointMap2[1].X;
            m_pointMap2[nCount].Y = m_pointMap2[1].Y;
            m_pointMap2[nCount + 1].X = m_pointMap2[2].X;
            m_pointMap2[nCount + 1].Y = m_pointMap2[2].Y;

            PlatPoint2[SumBiao].X = m_pointMap2[1].X;
            PlatPoint2[SumBiao].Y = m_pointMap2[1].Y;

            // k has been forced to 10, so each segment gets 9 inner samples at u = 0.05, 0.10 ...
            // 0.45.
            float dt2 = 0.5f / k;

            // Segment i runs from m_pointMap[i] to m_pointMap[i+1] and uses one padded neighbour
            // on each side.
            for (i = 0; i < nCount - 1; ++i)
            {
                for (j = 1; j < k; ++j)
                {
                    SumBiao = SumBiao + 1;
                    u = j * dt2;
                    u2 = u * u;
                    u3 = u2 * u;
                    // The four weights always sum to 1. At u = 0 they are (0,1,0,0) and at u = 0.5
                    // they are (0,0,1,0), so the curve passes through every point. At u = 0.25
                    // they are (-0.0625, 0.5625, 0.5625, -0.0625).
                    b1 = (float)(4.0 * u2 - u - 4.0 * u3);
                    b2 = (float)(1.0 - 10.0 * u2 + 12.0 * u3);
                    b3 = (float)(u + 8.0 * u2 - 12.0 * u3);
                    b4 = (float)(4.0 * u3 - 2.0 * u2);
                    PlatPoint2[SumBiao].X = b1 * m_pointMap2[i].X + b2 * m_pointMap2[i + 1].X
                        + b3 * m_pointMap2[i + 2].X + b4 * m_pointMap2[i + 3].X;
                    PlatPoint2[SumBiao].Y = b1 * m_pointMap2[i].Y + b2 * m_pointMap2[i + 1].Y
                        + b3 * m_pointMap2[i + 2].Y + b4 * m_pointMap2[i + 3].Y;
                }

                // The segment end is copied, not evaluated, so it lands exactly on the control
                // point.
                SumBiao = SumBiao + 1;
                PlatPoint2[SumBiao].X = m_pointMap2[i + 2].X;
                PlatPoint2[SumBiao].Y = m_pointMap2[i + 2].Y;
            }
        }

        //两点间距离
        private float Distance(System.Drawing.PointF P1, System.Drawing.PointF P2)
        {
            return (float)Math.Sqrt(Math.Pow(P1.X - P2.X, 2) + Math.Pow(P1.Y - P2.Y, 2));
        }

        /// <summary>
        /// Adds the span of m_pointMap[StartNo..EndNo] to m_pathCaption, leaving out a distance dd
        /// at each end. Each cut point lies dd along the chord from the end toward the first vertex
        /// at least dd away from it.
        /// </summary>
        public void AddPath(int StartNo, int EndNo, float dd, bool IsPrintKey)
        {
            float a, b, cx, cy;

            //计算实际显示的最终点
            for (int startFarNo = StartNo + 1; startFarNo < EndNo; ++startFarNo)
            {
                // Only the first such vertex counts. The outer break ends the search even when no
                // end cut is found, and in that case nothing is added.
                if (Distance(m_pointMap[StartNo], m_pointMap[startFarNo]) >= dd)
                {
                    cy = m_pointMap[StartNo].Y - m_pointMap[startFarNo].Y; //求y方向上的距离。
                    cx = m_pointMap[startFarNo].X - m_pointMap[StartNo].X; //求x方向上的距离。
                    // atan covers only half the circle, so pi is added when cx >= 0; this makes
                    // (-cos a, sin a) point toward the vertex. Example: a vertex 3 units right of
                    // the start gives a = pi and _startCut = start + (dd, 0).
                    a = (float)Math.Atan(cy / cx);
                    if (cx >= 0) a = a + (float)Math.PI;
                    _startCut.X = m_pointMap[StartNo].X - dd * (float)Math.Cos(a);
                    _startCut.Y = m_pointMap[StartNo].Y + dd * (float)Math.Sin(a);

                    for (int endFarNo = EndNo - 1; endFarNo > StartNo; --endFarNo)
                    {
                        if (Distance(m_pointMap[EndNo], m_pointMap[endFarNo])>= dd)
                        {
                            cy = m_pointMap[EndNo].Y - m_pointMap[endFarNo].Y; //求y方向上的距离。
                            cx = m_pointMap[endFarNo].X - m_pointMap[EndNo].X; //求x方向上的距离。
                            b = (float)Math.Atan(cy / cx);
                            if (cx < 0) b = b + (float)Math.PI;
                            _endCut.X = m_pointMap[EndNo].X + dd * (float)Math.Cos(b);
                            _endCut.Y = m_pointMap[EndNo].Y - dd * (float)Math.Sin(b);

                            // 记录输出的起点编号
                            if (IsPrintKey)
                            {
                                CountCaptionNo = CountCaptionNo + 1;
                                CaptionNo[CountCaptionNo] = StartNo;
                            }

                            //设置标记线路
                            m_pathCaption.StartFigure();
                            // Separate figures keep the pieces unjoined.
                            m_pathCaption.AddLine(_startCut, m_pointMap[startFarNo]);

                            //在标记线路上添加其余控制点
                            m_pathCaption.StartFigure();
                            for (int i = startFarNo; i < endFarNo; i++)
                            {
                                m_pathCaption.AddLine(m_pointMap[i], m_pointMap[i + 1]);
                            }
                            m_pathCaption.StartFigure();

                            //添加最后一个控制点
                            m_pathCaption.AddLine(m_pointMap[endFarNo], _endCut);

                            //标记这个结束的轴线
                            m_pathCaption.StartFigure();
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
