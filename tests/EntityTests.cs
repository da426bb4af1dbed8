/*
 * Checks the nearest-point search for each entity kind on worked geometry, number parsing that
 * ignores the thread culture, the conversion of DXF arc angles to a GDI+ start and sweep, and that
 * Draw uses either the constructor colour or an override. AssertNearest compares both the distance
 * and the nearest point to three decimal places.
 */
using System.Drawing;
using System.Globalization;
using System.Threading;
using Com.Rennoren.CdClient;
using Xunit;

namespace Com.Rennoren.Tests
{
    public class EntityTests
    {
        private static void AssertNearest(Entity entity, float x, float y, double distance, float nearX, float nearY)
        {
            PointF near;
            Assert.Equal(distance, entity.DistanceTo(new PointF(x, y), out near), 3);
            Assert.Equal(nearX, near.X, 3);
            Assert.Equal(nearY, near.Y, 3);
        }

        [Fact]
        public void LineDistanceClampsToTheSegment()
        {
            LineEntity line = new LineEntity("LINE L1 X 0 0 4 0");
            // For the line from (0,0) to (4,0), a point above it projects straight down, and a
            // point past an end snaps to that end, as (6,3) to (4,0) at √(4+9). A zero-length line
            // acts as a point.
            AssertNearest(line, 2, 3, 3, 2, 0);
            AssertNearest(line, 6, 3, System.Math.Sqrt(13), 4, 0);
            AssertNearest(line, -3, 4, 5, 0, 0);
            AssertNearest(new LineEntity("LINE L2 X 1 1 1 1"), 4, 5, 5, 1, 1);
        }

        [Fact]
        public void ArcDistanceProjectsInsideTheSweepAndTakesTheNearerEndOutside()
        {
            ArcEntity arc = new ArcEntity("ARC A1 X 0 0 2 0 90");
            // Inside the 0 to 90 degree sweep, points project radially from either side of the
            // circle. Outside it they take the nearer end, as (-0.5,0.2) to (0,2) at √(0.25+3.24).
            AssertNearest(arc, 3, 3, 3 * System.Math.Sqrt(2) - 2, 1.4142f, 1.4142f);
            AssertNearest(arc, 0.5f, 0.5f, 2 - System.Math.Sqrt(0.5), 1.4142f, 1.4142f);
            AssertNearest(arc, -3, 1, System.Math.Sqrt(10), 0, 2);
            AssertNearest(arc, 1, -3, System.Math.Sqrt(10), 2, 0);
            AssertNearest(arc, -0.5f, 0.2f, System.Math.Sqrt(3.49), 0, 2);

            // This sweep runs from 300 through 0 to 40 degrees, so (2,0) lies inside it, while
            // (0,3) lies outside and goes to the 40 degree end.
            ArcEntity wrapping = new ArcEntity("ARC A2 X 0 0 1 300 40");
            AssertNearest(wrapping, 2, 0, 1, 1, 0);
            AssertNearest(wrapping, 0, 3, 2.4786, 0.7660f, 0.6428f);
        }

        [Fact]
        public void CircleDistanceProjectsRadially()
        {
            CircleEntity circle = new CircleEntity("CIRCLE C1 X 1 1 2");
            // Offset (3,4) from the centre has length 5, so the nearest point is (1,1) +
            // 2·(0.6,0.8) = (2.2,2.6) at distance 5 - 2 = 3.
            AssertNearest(circle, 4, 5, 3, 2.2f, 2.6f);
            AssertNearest(circle, 2, 1, 1, 3, 1);
        }

        [Fact]
        public void PointDistanceIsEuclidean()
        {
            AssertNearest(new PointEntity("POINT P1 X 18 4"), 21, 8, 5, 18, 4);
        }

        [Fact]
        public void DottedNumbersParseUnderACommaDecimalCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                // German culture uses a comma as the decimal separator, so each MinX comes out as
                // 0.25 only if parsing ignores the thread culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Entity[] entities =
                {
                    new LineEntity("LINE L1 X 0.25 1 2 3"),
                    new ArcEntity("ARC A1 X 1.5 0 1.25 0 90"),
                    new CircleEntity("CIRCLE C1 X 1.5 0 1.25"),
                    new PointEntity("POINT P1 X 0.25 1"),
                };
                Assert.All(entities, entity => Assert.Equal(0.25f, entity.MinX));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void DxfArcToGdiArcConvertsAngles()
        {
            float start, sweep;
            // The expected values are 280 - 236 = 44; with false the start mirrors to 360 - 236 =
            // 124 and the sweep is negated; 300 to 40 wraps to 40 + 360 - 300 = 100; equal angles
            // give a full 360.
            ArcEntity.DxfArcToGdiArc(236, 280, true, out start, out sweep);
            Assert.Equal(236f, start);
            Assert.Equal(44f, sweep);
            ArcEntity.DxfArcToGdiArc(236, 280, false, out start, out sweep);
            Assert.Equal(124f, start);
            Assert.Equal(-44f, sweep);
            ArcEntity.DxfArcToGdiArc(300, 40, true, out start, out sweep);
            Assert.Equal(300f, start);
            Assert.Equal(100f, sweep);
            ArcEntity.DxfArcToGdiArc(90, 90, true, out start, out sweep);
            Assert.Equal(360f, sweep);
        }

        private static bool Inked(Bitmap bitmap, int x, int y, Color color)
        {
            // Searches the 3×3 block around the spot so that a stroke shifted by one pixel still
            // counts; the colour must match exactly.
            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j = y - 1; j <= y + 1; j++)
                {
                    if (bitmap.GetPixel(i, j).ToArgb() == color.ToArgb())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [Fact]
        public void EntitiesDrawInTheirColourOnABitmap()
        {
            using (Bitmap bitmap = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.ScaleTransform(10, 10);
                new LineEntity("LINE L1 X 1 2 9 2", Color.Blue).Draw(g);
                new LineEntity("LINE L2 X 1 8 9 8").Draw(g, Color.Red);
                new ArcEntity("ARC A1 X 5 5 4 0 90", Color.Green).Draw(g);

                // At scale 10, world y values 2 and 8 fall on pixel rows 20 and 80. The arc's 45
                // degree point, 5 + 4·0.707, falls near (78,78), and (22,22) lies on the undrawn
                // opposite side of its circle.
                Assert.True(Inked(bitmap, 50, 20, Color.Blue));
                Assert.True(Inked(bitmap, 50, 80, Color.Red));
                Assert.True(Inked(bitmap, 78, 78, Color.Green));
                Assert.False(Inked(bitmap, 22, 22, Color.Green));
            }
        }
    }
}
