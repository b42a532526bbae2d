using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// Helpers shared by the hull operators.
    /// </summary>
    static class My
    {
        /// <summary>
        /// Reads consecutive triples as X, Y, Z.
        /// </summary>
        public static List<Point3d> ConvertP3d(double[] PointArr)
        {
            List<Point3d> ptList = new List<Point3d>();
            for (int i = 0; i < PointArr.Length; i += 3)
                ptList.Add(new Point3d(PointArr[i], PointArr[i + 1], PointArr[i + 2]));
            return ptList;
        }

        /// <summary>
        /// The cubic through CP1..CP4: one Bezier span with the domain 0..1.
        /// </summary>
        public static NurbsCurve SetCurve(BzrCrv Line)
        {
            return Extensions.NurbsCurve(new List<Point3d> { Line.CP1, Line.CP2, Line.CP3, Line.CP4 }, 3, false);
        }

        /// <summary>
        /// The smallest radius of curvature over the domain 0..1, sampled every 0.001. A straight
        /// curve has no curvature, and its radius is positive infinity.
        /// </summary>
        public static double computeMinRadius(NurbsCurve curve)
        {
            double minRadius = double.PositiveInfinity;
            for (int i = 0; i <= 1000; i++)
                minRadius = Math.Min(minRadius, 1 / curve.CurvatureAt(i / 1000.0).Length);
            return minRadius;
        }

        /// <summary>
        /// The direction cosines of Pt1 - Pt2. Components within 1e-6 of zero are snapped to 0.
        /// </summary>
        public static Point3d ComputeAngle(Point3d Pt1, Point3d Pt2)
        {
            Vector3d Ver = Pt1 - Pt2;
            Ver.Unitize();
            for (int i = 0; i < 3; i++)
            {
                if (Ver[i] < 1e-06 && Ver[i] > -1e-06)
                    Ver[i] = 0.00;
            }
            return new Point3d(Ver);
        }

        /// <summary>
        /// The curve reflected in the plane X = 0, written over the control points of mirror.
        /// </summary>
        public static BzrCrv CreateMirrorCur(BzrCrv line, BzrCrv mirror)
        {
            mirror.CP1 = new Point3d(-line.CP1.X, line.CP1.Y, line.CP1.Z);
            mirror.CP2 = new Point3d(-line.CP2.X, line.CP2.Y, line.CP2.Z);
            mirror.CP3 = new Point3d(-line.CP3.X, line.CP3.Y, line.CP3.Z);
            mirror.CP4 = new Point3d(-line.CP4.X, line.CP4.Y, line.CP4.Z);
            return mirror;
        }

        /// <summary>
        /// Reflects CP2 and CP3 through the chord CP1-CP4, so a convex station curve becomes
        /// concave with the same end points, and rebuilds the mirror from it.
        /// </summary>
        public static void MoveCPs(ref BzrCrv curve, ref BzrCrv mirror)
        {
            curve.CP2 = ReflectThroughChord(curve.CP2, curve.CP1, curve.CP4);
            curve.CP3 = ReflectThroughChord(curve.CP3, curve.CP1, curve.CP4);
            mirror = CreateMirrorCur(curve, mirror);
        }

        private static Point3d ReflectThroughChord(Point3d pt, Point3d start, Point3d end)
        {
            Vector3d chord = end - start;
            chord.Unitize();
            Point3d foot = start + chord * ((pt - start) * chord);
            return foot + (foot - pt);
        }
    }
}
