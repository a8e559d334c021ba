/*
 * Checks contour drawing on the layer and the contour classes beneath it. Layer tests start from
 * OpenContours and read Draw's bitmap. RedRuns counts red stretches along pixel row 200, the row
 * through the peak, and CountOf counts pixels of one colour. The last three tests build
 * C_ContourLine and CLine directly from small hand-made grids and point lists. They check the
 * closed line, the evenly spaced points and the label path those produce.
 */
using System.Drawing;
using System.Linq;

using Xunit;

namespace renvofen.micaps3
{
    /// <summary>
    /// Contour lines, their labels and the grid values as Draw gives them, and the contour rules
    /// underneath.
    /// </summary>
    public class ContourTests
    {
        // Opens the peak drawn as red contour lines alone, at 10, 20, 30 and 40, 30 in bold.
        private static C_AwxProduct3Common OpenContours()
        {
            C_AwxProduct3Common layer = TestHost.Open(TestHost.WriteAwx(22, TestHost.Peak));
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            // Lines alone, with labels off, leave the lines as the only source of red that RedRuns
            // counts.
            property.displayMode = C_AwxProduct3Common_Property.SHOW_MODE.ContourLine;
            property.noteDisplay = false;
            property.isolineColor = Color.Red;
            property.isolineWidth = 2;
            property.isoStartValue = 10;
            property.isoEndValue = 40;
            property.isoIntervalValue = 10;
            property.boldValue = 30;
            return layer;
        }

        // The widths of the red runs along the row through the peak, from west to east.
        private static int[] RedRuns(Bitmap image)
        {
            // Each pixel of row 200 becomes 'r' if exactly red, else '.'. Splitting on '.' and
            // dropping empty pieces leaves the run lengths, so "..rr...rrrr." gives [2, 4].
            string row = new string(Enumerable.Range(0, image.Width)
                .Select(x => TestHost.Same(Color.Red, image.GetPixel(x, 200)) ? 'r' : '.').ToArray());
            return row.Split('.').Where(run => run.Length > 0).Select(run => run.Length).ToArray();
        }

        [Fact]
        public void ContoursCloseAroundThePeakAtTheLevelsWithTheBoldLineTwiceAsWide()
        {
            C_AwxProduct3Common layer = OpenContours();

            int[] runs = RedRuns(TestHost.Draw(layer));

            Assert.Equal(8, runs.Length);                   // 10, 20, 30, 40, then 40, 30, 20, 10
            // The 30 line is bold, so its runs at index 2 (west) and 5 (east) must be wider than
            // their neighbours.
            Assert.True(runs[2] > runs[1] && runs[2] > runs[3] && runs[5] > runs[4] && runs[5] > runs[6]);
            // From 10 to 40 at interval 20 the levels are 10 and 30, each crossed twice, so four
            // runs.
            TestHost.Property(layer).isoIntervalValue = 20;
            Assert.Equal(4, RedRuns(TestHost.Draw(layer)).Length);
        }

        [Fact]
        public void ASampleStepTooCoarseForContoursLeavesThemOutAndStillDrawsTheImage()
        {
            C_AwxProduct3Common layer = OpenContours();
            C_AwxProduct3Common_Property property = TestHost.Property(layer);
            property.displayMode = C_AwxProduct3Common_Property.SHOW_MODE.ContourLineandImage;
            property.dataSampleDensity = 9;                 // 4 sampled points a row, under the 5 that contours need

            Bitmap image = TestHost.Draw(layer);

            // With contours left out, the image part of the combined mode still draws, so the peak
            // pixel keeps palette[255].
            Assert.True(TestHost.Same(property.m_palette[255], image.GetPixel(400, 200)));
            Assert.Empty(RedRuns(image));
            // Step 2 samples enough points again, and all eight runs come back.
            property.dataSampleDensity = 2;
            Assert.Equal(8, RedRuns(TestHost.Draw(layer)).Length);
        }

        [Fact]
        public void LabelsAreWrittenInTheLabelColour()
        {
            C_AwxProduct3Common layer = OpenContours();
            TestHost.Property(layer).noteColor = Color.Lime;
            // No lime appears while labels are off, so any lime after turning them on comes from
            // the labels alone.
            Assert.Equal(0, CountOf(TestHost.Draw(layer), Color.Lime));

            TestHost.Property(layer).noteDisplay = true;

            Assert.True(CountOf(TestHost.Draw(layer), Color.Lime) > 0);
        }

