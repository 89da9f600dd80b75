/*
 * Builds the mesh of a ring-shaped cylinder wall around Center, Radius out and Height above and
 * below it, split into Steps segments. The properties only store values, and each read of Geometry
 * builds a new mesh from them.
 */
using System;
using System.Windows.Media.Media3D;
using System.Windows;

namespace TalleNor.UI._3D
{
    public class RingGeometryGenerator
    {
        public Point3D Center
        {
            get { return center; }
            set { center = value; }

            
        }

        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        public int Steps
        {
            get { return steps; }
            set { steps = value; }
        }

        public MeshGeometry3D Geometry
        {
            get
            {
                // Steps must be positive; zero or less gives no triangles.
                double da = 2 * Math.PI / steps;
                double a = Math.PI;
                MeshGeometry3D geometry = new MeshGeometry3D();
                // Runs Steps+1 times, so the last pair repeats the first position at u = 1 and
                // closes the texture seam; vertex 2k is the top and 2k+1 the bottom of column k.
                for (int i = 0; i <= steps; i++)
                {
                    double x = radius * Math.Cos(a);
                    double z = radius * Math.Sin(a);
                    double u = (double)i / steps;

                    // The unnormalized offset from Center serves as both the normal and the
                    // position.
                    Vector3D normal = new Vector3D(x, height, z);
                    geometry.Normals.Add(normal);
                    geometry.Positions.Add(normal + center);
                    geometry.TextureCoordinates.Add(new Point(u, 0));


                    normal = new Vector3D(x, -height, z);
                    geometry.Normals.Add(normal);
                    geometry.Positions.Add(normal + center);
                    geometry.TextureCoordinates.Add(new Point(u, 1));
                    a -= da;
                }

                // Two triangles join columns k and k+1, and the next loop repeats them with
                // reversed winding so both sides show. Steps = 4 gives 10 vertices and 16
                // triangles.
                for (int i = 0; i < steps * 2; i += 2)
                {
                    geometry.TriangleIndices.Add(i + 0);
                    geometry.TriangleIndices.Add(i + 3);
                    geometry.TriangleIndices.Add(i + 1);


                    geometry.TriangleIndices.Add(i + 0);
                    geometry.TriangleIndices.Add(i + 2);
                    geometry.TriangleIndices.Add(i + 3);
                }

                for (int i = 0; i < steps * 2; i+= 2)
                {
                    geometry.TriangleIndices.Add(i + 0);
                    geometry.TriangleIndices.Add(i + 1);
                    geometry.TriangleIndices.Add(i + 3);

                    geometry.TriangleIndices.Add(i);
                    geometry.TriangleIndices.Add(i + 3);
                    geometry.TriangleIndices.Add(i + 2);
                }
                return geometry;
            }
        }

        private Point3D center = new Point3D(0, 0, 0);
        private double radius = 1;
        private double height = 1;
        private int steps = 10;
    }
}
