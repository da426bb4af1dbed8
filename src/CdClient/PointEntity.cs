/*
 * Models a single marked location, parsed from a text record or built directly. It is drawn as a
 * small cross and measured by plain Euclidean distance.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Com.Rennoren.CdClient
{
    /// <summary>
    /// A point object.
    /// </summary>
    public class PointEntity : Entity
    {
        private PointF _origin;

        public PointEntity(string str, Color color) : this(str)
        {
            EntityColor = color;
        }

        /// <summary>
        /// <point A$C23BF X 18.09 4.16>
        /// </summary>
        /// <param name="str"></param>
        public PointEntity(string str)
        {
            // Expects a keyword, the name, one skipped token, then X and Y. Fewer than five tokens
            // throw IndexOutOfRangeException, and numbers are read with the invariant culture.
            string[] tokens = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.EntityType = EntityType.Point;
            EntityName = tokens[1];
            _origin = new PointF(Convert.ToSingle(tokens[3], CultureInfo.InvariantCulture), Convert.ToSingle(tokens[4], CultureInfo.InvariantCulture));
            EntityColor = Color.Black;
        }

        public PointEntity(PointF location, string name)
        {
            this.EntityType = EntityType.Point;
            EntityName = name;
            EntityColor = Color.Black;
            _origin = location;
        }

        /// <summary>
        /// Draws a horizontal and a vertical stroke, each 0.1 drawing units long, crossing at the
        /// point. The size is fixed in drawing units, so it scales with any transform set on gfx.
        /// </summary>
        public override void Draw(Graphics gfx)
        {
            // draw a small cross X intersecting the X,Y point.
            float scale = 0.050f;

            using (Pen pen = new Pen(EntityColor, LineThickness))
            {
                gfx.DrawLine(pen, _origin.X - scale, _origin.Y, _origin.X + scale, _origin.Y);
                gfx.DrawLine(pen, _origin.X, _origin.Y + scale, _origin.X, _origin.Y - scale);
            }
        }

        /// <summary>
        /// Uses the requested color for this one draw only, then restores the stored color.
        /// </summary>
        public override void Draw(Graphics gfx, Color color)
        {
            Color entityColor = EntityColor;
            EntityColor = color;
            Draw(gfx);
            EntityColor = entityColor;
        }

        /// <summary>
        /// The nearest point on a point entity is the point itself, so pointOnLine is always the
        /// origin.
        /// </summary>
        public override float DistanceTo(PointF srcPoint, out PointF pointOnLine)
        {
            // calculate the distance
            double x = srcPoint.X - _origin.X;
            double y = srcPoint.Y - _origin.Y;
            double distance = Math.Sqrt(x * x + y * y);
            pointOnLine = _origin;
            return Convert.ToSingle(distance);
        }

        /// <summary>
        /// A zero-size box located at the point.
        /// </summary>
        public override float MinX { get { return _origin.X; } }
        public override float MaxX { get { return _origin.X; } }
        public override float MinY { get { return _origin.Y; } }
        public override float MaxY { get { return _origin.Y; } }
    }
}
