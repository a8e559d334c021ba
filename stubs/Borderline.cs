/*
 * Working replacement of the satellite library's region border (Satellite.Borderline): draws the
 * displayed region's rectangle with a square handle at each edge's middle, and lets the mouse take
 * an edge, drag it within the data bounds and let it go.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using C_SharpGL;
using Micaps.Core;

namespace Satellite
{
    public class Borderline
    {
        public float m_currentLonW, m_currentLonE, m_currentLatN, m_currentLatS;
        public bool m_borderChanged;

        private float _lonW, _lonE, _latN, _latS;      // data bounds
        private float _grab;                            // degrees from an edge that take hold of it
        private int _handle;                            // side of an edge's handle in pixels
        private int _held = -1;                         // edge held: 0 west, 1 east, 2 north, 3 south

        public void Initialize(float lonW, float lonE, float latN, float latS, float grab, int handle)
        {
            _lonW = lonW;
            _lonE = lonE;
            _latN = latN;
            _latS = latS;
            _grab = grab;
            _handle = handle;
            _held = -1;
        }

        public void Draw(GLGraphics pDC, C_Map map)
        {
            PointF[] corners = { Screen(map, m_currentLonW, m_currentLatN), Screen(map, m_currentLonE, m_currentLatN),
                Screen(map, m_currentLonE, m_currentLatS), Screen(map, m_currentLonW, m_currentLatS),
                Screen(map, m_currentLonW, m_currentLatN) };
            pDC.DrawLines(Color.Blue, corners);
            for (int i = 0; i < 4; i++)
            {
                float x = (corners[i].X + corners[i + 1].X) / 2 - _handle / 2f;
                float y = (corners[i].Y + corners[i + 1].Y) / 2 - _handle / 2f;
                pDC.DrawLines(Color.Blue, new PointF[] { new PointF(x, y), new PointF(x + _handle, y),
                    new PointF(x + _handle, y + _handle), new PointF(x, y + _handle), new PointF(x, y) });
            }
            m_borderChanged = false;
        }

        private static PointF Screen(C_Map map, float lon, float lat)
        {
            float x = 0, y = 0;
            map.MemTY(lon, lat, ref x, ref y);
            return new PointF(x, y);
        }

        public void MouseMove(float lon, float lat, Control view)
        {
            if (_held == 0) m_currentLonW = Math.Min(Math.Max(lon, _lonW), _lonE);
            if (_held == 1) m_currentLonE = Math.Min(Math.Max(lon, _lonW), _lonE);
            if (_held == 2) m_currentLatN = Math.Min(Math.Max(lat, _latS), _latN);
            if (_held == 3) m_currentLatS = Math.Min(Math.Max(lat, _latS), _latN);
            if (_held >= 0) m_borderChanged = true;
            int edge = _held >= 0 ? _held : EdgeNear(lon, lat);
            view.Cursor = edge < 0 ? Cursors.Default : (edge < 2 ? Cursors.SizeWE : Cursors.SizeNS);
        }

        /// <summary>
        /// A click near an edge takes hold of it; the next click lets it go and asks for a reload.
        /// </summary>
        public void MouseDown(float lon, float lat, Control view, ref bool needReload)
        {
            if (_held >= 0)
            {
                _held = -1;
                needReload = true;
            }
            else
                _held = EdgeNear(lon, lat);
        }

        // The edge nearest to lon/lat within the grab distance, -1 for none.
        private int EdgeNear(float lon, float lat)
        {
            bool alongLat = lat <= m_currentLatN + _grab && lat >= m_currentLatS - _grab;
            bool alongLon = lon >= m_currentLonW - _grab && lon <= m_currentLonE + _grab;
            float[] distance = { alongLat ? Math.Abs(lon - m_currentLonW) : float.MaxValue,
                alongLat ? Math.Abs(lon - m_currentLonE) : float.MaxValue,
                alongLon ? Math.Abs(lat - m_currentLatN) : float.MaxValue,
                alongLon ? Math.Abs(lat - m_currentLatS) : float.MaxValue };
            int edge = -1;
            for (int i = 0; i < 4; i++)
                if (distance[i] <= _grab && (edge < 0 || distance[i] < distance[edge])) edge = i;
            return edge;
        }
    }
}
