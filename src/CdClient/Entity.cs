using System.Drawing;

namespace Com.Rennoren.CdClient
{
    /// <summary>
    /// Each entity tags itself with one of these values in its constructor; Type exposes that tag.
    /// </summary>
    public enum EntityType
    {
        Line,
        Arc,
        Circle,
        Point
    }

    /// <summary>
    /// Base class for all the entities that we're supporting.
    /// </summary>
    public abstract class Entity
    {
        /// <summary>
        /// Derived constructors must set the type, name and colour. The string constructors take
        /// the name from tokens[1].
        /// </summary>
        protected EntityType EntityType;
        protected string EntityName;
        protected Color EntityColor;
        /// <summary>
        /// This default is very thin and sets the pen width passed to GDI+ in world units; change
        /// it through LineWidth.
        /// </summary>
        protected float LineThickness = 0.0001f;
        public bool IsAlreadySelected = false;

        public string Name { get { return EntityName; } }

        public EntityType Type { get { return this.EntityType; } }

        public Color Color
        {
            get { return EntityColor; }
            set { EntityColor = value; }
        }

        public float LineWidth
        {
            get { return this.LineThickness; }
            set { this.LineThickness = value; }
        }

        /// <summary>
        /// Draw the entity, using the entity passed as parameter.
        /// </summary>
        /// <remarks>
        /// <param name="gfx">The graphics object that represents the window to receive the drawing.</param>
        /// </remarks>
        public abstract void Draw(Graphics gfx);

        /// <summary>
        /// Draw the entity with a given color.
        /// </summary>
        /// <remarks>
        /// <param name="gfx">The graphics object that represents the window to receive the drawing.</param>
        /// <param name="color">The color to use to draw the line</param>
        /// </remarks>
        public abstract void Draw(Graphics gfx, Color color);

        /// <summary>
        /// Calculate the distance from the source point to the closest point on this entity.
        /// </summary>
        /// <param name="srcPoint">The source point.</param>
        /// <param name="pointOnLine">The point on the line that was closest to the source point.</param>
        /// <returns>Closest distance from the source point to a point on this entity.</returns>
        public abstract float DistanceTo(PointF srcPoint, out PointF pointOnLine);

        public abstract float MinX { get; }
        public abstract float MaxX { get; }
        public abstract float MinY { get; }
        public abstract float MaxY { get; }
    }
}
