/*
 * Reads an entity file named on the command line, prints each entity's bounds, finds the entity
 * nearest a target point, and draws every entity into a square PNG with the nearest one in red. A
 * single pass over the entities grows a shared bounding box and tracks the nearest entity. A
 * second pass draws through a transform built from that box. The exit code is 2 for the wrong
 * number of arguments, 1 when no entities were read, and 0 once the image is saved.
 */
using System;
using System.Drawing;
using System.Globalization;
using Com.Rennoren.CdClient;
using Com.Rennoren.FileUtils;
using Com.Rennoren.NetUtils;

namespace Com.Rennoren.Example
{
    /// <summary>
    /// Loads an entity file, finds the entity nearest to a point and draws them all to a PNG.
    /// Usage: Example.exe FILE X Y OUT.png
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: Example.exe FILE X Y OUT.png");
                return 2;
            }
            EntityFile file = new EntityFile(args[0]);
            Console.WriteLine("File {0}, header \"{1}\", count {2}", file.Name, file.Header, file.Count);
            // EntityList is null when the file is not read at all, so both the null and the empty
            // case stop here, and the nearest-entity code below can count on at least one entity.
            if (file.EntityList == null || file.EntityList.Count == 0)
            {
                Console.WriteLine("No entities were read.");
                return 1;
            }

            // Invariant culture makes "1.5" parse the same way on machines whose culture uses a
            // comma as the decimal separator.
            PointF target = new PointF(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture));
            Entity nearest = null;
            PointF nearestPoint = PointF.Empty;
            float nearestDistance = float.MaxValue;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Entity entity in file.EntityList)
            {
                Console.WriteLine("{0} {1}: x {2} to {3}, y {4} to {5}", entity.Type, entity.Name, entity.MinX, entity.MaxX, entity.MinY, entity.MaxY);
                minX = Math.Min(minX, entity.MinX);
                maxX = Math.Max(maxX, entity.MaxX);
                minY = Math.Min(minY, entity.MinY);
                maxY = Math.Max(maxY, entity.MaxY);
                PointF point;
                float distance = entity.DistanceTo(target, out point);
                // Strict less-than keeps the first entity among equal distances.
                if (distance < nearestDistance)
                {
                    nearest = entity;
                    nearestDistance = distance;
                    nearestPoint = point;
                }
            }
            Console.WriteLine("Nearest to ({0}, {1}): {2} at distance {3:F3}, point ({4:F3}, {5:F3})",
                target.X, target.Y, nearest.Name, nearestDistance, nearestPoint.X, nearestPoint.Y);

            const int size = 800, margin = 20;
            // Pixels per world unit, chosen so the larger extent fills the 760 pixels inside the
            // margins; for extents 0..4 by 0..2 that is 760 / 4 = 190. The 1e-3 floor avoids
            // dividing by zero when every entity sits on one point.
            float scale = (size - 2 * margin) / Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-3f);
            using (Bitmap bitmap = new Bitmap(size, size))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // World Y points up: flip it so the drawing is not upside down.
                g.TranslateTransform(margin, size - margin);
                g.ScaleTransform(scale, -scale);
                // Points go through these transforms last-first, so (minX, minY) lands on pixel
                // (20, 780).
                g.TranslateTransform(-minX, -minY);
                foreach (Entity entity in file.EntityList)
                {
                    if (entity == nearest)
                    {
                        entity.Draw(g, Color.Red);
                    }
                    else
                    {
                        entity.Draw(g);
                    }
                }
                bitmap.Save(args[3], System.Drawing.Imaging.ImageFormat.Png);
            }
            Console.WriteLine("Saved {0}", args[3]);
            Console.WriteLine("Preferred local IP: {0}", IPHelper.GetPreferredLocalIp());
            return 0;
        }
    }
}
