/*
 * Models a circular arc with a center, a radius, and start and end angles in degrees, taken from a
 * space-separated text record or from explicit values. Draw converts the angles into the start and
 * sweep that Graphics.DrawArc expects, using DxfArcToGdiArc. DistanceTo uses IsAngleIncluded to
 * choose the nearest arc point: either straight out from the center toward the source point, or
 * the nearer of the two arc ends.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Com.Rennoren.CdClient
{
    /// <summary>
    /// An arc object.
    /// </summary>
    public class ArcEntity : Entity
    {
        private PointF _origin;
        private float _radius;
        /// <summary>
        /// Angles are in degrees, measured from the +X axis toward +Y. The arc runs
        /// counter-clockwise from start to end.
        /// </summary>
        private float _startAngle;
        private float _endAngle;
        private bool _drawOrigin;

        /// <summary>
        /// Parses the record the same way as the constructor below, then replaces the default black
        /// with the given color.
        /// </summary>
        public ArcEntity(string str, Color color) : this(str)
        {
            EntityColor = color;
        }

        public Color _shortestDistanceLineColor = Color.Black;

        /// <summary>
        /// Expects at least eight space-separated tokens: a keyword, the name, one skipped token,
        /// center X and Y, radius, start angle and end angle. Fewer tokens throw
        /// IndexOutOfRangeException, and a non-numeric value throws FormatException. Numbers are
        /// read with the invariant culture, so the decimal separator is a dot on any locale.
        /// </summary>
        public ArcEntity(string str)
        {
            // arc A$C4511 X 16.07 1.58 5.15 236 280
            string[] tokens = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.EntityType = EntityType.Arc;
            EntityName = tokens[1];
            _origin = new PointF(Convert.ToSingle(tokens[3], CultureInfo.InvariantCulture), Convert.ToSingle(tokens[4], CultureInfo.InvariantCulture));
            _radius = Convert.ToSingle(tokens[5], CultureInfo.InvariantCulture);
            _startAngle = Convert.ToSingle(tokens[6], CultureInfo.InvariantCulture);
            _endAngle = Convert.ToSingle(tokens[7], CultureInfo.InvariantCulture);
            _drawOrigin = false;
            // Every later use either reduces angles modulo 360 or takes their cosine and sine, so
            // there a stored 360 behaves exactly like 0.
            if (0 == _startAngle)
            {
                _startAngle = 360;
            }
            EntityColor = Color.Black;

        }

        /// <summary>
        /// Takes values already in drawing units and applies the same 0-to-360 rule as the parsing
        /// constructor.
        /// </summary>
        public ArcEntity(PointF center, float radius, float startAngle, float endAngle, string name)
        {
            this.EntityType = EntityType.Arc;
            EntityName = name;
            EntityColor = Color.Black;
            _origin = center;
            _radius = radius;
            _startAngle = startAngle;
            _endAngle = endAngle;
            _drawOrigin = false;
            if (0 == _startAngle)
            {
                _startAngle = 360;
            }
        }

        public override void Draw(Graphics gfx)
        {
            // DrawArc takes the bounding rectangle of the full circle, so this is that square's
            // top-left corner, not the center.
            float x = _origin.X - _radius;
            float y = _origin.Y - _radius;

            float gdiStartAngle, gdiSweepAngle;
            // With yAxisFlipped true, the result is the normalised start angle and a positive
            // sweep. For example, start 236 and end 280 give gdiStart 236 and sweep 44; start 300
            // and end 30 give 300 and 90.
            DxfArcToGdiArc(_startAngle, _endAngle, true, out gdiStartAngle, out gdiSweepAngle);
            
            using (Pen pen = new Pen(EntityColor, LineThickness))
            {
                gfx.DrawArc(pen, x, y, _radius * 2, _radius * 2, gdiStartAngle, gdiSweepAngle);
            }
        }

        /// <summary>
        /// Uses the requested color for this one draw only, then restores the entity's own color.
        /// </summary>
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
            bool IsInArcAngle = false;
            pointOnLine = new PointF(_origin.X,_origin.Y);

            // Direction of the source point as seen from the center, moved from Atan2's signed
            // range into [0, 360), the range IsAngleIncluded compares in.
            double angle = 180 * Math.Atan2(y, x) / Math.PI;
            if (angle < 0) angle += 360;
         
            // A source point exactly at the center gives Atan2(0, 0) = 0, so it is tested as lying
            // at angle 0.
            IsInArcAngle = IsAngleIncluded((float)angle, _startAngle, _endAngle);
            // The inside and outside branches differ only in the sign of the radial gap: radius
            // minus distance inside, distance minus radius on or outside the circle.
            if (distance < _radius)
            {

                if (IsInArcAngle)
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
                        
                        // When the direction misses the arc, the closer of the two end points is
                        // used, each placed at the radius along its own angle. On a tie, the start
                        // point wins.
                        double pointStartXoffset = _radius * Math.Cos(_startAngle * Math.PI / 180);
                        double pointStartYoffset = _radius * Math.Sin(_startAngle * Math.PI / 180);
                        double toStartX = (srcPoint.X - (_origin.X + pointStartXoffset));
                        double toStartY = (srcPoint.Y - (_origin.Y + pointStartYoffset));
                        double Tostartdistance = Math.Sqrt(toStartX * toStartX + toStartY * toStartY);

                        double pointEndXoffset = _radius * Math.Cos(_endAngle * Math.PI / 180);
                        double pointEndYoffset = _radius * Math.Sin(_endAngle * Math.PI / 180);
                        double toEndX = (srcPoint.X - (_origin.X + pointEndXoffset));
                        double toEndY = (srcPoint.Y - (_origin.Y + pointEndYoffset));
                        double Toenddistance = Math.Sqrt(toEndX * toEndX + toEndY * toEndY);
                    if (Toenddistance < Tostartdistance)
                    {
                        pointOnLine = new PointF((float)(_origin.X + pointEndXoffset), (float)(_origin.Y + pointEndYoffset));
                        distance = Toenddistance;
                    }
                    else
                    {
                        pointOnLine = new PointF((float)(_origin.X + pointStartXoffset), (float)(_origin.Y + pointStartYoffset));
                        distance = Tostartdistance;
                    }
                    
                }

            }
            else
            {
                // Example: center (16.07, 1.58), radius 5.15, arc from 236 to 280, source (16.07,
                // -5). The offset is (0, -6.58) and the angle 270 lies on the arc, so the distance
                // is 1.43 and the nearest point is (16.07, -3.57).
                if (IsInArcAngle)
                {

                    double theta = Math.Atan2(y, x);
                    distance = distance - _radius;
                    double pointOfLineX = _radius * Math.Cos(theta);
                    double pointOfLineY = _radius * Math.Sin(theta);
                    pointOnLine = new PointF((float)(_origin.X + pointOfLineX), (float)(_origin.Y + pointOfLineY));

                }
                else
                {
                    double pointStartXoffset = _radius * Math.Cos(_startAngle * Math.PI / 180);
                    double pointStartYoffset = _radius * Math.Sin(_startAngle * Math.PI / 180);
                    double toStartX = (srcPoint.X - (_origin.X + pointStartXoffset));
                    double toStartY = (srcPoint.Y - (_origin.Y + pointStartYoffset));
                    double Tostartdistance = Math.Sqrt(toStartX * toStartX + toStartY * toStartY);

                    double pointEndXoffset = _radius * Math.Cos(_endAngle * Math.PI / 180);
                    double pointEndYoffset = _radius * Math.Sin(_endAngle * Math.PI / 180);
                    double toEndX = (srcPoint.X - (_origin.X + pointEndXoffset));
                    double toEndY = (srcPoint.Y - (_origin.Y + pointEndYoffset));
                    double Toenddistance = Math.Sqrt(toEndX * toEndX + toEndY * toEndY);

                    if (Toenddistance < Tostartdistance)
                    {
                        pointOnLine = new PointF((float)(_origin.X + pointEndXoffset), (float)(_origin.Y + pointEndYoffset));
                        distance = Toenddistance;
                    }
                    else
                    {
                        pointOnLine = new PointF((float)(_origin.X + pointStartXoffset), (float)(_origin.Y + pointStartYoffset));
                        distance = Tostartdistance;
                    }
                }
            }
            // Prints the result to the console with three decimals on every call, as well as
            // returning it.
            Console.WriteLine("{0,0:F3}", Convert.ToSingle(distance));
            return Convert.ToSingle(distance);
        }
        /// <summary>
        /// Whether the angle lies on the arc, going counter-clockwise from start to end.
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        protected bool IsAngleIncluded(float angle, float start, float end)
        {
            // C# % keeps the sign of the dividend, so adding 360 and taking % again maps any
            // value, negatives included, into [0, 360). For example, -90 becomes 270.
            angle = (angle % 360 + 360) % 360;   
            start = (start % 360 + 360) % 360;  
            end = (end % 360 + 360) % 360;

            // Both bounds are inclusive. When start equals end, only that exact angle matches.
            if (start <= end)
            {
                return angle >= start && angle <= end;
            }
            else
            {
                // Start above end means the arc passes through 0. With start 300 and end 30,
                // angles 350 and 10 match but 100 does not.
                return angle >= start || angle <= end; 
            }
        }

        /// <summary>
        /// 将 DXF Arc 圆弧参数转换为 GDI+ DrawArc 兼容的 gdiStartAngle 和 gdiSweepAngle
        /// </summary>
        /// <param name="dxfStartAngle">DXF 起始角（逆时针，0°=东）</param>
        /// <param name="dxfEndAngle">DXF 结束角（逆时针，0°=东）</param>
        /// <param name="yAxisFlipped">是否为 Y 轴向下坐标系（GDI+ 默认）</param>
        /// <param name="gdiStartAngle">输出：GDI+ 起始角</param>
        /// <param name="gdiSweepAngle">输出：GDI+ 扫过角度</param>
        public static void DxfArcToGdiArc(double dxfStartAngle, double dxfEndAngle, bool yAxisFlipped,
                                           out float gdiStartAngle, out float gdiSweepAngle)
        {
            // 步骤1：将角度归一化到 [0, 360)
            dxfStartAngle = (dxfStartAngle % 360 + 360) % 360;
            dxfEndAngle = (dxfEndAngle % 360 + 360) % 360;

            // 步骤2：计算从起始到结束的逆时针角度差（总是取逆时针方向！）
            double sweepCCW = (dxfEndAngle - dxfStartAngle + 360) % 360;

            // 特殊情况：如果 start == end，视为完整圆
            if (Math.Abs(sweepCCW) < 1e-9)
            {
                // Start 0 with end 360, for instance, both normalise to 0, so the arc is drawn as
                // a full 360-degree sweep rather than nothing.
                sweepCCW = 360;
            }

            // 步骤3：计算 GDI+ 的起始角和扫过角度（角度取反）
            gdiStartAngle = (float)((360.0 - dxfStartAngle) % 360);
            // Without flipping, the angles are mirrored: start 236 and end 280 give gdiStart 124
            // and sweep -44.
            gdiSweepAngle = (float)(-sweepCCW);

            // 步骤4：Y 轴向下时再次取反
            if (yAxisFlipped)
            {
                // Mirroring a second time restores the DXF start, because (360 - (360 - s) % 360)
                // % 360 equals s for any s in [0, 360). It also makes the sweep positive again.
                gdiStartAngle = (360f - gdiStartAngle) % 360f;
                gdiSweepAngle = -gdiSweepAngle;
            }
        }

   

        /// <summary>
        /// These are the bounds of the whole circle regardless of the angles, so the box always
        /// contains the arc but can be larger than it.
        /// </summary>
        public override float MinX { get { return _origin.X - _radius; } }
        public override float MaxX { get { return _origin.X + _radius; } }
        public override float MinY { get { return _origin.Y - _radius; } }
        public override float MaxY { get { return _origin.Y + _radius; } }
    }
}
