/*
 * Moves CP2 and CP3 of a four-point curve and its mirror until the value My.computeMinRadius
 * returns for the curve meets m_amount. ApplyCurS1C1 stores the curves, the CP1-to-CP2 and
 * CP4-to-CP3 directions and the starting CP2 and CP3 coordinates in fields. It then loops:
 * MoveSecondCPs and MoveThirdCPs slide the points along those fixed directions onto planes of
 * constant Y offset by stepsize, and the curve is rebuilt with My.SetCurve and measured again.
 * stepsize rises by 0.01 while the value is below m_amount and falls by 0.01 while above. The move
 * methods read fields that only ApplyCurS1C1 sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;


namespace DorsaRex
{

    /// <summary>
    /// An instance keeps its fields between calls, and each ApplyCurS1C1 call resets every field
    /// except m_amount before moving anything.
    /// </summary>
    internal class ESstationCurvatureC1
    {
        BzrCrv m_ESstation1curve1;
        BzrCrv m_ESstation1curve2;
        BzrCrv m_ESmirrorstation1curve1;
        BzrCrv m_ESmirrorstation1curve2;
        double m_amount;

        /// <summary>
        /// Per-call state read by the move methods: stepsize offsets the CP2 and CP3 planes, the
        /// angles are XY directions in degrees, and the Dist fields are curve1's starting CP2 and
        /// CP3 coordinates.
        /// </summary>
        double stepsize, SCangleBw_CP1CP2, SCangleBw_CP1CP2_mirror, SCangleBw_CP3CP4, SCangleBw_CP3CP4_mirror, DistCP2Zaxis, DistCP3Zaxis, DistCP2Yaxis, DistCP3Yaxis;


        public ESstationCurvatureC1(double amount)
        {
            m_ESstation1curve2 = new BzrCrv();
            m_ESmirrorstation1curve1 = new BzrCrv();
            m_ESmirrorstation1curve2 = new BzrCrv();
            m_amount = amount;
        }


        ~ESstationCurvatureC1()
        {
        }


        /// <summary>
        /// The curvature argument is the curve's current minimum radius and picks the loop that
        /// runs first. Returns false, with the curves as they came, when a rising step brings no
        /// gain in radius, and false when the downward pass carries the CP2 plane above Y = 0.
        /// </summary>
        public bool ApplyCurS1C1(ref BzrCrv ESstation1curve1, 
                                 ref BzrCrv ESstation1curve2, 
                                 ref BzrCrv ESmirrorstation1curve1, 
                                 ref BzrCrv ESmirrorstation1curve2,
                                 double curvature)
        {
            // curve2 and its mirror are stored and handed back but never moved in this class.
            this.m_ESstation1curve1 = ESstation1curve1;
            this.m_ESstation1curve2 = ESstation1curve2;
            this.m_ESmirrorstation1curve1 = ESmirrorstation1curve1;
            this.m_ESmirrorstation1curve2 = ESmirrorstation1curve2;

            BzrCrv ESstation1curve1_temp1 = this.m_ESstation1curve1;
            BzrCrv ESstation1curve1_temp2 = this.m_ESmirrorstation1curve1;

            // Degrees from CP1 to CP2; the added 360 leaves cos and sin unchanged. Example: CP1
            // (0,0) and CP2 (1,1) give 45 + 360 = 405, with cosine and sine about 0.707.
            SCangleBw_CP1CP2 = 360.0 + Math.Atan2(this.m_ESstation1curve1.CP2.Y - this.m_ESstation1curve1.CP1.Y, 
                                                  this.m_ESstation1curve1.CP2.X - this.m_ESstation1curve1.CP1.X) * 57.295780490442965;
            // Adding 180 reverses the CP3-to-CP4 direction, giving the way from CP4 towards CP3.
            // Example: CP3 (2,1) and CP4 (3,0) give −45 + 180 = 135, pointing up and left from
            // CP4.
            SCangleBw_CP3CP4 = 180.0 + Math.Atan2(this.m_ESstation1curve1.CP4.Y - this.m_ESstation1curve1.CP3.Y, 
                                                  this.m_ESstation1curve1.CP4.X - this.m_ESstation1curve1.CP3.X) * 57.295780490442965;

            SCangleBw_CP1CP2_mirror = 360.0 + Math.Atan2(this.m_ESmirrorstation1curve1.CP2.Y - this.m_ESmirrorstation1curve1.CP1.Y, 
                                                         this.m_ESmirrorstation1curve1.CP2.X - this.m_ESmirrorstation1curve1.CP1.X) * 57.295780490442965;
            SCangleBw_CP3CP4_mirror = 180.0 + Math.Atan2(this.m_ESmirrorstation1curve1.CP4.Y - this.m_ESmirrorstation1curve1.CP3.Y, 
                                                         this.m_ESmirrorstation1curve1.CP4.X - this.m_ESmirrorstation1curve1.CP3.X) * 57.295780490442965;

            // A positive stepsize lowers the CP2 plane and raises the CP3 plane. The Z values do
            // not shift planes whose normal is the Y axis.
            DistCP2Yaxis = ESstation1curve1.CP2.Y;
            DistCP3Yaxis = ESstation1curve1.CP3.Y;
            DistCP2Zaxis = ESstation1curve1.CP2.Z;
            DistCP3Zaxis = ESstation1curve1.CP3.Z;
            
            // The first move uses stepsize 0, which puts CP2 and CP3 on planes at their own
            // starting heights.
            stepsize = 0 ;
            double curvature_temp3 = 0.0;
            NurbsCurve Crvstation = Extensions.NurbsCurve(new List<Point3d>(), 3, false);
            
            // With m_amount 5, values 4, 4.6, 4.6 end in the no-gain exit, while 4 then 5.2 passes
            // on to the falling loop. As curvature_temp3 starts at 0, a first value of 0 or less
            // also takes that exit.
            while (curvature < m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                // The ref arguments are refreshed each step so the caller sees the latest control
                // points.
                ESstation1curve1 = this.m_ESstation1curve1;
                ESstation1curve2 = this.m_ESstation1curve2;
                ESmirrorstation1curve1 = this.m_ESmirrorstation1curve1;
                ESmirrorstation1curve2 = this.m_ESmirrorstation1curve2;

                stepsize = stepsize + 0.01;
                Crvstation = My.SetCurve(ESstation1curve1);
                curvature = My.computeMinRadius(Crvstation);
                // curvature_temp3 records the best radius so far. If a step gives no gain, the
                // snapshots are put back and the search ends.
                if (curvature - curvature_temp3 > 0) curvature_temp3 = curvature;
                else
                {
                    this.m_ESstation1curve1 = ESstation1curve1_temp1;
                    this.m_ESmirrorstation1curve1 = ESstation1curve1_temp2;
                    ESstation1curve1 = ESstation1curve1_temp1;
                    ESmirrorstation1curve1 = ESstation1curve1_temp2;
                    return false;
                }
            }
            // Reached when the value starts above m_amount or the rising loop went past it. A
            // value equal to m_amount skips both loops and returns true with the arguments
            // untouched. stepsize may go below 0 here.
            while (curvature > m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                ESstation1curve1 = this.m_ESstation1curve1;
                ESstation1curve2 = this.m_ESstation1curve2;
                ESmirrorstation1curve1 = this.m_ESmirrorstation1curve1;
                ESmirrorstation1curve2 = this.m_ESmirrorstation1curve2;

                // The move above used stepsize before this decrement, so the curve measured below
                // sits 0.01 further along than the value checked next.
                stepsize = stepsize - 0.01;
                // No snapshots are restored on this exit. With DistCP2Yaxis at −0.05, it fires
                // once stepsize drops below −0.05.
                if (DistCP2Yaxis - stepsize > 0) return false;

                Crvstation = My.SetCurve(ESstation1curve1);
                curvature = My.computeMinRadius(Crvstation);
            }
            
            return true;
        }

        /// <summary>
        /// CP2 of curve1, then of its mirror, goes where a line from CP1 along the stored direction
        /// meets the plane Y = DistCP2Yaxis − stepsize. The mirror uses curve1's height, so both
        /// points share one plane.
        /// </summary>
        private void MoveSecondCPs()
        {
            Point3d Direction1 = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d Origin1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d vector31 = new Vector3d(0.0, 1.0, 0.0);
            Point3d interPoint3d = m_ESstation1curve1.CP2;

            Point3d P1 = new Point3d(m_ESstation1curve1.CP1.X, m_ESstation1curve1.CP1.Y, m_ESstation1curve1.CP1.Z);
            // The direction is a unit vector with Z 0, so this point lies 100 units from CP1 at
            // CP1.Z.
            Point3d P2 = new Point3d(m_ESstation1curve1.CP1.X + Direction1.X * 100, m_ESstation1curve1.CP1.Y + Direction1.Y * 100, m_ESstation1curve1.CP1.Z + Direction1.Z * 100);
            Plane plane1 = new Plane(Origin1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1, P2, plane1, ref interPoint3d);

            m_ESstation1curve1.CP2.X = interPoint3d.X;
            m_ESstation1curve1.CP2.Y = interPoint3d.Y;
            m_ESstation1curve1.CP2.Z = interPoint3d.Z;

            Point3d Direction1_m1 = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d Origin1_m1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d interPoint3d_m1 = m_ESmirrorstation1curve1.CP2;

            Point3d P1_m1 = new Point3d(m_ESmirrorstation1curve1.CP1.X, m_ESmirrorstation1curve1.CP1.Y, m_ESmirrorstation1curve1.CP1.Z);
            Point3d P2_m1 = new Point3d(m_ESmirrorstation1curve1.CP1.X + Direction1_m1.X * 100, m_ESmirrorstation1curve1.CP1.Y + Direction1_m1.Y * 100, m_ESmirrorstation1curve1.CP1.Z + Direction1_m1.Z * 100);
            Plane plane1_m1 = new Plane(Origin1_m1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1_m1, P2_m1, plane1_m1, ref interPoint3d_m1);

            m_ESmirrorstation1curve1.CP2.X = interPoint3d_m1.X;
            m_ESmirrorstation1curve1.CP2.Y = interPoint3d_m1.Y;
            m_ESmirrorstation1curve1.CP2.Z = interPoint3d_m1.Z;
        }

        /// <summary>
        /// Same steps for CP3, using a line from CP4 and the plane Y = DistCP3Yaxis + stepsize. It
        /// reads CP4 and writes CP3 only, while MoveSecondCPs reads CP1 and writes CP2 only, so
        /// their order does not matter.
        /// </summary>
        private void MoveThirdCPs()
        {

            Point3d Direction2 = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d Origin2 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d vector32 = new Vector3d(0.0, 1.0, 0.0);
            Point3d interPoint3d1 = m_ESstation1curve1.CP3;

            Point3d P3 = new Point3d(m_ESstation1curve1.CP4.X, m_ESstation1curve1.CP4.Y, m_ESstation1curve1.CP4.Z);
            Point3d P4 = new Point3d(m_ESstation1curve1.CP4.X + Direction2.X * 100, m_ESstation1curve1.CP4.Y + Direction2.Y * 100, m_ESstation1curve1.CP4.Z + Direction2.Z * 100);
            Plane plane2 = new Plane(Origin2, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3, P4, plane2, ref interPoint3d1);
            

            m_ESstation1curve1.CP3.X = interPoint3d1.X;
            m_ESstation1curve1.CP3.Y = interPoint3d1.Y;
            m_ESstation1curve1.CP3.Z = interPoint3d1.Z;

            Point3d Direction2_m1 = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d Origin2_m1 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d interPoint3d1_m1 = m_ESmirrorstation1curve1.CP3;

            Point3d P3_m1 = new Point3d(m_ESmirrorstation1curve1.CP4.X, m_ESmirrorstation1curve1.CP4.Y, m_ESmirrorstation1curve1.CP4.Z);
            Point3d P4_m1 = new Point3d(m_ESmirrorstation1curve1.CP4.X + Direction2_m1.X * 100, m_ESmirrorstation1curve1.CP4.Y + Direction2_m1.Y * 100, m_ESmirrorstation1curve1.CP4.Z + Direction2_m1.Z * 100);
            Plane plane2_m1 = new Plane(Origin2_m1, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3_m1, P4_m1, plane2_m1, ref interPoint3d1_m1);
            
            m_ESmirrorstation1curve1.CP3.X = interPoint3d1_m1.X;
            m_ESmirrorstation1curve1.CP3.Y = interPoint3d1_m1.Y;
            m_ESmirrorstation1curve1.CP3.Z = interPoint3d1_m1.Z;
            
        }

        /// <summary>
        /// Returns the point IntersectLine.Intersect writes for two lines: one from CP1 along
        /// My.ComputeAngle(CP2, CP1) and one from CP4 along My.ComputeAngle(CP3, CP4), each vector
        /// scaled by 1000. If nothing is written, the default Point3d (0, 0, 0) comes back.
        /// </summary>
        private Point3d ConputInterPoint3d(BzrCrv Pt)
        {
            Point3d vec1 = default;
            Point3d vec2 = default;

            vec1 = My.ComputeAngle(Pt.CP2, Pt.CP1);
            vec2 = My.ComputeAngle(Pt.CP3, Pt.CP4);

            Point3d P1 = new Point3d(Pt.CP1.X, Pt.CP1.Y, Pt.CP1.Z);
            Point3d P2 = new Point3d(Pt.CP1.X + vec1.X * 1000, Pt.CP1.Y + vec1.Y * 1000, Pt.CP1.Z + vec1.Z * 1000);
            Point3d P3 = new Point3d(Pt.CP4.X, Pt.CP4.Y, Pt.CP4.Z);
            Point3d P4 = new Point3d(Pt.CP4.X + vec2.X * 1000, Pt.CP4.Y + vec2.Y * 1000, Pt.CP4.Z + vec2.Z * 1000);

            Point3d interPoint3d = default;
            IntersectLine.Intersect(P1, P2, P3, P4, ref interPoint3d);
            return interPoint3d;
        }
    }
}
