/*
 * Stand-in for the host program's global resources (GlobalRes): the settings the plug-in reads and
 * the status-bar text it writes. Spline3 does the host's smoothing for real: a Catmull-Rom curve.
 */
using System;
using System.Drawing;
using System.IO;

public static class GlobalRes
{
    public static string language = "English";
    public static TextWriter micapsLog = Console.Error;
    public static bool noMessageBox = false;
    public static string MICAPSCurrentVersionDescription = "stand-in host";
    public static float currentHeight = 0;
    public static string userMessage4StatusBar = "";

    /// <summary>
    /// A smooth curve through pts[first..last] with k steps a segment, so count is
    /// (last - first) * k + 1 and every input point lies on it. A closed line (last point equal to
    /// the first) takes its end neighbours across the join.
    /// </summary>
    public static PointF[] Spline3(int n, PointF[] pts, int first, int last, int k, ref int count)
    {
        count = (last - first) * k + 1;
        PointF[] curve = new PointF[count];
        bool closed = last - first > 1 && pts[first] == pts[last];
        for (int i = first; i < last; i++)
        {
            PointF p0 = i > first ? pts[i - 1] : (closed ? pts[last - 1] : pts[i]);
            PointF p1 = pts[i];
            PointF p2 = pts[i + 1];
            PointF p3 = i + 2 <= last ? pts[i + 2] : (closed ? pts[first + 1] : pts[i + 1]);
            for (int s = 0; s < k; s++)
            {
                float t = (float)s / k;
                curve[(i - first) * k + s] = new PointF(CatmullRom(p0.X, p1.X, p2.X, p3.X, t),
                    CatmullRom(p0.Y, p1.Y, p2.Y, p3.Y, t));
            }
        }
        curve[count - 1] = pts[last];
        return curve;
    }

    private static float CatmullRom(float p0, float p1, float p2, float p3, float t)
    {
        return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t * t
            + (3 * p1 - p0 - 3 * p2 + p3) * t * t * t);
    }
}
