/*
 * Models a straight segment between two points, parsed from a text record or built directly. Draw
 * strokes it with the entity's pen. DistanceTo projects a point onto the segment's line and falls
 * back to the nearer end when the projection lands outside the segment.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Com.Rennoren.CdClient
{
    /// <summary>
    /// A line object.
    /// </summary>
    public class LineEntity : Entity
    {
        private PointF _startPoint;
        private PointF _endPoint;

        public LineEntity(string str, Color color) : this(str)
        {
            EntityColor = color;
        }

        // LINE A$C3A6B X -0.35 0.36 0.36 7.04
        public LineEntity(string str)
        {
            // Expects a keyword, the name, one skipped token, then start X and Y and end X and Y.
            // Fewer than seven tokens throw IndexOutOfRangeException, and numbers are read with
            // the invariant culture.
            string[] tokens = str.Split(new char[] { /*split with blank space.*/ ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.EntityType = EntityType.Line;
            EntityName = tokens[1];
            //the X is next four is tokens[2], so we need skip it, to get the right location data.
            _startPoint = new PointF(Convert.ToSingle(tokens[3], CultureInfo.InvariantCulture), Convert.ToSingle(tokens[4], CultureInfo.InvariantCulture));
            _endPoint = new PointF(Convert.ToSingle(tokens[5], CultureInfo.InvariantCulture), Convert.ToSingle(tokens[6], CultureInfo.InvariantCulture));
            EntityColor = Color.Black;
        }

        public LineEntity(PointF start, PointF end, string name)
        {
            this.EntityType = EntityType.Line;
            EntityName = name;
            EntityColor = Color.Black;
            _startPoint = start;
            _endPoint = end;
        }

        public override void Draw(Graphics gfx)
        {
            using (Pen pen = new Pen(EntityColor, LineThickness))
            {
                gfx.DrawLine(pen, _startPoint.X, _startPoint.Y, _endPoint.X, _endPoint.Y);
            }
        }

        public override void Draw(Graphics gfx, Color color)
        {
            Color entityColor = EntityColor;
            EntityColor = color;
            Draw(gfx);
            EntityColor = entityColor;
        }


        //change the way for LineEntity calculate DistanceTo,if the point has no vertical mapping to line,
        //the point could map to the line end.then calculate the shortest.
        public override float DistanceTo(PointF srcPoint, out PointF pointOnLine)
        {
            double x1 = _startPoint.X;
            double y1 = _startPoint.Y;
            double x2 = _endPoint.X;
            double y2 = _endPoint.Y;
            double x = srcPoint.X;
            double y = srcPoint.Y;

            double dx = x2 - x1;
            double dy = y2 - y1;

            // 退化情况：线段蜕化为点
            if (dx == 0 && dy == 0)
            {
                // A zero-length segment has no direction to project onto, and the division below
                // would be by zero, so the distance is taken to the start point.
                pointOnLine = _startPoint;
                dx = x - x1;
                dy = y - y1;
                return (float)Math.Sqrt(dx * dx + dy * dy);
            }

            // t is the position of the perpendicular foot along the segment: 0 at start, 1 at end.
            // For example, start (0,0), end (4,0) and source (2,3) give t = 8/16 = 0.5, foot (2,0)
            // and distance 3.
            double t = ((x - x1) * dx + (y - y1) * dy) / (dx * dx + dy * dy);
            pointOnLine = new PointF(
                (float)(x1 + t * dx),
                (float)(y1 + t * dy)
            );

            dx = x - pointOnLine.X;
            dy = y - pointOnLine.Y;

            // Outside [0, 1] the foot misses the segment, so the nearer end is used instead.
            // Source (6,1) on the same segment gives t = 1.5, nearest point (4,0) and distance √5
            // ≈ 2.24.
            if (t < 0)
            {
                pointOnLine = new PointF((float)x1, (float)y1);
                dx = x - x1;
                dy = y - y1;

            }
            else if (t > 1)
            {
                pointOnLine = new PointF((float)x2, (float)y2);
                dx = x - x2;
                dy = y - y2;
            }


            return (float)Math.Sqrt(dx * dx + dy * dy);
        }


        /// <summary>
        /// The axis-aligned box spanned by the two end points.
        /// </summary>
        public override float MinX { get { return Math.Min(_startPoint.X, _endPoint.X); } }
        public override float MaxX { get { return Math.Max(_startPoint.X, _endPoint.X); } }
        public override float MinY { get { return Math.Min(_startPoint.Y, _endPoint.Y); } }
        public override float MaxY { get { return Math.Max(_startPoint.Y, _endPoint.Y); } }
    }
}
