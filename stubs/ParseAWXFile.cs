/*
 * Working replacement of the host's AWX bitmap maker (basic.ParseAWXFile). Each method returns an
 * 8-bit indexed bitmap whose pixels are the index values; the layer sets its palette. E copies the
 * data grid (row 0 = north); M and L fill a canvas-sized bitmap with, for each pixel, the nearest
 * grid cell of the point that the map puts there (index 0 outside the grid).
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Micaps.Core;

namespace basic
{
    public static class ParseAWXFile
    {
        public static Bitmap MakeBitmapE(int dataWidth, int dataHeight, byte[] index)
        {
            return MakeBitmap(dataWidth, dataHeight, index);
        }

        /// <summary>
        /// The canvas spans the grid's columns from left to right; rows follow the latitude.
        /// </summary>
        public static Bitmap MakeBitmapM(int dataWidth, int canvasWidth, int canvasHeight, int canvasMinX, int canvasMinY,
            C_Map map, byte[] index, float latUp, float latDown, float latInv)
        {
            byte[] pixels = new byte[canvasWidth * canvasHeight];
            float lon = 0, lat = 0;
            for (int y = 0; y < canvasHeight; y++)
            {
                for (int x = 0; x < canvasWidth; x++)
                {
                    map.RevScrTY(canvasMinX + x, canvasMinY + y, ref lon, ref lat);
                    pixels[y * canvasWidth + x] = Cell(index, dataWidth,
                        (float)x * (dataWidth - 1) / (canvasWidth - 1), (lat - latUp) / latInv);
                }
            }
            return MakeBitmap(canvasWidth, canvasHeight, pixels);
        }

        public static Bitmap MakeBitmapL(int dataWidth, int dataWidth2, int canvasWidth, int canvasHeight,
            float lonLeft, float lonRight, float latUp, float latDown, int canvasMinX, float latInv, int canvasMinY,
            C_Map map, byte[] index)
        {
            byte[] pixels = new byte[canvasWidth * canvasHeight];
            float lonInv = (lonRight - lonLeft) / (dataWidth - 1);
            float lon = 0, lat = 0;
            for (int y = 0; y < canvasHeight; y++)
            {
                for (int x = 0; x < canvasWidth; x++)
                {
                    map.RevScrTY(canvasMinX + x, canvasMinY + y, ref lon, ref lat);
                    pixels[y * canvasWidth + x] = Cell(index, dataWidth, (lon - lonLeft) / lonInv, (lat - latUp) / latInv);
                }
            }
            return MakeBitmap(canvasWidth, canvasHeight, pixels);
        }

        // The index of the grid cell nearest to a fractional column and row, 0 outside the grid.
        private static byte Cell(byte[] index, int dataWidth, float column, float row)
        {
            int i = (int)Math.Round(column);
            int j = (int)Math.Round(row);
            if (i < 0 || i >= dataWidth || j < 0 || j >= index.Length / dataWidth) return 0;
            return index[j * dataWidth + i];
        }

        private static Bitmap MakeBitmap(int width, int height, byte[] pixels)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly,
                PixelFormat.Format8bppIndexed);
            for (int y = 0; y < height; y++)
                Marshal.Copy(pixels, y * width, data.Scan0 + y * data.Stride, width);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
