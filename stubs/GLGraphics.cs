/*
 * Stand-in for the host program's OpenGL renderer (C_SharpGL.GLGraphics and the entities it draws):
 * it draws on a System.Drawing.Graphics in the view's pixel space instead, so a window or a bitmap
 * shows what a layer draws. Color.Empty draws black; text comes in a default font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using basic.OPENGL.Entities;

namespace C_SharpGL
{
    public enum LineType
    {
        Solid = DashStyle.Solid,
        Dash = DashStyle.Dash,
        DashDot = DashStyle.DashDot,
        DashDotDot = DashStyle.DashDotDot,
        Dot = DashStyle.Dot
    }

    public class GLGraphics
    {
        private Graphics _graphics;
        private Font _font = new Font(FontFamily.GenericSansSerif, 8);

        public GLGraphics(Graphics graphics)
        {
            _graphics = graphics;
        }

        public void DrawLines(Color color, PointF[] points)
        {
            DrawLines(color, points, 1, LineType.Solid);
        }

        public void DrawLines(Color color, PointF[] points, int width, LineType lineType)
        {
            using (Pen pen = new Pen(color.IsEmpty ? Color.Black : color, width))
            {
                pen.DashStyle = (DashStyle)lineType;
                _graphics.DrawLines(pen, points);
            }
        }

        public SizeF MeasureString(string text, Font font)
        {
            return _graphics.MeasureString(text, font);
        }

        public void ShowNumber(string text, float x, float y, float scaleX, float scaleY, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
                _graphics.DrawString(text, _font, brush, x, y);
        }

        public void ShowNumber(string text, float x, float y, int scaleX, int scaleY, Color color, Color backColor, int mode, int align)
        {
            ShowNumber(text, x, y, scaleX, scaleY, color);
        }

        public void DrawImage(BitmapGL image, float x, float y, int width, int height, int alpha)
        {
            _graphics.DrawImage(image.bitmap, new RectangleF(x, y, width, height));
        }
    }
}

namespace basic.OPENGL.Entities
{
    public class SolidBrushs
    {
        public Color color;

        public SolidBrushs(Color color)
        {
            this.color = color;
        }
    }

    public class BitmapGL : IDisposable
    {
        public Bitmap bitmap;

        /// <summary>
        /// Keeps a 32-bit copy of an 8-bit indexed bitmap, each pixel looked up in its palette with
        /// the entry's alpha, as a texture upload would.
        /// </summary>
        public void LoadBmp(Bitmap bmp, float x, float y, float width, float height)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData data = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            byte[] index = new byte[data.Stride * bmp.Height];
            Marshal.Copy(data.Scan0, index, 0, index.Length);
            bmp.UnlockBits(data);
            Color[] palette = bmp.Palette.Entries;
            bitmap = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
            for (int row = 0; row < bmp.Height; row++)
                for (int column = 0; column < bmp.Width; column++)
                    bitmap.SetPixel(column, row, palette[index[row * data.Stride + column]]);
        }

        // DrawImage is given the position itself, so the texture's own move does nothing here.
        public void Translate(float x, float y, float z)
        {
        }

        public void Dispose()
        {
            if (bitmap != null) bitmap.Dispose();
        }
    }
}
