/*
 * Builds a six-sided mesh from eight settable corner points, which by default form a unit cube
 * centred on the origin. Each face property gives four corners to a new FlatPlaneMeshGenerator as
 * top-left, top-right, bottom-left and bottom-right, seen from outside that face. Geometry merges
 * all six faces into one mesh. Every corner is shared by three faces, so moving one reshapes all
 * three, and the corners need not form a cube.
 */
using System.Windows.Media.Media3D;
using TalleNor.Extension._3D;

namespace TalleNor.UI._3D
{
    public class HexahedronMeshGenerator
    {
        /// <summary>
        /// Front corners lie at z = 0.5 and back corners at z = -0.5; x and y run from -0.5 to 0.5.
        /// </summary>
        private Point3D fronttopleft = new Point3D(-0.5, 0.5, 0.5);
        public Point3D FrontTopLeft
        {
            get { return fronttopleft; }
            set { fronttopleft = value; }
        }

        private Point3D fronttopright = new Point3D(0.5, 0.5, 0.5);
        public Point3D FrontTopRight
        {
            get { return fronttopright; }
            set { fronttopright = value; }
        }

        private Point3D frontbottomleft = new Point3D(-0.5, -0.5, 0.5);
        public Point3D FrontBottomLeft
        {
            get { return frontbottomleft; }
            set { frontbottomleft = value; }
        }

        private Point3D frontbottomright = new Point3D(0.5, -0.5, 0.5);
        public Point3D FrontBottomRight
        {
            get { return frontbottomright; }
            set { frontbottomright = value; }
        }


        private Point3D backtopleft = new Point3D(-0.5, 0.5, -0.5);
        public Point3D BackTopLeft
        {
            get { return backtopleft; }
            set { backtopleft = value; }
        }

        private Point3D backtopright = new Point3D(0.5, 0.5, -0.5);
        public Point3D BackTopRight
        {
            get { return backtopright; }
            set { backtopright = value; }
        }

        private Point3D backbottomleft = new Point3D(-0.5, -0.5, -0.5);
        public Point3D BackBottomLeft
        {
            get { return backbottomleft; }
            set { backbottomleft = value; }
        }

        private Point3D backbottomright = new Point3D(0.5, -0.5, -0.5);
        public Point3D BackBottomRight
        {
            get { return backbottomright; }
            set { backbottomright = value; }
        }

        /// <summary>
        /// Passed on to each face's generator.
        /// </summary>
        private bool bDoublesided = false;

        public bool DoubleSided
        {
            get { return bDoublesided; }
            set { bDoublesided = value; }
        }

        /// <summary>
        /// A new mesh is built on each read, so later changes to the corners or DoubleSided appear
        /// only in meshes read afterwards.
        /// </summary>
        public MeshGeometry3D FrontGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                g.TopLeft = fronttopleft;
                g.TopRight = fronttopright;
                g.BottomLeft = frontbottomleft;
                g.BottomRight = frontbottomright;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D BackGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                // Seen from behind, looking toward +z, the +x side is on the viewer's left, so the
                // right-hand corners fill the left-hand slots.
                g.TopLeft = backtopright;
                g.TopRight = backtopleft;
                g.BottomLeft = backbottomright;
                g.BottomRight = backbottomleft;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D TopGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                // Seen from above, the back edge is at the top and the front edge at the bottom.
                g.TopLeft = backtopleft;
                g.TopRight = backtopright;
                g.BottomLeft = fronttopleft;
                g.BottomRight = fronttopright;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D BottomGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                // Seen from below, the front edge is at the top.
                g.TopLeft = frontbottomleft;
                g.TopRight = frontbottomright;
                g.BottomLeft = backbottomleft;
                g.BottomRight = backbottomright;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D LeftGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                // Seen from the -x side, back corners are on the left and front corners on the
                // right.
                g.TopLeft = backtopleft;
                g.TopRight = fronttopleft;
                g.BottomLeft = backbottomleft;
                g.BottomRight = frontbottomleft;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D RightGeometry
        {
            get
            {
                FlatPlaneMeshGenerator g = new FlatPlaneMeshGenerator();
                // Seen from the +x side, front corners are on the left and back corners on the
                // right.
                g.TopLeft = fronttopright;
                g.TopRight = backtopright;
                g.BottomLeft = frontbottomright;
                g.BottomRight = backbottomright;
                g.DoubleSided = bDoublesided;

                return g.Geometry;
            }
        }

        public MeshGeometry3D Geometry
        {
            get
            {
                // Each face getter runs once per read, so every read of Geometry builds six fresh
                // meshes and merges them in this order.
                return FrontGeometry.Merge(TopGeometry).Merge(LeftGeometry).Merge(RightGeometry).Merge(BottomGeometry).Merge(BackGeometry);
            }
        }
    }
}
