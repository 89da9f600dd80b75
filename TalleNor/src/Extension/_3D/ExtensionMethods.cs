using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TalleNor.Extension._3D
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns a new mesh holding the first mesh followed by the second; the second mesh's
        /// triangle indices are shifted past the first mesh's positions so that each keeps its own
        /// vertices.
        /// </summary>
        public static MeshGeometry3D Merge(this MeshGeometry3D M1, MeshGeometry3D M2)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            Point3DCollection positions = new Point3DCollection(M1.Positions);
            Vector3DCollection normals = new Vector3DCollection(M1.Normals);
            PointCollection textureCoordinates = new PointCollection(M1.TextureCoordinates);
            Int32Collection triangleIndices = new Int32Collection(M1.TriangleIndices);

            int offset = M1.Positions.Count;
            foreach (Point3D p in M2.Positions)
                positions.Add(p);
            foreach (Vector3D n in M2.Normals)
                normals.Add(n);
            foreach (System.Windows.Point t in M2.TextureCoordinates)
                textureCoordinates.Add(t);
            foreach (int i in M2.TriangleIndices)
                triangleIndices.Add(i + offset);

            mesh.Positions = positions;
            mesh.Normals = normals;
            mesh.TextureCoordinates = textureCoordinates;
            mesh.TriangleIndices = triangleIndices;
            return mesh;
        }
    }
}
