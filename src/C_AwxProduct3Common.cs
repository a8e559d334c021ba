/*
 * Displays a gridded AWX product. It reads the file through AWXToolbox.AWXProduct3, cuts out the
 * longitude/latitude window set in the property object, and draws that window over the map as a
 * palette-indexed image, contour lines and an optional grid of printed values. Draw drives the
 * work through a chain of flags on _property. A location change rebuilds the cropped value and
 * index arrays and the pixel extent, which marks the bitmap and contours stale; a new bitmap marks
 * the palette stale; a new palette drops the cached OpenGL texture so DrawImage reloads it. The
 * _canvas struct is the state these steps share, and ReadFile must run first because it sets the
 * value range and grid steps that the other methods divide by.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;

using System.Reflection;
using Micaps.Core;
using basic;
using basic.OPENGL.Entities;

using C_SharpGL;

namespace renvofen.micaps3
{
    /// <summary>
    /// Uses members inherited from C_ChartBase, such as map, bitmapGL, cB and viewArea. map.MemTY
    /// is called with longitude/latitude and returns drawing coordinates, and map.RevScrTY is
    /// called with screen coordinates and returns longitude/latitude.
    /// </summary>
    internal class C_AwxProduct3Common : C_ChartBase
    {
        /// <summary>
        /// Smallest grid size, in points per side, that contouring accepts after sub-sampling;
        /// UpdateContour gives up below it.
        /// </summary>
        private static int _MinContourGrid = 5;

        private C_AwxProduct3Common_Property _property;
        private AWXToolbox.AWXProduct3 _awxProduct3;
        private C_ContourLine _contourLine;

        /// <summary>
        /// Static, so every instance of this class shares it. Draw branches on it to choose between
        /// the contour part (81) and the image-and-legend part (19).
        /// </summary>
        protected static int _zOrder = 81;

        /// <summary>
        /// Working state for the current crop: the data value range, the window's edges and grid
        /// steps, the cropped values and their palette indices, and the GDI+ bitmap built from
        /// them. It also holds the projection and centre the crop was made for, and the bitmap's
        /// pixel extent on the map.
        /// </summary>
        private struct CanvasParam
        {
            /// <summary>
            /// Value range copied from the file header in ReadFile; it fixes the linear mapping of
            /// values onto palette indices 1 to 255.
            /// </summary>
            public float valueMin;
            public float valueMax;

            public float lonLeft;
            public float lonRight;
            /// <summary>
            /// Grid step in degrees, also copied from the file header in ReadFile.
            /// </summary>
            public float lonInv;

            public float latUp;
            public float latDown;
            public float latInv;

            public int dataWidth;
            public int dataHeight;

            /// <summary>
            /// Palette index for each cropped cell, row-major with dataWidth cells per row: 0 marks
            /// missing data, and 1 to 255 scale the value range.
            /// </summary>
            public byte[] indexArray;
            /// <summary>
            /// Raw cropped values, in the same row-major layout as indexArray.
            /// </summary>
            public float[] valueArray;

            public System.Drawing.Bitmap bitmap;

            /// <summary>
            /// Projection and centre the crop was built for. Draw compares them with the map to
            /// detect a change that needs a rebuild, and -1 means nothing is cached.
            /// </summary>
            public int currentProjectionType;
            public float currentCenterLon;
            public float currentCenterLat;

            /// <summary>
            /// Pixel bounding box of the window on the map, filled by UpdateCanvas; canvasWidth and
            /// canvasHeight are derived from it.
            /// </summary>
            public int canvasMinX;
            public int canvasMinY;
            public int canvasMaxX;
            public int canvasMaxY;
            public int canvasWidth;
            public int canvasHeight;
        }
        private CanvasParam _canvas;

        private struct ContourParam
        {
            /// <summary>
            /// Sub-sampling stride used by the last UpdateContour; it stays -1 until contours are
            /// first built.
            /// </summary>
            public int iSample;
        }
        private ContourParam _contour;

        private float contourValueStart, contourValueEnd, contourValueInv;
        private float lineBoldValue;

        public C_AwxProduct3Common()
        {
            Micaps.Core.ResourceService.RegisterStrings(
                    "awxProduct3CommonResource.Strings",
                    System.Reflection.Assembly.GetExecutingAssembly()
                );
            _property = new C_AwxProduct3Common_Property();
            _property.rm = awxProduct3CommonResource.ResourceManager;
            ResourceService.RegisterNeutralStrings(awxProduct3CommonResource.ResourceManager);
            _awxProduct3 = new AWXToolbox.AWXProduct3();
            _contourLine = new C_ContourLine();
            // Start with no cached projection, so the first Draw sees a mismatch with the map and
            // runs the location rebuild.
            _canvas.currentProjectionType = -1;
            _contour.iSample = -1;
            // The colour legend exists from the start. setIsShown and beforeDispose check it for
            // null, and ReadFile recreates it if it has been disposed.
            cB = new basic.ColorLegend();
        }

        /// <summary>
        /// Fills the contour grid with a sub-sampled copy of the cropped values. With stride s
        /// taken from dataSampleDensity, contour cell (i, j) takes source row i*s and column j*s,
        /// and the grid step becomes s times the data step. For example, a 401 by 301 crop with s =
        /// 4 gives a 100 by 75 grid at four times the spacing. The stride is used as a divisor and
        /// a step, so it has to be at least 1.
        /// </summary>
        bool UpdateContour()
        {
            //缩小维数，提高速度
            if (!_property.m_needUpdateContour) return false;
            _contour.iSample = _property.dataSampleDensity;
            int width = _canvas.dataWidth / _contour.iSample;
            int height = _canvas.dataHeight / _contour.iSample;
            // Fewer than _MinContourGrid points in either direction is too coarse to contour. The
            // method returns false with the flag still set, so Draw retries and meanwhile skips
            // contour and grid-value drawing.
            if (width < _MinContourGrid || height < _MinContourGrid) return false;
            float lonInv = _canvas.lonInv * _contour.iSample;  //2005.12.23修改
            float latInv = _canvas.latInv * _contour.iSample;
            _contourLine.SetParameter1(_canvas.lonLeft, _canvas.lonRight,
                _canvas.latUp, _canvas.latDown, lonInv, latInv, width, height);
            int i, j;
            int i1, j1;
            for (i = 0; i < height; i++)
            {
                // j1 is the source row and i1 the source column; the index expression reads row
                // j1, whose length is dataWidth.
                j1 = i * _contour.iSample;
                for (j = 0; j < width; j++)
                {
                    i1 = j * _contour.iSample;
                    _contourLine.m_gridData[i * width + j] = _canvas.valueArray[j1 * _canvas.dataWidth + i1];
                }
            }
            // Checks the dimensions that the contour object reports back after SetParameter1.
            if (_contourLine.m_height < _MinContourGrid
                || _contourLine.m_width < _MinContourGrid) return false;
            // The flag is cleared only on success. Draw then calls SetParameter2 with the isoline
            // start, end and interval.
            _property.m_needUpdateContour = false;
            return true;
        }

        /// <summary>
        /// Draws the contours either plain or labelled, depending on noteDisplay. Both paths first
        /// project each line's geographic points into m_pointMap with map.MemTY, because map
        /// coordinates change with the view while m_pointGeo stays fixed. Every loop here starts at
        /// entry 1 of m_LineL. Lines flagged in m_LineL_IsBold are drawn at twice isolineWidth.
        /// </summary>
        void DrawContourLine(GLGraphics pDC)
        {
            //绘制加粗等值线
            float x = 0, y = 0;
            // Labels are placed per run of 30 points, so a long line gets several labels.
            int captionStep = 30;
            _contourLine.BoldLineValue = _property.boldValue;
            float labelWidth;

            LineType lineType;
            // Plain path: the property's line style is mapped onto the drawing LineType, with
            // Solid as the fallback.
            if (!_property.noteDisplay) 
            {
                lineType = LineType.Solid;
                switch (_property.isolineType)
                {
                    case E_LineType.Solid:
                        lineType = LineType.Solid;
                        break;
                    case E_LineType.Dot:
                        lineType = LineType.Dot;
                        break;
                    case E_LineType.Dash:
                        lineType = LineType.Dash;
                        break;
                    case E_LineType.DashDot:
                        lineType = LineType.DashDot;
                        break;
                    case E_LineType.DashDotDot:
                        lineType = LineType.DashDotDot;
                        break;
                }
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    for (int j = 0; j < _contourLine.m_LineL[i].DotCount; j++)
                    {
                        map.MemTY(_contourLine.m_LineL[i].m_pointGeo[j].X, _contourLine.m_LineL[i].m_pointGeo[j].Y, ref x, ref y);
                        _contourLine.m_LineL[i].m_pointMap[j].X = x;
                        _contourLine.m_LineL[i].m_pointMap[j].Y = y;
                    }
                }
                // Bold lines are drawn first and normal lines afterwards, so normal lines paint
                // over bold ones where they overlap. Lines with fewer than two map points are
                // skipped.
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    if (_contourLine.m_LineL[i].m_pointMap.Length < 2)
                    {
                        continue;
                    }
                    else
                    {
                        if (_contourLine.m_LineL_IsBold[i] == true)
                        {
                            pDC.DrawLines(_property.isolineColor, _contourLine.m_LineL[i].m_pointMap, _property.isolineWidth * 2, lineType);
                        }
                    }
                }
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    if (_contourLine.m_LineL[i].m_pointMap.Length < 2)
                    {
                        continue;
                    }
                    else
                    {
                        if (_contourLine.m_LineL_IsBold[i] == false)
                        {
                            pDC.DrawLines(_property.isolineColor, _contourLine.m_LineL[i].m_pointMap, _property.isolineWidth, lineType);
                        }
                    }
                }
            }

            else 
            {
                if (oldLabelColor != _property.noteColor)
                {
                    oldLabelColor = _property.noteColor;
                }
                // Labelled path: the points are projected first, because labels are measured and
                // placed in map coordinates.
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    for (int j = 0; j < _contourLine.m_LineL[i].DotCount; j++)
                    {
                        map.MemTY(_contourLine.m_LineL[i].m_pointGeo[j].X, _contourLine.m_LineL[i].m_pointGeo[j].Y, ref x, ref y);
                        _contourLine.m_LineL[i].m_pointMap[j].X = x;
                        _contourLine.m_LineL[i].m_pointMap[j].Y = y;
                    }
                }
                System.Drawing.Font ft = _property._contourMarkFont;
                SolidBrushs fsh = new SolidBrushs(_property.noteColor);
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    // Each line's caption path and caption count are reset before AddPath collects
                    // new label positions. labelWidth is half the rendered width of the line's
                    // value text.
                    _contourLine.m_LineL[i].PwPlatLine(10);
                    _contourLine.m_LineL[i].m_pathCaption.Dispose();
                    _contourLine.m_LineL[i].m_pathCaption = new System.Drawing.Drawing2D.GraphicsPath();
                    _contourLine.m_LineL[i].CountCaptionNo = -1;
                    labelWidth = pDC.MeasureString(_contourLine.m_LineL[i].m_value.ToString(), ft).Width / 2;
                    // The line is handed to AddPath in runs of captionStep points that share their
                    // end points. For DotCount 75, the loop adds runs 0-30 and 30-60, then stops
                    // because 60 is not below 45, and the final call adds 60-74. A line of 30
                    // points or fewer gets a single run from 0 to DotCount-1.
                    if (_contourLine.m_LineL[i].DotCount > captionStep)
                    {
                        int j;
                        for (j = 0; j < _contourLine.m_LineL[i].DotCount - captionStep; j += captionStep)
                        {
                            _contourLine.m_LineL[i].AddPath(j, j + captionStep, labelWidth, true);
                        }
                        _contourLine.m_LineL[i].AddPath(j,
                            _contourLine.m_LineL[i].DotCount - 1, labelWidth, true);
                    }
                    else
                    {
                        _contourLine.m_LineL[i].AddPath(0, _contourLine.m_LineL[i].DotCount - 1, labelWidth, true);
                    }
                    // CaptionNo holds the point index of each label, from 0 to CountCaptionNo.
                    // Each label is centred on that point, and the next point is passed to
                    // DrawStrRoto along with it.
                    for (int j = 0; j <= _contourLine.m_LineL[i].CountCaptionNo; j++)
                    {
                        int dotNo = _contourLine.m_LineL[i].CaptionNo[j];
                        if (_contourLine.m_LineL[i].DotCount > 0)
                            DrawStrRoto(pDC, _contourLine.m_LineL[i].m_value.ToString(), ft, fsh,
                                _contourLine.m_LineL[i].m_pointMap[dotNo], _contourLine.m_LineL[i].m_pointMap[dotNo + 1]);//标识具体位置
                        else
                            pDC.ShowNumber(_contourLine.m_LineL[i].m_value.ToString(), //等值线数值
                           _contourLine.m_LineL[i].m_pointMap[0].X, _contourLine.m_LineL[i].m_pointMap[0].Y, _property.noteFont / 12f, _property.noteFont / 12f,
                           _property.noteColor);
                    }
                }
                // Points are projected again from m_pointGeo after labelling, so the lines below
                // are drawn from fresh map coordinates whatever the labelling steps left in
                // m_pointMap.
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    for (int j = 0; j < _contourLine.m_LineL[i].DotCount; j++)
                    {
                        map.MemTY(_contourLine.m_LineL[i].m_pointGeo[j].X, _contourLine.m_LineL[i].m_pointGeo[j].Y, ref x, ref y);
                        _contourLine.m_LineL[i].m_pointMap[j].X = x;
                        _contourLine.m_LineL[i].m_pointMap[j].Y = y;
                    }
                }
                // Every line is drawn here, bold ones at double width. Unlike the plain path,
                // there is no check for lines with fewer than two points.
                for (int i = 1; i < _contourLine.m_LineL.Length; i++)
                {
                    if (_contourLine.m_LineL_IsBold[i] == true)
                    {
                        LineType substitutive = LineType.Solid;
                        if (_property.isolineType == E_LineType.Solid) substitutive = LineType.Solid;
                        if (_property.isolineType == E_LineType.Dash) substitutive = LineType.Dash;
                        if (_property.isolineType == E_LineType.DashDot) substitutive = LineType.DashDot;
                        if (_property.isolineType == E_LineType.DashDotDot) substitutive = LineType.DashDotDot;
                        if (_property.isolineType == E_LineType.Dot) substitutive = LineType.Dot;
                        pDC.DrawLines(_property.isolineColor, _contourLine.m_LineL[i].m_pointMap, _property.isolineWidth * 2, substitutive);
                    }
                    else
                    {
                        LineType substitutive = LineType.Solid;
                        if (_property.isolineType == E_LineType.Solid) substitutive = LineType.Solid;
                        if (_property.isolineType == E_LineType.Dash) substitutive = LineType.Dash;
                        if (_property.isolineType == E_LineType.DashDot) substitutive = LineType.DashDot;
                        if (_property.isolineType == E_LineType.DashDotDot) substitutive = LineType.DashDotDot;
                        if (_property.isolineType == E_LineType.Dot) substitutive = LineType.Dot;
                        pDC.DrawLines(_property.isolineColor, _contourLine.m_LineL[i].m_pointMap, _property.isolineWidth, substitutive);
                    }
                }
            }//5.24修改到此
        }

        /// <summary>
        /// Prints the value of every contour grid cell, with one decimal, at its projected
        /// position. Positions come from the contour object's own origin and steps, so with
        /// sub-sampling only every s-th data value is shown. The font-size factors are cast to int:
        /// a 12-point font gives 1 and 1, and a 24-point font gives 2 and 2.
        /// </summary>
        void DrawValue(GLGraphics pDC)
        {
            float x = 0, y = 0;
            for (int i = 0; i < _contourLine.m_height; i++)
            {
                for (int j = 0; j < _contourLine.m_width; j++)
                {
                    float lon = _contourLine.m_lonL + j * _contourLine.m_lonInv;
                    float lat = _contourLine.m_latU + i * _contourLine.m_latInv;
                    map.MemTY(lon, lat, ref x, ref y);//此处resize时出现小数
                    float value = _contourLine.m_gridData[i * _contourLine.m_width + j];
                    pDC.ShowNumber(value.ToString("f1"), x, y, (int)(_property.gridValueFont.Size / 11), (int)(_property.gridValueFont.Size / 12),
                        _property.gridValueColor, _property.gridValueColor, 1, 0);
                }
            }
        }

        /// <summary>
        /// Writes a label centred on pf: half the measured width and half the measured height are
        /// subtracted to get the start point of the text.
        /// </summary>
        private void DrawStrRoto(GLGraphics pDC, string str, System.Drawing.Font ft, SolidBrushs fsh,
            System.Drawing.PointF pf, System.Drawing.PointF dpf)//文字旋转？？
        {
            System.Drawing.PointF startPoint = new System.Drawing.PointF();      //water mark font start point
            startPoint.X = pf.X - pDC.MeasureString(str, ft).Width / 2;
            startPoint.Y = pf.Y - pDC.MeasureString(str, ft).Height / 2;
            float theta = 0;
            if (dpf.X - pf.X != 0) theta = (float)System.Math.Atan((pf.Y - dpf.Y) / (dpf.X - pf.X));
            theta = theta * 180f / 3.14159f * -1f;
            if (theta > 90) theta = 180 - theta;
            else if (theta < -90) theta = 180 + theta;

            pDC.ShowNumber(str, startPoint.X, startPoint.Y, 1, 1, fsh.color);//写字
        }

        /// <summary>
        /// Uploads _canvas.bitmap into an OpenGL BitmapGL only when none is cached. Draw and
        /// ReadFile dispose and null bitmapGL whenever the palette or the data change, which forces
        /// this reload. Nothing is drawn until UpdateBitmap has produced a bitmap.
        /// </summary>
        private void DrawImage(GLGraphics pDC)
        {
            if (bitmapGL == null)
            {
                if (_canvas.bitmap != null)
                {
                    bitmapGL = new BitmapGL();
                    bitmapGL.LoadBmp(_canvas.bitmap, 0, 0, _canvas.canvasWidth + 0.5f, _canvas.canvasHeight + 0.5f);
                }
            }
            if (bitmapGL == null) return;

            float x = _canvas.canvasMinX, y = _canvas.canvasMinY;

            // For polar stereographic and for Lambert, the y chosen here is the one UpdateCanvas
            // took from the (rightLon, minLat) corner, stored as canvasMaxY and canvasMinY
            // respectively. The cylindrical cases use the smallest y of the traced edges.
            if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_PolarStereoGraphic)   //5.26修改
            {
                x = _canvas.canvasMinX;
                y = _canvas.canvasMaxY;
            }
            else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Lambert)       //5.26修改
            {
                x = _canvas.canvasMinX;
                y = _canvas.canvasMinY;
            }
            else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_EquidistantCylindrical || 
                map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Projection360)  //5.26修改
            {
                x = _canvas.canvasMinX;//2005.12.23修改
                y = _canvas.canvasMinY;
            }

            bitmapGL.Translate(x, y, 0);
            pDC.DrawImage(bitmapGL, x, y,
                (int)(_canvas.canvasWidth + 0.5), (int)(_canvas.canvasHeight + 0.5), 1);
        }

        /// <summary>
        /// Rebuilds the cropped arrays for the window set in the property. Each window edge becomes
        /// a grid index relative to the file's top-left corner. For example, with file lonLeft 70,
        /// lonInv 0.05 and window lonLeft 80, the column is (10 / 0.05) + 0.5 = 200.5, truncated to
        /// 200. The (int) cast truncates toward zero, so the +0.5 rounds to nearest only for
        /// non-negative offsets.
        /// </summary>
        bool UpdateLocation()
        {
            // An unchanged location counts as success with no work. A false return makes Draw stop
            // for this pass.
            if (!_property.m_needUpdateLocation) return true;

            // The window edges are taken from the property exactly, while the grid indices below
            // are rounded, so the crop can be off from these edges by up to half a step.
            _canvas.lonLeft = _property.leftLon;
            _canvas.lonRight = _property.rightLon;
            _canvas.latUp = _property.maxLat;
            _canvas.latDown = _property.minLat;

            //确定数据网格范围。
            int lonLeft = (int)((_canvas.lonLeft - _awxProduct3.m_param.lonLeft) / _awxProduct3.m_param.lonInv + 0.5);
            int lonRight = (int)((_canvas.lonRight - _awxProduct3.m_param.lonLeft) / _awxProduct3.m_param.lonInv + 0.5);
            int latUp = (int)((_canvas.latUp - _awxProduct3.m_param.latUp) / _awxProduct3.m_param.latInv + 0.5);
            int latDown = (int)((_canvas.latDown - _awxProduct3.m_param.latUp) / _awxProduct3.m_param.latInv + 0.5);
            _canvas.dataWidth = lonRight - lonLeft + 1;
            _canvas.dataHeight = latDown - latUp + 1;

            // A crop of fewer than 10 cells in either direction counts as unusable, and the method
            // returns before allocating new arrays.
            if (_canvas.dataWidth < 10 || _canvas.dataHeight < 10) return false;

            _canvas.indexArray = new byte[_canvas.dataWidth * _canvas.dataHeight];
            _canvas.valueArray = new float[_canvas.dataWidth * _canvas.dataHeight];

            int i, j;
            float valueTemp;
            for (i = 0; i < _canvas.dataHeight; i++)
            {
                for (j = 0; j < _canvas.dataWidth; j++)
                {
                    // A cell whose read throws keeps the zeros the new arrays start with: value 0
                    // and palette index 0, the missing-data entry.
                    try
                    {
                        valueTemp = _awxProduct3.GetValue(j + lonLeft, i + latUp);
                        _canvas.valueArray[i * _canvas.dataWidth + j] = valueTemp;
                        // -999 marks missing data and takes palette index 0. Other values scale
                        // linearly onto 1 to 255. With valueMin 0 and valueMax 100, value 0 gives
                        // 1.5, truncated to 1; value 50 gives 127 + 1.5 = 128.5, truncated to 128;
                        // and value 100 gives 255.5, truncated to 255.
                        if (valueTemp == -999f)
                        {
                            _canvas.indexArray[i * _canvas.dataWidth + j] = 0;//缺测值
                        }
                        else
                        {
                            _canvas.indexArray[i * _canvas.dataWidth + j] =
                                (byte)((valueTemp - _canvas.valueMin) * 254 /
                                      (_canvas.valueMax - _canvas.valueMin) + 1 + 0.5);
                        }
                    }
                    catch { }
                }
            }

            // The projection and centre are recorded only once the pixel extent is known, so a
            // failed canvas update makes the next Draw try again.
            if (!UpdateCanvas()) return false;
            _property.m_needUpdateLocation = false;
            _canvas.currentProjectionType = map.projType;
            _canvas.currentCenterLon = map.centerLon;
            _canvas.currentCenterLat = map.centerLat;
            return true;
        }

        /// <summary>
        /// Computes the window's pixel bounding box on the current map. Polar stereographic and
        /// Lambert project only the (leftLon, maxLat) and (rightLon, minLat) corners, with Lambert
        /// assigning their y values the other way round. The equidistant cylindrical and 360 cases
        /// trace the top and bottom edges column by column and the left and right edges row by row.
        /// Any other projection returns false, which stops UpdateLocation and so all drawing for
        /// that pass.
        /// </summary>
        private bool UpdateCanvas()
        {
            float x = 0, y = 0;
            float leftLon = _property.leftLon;
            float rightLon = _property.rightLon;
            float topLat = _property.maxLat;
            float downLat = _property.minLat;
            if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_PolarStereoGraphic)   //5.26修改
            {
                map.MemTY(leftLon, topLat, ref x, ref y);
                _canvas.canvasMinX = (int)(x + 0.5f);
                _canvas.canvasMinY = (int)(y + 0.5f);
                map.MemTY(rightLon, downLat, ref x, ref y);
                _canvas.canvasMaxX = (int)(x + 0.5f);
                _canvas.canvasMaxY = (int)(y + 0.5f);
            }
            else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Lambert)       //5.26修改
            {
                map.MemTY(leftLon, topLat, ref x, ref y);
                _canvas.canvasMinX = (int)(x + 0.5f);
                _canvas.canvasMaxY = (int)(y + 0.5f);
                map.MemTY(rightLon, downLat, ref x, ref y);
                _canvas.canvasMaxX = (int)(x + 0.5f);
                _canvas.canvasMinY = (int)(y + 0.5f);
            }
            else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_EquidistantCylindrical ||
                map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Projection360)  //5.26修改  投影360也使用该投影
            {
                // Starts from an empty box so that the first projected point becomes the minimum.
                _canvas.canvasMinY = _canvas.canvasMinX = int.MaxValue;
                _canvas.canvasMaxY = _canvas.canvasMaxX = int.MinValue;
                int i, j;
                // Edge points are taken at the data step, counted from the window's left and top
                // edges, and pixel positions are rounded to whole pixels.
                for (i = 0; i < _canvas.dataWidth; i++)
                {
                    map.MemTY(leftLon + i * _canvas.lonInv, topLat, ref x, ref y);
                    int xTemp1 = (int)(x + 0.5);
                    int yTemp1 = (int)(y + 0.5);
                    if (_canvas.canvasMinX > xTemp1) _canvas.canvasMinX = xTemp1;
                    else if (_canvas.canvasMaxX < xTemp1) _canvas.canvasMaxX = xTemp1;
                    if (_canvas.canvasMinY > yTemp1) _canvas.canvasMinY = yTemp1;
                    else if (_canvas.canvasMaxY < yTemp1) _canvas.canvasMaxY = yTemp1;
                    map.MemTY(leftLon + i * _canvas.lonInv, downLat, ref x, ref y);
                    int xTemp2 = (int)(x + 0.5);
                    int yTemp2 = (int)(y + 0.5);
                    if (_canvas.canvasMinX > xTemp2) _canvas.canvasMinX = xTemp2;
                    else if (_canvas.canvasMaxX < xTemp2) _canvas.canvasMaxX = xTemp2;
                    if (_canvas.canvasMinY > yTemp2) _canvas.canvasMinY = yTemp2;
                    else if (_canvas.canvasMaxY < yTemp2) _canvas.canvasMaxY = yTemp2;
                }
                for (j = 0; j < _canvas.dataHeight; j++)
                {
                    map.MemTY(leftLon, topLat + j * _canvas.latInv, ref x, ref y);
                    int xTemp1 = (int)(x + 0.5);
                    int yTemp1 = (int)(y + 0.5);
                    if (_canvas.canvasMinX > xTemp1) _canvas.canvasMinX = xTemp1;
                    else if (_canvas.canvasMaxX < xTemp1) _canvas.canvasMaxX = xTemp1;
                    if (_canvas.canvasMinY > yTemp1) _canvas.canvasMinY = yTemp1;
                    else if (_canvas.canvasMaxY < yTemp1) _canvas.canvasMaxY = yTemp1;
                    map.MemTY(rightLon, topLat + j * _canvas.latInv, ref x, ref y);
                    int xTemp2 = (int)(x + 0.5);
                    int yTemp2 = (int)(y + 0.5);
                    if (_canvas.canvasMinX > xTemp2) _canvas.canvasMinX = xTemp2;
                    else if (_canvas.canvasMaxX < xTemp2) _canvas.canvasMaxX = xTemp2;
                    if (_canvas.canvasMinY > yTemp2) _canvas.canvasMinY = yTemp2;
                    else if (_canvas.canvasMaxY < yTemp2) _canvas.canvasMaxY = yTemp2;
                }
            }
            else
            {
                return false;
            }
            _canvas.canvasWidth = _canvas.canvasMaxX - _canvas.canvasMinX + 1;
            // Math.Abs covers projections where the value stored as the maximum y is smaller than
            // the minimum y. A width or height under 10 pixels counts as failure.
            _canvas.canvasHeight = Math.Abs(_canvas.canvasMaxY - _canvas.canvasMinY) + 1;
            if (_canvas.canvasWidth < 10 || _canvas.canvasHeight < 10) return false;
            return true;
        }

        /// <summary>
        /// Replaces _canvas.bitmap with one built by the ParseAWXFile helper for the current
        /// projection, from the palette index array. The Lambert and cylindrical cases also pass
        /// the pixel extent, the latitude edges and step, and the map. The old bitmap is disposed
        /// first. If building throws, the error is logged and m_needUpdateBitmap stays set, so the
        /// next Draw tries again. On success, the legend is marked stale.
        /// </summary>
        void UpdateBitmap()
        {
            if (!_property.m_needUpdateBitmap)
            {
                return;
            }
            try
            {
                if (_canvas.bitmap != null)
                {
                    _canvas.bitmap.Dispose();
                    _canvas.bitmap = null;
                }
                if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_PolarStereoGraphic)  //5.26修改
                    _canvas.bitmap = ParseAWXFile.MakeBitmapE(_canvas.dataWidth, _canvas.dataHeight,
                        _canvas.indexArray);
                else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Lambert)     //5.26修改
                    _canvas.bitmap = ParseAWXFile.MakeBitmapM(_canvas.dataWidth, _canvas.canvasWidth, _canvas.canvasHeight,
                        _canvas.canvasMinX, _canvas.canvasMinY, map, _canvas.indexArray,
                        _canvas.latUp, _canvas.latDown, _canvas.latInv);
                else if (map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_EquidistantCylindrical ||
                    map.projType == Micaps.Core.enumMultiGridProjType.MICAPS_Projection360)//5.26修改 //投影360也使用MICAPS_EquidistantCylindrical投影。
                    _canvas.bitmap = ParseAWXFile.MakeBitmapL(_canvas.dataWidth, _canvas.dataWidth * 2, _canvas.canvasWidth,
                        _canvas.canvasHeight, _canvas.lonLeft, _canvas.lonRight, _canvas.latUp, _canvas.latDown,
                        _canvas.canvasMinX, _canvas.latInv, _canvas.canvasMinY, map, _canvas.indexArray);
                _property.m_needUpdateBitmap = false;
                needUpdateLegend = true;
            }
            catch (Exception ex)
            {
                GlobalRes.micapsLog.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Palette entries copied from the bitmap for the colour bar, indexed like the palette, so
        /// entry 0 is the missing-data colour.
        /// </summary>
        System.Drawing.Color[] m_color = new System.Drawing.Color[256];
        /// <summary>
        /// Position i holds the value that palette index i + 1 stands for, filled by UpdateLegend;
        /// 255 of the 256 slots are used.
        /// </summary>
        float[] m_valueClr = new float[256];
        /// <summary>
        /// Last label colour seen by DrawContourLine.
        /// </summary>
        System.Drawing.Color oldLabelColor = System.Drawing.Color.Empty;

        /// <summary>
        /// Builds the bitmap's palette from _property.m_palette and hides the colours outside the
        /// display range. Entry 0, the missing-data colour, is copied as it is. colorValue[i] is
        /// the value that index i+1 stands for: valueMin + i*(valueMax-valueMin)/254. Entries whose
        /// value lies outside minValue..maxValue keep their RGB but get alpha 0. For example, with
        /// values 0 to 254 and minValue 10, indices 1 to 10 (values 0 to 9) become transparent.
        /// </summary>
        void UpdatePalette()
        {
            // Without a bitmap the method returns early and leaves the flag set.
            if (!_property.m_needUpdatePalette || _canvas.bitmap == null) return;
            ColorPalette cp = _canvas.bitmap.Palette;
            cp.Entries[0] = _property.m_palette[0];
            // The display range is clamped into the data range before it is used.
            if (_property.minValue < _canvas.valueMin) _property.minValue = _canvas.valueMin; //2005.12.22修改
            if (_property.maxValue > _canvas.valueMax) _property.maxValue = _canvas.valueMax;
            if (_property.minValue < _canvas.valueMin) _property.minValue = _canvas.valueMin;
            if (_property.maxValue > _canvas.valueMax) _property.maxValue = _canvas.valueMax;

            float[] colorValue = new float[255];
            for (int i = 0; i < 255; i++)
            {
                colorValue[i] = _canvas.valueMin + i * (_canvas.valueMax - _canvas.valueMin) / 254;
            }
            for (int i = 1; i < 256; i++)
            {
                cp.Entries[i] = _property.m_palette[i];
                if (colorValue[i - 1] < _property.minValue || colorValue[i - 1] > _property.maxValue)
                    cp.Entries[i] = System.Drawing.Color.FromArgb(0,
                     cp.Entries[i].R, cp.Entries[i].G, cp.Entries[i].B);
            }
            // Bitmap.Palette hands out a copy, so the edited palette takes effect only when it is
            // assigned back.
            _canvas.bitmap.Palette = cp;
            _property.m_needUpdatePalette = false;
        }

        /// <summary>
        /// Fills m_valueClr with the same index-to-value mapping as UpdatePalette, so
        /// m_valueClr[254] is valueMax; setColorBar reads its labels from it. Runs only when a
        /// bitmap exists and needUpdateLegend is set.
        /// </summary>
        void UpdateLegend()
        {
            if (_canvas.bitmap == null) return;

            if (!needUpdateLegend)
            {
                return;
            }

            for (int i = 0; i < 255; i++)
            {
                m_valueClr[i] = _canvas.valueMin + i * (_canvas.valueMax - _canvas.valueMin) / 254;
            }
            needUpdateLegend = false;
        }

        /// <summary>
        /// Reads and writes the static field, so setting it on one instance changes it for all
        /// instances.
        /// </summary>
        public override int Z_Order
        {
            get
            {
                return _zOrder;
            }
            set
            {
                _zOrder = value;
            }
        }

        /// <summary>
        /// Registers this object twice: at 81 for the contour part, and at 19, with the legend
        /// drawing type, for the image and colour bar. Draw tests the static _zOrder rather than
        /// the layer entry, so the value last set through Z_Order decides which part is painted.
        /// </summary>
        public override void AddLayer(ArrayList list)
        {
            LayerZOrder layer = new LayerZOrder();
            layer.obj = this;
            layer.zOrder = 81;
            list.Add(layer);

            layer = new LayerZOrder();
            layer.obj = this;
            layer.zOrder = 19;
            layer.drawingType = enLayerElementDrawingType.legend;
            list.Add(layer);
        }

        /// <summary>
        /// Set when the bitmap, palette or file changes, and cleared by UpdateLegend.
        /// </summary>
        bool needUpdateLegend = true;

        /// <summary>
        /// Runs the update steps in a fixed order (location, contour, bitmap, palette), and each
        /// step can raise the flag of a later one. A step that is still stale, such as a declined
        /// contour build, causes the parts that depend on it to be skipped in this pass.
        /// </summary>
        public override void Draw(GLGraphics pDC)
        {
            // A change of projection or map centre moves every pixel position, so the crop and its
            // extent are rebuilt.
            if (_canvas.currentProjectionType != map.projType ||
                _canvas.currentCenterLon != map.centerLon || _canvas.currentCenterLat != map.centerLat)
            {
                _property.m_needUpdateLocation = true;
            }

            if (_property.m_needUpdateLocation)
            {
                // Without a usable crop, nothing is drawn in this pass, not even the border line.
                if (!UpdateLocation()) return;
                _property.m_needUpdateBitmap = true;
                _property.m_needUpdateContour = true;
            }
            if (_property.m_needUpdateContour)
            {
                // ClearAllBuildedEntitiesList runs on every pass while the contour flag is set,
                // including passes where UpdateContour returns false.
                ClearAllBuildedEntitiesList();
                if (UpdateContour())
                    _contourLine.SetParameter2(_property.isoStartValue, _property.isoEndValue, _property.isoIntervalValue);
            }
            if (_property.m_needUpdateBitmap)
            {
                UpdateBitmap();
                _property.m_needUpdatePalette = true;
            }
            if (_property.m_needUpdatePalette)
            {
                UpdatePalette();
                // Dropping the cached texture makes DrawImage upload the bitmap again with its new
                // palette.
                if (bitmapGL != null)
                {
                    bitmapGL.Dispose();
                    System.GC.Collect();
                    bitmapGL = null;
                }
                needUpdateLegend = true;
            }
            // Contours are drawn only on the 81 pass, and only once the sub-sampled grid is
            // current.
            if (_zOrder == 81 && !_property.m_needUpdateContour)
            {
                // A null m_LineL means the lines have not been traced yet. The named display lists
                // are deleted under the names matching the UI language, the lines are traced, and
                // the bold value is synced. A property value inside the isoline range is pushed to
                // the contour object; otherwise the property adopts the contour object's value.
                if (_contourLine.m_LineL == null)
                {
                    DeleteList(GlobalRes.language == "中文" ? "等值线_粗线" : "ContourLine_ThickLine");
                    DeleteList(GlobalRes.language == "中文" ? "等值线_线" : "ContourLine_Line");
                    _contourLine.CreateContourL();
                    if (_property.boldValue >= _property.isoStartValue & _property.boldValue <= _property.isoEndValue)
                    {
                        _contourLine.BoldLineValue = _property.boldValue;
                    }
                    else
                    {
                        _property.boldValue = _contourLine.BoldLineValue;
                    }
                }
                else
                {
                    _contourLine.BoldLineValue = _property.boldValue;
                }
                // Image-only mode skips drawing the lines but still runs the setup above.
                if (_property.displayMode != C_AwxProduct3Common_Property.SHOW_MODE.Image)
                    DrawContourLine(pDC);
            }
            // Grid values are not tied to a z-order, so they are printed on whichever pass Draw
            // runs.
            if (_property.gridDisplay && !_property.m_needUpdateContour)
            {
                DrawValue(pDC);
            }
            // The image and colour bar belong to the 19 pass and are skipped in contour-only mode.
            // The bar is rebuilt only when the legend is stale.
            if (_zOrder == 19)
            {
                if (_property.displayMode != C_AwxProduct3Common_Property.SHOW_MODE.ContourLine)
                {
                    DrawImage(pDC);                                   
                    if (needUpdateLegend)
                    {
                        UpdateLegend();
                        setColorBar();
                    }
                }
            }

            // The border line is drawn on every pass that gets past the location step.
            _property.m_borderline.Draw(pDC, map);
        }
        /// <summary>
        /// Paints the colour bar into a new bitmap the size of cB. It draws a top rule and the
        /// product description at the left, then, from x = 400, one cell for each palette index 1
        /// to 255, with ticks and value labels underneath. The bar width is cB.Width - 400, at
        /// least 300, rounded down to a multiple of 255; with cB.Width 1400 that is 1000, giving
        /// unitWidth 3 and a 765-pixel bar.
        /// </summary>
        private void setColorBar()
        {
            System.Drawing.Bitmap colorBarBitmap = new System.Drawing.Bitmap(cB.Width, cB.Height);

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(colorBarBitmap);

            g.DrawLine(System.Drawing.Pens.Black, 0, 0, cB.Width - 1, 0);
            System.Drawing.Font font = GlobalRes.language == "中文" ? new System.Drawing.Font("宋体", 9) : new System.Drawing.Font("Arial", 9);
            g.DrawString(Description(), font, System.Drawing.Brushes.Black, 0, 9);

            // Without a bitmap, m_color keeps what it held before, which on first use is all
            // default colours.
            if (_canvas.bitmap != null)
                _canvas.bitmap.Palette.Entries.CopyTo(m_color, 0);

            int drawingWidth = cB.Width - 400;
            if (drawingWidth < 300) drawingWidth = 300;            //最短的色标宽度

            int drawingHeight = 10;                                //色标的高度
            int unitWidth = drawingWidth / 255;
            drawingWidth = unitWidth * 255;

            int startLeft = 400;
            int startTop = 3;
            int cellX;

            for (int i = 0; i < 255; i++)
            {
                cellX = startLeft + i * unitWidth;
                using (SolidBrush brush = new SolidBrush(m_color[i + 1]))
                    g.FillRectangle(brush, cellX, startTop, unitWidth, drawingHeight);//色标，绘制位置要看数据值
            }

            // Ticks: countPerLine / 60 intervals spread over countPerLine pixels. With unitWidth
            // 3, countPerLine is 762, which gives 12 intervals of 63.5 pixels and 13 ticks.
            int countPerLine = drawingWidth - unitWidth;
            int graduatedHeight = 2;                                 //刻度的高度
            int graduatedWidth = countPerLine / 60;           //大刻度的宽度
            float currentGraduatedWidth = (float)countPerLine / graduatedWidth;//两刻度之间的距离

            int startLeft1 = startLeft;
            int startTop1 = startTop + drawingHeight;
            int x;
            for (int i = 0; i < graduatedWidth + 1; i++)
            {
                x = startLeft1 + (int)(i * currentGraduatedWidth);
                g.DrawLine(System.Drawing.Pens.Black, x, startTop1, x, startTop1 + graduatedHeight);
            }
            int startLeft2 = startLeft1 - 10;
            int startTop2 = startTop + drawingHeight + graduatedHeight + 2;
            // Labels sit 10 pixels left of their tick, and the cell under tick i supplies the
            // value. In the example, the last tick maps to 762 / 3 = 254, so its label is
            // m_valueClr[254], which is valueMax.
            for (int i = 0; i < graduatedWidth + 1; i++)
            {
                x = startLeft2 + (int)(i * currentGraduatedWidth);
                int cl = (int)(i * currentGraduatedWidth / unitWidth);
                g.DrawString(m_valueClr[cl].ToString("f2"), font, System.Drawing.Brushes.Black, x, startTop2);
            }
            font.Dispose();
            g.Dispose();
            // The legend control takes over the bitmap and the local reference is dropped. The
            // control is then placed at GlobalRes.currentHeight and redrawn.
            cB.colorBarBitmap = colorBarBitmap;
            colorBarBitmap = null;
            cB.Visible = true;
            cB.Location = new System.Drawing.Point(0, (int)GlobalRes.currentHeight);
            cB.Invalidate();
            cB.BringToFront();
        }

        /// <summary>
        /// Loads a new file and resets everything derived from the previous one. Returns a message
        /// string: a failure text in the UI language, "File Not Exist" if the reader throws, or the
        /// success string. Message boxes appear only when GlobalRes.noMessageBox is false.
        /// </summary>
        public override string ReadFile(string filename)
        {
            if (!File.Exists(filename))
            {
                GlobalRes.micapsLog.WriteLine(filename + "not found");
                if (!GlobalRes.noMessageBox)
                {
                    if (GlobalRes.language == "中文")
                        MessageBox.Show(string.Format("读取文件[{0}]失败！", filename));
                    else
                        MessageBox.Show(string.Format("read file [{0}] failed!", filename));
                }
                return
                    string.Format(GlobalRes.language == "中文" ? "读取文件[{0}]失败！" : "read file [{0}] failed!", filename);
            }
            // The cached texture and bitmap are released first. Resetting currentProjectionType
            // makes the next Draw rebuild the crop.
            if (bitmapGL != null)
            {
                bitmapGL.Dispose();
                System.GC.Collect();
                bitmapGL = null;
            }
            if (_canvas.bitmap != null)
            {
                _canvas.bitmap.Dispose();
                _canvas.indexArray = null;
                _canvas.bitmap = null;
                _canvas.currentProjectionType = -1;
            }
            try
            {
                if (_awxProduct3.ReadFile(filename))
                {
                    // The value range and grid steps go to _canvas for scaling and cropping. The
                    // file's extent goes to the property, which the border line and window are set
                    // up from.
                    _canvas.valueMin = _awxProduct3.m_param.valueMin;
                    _canvas.valueMax = _awxProduct3.m_param.valueMax;
                    _canvas.latInv = _awxProduct3.m_param.latInv;
                    _canvas.lonInv = _awxProduct3.m_param.lonInv;
                    _property.m_dataLatU = _awxProduct3.m_param.latUp;   //2005.12.23
                    _property.m_dataLatD = _awxProduct3.m_param.latDown;
                    _property.m_dataLonL = _awxProduct3.m_param.lonLeft;
                    _property.m_dataLonR = _awxProduct3.m_param.lonRight;
                }
                else
                {
                    if (!GlobalRes.noMessageBox)
                    {
                        if (GlobalRes.language == "中文")
                            MessageBox.Show(string.Format("读取文件[{0}]失败！", filename));
                        else
                            MessageBox.Show(string.Format("read file[{0}]failed！", filename));
                    }
                    return
                        string.Format(GlobalRes.language == "中文" ? "读取文件[{0}]失败！" : "read file [{0}] failed!", filename);
                }
            }
            catch (Exception ex)
            {
                if (!GlobalRes.noMessageBox)
                    MessageBox.Show(ex.ToString());
                return "File Not Exist";
            }
            // Default isolines span the whole data range in ten steps (for example, 0 to 100 gives
            // an interval of 10) before ReadSubConfig reads the element-specific configuration.
            needUpdateLegend = true;
            _property.isoStartValue = _canvas.valueMin;
            _property.isoEndValue = _canvas.valueMax;
            _property.isoIntervalValue = (_canvas.valueMax - _canvas.valueMin) / 10;
            _property.ReadSubConfig(_awxProduct3.m_head2.elementID);
            if (_property.minValue < _canvas.valueMin) _property.minValue = _canvas.valueMin;
            if (_property.maxValue > _canvas.valueMax) _property.maxValue = _canvas.valueMax;
            _property.maxLat = _property.maxLat;
            _property.minLat = _property.minLat;
            _property.leftLon = _property.leftLon;
            _property.rightLon = _property.rightLon;
            // The border line gets the full data extent, plus the current window as its starting
            // north, south, west and east edges.
            _property.m_borderline.Initialize(_property.m_dataLonL, _property.m_dataLonR, _property.m_dataLatU,
                _property.m_dataLatD, 0.5f, 10);
            _property.m_borderline.m_currentLatN = _property.maxLat;
            _property.m_borderline.m_currentLatS = _property.minLat;
            _property.m_borderline.m_currentLonW = _property.leftLon;
            _property.m_borderline.m_currentLonE = _property.rightLon;
            _property.DataFileName = filename;
            cb_filename = filename;
            cb_fileType = 13;
            System.GC.Collect();
            // The legend is skipped when the version description contains "background", compared
            // case-insensitively. Otherwise it is created if missing or disposed, docked at the
            // bottom of the map's view widget at 40 pixels high, and painted.
            if (!GlobalRes.MICAPSCurrentVersionDescription.ToLower().Contains("background"))       //Background通道下不进行legend的初始化
            {
                if (cB == null || cB.IsDisposed)
                {
                    cB = new basic.ColorLegend();
                }
                
                cB.Parent = map.ViewWidget;
                cB.Width = map.ViewWidget.Width;
                cB.Height = 40;
                setColorBar();
                cB.Visible = true;
                cB.Location = new System.Drawing.Point(0, (int)GlobalRes.currentHeight);
                cB.Invalidate();
                cB.BringToFront();
                cB.Dock = DockStyle.Bottom;
            }
            return "SucCess";
        }

        /// <summary>
        /// Clears the status text, releases colours, and adds the legend's height back to
        /// GlobalRes.currentHeight before disposing the legend.
        /// </summary>
        public override void beforeDispose()
        {
            GlobalRes.userMessage4StatusBar = "";
            _property.ReleaseColor();
            if (cB != null)
            {
                GlobalRes.currentHeight += cB.Height;
                cB.Dispose();
            }
        }

        public override object GetPropertyInstance()
        {
            return _property;
        }

        public override string Description()
        {
            return _awxProduct3.ToString();
        }

        /// <summary>
        /// Shows or hides only the colour legend, and does nothing if there is none.
        /// </summary>
        public override void setIsShown(bool show)
        {
            if (cB == null) return;

            if (!show)
            {
                cB.Visible = false;
            }
            else
            {
                cB.Visible = true;
            }
        }

        /// <summary>
        /// Converts the cursor to longitude/latitude and lets the border line react. Inside the
        /// cropped window, it puts the product type and the value at that point, with one decimal,
        /// into the status-bar text. The text is cleared first, so it stays empty outside the
        /// window or when reading the value throws.
        /// </summary>
        public override void ProcessMouseMove(int mouseId, int statusId, int KEYStatus, int x, int y)
        {
            GlobalRes.userMessage4StatusBar = "";
            float lon = 0, lat = 0;
            map.RevScrTY(x, y, ref lon, ref lat);
            _property.m_borderline.MouseMove(lon, lat, viewArea);
            if (!(lon >= _canvas.lonLeft && lon <= _canvas.lonRight && lat >= _canvas.latDown && lat <= _canvas.latUp))
            {
                return;
            }
            float v;
            try
            {
                v = _awxProduct3.GetValue(lon, lat);
            }
            catch (Exception)
            {
                return;
            }
            string info = string.Format(@"{0}[{1:f1}]", _awxProduct3.GetProductTypeString(), v);
            GlobalRes.userMessage4StatusBar = info;
        }

        /// <summary>
        /// When the border line reports a changed window, its edges are copied into the property
        /// and the view area is refreshed before the base handler runs.
        /// </summary>
        public override void ProcessMouseDown(int mouseId, int statusId, int KEYStatus, int x, int y)
        {
            float lon = 0, lat = 0;
            map.RevScrTY(x, y, ref lon, ref lat);

            bool bNeedReloadMap = false;
            _property.m_borderline.MouseDown(lon, lat, viewArea, ref bNeedReloadMap);
            if (bNeedReloadMap)
            {
                _property.leftLon = _property.m_borderline.m_currentLonW;
                _property.rightLon = _property.m_borderline.m_currentLonE;
                _property.maxLat = _property.m_borderline.m_currentLatN;
                _property.minLat = _property.m_borderline.m_currentLatS;
                ViewArea.Refresh();
            }
            base.ProcessMouseDown(mouseId, statusId, KEYStatus, x, y);
        }

        public override System.DateTime NextDateTime()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override System.DateTime PreviousDateTime()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ReadXmlFile(string filename)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ReadDB(object obj)
        {
            return "not implemented";
        }
    }
}
