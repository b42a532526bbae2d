/*
 * Reshapes the keel line by sliding its two inner control points along the lines they form with
 * the end points, until the value from My.computeMinRadius crosses m_amount. ApplyCurvature
 * records the starting angles and Z values of CP2 and CP3 once. Each pass then calls MoveSecondCPs
 * and MoveThirdCPs, which rebuild both points from those saved values and the running stepsize and
 * copy the new Y and Z into the two keel thickness curves. ApplyCurvature then passes the keel
 * line to My.SetCurve and My.computeMinRadius and compares that result with m_amount.
 */
using System;
using System.Collections.Generic;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace DorsaRex
{
    class ESKeelLineCurvature
    {

        /// <summary>
        /// stepsize is a cumulative Z offset. The angles and distances are set once per
        /// ApplyCurvature call, and the moves never update them.
        /// </summary>
        private double m_amount, stepsize, KLangleBw_CP1CP2, KLangleBw_CP3CP4, DistCP2Zaxis, DistCP3Zaxis = 0.0; 

        public BzrCrv m_ESkeelLine = new BzrCrv();
        public BzrCrv m_ESkeelThickness = new BzrCrv(); 
        public BzrCrv m_ESmirrorKeelThickness = new BzrCrv();      

        public ESKeelLineCurvature( double amount)
        {
            m_amount = amount;
        }

        ~ESKeelLineCurvature()
        {
        }

        /// <summary>
        /// curvature is the starting minimum radius. The first loop grows stepsize while the radius
        /// is below m_amount, and the second loop shrinks it while the radius is above. Returns
        /// false, with the curves as they came, if a growing step brings no gain in radius, false
        /// if CP2 would rise past CP1.Z, and true otherwise.
        /// </summary>
        public bool ApplyCurvature(ref BzrCrv ESkeelLine, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness, double curvature)
        {
            m_ESkeelLine = ESkeelLine;
            m_ESkeelThickness = ESkeelThickness;
            m_ESmirrorKeelThickness = ESmirrorKeelThickness;

            double maxCurvature = 0;
            BzrCrv oldKeelLine = m_ESkeelLine;
            BzrCrv oldKeelThickness = m_ESkeelThickness;
            BzrCrv oldmirrorKeelThickness = m_ESmirrorKeelThickness;

            // Adding 360 leaves sine and cosine unchanged, so the CP2 direction is the unit vector
            // from CP1 toward CP2. Adding 180 to the CP3 angle flips it, so that direction runs
            // from CP4 toward CP3.
            KLangleBw_CP1CP2 = 360 + Math.Atan2(m_ESkeelLine.CP2.Y - m_ESkeelLine.CP1.Y, m_ESkeelLine.CP2.Z - m_ESkeelLine.CP1.Z) * 57.295780490442965;
            KLangleBw_CP3CP4 = 180 + Math.Atan2(m_ESkeelLine.CP4.Y - m_ESkeelLine.CP3.Y, m_ESkeelLine.CP4.Z - m_ESkeelLine.CP3.Z) * 57.295780490442965;
            DistCP2Zaxis = m_ESkeelLine.CP2.Z;
            DistCP3Zaxis = m_ESkeelLine.CP3.Z;

            stepsize = 0.0;

            NurbsCurve nc = Extensions.NurbsCurve(new List<Point3d>(), 3, false);

            // stepsize changes only after a pass moves the points, so each pass applies the value
            // set by the pass before. The first pass uses 0 and the next 0.01, with CP2 lowered
            // and CP3 raised in Z by that amount.
            while (curvature < m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();
                ESkeelLine = m_ESkeelLine;
                ESkeelThickness = m_ESkeelThickness;
                ESmirrorKeelThickness = m_ESmirrorKeelThickness;

                stepsize = stepsize +0.01;

                nc = My.SetCurve(ESkeelLine);

                curvature = My.computeMinRadius(nc);

                // When a pass does not raise the radius above the best value seen so far, the
                // curves are restored and the search ends.
                if (curvature > maxCurvature)
                {
                    maxCurvature = curvature;
                }
                else
                {
                    ESkeelLine = oldKeelLine;
                    ESkeelThickness = oldKeelThickness;
                    ESmirrorKeelThickness = oldmirrorKeelThickness;
                    return false;
                }              

            }


            // Right after the first loop, the first pass here applies the stepsize one increment
            // past that loop's last move. Later passes step back by 0.01 each, and once stepsize
            // is negative, CP2 rises and CP3 drops. If curvature equals m_amount exactly, neither
            // loop runs.
            while (curvature > m_amount)
            {

                MoveSecondCPs();

                MoveThirdCPs();

                ESkeelLine = m_ESkeelLine;
                ESkeelThickness = m_ESkeelThickness;
                ESmirrorKeelThickness = m_ESmirrorKeelThickness;

                stepsize = stepsize - 0.01;

                // This tests the Z the next MoveSecondCPs would give CP2 and returns before that Z
                // would exceed CP1.Z; the ref parameters then hold the curves from the latest
                // move.
                if ((DistCP2Zaxis - stepsize) > (m_ESkeelLine.CP1.Z))
                {
                    return false;
                }
                 nc = My.SetCurve(ESkeelLine);

                curvature = My.computeMinRadius(nc);
            }

            return true;
        }

        
        private void MoveSecondCPs()
        { 
            Point3d l1 = new Point3d(0.0, Math.Sin(KLangleBw_CP1CP2 * 0.017453292519), Math.Cos(KLangleBw_CP1CP2 * 0.017453292519));
            // The plane is Z = starting CP2.Z - stepsize, and the line runs from CP1 toward the
            // starting CP2, so CP2 stays on that line with X at CP1.X. Example: CP1 (0,0,0),
            // starting CP2 (0,10,-5) and stepsize 0.5 give CP2 (0,11,-5.5).
            Point3d p3 = new Point3d(0.0, 0.0, DistCP2Zaxis - stepsize);
            Vector3d v3 = new Vector3d(0.0, 0.0, 1.0);
            Point3d p2 = new Point3d(m_ESkeelLine.CP1.X, m_ESkeelLine.CP1.Y, m_ESkeelLine.CP1.Z);
            Point3d l2 = new Point3d(m_ESkeelLine.CP1.X, (m_ESkeelLine.CP1.Y + l1.Y * 100), (m_ESkeelLine.CP1.Z + l1.Z * 100));

            Plane plane = new Plane(p3, v3);

            Point3d intersection_point = m_ESkeelLine.CP2;
            IntersectLinePlane.LinePlaneIntersection(p2, l2, plane, ref intersection_point);

            m_ESkeelLine.CP2.X = intersection_point.X;
            m_ESkeelLine.CP2.Y = intersection_point.Y;
            m_ESkeelLine.CP2.Z = intersection_point.Z;

            // Only Y and Z go to the thickness curves, so their CP2.X keeps its own value.
            m_ESkeelThickness.CP2.Y = intersection_point.Y;
            m_ESkeelThickness.CP2.Z = intersection_point.Z;

            m_ESmirrorKeelThickness.CP2.Y = intersection_point.Y;
            m_ESmirrorKeelThickness.CP2.Z = intersection_point.Z;
        }

        private void MoveThirdCPs()
        {
            Point3d l1 = new Point3d(0.0, Math.Sin(KLangleBw_CP3CP4 * 0.017453292519), Math.Cos(KLangleBw_CP3CP4 * 0.017453292519));
            // This mirrors MoveSecondCPs from the other end: the line runs from CP4 toward CP3,
            // and the plane Z is raised, not lowered, by stepsize.
            Point3d p3 = new Point3d(0.0, 0.0, DistCP3Zaxis + stepsize);
            Vector3d v3 = new Vector3d(0.0, 0.0, 1.0);
            Point3d p2 = new Point3d(m_ESkeelLine.CP4.X, m_ESkeelLine.CP4.Y, m_ESkeelLine.CP4.Z);
            Point3d l2 = new Point3d(m_ESkeelLine.CP4.X, (m_ESkeelLine.CP4.Y + (l1.Y) * 100), (m_ESkeelLine.CP4.Z + (l1.Z) * 100));

            Plane plane = new Plane(p3, v3);

            Point3d intersection_point = m_ESkeelLine.CP3;
            IntersectLinePlane.LinePlaneIntersection(p2, l2, plane, ref intersection_point);

            m_ESkeelLine.CP3.X = intersection_point.X;
            m_ESkeelLine.CP3.Y = intersection_point.Y;
            m_ESkeelLine.CP3.Z = intersection_point.Z;

            m_ESkeelThickness.CP3.Y = intersection_point.Y;
            m_ESkeelThickness.CP3.Z = intersection_point.Z;

            m_ESmirrorKeelThickness.CP3.Y = intersection_point.Y;
            m_ESmirrorKeelThickness.CP3.Z = intersection_point.Z;
        }

    }
}
