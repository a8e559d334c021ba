/*
 * Checks how the user edits a grid-product layer's region and properties. Each test opens a fresh
 * element-22 file holding the TestHost peak onto the 800 x 400 view. That view has 20 pixels a
 * degree, so pixel x is (lon - 95) * 20 and pixel y is (45 - lat) * 20. A test changes the layer
 * through mouse calls, property setters or the property grid's descriptors. It then reads the
 * result back from the property object or from a freshly drawn bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Xunit;

namespace renvofen.micaps3
{
    /// <summary>
    /// Dragging the region's border, the sub-configuration and palette files, and the property grid.
    /// </summary>
    public class BorderAndPropertyTests
    {
        [Fact]
        public void DraggingTheWestEdgeMovesTheRegionAndRefreshesTheView()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            // minValue 0 means a white pixel at lon 112.5 can come only from the moved edge, not
            // from a value below minValue.
            property.minValue = 0;
            int refreshed = 0;
            IntPtr handle = layer.ViewArea.Handle;              // Refresh raises Invalidated once there is one
            layer.ViewArea.Invalidated += (sender, e) => refreshed++;
            TestHost.Draw(layer);

            // Pixel 400 is lon 115, five degrees from either side edge. A press, move and press
            // there must leave leftLon at 110 and raise no Invalidated.
            layer.ProcessMouseDown(0, 0, 0, 400, 200);          // far from every edge
            layer.ProcessMouseMove(0, 0, 0, 420, 200);
            layer.ProcessMouseDown(0, 0, 0, 420, 200);
            Assert.Equal(110f, property.leftLon);
            Assert.Equal(0, refreshed);

            // Pixel 302 is lon 110.1, beside the west edge. Moving to 360 shifts it by 58 pixels,
            // about 2.9 degrees, and the test expects the edge to land on lon 113.
            layer.ProcessMouseDown(0, 0, 0, 302, 200);          // the west edge, lon 110
            layer.ProcessMouseMove(0, 0, 0, 360, 200);
            layer.ProcessMouseDown(0, 0, 0, 360, 200);

            Assert.Equal(113f, property.leftLon);
            Assert.True(refreshed > 0);
            // Pixel 370 is lon 113.5, still inside the region, so it must keep a data colour while
            // pixel 350 turns white.
            Bitmap image = TestHost.Draw(layer);
            Assert.True(TestHost.Same(Color.White, image.GetPixel(350, 150)));   // lon 112.5, now outside
            Assert.False(TestHost.Same(Color.White, image.GetPixel(370, 150)));
        }

        [Fact]
        public void TheDraggedEdgeStaysWithinTheDataBounds()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            Satellite.Borderline border = TestHost.Property(layer).m_borderline;
            TestHost.Draw(layer);

            layer.ProcessMouseDown(0, 0, 0, 400, 98);           // the north edge, lat 40
            layer.ProcessMouseMove(0, 0, 0, 400, 20);           // lat 44

            // Lat 44 lies north of the grid's lat 40, so the border keeps m_currentLatN at 40
            // instead of following the pointer.
            Assert.Equal(40f, border.m_currentLatN);
        }

        [Fact]
        public void OpeningElement22AppliesItsSubConfiguration()
        {
            // No setter runs here, so every value asserted below must come from the element's
            // sub-configuration as the file opens.
            C_AwxProduct3Common_Property property = TestHost.Property(TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak)));

            Assert.Equal(C_AwxProduct3Common_Property.SHOW_MODE.ContourLineandImage, property.displayMode);
            // This is the same colour the palette-file test expects after loading AWX-PRE.pal.
            Assert.Equal(Color.FromArgb(128, 0, 64), property.m_palette[255]);
            Assert.Equal(0.5f, property.minValue);
            Assert.Equal(45f, property.maxValue);             // 720, beyond the data
            Assert.Equal(2, property.dataSampleDensity);
            Assert.True(property.noteDisplay);
        }

        [Fact]
        public void PropertyGridShowsResourceNamesAndItsChangesRedraw()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            object property = layer.GetPropertyInstance();
            // GetProperties with BrowsableAttribute.Yes gives the properties as a property grid
            // lists them. A hidden one such as leftLon therefore comes back as null from the
            // collection's indexer.
            PropertyDescriptorCollection shown = TypeDescriptor.GetConverter(property)
                .GetProperties(null, property, new Attribute[] { BrowsableAttribute.Yes });
            PropertyDescriptor interval = shown["isoIntervalValue"];

            Assert.Equal("Contour interval", interval.DisplayName);
            Assert.Equal("Contour lines", interval.Category);
            Assert.Null(shown["leftLon"]);
            // The sub-configuration's combined mode shows palette[255] at the peak pixel. Setting
            // displayMode to contour lines through the descriptor must reach the next Draw,
            // leaving that pixel white.
            Assert.True(TestHost.Same(TestHost.Property(layer).m_palette[255], TestHost.Draw(layer).GetPixel(400, 200)));
            shown["displayMode"].SetValue(property, C_AwxProduct3Common_Property.SHOW_MODE.ContourLine);
            Assert.True(TestHost.Same(Color.White, TestHost.Draw(layer).GetPixel(400, 200)));
        }

        [Fact]
        public void SettingThePaletteFileRecoloursImageAndLegend()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            property.displayMode = C_AwxProduct3Common_Property.SHOW_MODE.Image;
            // Greying entries 1 to 255 makes a change at the peak pixel traceable to the palette
            // file rather than to the sub-configuration's palette.
            for (int i = 1; i < 256; i++) property.m_palette[i] = Color.Gray;
            property.minValue = 0;
            Assert.True(TestHost.Same(Color.Gray, TestHost.Draw(layer).GetPixel(400, 200)));

            // Assigning palFilename must take effect by the next Draw. Both the image and the
            // legend must then show the file's last colour at the 45 peak, with legend cell 254 at
            // x 654.
            property.palFilename = "AWX-PRE.pal";

            Assert.True(TestHost.Same(Color.FromArgb(128, 0, 64), TestHost.Draw(layer).GetPixel(400, 200)));
            Assert.True(TestHost.Same(Color.FromArgb(128, 0, 64), layer.cB.colorBarBitmap.GetPixel(400 + 254, 8)));
        }

        [Fact]
        public void ScopeOutsideTheDataFallsBackToItsEdgeAndSampleDensityTo10()
        {
            C_AwxProduct3Common_Property property = TestHost.Property(TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak)));
            // The starting region equals the 41 x 41 grid's extent, lon 110..120 and lat 40..30.
            Assert.Equal(new[] { 110f, 120f, 40f, 30f },
                new[] { property.leftLon, property.rightLon, property.maxLat, property.minLat });   // the file's scope is 70..140, 55..0

            property.leftLon = 112;
            Assert.Equal(112f, property.leftLon);
            // 105 lies west of the grid's lon 110, so the setter falls back to that edge rather
            // than keeping 105 or the previous 112.
            property.leftLon = 105;
            Assert.Equal(110f, property.leftLon);
            // 0 and 101 are both replaced by 10 rather than kept.
            property.dataSampleDensity = 0;
            Assert.Equal(10, property.dataSampleDensity);
            property.dataSampleDensity = 101;
            Assert.Equal(10, property.dataSampleDensity);
        }
    }
}
