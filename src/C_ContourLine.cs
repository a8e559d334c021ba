/*
 * Wraps a native contouring library. The caller describes a lon/lat grid and its values and sets
 * the contour range; CreateContourL then fetches contour lines from native code, copies them into
 * CLine objects and smooths them. The calls must run in this order: SetParameter1, fill
 * m_gridData, SetParameter2, then CreateContourL. Both setters call ClearLines, and CreateContourL
 * does nothing while lines are held. Assigning BoldLineValue afterwards marks the matching lines
 * in m_LineL_IsBold.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace renvofen.micaps3
{
    class C_ContourLine
    {
        #region DLL
        /// <summary>
        /// The returned buffer is native memory and must be handed back once through freecPointer.
        /// </summary>
        [DllImport("micapsBaseA.dll", EntryPoint = "contour2D", CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe float* contour2D(float[] grid, float hund, int isiz, int jsiz, int mode, float startv, float endv, float interval, float[] anaValue, int LineNum, float StartLon, float StartLat, float LonInterval, float LatInterval);
        [DllImport("micapsBaseA.dll", EntryPoint = "freecPointer", CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe void freecPointer(float* anaValue);


        [DllImport("micapsBaseA.dll", EntryPoint = "micapsCntrShadD", CallingConvention = CallingConvention.StdCall)]

        public static extern unsafe float* micapsCntrShadD(float[] grid, int isize, int jsize,
                                        float[] anaVals, float[] clrs, int lvs, float u,
                                        int jplus, float[] xj, float[] yj);

        #endregion

        #region 格网数据
        public float m_lonL = 0;  //格网左上角经度
        public float m_lonR = 0;
        public float m_latU = 0;
        public float m_latD = 0;

        public float m_lonInv = 0; //经向格距
        public float m_latInv = 0; //纬向格距

        public int m_width = 0; //宽度 格点数
        public int m_height = 0; //高度 格点数


        /// <summary>
        /// m_width * m_height values, allocated by SetParameter1 and filled by the caller.
        /// </summary>
        public float[] m_gridData = null;
        #endregion

        #region 等值线数值范围
        private float _valueMin = 0.0f; //等值线值范围
        private float _valueMax = -1.0f;
        private float _valueInv = 0.0f; //等值线值间隔
        #endregion

        #region 等值线返回   注意指针为己分配空间必须释放以避内存泄漏
        /// <summary>
        /// Index 0 is never filled; lines sit at 1..count, and m_LPath and m_LineL_IsBold use the
        /// same indices.
        /// </summary>
        public CLine[] m_LineL = null;
        public bool[] m_LineL_IsBold = null;
        public GraphicsPath[] m_LPath = null;
        #endregion


        public float BoldLineValue
        {
            get { return _boldLineValue; }
            // Rebuilds m_LineL_IsBold, so m_LineL must first be produced by CreateContourL; with
            // m_LineL null this throws.
            set
            {
                _boldLineValue = value;
                FindLineOfValue(_boldLineValue);
            }
        }
        private float _boldLineValue=0;

        public C_ContourLine()
        {
            this.ClearLines();
        }

        public void ClearLines() //清除等值线
        {
            //释放空间
            if (m_LPath != null)
                foreach (GraphicsPath path in m_LPath)
                    if (path != null) path.Dispose();
            m_LPath = null;
            if (m_LineL != null)
                foreach (CLine line in m_LineL)
                    if (line != null) line.m_pathCaption.Dispose();
            m_LineL = null;
            m_LineL_IsBold = null;
            
            //设置默认值
            _valueMin = float.MaxValue;
            // Min above max marks an unset range; these values go to the native call unchanged if
            // SetParameter2 is skipped.
            _valueMax = float.MinValue;
            _valueInv = 1;
        }

        public void SetParameter1(float lonL, float lonR, float latU, float latD, float lonInv, float latInv, int Width, int Height)
        {
            // Clearing lets the next CreateContourL run again; the new grid starts as all zeros.
            this.ClearLines();

            m_lonL = lonL;
            m_lonR = lonR;
            m_latU = latU;
            m_latD = latD;
            m_lonInv = lonInv;
            m_latInv = latInv;
            m_width = Width;
            m_height = Height;
            m_gridData = new float[m_width * m_height];
        }

        public void SetParameter2(float valueMin, float valueMax, float valueInv)
        {
            // ClearLines leaves m_gridData alone, so the grid filled after SetParameter1 survives.
            this.ClearLines();

            _valueMin = valueMin;
            _valueMax = valueMax;
            _valueInv = valueInv;
        }


        public unsafe bool CreateContourL()
        {
            // Every path returns true, including when no grid exists or lines are already held.
            if (null == m_LineL && null != m_gridData)
            {
                float hund = -999.0f;
                float* contourP = C_ContourLine.contour2D(m_gridData, hund, m_width, m_height, 0, this._valueMin, this._valueMax, this._valueInv,
                             null, 1, m_lonL, m_latU, m_lonInv, m_latInv);


                // A null result leaves m_LineL null. The buffer is freed only after every value
                // has been copied into managed arrays.
                if ((IntPtr)contourP != IntPtr.Zero)
                {
                    // Layout as read: [0] total length, [1] line count. Each line then has a
                    // record of point count, value, colour and that many X/Y pairs, and a point
                    // count of -1 ends the list. Example: a two-point line reads 2, value, colour,
                    // x1, y1, x2, y2.
                    long nLength = (long)(*contourP);
                    this.m_LineL = new CLine[(int)(*(contourP + 1)) + 1];
                    this.m_LPath = new System.Drawing.Drawing2D.GraphicsPath[(int)(*(contourP + 1)) + 1];

                    long p = 1;
                    long i = 0;
                    // p always marks the last float read, so p+1 is the next record's point count.
                    while (p < nLength && !(*(contourP + p + 1) == -1.0f))
                    {
                        ++i;
                        this.m_LineL[i] = new CLine();
                        this.m_LPath[i] = new GraphicsPath();

                        ++p;
                        this.m_LineL[i].DotCount = (int)(*(contourP + p));
                        ++p;
                        m_LineL[i].m_value = *(contourP + p);
                        ++p;
                        m_LineL[i].m_color = *(contourP + p);
                        // The raw points go into m_pointGeo first. Assigning DotCount below
                        // reallocates all of the line's arrays, so m_pointGeo ends up holding only
                        // the smoothed points.
                        PointF[] pts = new PointF[m_LineL[i].DotCount];
                        for (int j = 0; j < m_LineL[i].DotCount; ++j)
                        {
                            ++p;
                            pts[j].X = *(contourP + p);
                            ++p;
                            pts[j].Y = *(contourP + p);

                            m_LineL[i].m_pointGeo[j].X = pts[j].X;
                            m_LineL[i].m_pointGeo[j].Y = pts[j].Y;
                        }

                        //对数据进行平滑处理
                        int count = 0;
                        // GlobalRes.Spline3 returns the smoothed points and reports their number
                        // through count.
                        PointF[] pointCurve = GlobalRes.Spline3(pts.Length, pts, 0, pts.Length - 1, 3, ref count);
                        m_LineL[i].DotCount = count;

                        for (int m = 0; m < count; ++m)
                        {
                            this.m_LineL[i].X[m] = pointCurve[m].X;
                            this.m_LineL[i].Y[m] = pointCurve[m].Y;
                            this.m_LineL[i].m_pointGeo[m].X = pointCurve[m].X;
                            this.m_LineL[i].m_pointGeo[m].Y = pointCurve[m].Y;

                        }
                    }
                  
                    if (i > 0)
                    {
                        // Defaults to the last line's value. This writes the field directly, so
                        // m_LineL_IsBold stays null until BoldLineValue is assigned.
                        _boldLineValue = m_LineL[i].m_value;
                    }
                    

                    //释放内存
                    freecPointer(contourP);
                }
            }
            return true;
        }
        private void FindLineOfValue(float value)
        {
            m_LineL_IsBold = new bool[m_LineL.Length];
            m_LineL_IsBold[0] = false;

            for (int i = 1; i < m_LineL.Length; ++i)
            {
                // Exact float equality is used, so only an identical float from the native output
                // matches. Slot 0 holds no line and stays false.
                if (m_LineL[i].m_value.Equals(value))
                {
                    m_LineL_IsBold[i] = true;
                }
                else
                {
                    m_LineL_IsBold[i] = false;
                }                
            }
        }  
    }

    public enum E_LineType
    {
        Solid=0, //画直线 实线
        Dash, //虚线
        DashDot,//虚线点
        DashDotDot,//虚两点
        Dot//点线
    }
}
