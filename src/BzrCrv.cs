using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// A cubic Bezier curve given by its four control points. CP1 is the forward (bow) end, or the
    /// upper end of a station curve. It is a struct, so an assignment copies the curve: the
    /// operators' snapshots and the best candidates they keep stay as they were when taken. The
    /// points are fields so that a single coordinate can be set, as in curve.CP2.X = 1.
    /// </summary>
    public struct BzrCrv
    {
        public Point3d CP1;
        public Point3d CP2;
        public Point3d CP3;
        public Point3d CP4;
    }
}
