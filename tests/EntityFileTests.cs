/*
 * Checks how EntityFile loads a text file: which lines become entities and in what order, the
 * header and name it reports, how it fails on a malformed line or a missing file, and that it
 * reads nothing from a .dxf name. Each test writes its own fixture into the temp folder through
 * Write.
 */
using System.IO;
using System.Drawing;
using Com.Rennoren.CdClient;
using Com.Rennoren.FileUtils;
using Xunit;

namespace Com.Rennoren.Tests
{
    public class EntityFileTests
    {
        /// <summary>
        /// Overwrites a fixed-name file, so every run starts from the same content.
        /// </summary>
        private static string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ReadsEveryKnownEntityInFileOrder()
        {
            string[] entityLines =
            {
                "LINE L1 X 0 0 4 0",
                "ARC A1 X 0 0 2 0 90",
                "CIRCLE C1 X 1 1 2",
                "POINT P1 X 3 4",
            };
            EntityFile file = new EntityFile(Write("rennoren-read.txt",
                "DRAWING rennoren-read", "4", entityLines[0], entityLines[1], "TEXT T1 X 1 2", entityLines[2], entityLines[3]));

            // The TEXT line is expected to be dropped, so Count, Lines and EntityList hold only
            // the four known kinds, in file order; Lines also leaves out the header and count
            // lines.
            Assert.Equal(4, file.Count);
            Assert.Equal("DRAWING rennoren-read", file.Header);
            Assert.Equal("rennoren-read", file.Name);
            Assert.Equal(entityLines, file.Lines);
            Assert.Equal(new[] { "Line L1", "Arc A1", "Circle C1", "Point P1" },
                file.EntityList.ConvertAll(entity => entity.Type + " " + entity.Name));

            Entity arc = file.EntityList[1];
            // The bounds are expected to cover the whole radius-2 circle, not only the 0 to 90
            // degree sweep.
            Assert.Equal(new[] { -2f, 2f, -2f, 2f }, new[] { arc.MinX, arc.MaxX, arc.MinY, arc.MaxY });
            PointF near;
            Assert.Equal(3 * System.Math.Sqrt(2) - 2, arc.DistanceTo(new PointF(3, 3), out near), 3);
        }

        [Fact]
        public void MalformedLineOrMissingFileThrows()
        {
            string path = Write("rennoren-malformed.txt", "DRAWING", "3", "LINE L1 X 0 0 4 0", "ARC A2 X 0 0 2", "POINT P2 X 1 1");
            // The ARC line has no end angle, and reading it is expected to throw rather than skip
            // the line.
            Assert.Throws<System.IndexOutOfRangeException>(() => new EntityFile(path));
            Assert.Throws<FileNotFoundException>(() => new EntityFile(Path.Combine(Path.GetTempPath(), "rennoren-missing.txt")));
        }

        [Fact]
        public void NameWithoutTxtReadsNothing()
        {
            EntityFile file = new EntityFile(Write("rennoren-drawing.dxf", "DRAWING", "1", "POINT P1 X 3 4"));

            Assert.Equal(0, file.Count);
            Assert.Null(file.Lines);
            Assert.Null(file.EntityList);
        }
    }
}
