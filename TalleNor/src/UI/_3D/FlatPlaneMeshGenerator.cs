/*
 * Builds a WPF quad mesh from four corner points held in settable properties. Each read of
 * Geometry creates a new MeshGeometry3D from the corners' current values, so corner changes show
 * up on the next read. DoubleSided adds back-facing triangles over the same four vertices.
 */
using System.Linq;
using System.Windows.Media.Media3D;

namespace TalleNor.UI._3D
{
    /// <summary>
    /// Generates a flat plane mesh from four corner points
    /// </summary>
    public class FlatPlaneMeshGenerator
    {
        /// <summary>
        /// Corners start at the origin until set; with all four at the origin the cross product
        /// used for the normal is the zero vector.
        /// </summary>
        private Point3D topleft = new Point3D();
        private Point3D topright = new Point3D();
        private Point3D bottomleft = new Point3D();
        private Point3D bottomright = new Point3D();
        private bool bdoublesided;

        public Point3D TopLeft
        {
            get { return topleft; }
            set { topleft = value; }
        }

        public Point3D TopRight
        {
            get { return topright; }
            set { topright = value; }
        }

        public Point3D BottomLeft
        {
            get { return bottomleft; }
            set { bottomleft = value; }
        }

        public Point3D BottomRight
        {
            get { return bottomright; }
            set { bottomright = value; }
        }

        public bool DoubleSided
        {
            get { return bdoublesided; }
            set { bdoublesided = value; }
        }

        /// <summary>
        /// The final output
        /// </summary>
        public System.Windows.Media.Media3D.MeshGeometry3D Geometry
        {
            get
            {
                var mesh = new System.Windows.Media.Media3D.MeshGeometry3D();

                // Corners are copied as vectors so they can serve, via vector plus origin point, as
                // positions.
                Vector3D p_topleft = new Vector3D(topleft.X, topleft.Y, topleft.Z);
                Vector3D p_topright = new Vector3D(topright.X, topright.Y, topright.Z);
                Vector3D p_bottomleft = new Vector3D(bottomleft.X, bottomleft.Y, bottomleft.Z);
                Vector3D p_bottomright = new Vector3D(bottomright.X, bottomright.Y, bottomright.Z);

                // Every vertex gets the plane's normal, perpendicular to it on the side that the
                // TL-BL-BR winding faces.
                Vector3D normal = Vector3D.CrossProduct(p_bottomleft - p_topleft, p_bottomright - p_topleft);
                // Example: TL (0,1,0), BL (0,0,0), BR (1,0,0) give (0,-1,0) x (1,-1,0) = (0,0,1).
                normal.Normalize();
                mesh.Normals.Add(normal);
                mesh.Normals.Add(normal);
                mesh.Normals.Add(normal);
                mesh.Normals.Add(normal);

                // Vertex indices follow insertion order: 0 TL, 1 TR, 2 BL, 3 BR. Normals and
                // TextureCoordinates are filled in the same order, so entry n of each belongs to
                // vertex n.
                mesh.Positions.Add(p_topleft + new Point3D());
                mesh.Positions.Add(p_topright + new Point3D());
                mesh.Positions.Add(p_bottomleft + new Point3D());
                mesh.Positions.Add(p_bottomright + new Point3D());

                // The texture's top-left maps to TL and its bottom-right to BR.
                mesh.TextureCoordinates.Add(new System.Windows.Point(0, 0));
                mesh.TextureCoordinates.Add(new System.Windows.Point(1, 0));
                mesh.TextureCoordinates.Add(new System.Windows.Point(0, 1));
                mesh.TextureCoordinates.Add(new System.Windows.Point(1, 1));

                // Two triangles, TL-BL-BR and TL-BR-TR, wound the same way, cover the quad along
                // the TL-BR diagonal.
                mesh.TriangleIndices.Add(0);
                mesh.TriangleIndices.Add(2);
                mesh.TriangleIndices.Add(3);
                mesh.TriangleIndices.Add(0);
                mesh.TriangleIndices.Add(3);
                mesh.TriangleIndices.Add(1);

                if (bdoublesided)
                {
                    // The same triangles with reversed winding, so the back side is also drawn;
                    // they reuse the front-facing normals.
                    mesh.TriangleIndices.Add(0);
                    mesh.TriangleIndices.Add(3);
                    mesh.TriangleIndices.Add(2);
                    mesh.TriangleIndices.Add(0);
                    mesh.TriangleIndices.Add(1);
                    mesh.TriangleIndices.Add(3);
                }

                return mesh;
            }
        }
    }
}
