/*
 * Checks the layer as the host uses it. The tests cover the binding's file check, reading a file
 * onto the active map, the image and colour bar that Draw gives, and the status-bar value under
 * the pointer. They also cover showing and disposing the layer, and ColorLegendAWX on its own.
 * Files come from TestHost.WriteAwx, mostly the element-22 peak. Pixels follow the view's 20
 * pixels a degree from lon 95 and lat 45, so pixel (400, 200) is lon 115, lat 35, the peak's
 * centre.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

using Micaps.Base;
using Micaps.Core;
using Xunit;

namespace renvofen.micaps3
{
    /// <summary>
    /// Opening a grid product through the binding, its image and legend, the value under the mouse,
    /// showing and disposing the layer, and ColorLegendAWX.
    /// </summary>
    public class LayerTests
    {
        [Fact]
        public void BindingAcceptsGridProductsButElement21AndOtherFiles()
        {
            ILayerDisplayBinding binding = new AwxProduct3CommonDataBindings();
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not an AWX file, only some text that is long enough for two headers of the format");

            Assert.True(binding.CanCreateForFile(TestHost.WriteAwx(22, TestHost.Peak)));
            // Element 21 is written in the same layout as 22, so the binding must reject it by the
            // element number alone.
            Assert.False(binding.CanCreateForFile(TestHost.WriteAwx(21, TestHost.Peak)));
            Assert.False(binding.CanCreateForFile(text));
        }

        [Fact]
        public void CreateLayerReadsTheFileOntoTheActiveMap()
        {
            MicapsDataLayerWrapper wrapper;
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak), out wrapper);

            // The layer's map is the one on the MainView that TestHost.Open made active.
            Assert.Same(((Micaps.AddIn.MainView.MainView)Gui.WorkspaceSingleton.Workspace.ActiveViewContent).Map, layer.map);
            Assert.Equal("FY2E precipitation estimate (mm/6h) 2026-12-18 06:00", wrapper.LayerName);
            // ReadFile returns a message naming the path, rather than throwing, both for a missing
            // file and for a file that is not AWX.
            Assert.Equal("read file [nowhere.AWX] failed!", layer.ReadFile("nowhere.AWX"));
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not an AWX file, only some text that is long enough for two headers of the format");
            Assert.Equal("read file [" + text + "] failed!", layer.ReadFile(text));
        }

        [Fact]
        public void ImageShowsPaletteColoursWithinMinMaxAndLegendShowsTheBar()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            property.displayMode = C_AwxProduct3Common_Property.SHOW_MODE.Image;
            // minValue 5 separates the 45 peak, drawn in palette[255], from edge cells below 5,
            // which stay white.
            property.minValue = 5;

            Bitmap image = TestHost.Draw(layer);

            Assert.True(TestHost.Same(property.m_palette[255], image.GetPixel(400, 200)));      // 45, the maximum
            Assert.True(TestHost.Same(Color.White, image.GetPixel(310, 110)));                  // 0.4, below minValue
            Bitmap legend = layer.cB.colorBarBitmap;
            Assert.Same(layer.map.ViewWidget, layer.cB.Parent);
            // Legend cell i sits at x 400 + i in colour i + 1. So cell 254 shows palette[255], and
            // cell 10, below minValue, stays transparent.
            Assert.True(TestHost.Same(property.m_palette[255], legend.GetPixel(400 + 254, 8)));
            Assert.Equal(0, legend.GetPixel(400 + 10, 8).A);                                     // below minValue
            Assert.True(DarkPixels(legend, 385, 430, 16, 30) > 0);                               // first label
            Assert.True(DarkPixels(legend, 640, 690, 16, 30) > 0);                               // last label
        }

        [Fact]
        public void ImageThatNoBitmapCanHoldIsLeftOutUntilTheViewChanges()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            TestHost.Property(layer).displayMode = C_AwxProduct3Common_Property.SHOW_MODE.Image;
            C_Map map = layer.map;
            // 5000 pixels a degree: the 10-degree grid would need a canvas of 50001 x 50001 pixels
            layer.Map = new C_Map(map.ViewWidget, 110, 110.16f, 35, 34.92f);
            // This Draw must not throw even though no bitmap can hold the image.
            TestHost.Draw(layer);

            // Switching back to the original map must bring the image back at the peak pixel.
            layer.Map = map;

            Assert.True(TestHost.Same(TestHost.Property(layer).m_palette[255], TestHost.Draw(layer).GetPixel(400, 200)));
        }

        [Fact]
        public void ShowingHidesTheLegendAndDisposingGivesBackTheIsolineColour()
        {
            // The preset colours are shared by every layer that the tests opened: start as a new program does.
            Array.Clear((bool[])typeof(C_AwxProduct3Common_Property).GetField("_presetColorState",
                BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), 0, 20);
            string file = TestHost.WriteAwx(22, TestHost.Peak);
            C_AwxProduct3Common first = TestHost.Open(file);
            C_AwxProduct3Common second = TestHost.Open(file);

            // setIsShown carries the colour bar's Visible with it.
            first.setIsShown(false);
            Assert.False(first.cB.Visible);
            first.setIsShown(true);
            Assert.True(first.cB.Visible);
            first.beforeDispose();
            Assert.True(first.cB.IsDisposed);
            // The two layers took different preset isoline colours. Disposing the first frees its
            // colour, so a third layer opened afterwards receives it.
            Assert.NotEqual(TestHost.Property(first).isolineColor, TestHost.Property(second).isolineColor);
            Assert.Equal(TestHost.Property(first).isolineColor, TestHost.Property(TestHost.Open(file)).isolineColor);
        }

        [Fact]
        public void ColorLegendAwxDrawsCellIInColourIPlusOneAndLabelsFromValuesUnderTheBar()
        {
            ColorLegendAWX legend = new ColorLegendAWX();
            // Distinct colours and values rising a quarter per cell make a wrong index show as a
            // wrong colour or label.
            for (int i = 0; i < 256; i++)
                legend.m_color[i] = Color.FromArgb(i, 255 - i, 128);
            for (int i = 0; i < 255; i++)
                legend.m_value[i] = i / 4f;
            Bitmap bitmap = new Bitmap(legend.Width, legend.Height);
            legend.DrawToBitmap(bitmap, new Rectangle(Point.Empty, legend.Size));

            // The default 700-pixel control gives one pixel a cell, and labels every 63.5 pixels
            // from x = 390 that read m_value[0], [63], [127], [190] and [254].
            foreach (int i in new[] { 0, 100, 254 })
                Assert.True(TestHost.Same(legend.m_color[i + 1], bitmap.GetPixel(400 + i, 8)));
            // The expected labels are drawn the same way onto a clean bitmap, for example
            // m_value[254] = 63.5 as "63.50" at x 644. That bitmap is compared pixel by pixel over
            // the label strip from x 380 and y 17.
            Bitmap labels = new Bitmap(legend.Width, legend.Height);
            using (Graphics graphics = Graphics.FromImage(labels))
            {
                graphics.Clear(legend.BackColor);
                foreach (int j in new[] { 0, 63, 127, 190, 254 })
                    graphics.DrawString(legend.m_value[j].ToString("f2"), new Font("Arial", 9), Brushes.Black, 390 + j, 17);
            }
            for (int x = 380; x < legend.Width; x++)
                for (int y = 17; y < legend.Height; y++)
                    Assert.True(TestHost.Same(labels.GetPixel(x, y), bitmap.GetPixel(x, y)), x + ", " + y);
        }

        [Fact]
        public void MouseMoveShowsTheValueUnderThePointerOnlyWithinTheRegion()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            TestHost.Draw(layer);

            // Pixel (50, 50) is lon 97.5, lat 42.5, outside the region, and the status text must
            // then be cleared.
            layer.ProcessMouseMove(0, 0, 0, 400, 200);
            Assert.Equal("precipitation estimate (mm/6h)[45.0]", GlobalRes.userMessage4StatusBar);
            layer.ProcessMouseMove(0, 0, 0, 50, 50);
            Assert.Equal("", GlobalRes.userMessage4StatusBar);
        }

        [Fact]
        public void ValuesDecodeWithBaseAndScaleFromBytesAndSignedWords()
        {
            // The test expects a value to decode as (raw + baseValue) / scale. In bytes, lon 115
            // is column 20, value 23, written as 46 + 6 = 52 and read as (52 - 6) / 2 = 23. In
            // words, lon 110 is column 0, value -12.5, written as -125 - 100 = -225, which only a
            // signed reading turns back into -12.5.
            C_AwxProduct3Common bytes = TestHost.Open(TestHost.WriteAwx(22, (column, row) => 3 + column, 1, -6, 2));
            C_AwxProduct3Common words = TestHost.Open(TestHost.WriteAwx(22, (column, row) => -12.5f + column, 2, 100, 10));
            TestHost.Draw(bytes);
            TestHost.Draw(words);

            bytes.ProcessMouseMove(0, 0, 0, 400, 200);
            Assert.Equal("precipitation estimate (mm/6h)[23.0]", GlobalRes.userMessage4StatusBar);
            words.ProcessMouseMove(0, 0, 0, 300, 200);
            Assert.Equal("precipitation estimate (mm/6h)[-12.5]", GlobalRes.userMessage4StatusBar);
        }

        [Fact]
        public void RegionSmallerThanTheDataShowsItsOwnCells()
        {
            // Each cell's value is its column, 0 to 40, so a pixel's colour index shows which
            // column it draws.
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, (column, row) => column));
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            property.displayMode = C_AwxProduct3Common_Property.SHOW_MODE.Image;
            property.minValue = 0;
            // The narrowed region must colour each pixel from the cell at its own longitude, so
            // the region does not stretch the whole grid.
            property.leftLon = 112;
            property.rightLon = 118;

            Bitmap image = TestHost.Draw(layer);

            Assert.True(TestHost.Same(Color.White, image.GetPixel(330, 200)));                  // lon 111.5
            // lon 113 is column 12 of 40: index 12 * 254 / 40 + 1.5
            Assert.True(TestHost.Same(property.m_palette[77], image.GetPixel(360, 200)));
            // 30 * 254 / 40 = 190.5, plus 1.5 gives index 192.
            Assert.True(TestHost.Same(property.m_palette[192], image.GetPixel(450, 200)));       // lon 117.5, column 30
        }

        /// <summary>
        /// Counts visible pixels darker than half brightness in the rectangle, right and bottom
        /// bounds excluded, to find label text.
        /// </summary>
        private static int DarkPixels(Bitmap bitmap, int left, int right, int top, int bottom)
        {
            int count = 0;
            for (int x = left; x < right; x++)
                for (int y = top; y < bottom; y++)
                    if (bitmap.GetPixel(x, y).A > 0 && bitmap.GetPixel(x, y).GetBrightness() < 0.5f) count++;
            return count;
        }
    }
}