        [Fact]
        public void GridValuesAreWrittenFromTheFirstSampledPoint()
        {
            C_AwxProduct3Common layer = OpenContours();
            TestHost.Property(layer).gridValueColor = Color.Lime;
            Assert.Equal(0, CountOf(TestHost.Draw(layer), Color.Lime));

            TestHost.Property(layer).gridDisplay = true;
            // The lime pixels are the grid values alone, as the zero count before gridDisplay
            // shows.
            Bitmap image = TestHost.Draw(layer);

            // the first sampled point is lon 110, lat 40 at pixel (300, 100); the last lon 119.5, lat 30.5
            Point[] written = Enumerable.Range(0, 800 * 400).Select(i => new Point(i % 800, i / 800))
                .Where(p => TestHost.Same(Color.Lime, image.GetPixel(p.X, p.Y))).ToArray();
            // The ranges leave room for text drawn beside its point rather than exactly on it.
            Assert.InRange(written.Min(p => p.X), 300, 310);
            Assert.InRange(written.Min(p => p.Y), 100, 110);
            Assert.InRange(written.Max(p => p.Y), 290, 310);
        }

        [Fact]
        public void CreateContourLGivesTheLevelAsAClosedLineAroundTheMiddle()
        {
            C_ContourLine contour = new C_ContourLine();
            // Index 12 is row 2, column 2 of the 5 x 5 grid either way round, so value 10 there
            // puts the level-5 line halfway to each neighbouring point.
            contour.SetParameter1(0, 4, 4, 0, 1, -1, 5, 5);
            contour.m_gridData[12] = 10;
            contour.SetParameter2(5, 5, 1);

            contour.CreateContourL();

            // The level's line is at index 1 of m_LineL, and it is closed: its first point is
            // repeated at DotCount - 1.
            Assert.Equal(2, contour.m_LineL.Length);
            CLine line = contour.m_LineL[1];
            Assert.Equal(5f, line.m_value);
            Assert.Equal(line.m_pointGeo[0], line.m_pointGeo[line.DotCount - 1]);
            Assert.All(line.m_pointGeo.Take(line.DotCount), p => Assert.True(p.X > 1 && p.X < 3 && p.Y > 1 && p.Y < 3));
        }

        [Fact]
        public void PwPlatLinePassesThroughEveryPointOfAClosedLine()
        {
            CLine line = new CLine();
            line.DotCount = 5;
            line.m_pointMap = new[] { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 10), new PointF(0, 0) };

            // The closed 10 x 10 square has perimeter 40. The test expects PwPlatLine(10) to give
            // one point per unit of length, so corner i falls at index 10 * i.
            line.PwPlatLine(10);

            Assert.Equal(40, line.SumBiao);
            for (int i = 0; i < 5; i++)
                Assert.Equal(line.m_pointMap[i], line.PlatPoint2[i * 10]);
        }

        [Fact]
        public void AddPathLeavesTheLabelGapAtBothEnds()
        {
            CLine line = new CLine();
            line.DotCount = 5;
            line.m_pointMap = Enumerable.Range(0, 5).Select(i => new PointF(i * 10, 0)).ToArray();

            // Points run along x from 0 to 40. A gap of 5 trimmed from each end is expected to
            // make the caption path run from x 5 to x 35.
            line.AddPath(0, 4, 5, true);

            PointF[] path = line.m_pathCaption.PathPoints;
            Assert.Equal(0, line.CountCaptionNo);
            Assert.Equal(0, line.CaptionNo[0]);
            Assert.Equal(5f, path.First().X, 3);
            Assert.Equal(35f, path.Last().X, 3);
        }

        /// <summary>
        /// Counts every pixel of the bitmap whose ARGB equals the colour.
        /// </summary>
        private static int CountOf(Bitmap image, Color color)
        {
            int count = 0;
            for (int x = 0; x < image.Width; x++)
                for (int y = 0; y < image.Height; y++)
                    if (TestHost.Same(color, image.GetPixel(x, y))) count++;
            return count;
        }
    }
}
