using System;
using System.Drawing;
using System.Globalization;

namespace Com.Rennoren.CdClient
{
    /// <summary>
    /// A circle object.
    /// </summary>
    public class CircleEntity : Entity
    {
        private PointF _origin;
        private float _radius;

        public CircleEntity(string str, Color color)
            : this(str)
        {
            EntityColor = color;
        }

        public CircleEntity(string str)
        {
            // circle A$C3A71 X 6.6 -0.35 0.36
            string[] tokens = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.EntityType = EntityType.Circle;
            EntityName = tokens[1];
            _origin = new PointF(Convert.ToSingle(tokens[3], CultureInfo.InvariantCulture), Convert.ToSingle(tokens[4], CultureInfo.InvariantCulture));
            _radius = Convert.ToSingle(tokens[5], CultureInfo.InvariantCulture);
            EntityColor = Color.Black;


        }

        public CircleEntity(PointF center, float radius, string name)
        {
            this.EntityType = EntityType.Circle;
            EntityName = name;
            EntityColor = Color.Black;
            _origin = center;
            _radius = radius;
        }

        public override void Draw(Graphics gfx)
        {
            float x = _origin.X - _radius;
            float y = _origin.Y - _radius;
            float diameter = _radius * 2;
            using (Pen pen = new Pen(EntityColor, LineThickness))
            {
                gfx.DrawEllipse(pen, x, y, diameter, diameter);
            }
        }

        public override void Draw(Graphics gfx, Color color)
        {
            Color entityColor = EntityColor;
            EntityColor = color;
            Draw(gfx);
            EntityColor = entityColor;
        }

        /// <summary>
        /// Calculate the distance from the source point to the center of the circle.
        /// if the distance is greater than the radius, we need to draw a short line to the circle
        /// from the source and calculate the distance between two points.
        /// If the distance is less than the radius, the shortest distance to the circle is the difference between two
        /// point.
        /// </summary>
        /// <param name="srcPoint"></param>
        /// <returns></returns>
        public override float DistanceTo(PointF srcPoint, out PointF pointOnLine)
        {
            // calculate the distance
            double x = srcPoint.X - _origin.X;
            double y = srcPoint.Y - _origin.Y;
            double distance = Math.Sqrt(x * x + y * y);
            // Both branches project the point radially onto the circle, and the distance is |d -
            // r|. If the source point is exactly the centre, Atan2(0,0) is 0, so the result is the
            // point at angle 0.
            if (distance < _radius)
            {
                // if the source point is inside the circle, the distance to the circle is the difference between the
                // distance from the point to the origin and the radius.
                double theta = Math.Atan2(y, x);
                distance = _radius - distance;
                double pointOfLineX = _radius * Math.Cos(theta);
                double pointOfLineY = _radius * Math.Sin(theta);
                pointOnLine = new PointF((float)(_origin.X + pointOfLineX), (float)(_origin.Y + pointOfLineY));
            }
            else
            {
                double theta = Math.Atan2(y, x);
                distance = distance - _radius;
                double pointOfLineX = _radius * Math.Cos(theta);
                double pointOfLineY = _radius * Math.Sin(theta);
                pointOnLine = new PointF((float)(_origin.X + pointOfLineX), (float)(_origin.Y + pointOfLineY));
            }
            return Convert.ToSingle(distance);
        }

        /// <summary>
        /// The setter moves the circle, and the extents below follow it.
        /// </summary>
        public PointF Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public override float MinX { get { return _origin.X - _radius; } }
        public override float MaxX { get { return _origin.X + _radius; } }
        public override float MinY { get { return _origin.Y - _radius; } }
        public override float MaxY { get { return _origin.Y + _radius; } }
    }
}
