/*
 * Moves CP2 and CP3 of a four-point curve and its mirror until the value My.computeMinRadius
 * returns for the curve meets m_amount. ApplyCurS2C1 captures the fixed CP1-to-CP2 and CP4-to-CP3
 * directions and the starting CP2 and CP3 coordinates in fields. MoveSecondCPs and MoveThirdCPs
 * then place the points on those lines at planes of constant Y set by stepsize, and My.SetCurve
 * rebuilds the curve for each measurement. stepsize rises by 0.01 per step while the value is
 * below m_amount and falls by 0.01 while above.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;


namespace DorsaRex
{
    /// <summary>
    /// State lives in fields because the move methods take no parameters, and ApplyCurS2C1 resets
    /// all but m_amount on each call.
    /// </summary>
    internal class MBSstationCurvatureC1
    {
        double m_amount;
        /// <summary>
        /// Offset of the CP2 and CP3 planes from their starting heights; it may become negative in
        /// the falling loop.
        /// </summary>
        double stepsize;
        BzrCrv m_MBSstation1curve1;
        BzrCrv m_MBSmirrorstation1curve1;
        /// <summary>
        /// Directions in degrees in the XY plane, captured once per call so the points move along
        /// straight lines that stay fixed for the whole search.
        /// </summary>
        double SCangleBw_CP1CP2, SCangleBw_CP1CP2_mirror;
        double SCangleBw_CP3CP4, SCangleBw_CP3CP4_mirror;
        double DistCP2Zaxis, DistCP3Zaxis;
        double DistCP2Yaxis, DistCP3Yaxis;



        public MBSstationCurvatureC1(double amount)
        {
            m_MBSstation1curve1 = default;
            m_MBSmirrorstation1curve1 = default;
            m_amount = amount;
        }


        ~MBSstationCurvatureC1()
        {
        }



        /// <summary>
        /// Returns true if the falling loop ends or the rising loop reaches m_amount exactly. A
        /// starting value equal to m_amount returns true without touching the arguments.
        /// </summary>
        public bool ApplyCurS2C1(ref BzrCrv MBSstation1curve1, ref BzrCrv MBSmirrorstation1curve1, double curvature)
        {
            
            this.m_MBSstation1curve1 = MBSstation1curve1;
            this.m_MBSmirrorstation1curve1 = MBSmirrorstation1curve1;
            
            // Best value seen in the rising loop. It starts at 0, so the first step counts as a
            // gain only if its value is above 0.
            double curvature_temp3 = 0.0;
            // These curves are put back on the no-gain exit.
            BzrCrv MBSstation1curve1_temp1 = this.m_MBSstation1curve1;
            BzrCrv MBSstation1curve1_temp2 = this.m_MBSmirrorstation1curve1;

            // Example: CP1 (1,1) and CP2 (1,3) give 90 + 360 = 450 degrees. cos 450° is 0 and sin
            // 450° is 1, so the line out of CP1 points along +Y.
            SCangleBw_CP1CP2 = 360.0 + Math.Atan2(this.m_MBSstation1curve1.CP2.Y - this.m_MBSstation1curve1.CP1.Y, 
                                                  this.m_MBSstation1curve1.CP2.X - this.m_MBSstation1curve1.CP1.X) * 57.295780490442965;
            // The 180 reverses the CP3-to-CP4 direction, so the line from CP4 runs towards CP3.
            SCangleBw_CP3CP4 = 180.0 + Math.Atan2(this.m_MBSstation1curve1.CP4.Y - this.m_MBSstation1curve1.CP3.Y,
                                                  this.m_MBSstation1curve1.CP4.X - this.m_MBSstation1curve1.CP3.X) * 57.295780490442965;

            SCangleBw_CP1CP2_mirror = 360.0 + Math.Atan2(this.m_MBSmirrorstation1curve1.CP2.Y - this.m_MBSmirrorstation1curve1.CP1.Y, 
                                                         this.m_MBSmirrorstation1curve1.CP2.X - this.m_MBSmirrorstation1curve1.CP1.X) * 57.295780490442965;
            SCangleBw_CP3CP4_mirror = 180.0 + Math.Atan2(this.m_MBSmirrorstation1curve1.CP4.Y - this.m_MBSmirrorstation1curve1.CP3.Y,
                                                         this.m_MBSmirrorstation1curve1.CP4.X - this.m_MBSmirrorstation1curve1.CP3.X) * 57.295780490442965;

            // Main-curve heights; the mirror's CP2 and CP3 are placed on planes at these same
            // heights.
            DistCP2Yaxis = this.m_MBSstation1curve1.CP2.Y;
            DistCP3Yaxis = this.m_MBSstation1curve1.CP3.Y;
            DistCP2Zaxis = this.m_MBSstation1curve1.CP2.Z;
            DistCP3Zaxis = this.m_MBSstation1curve1.CP3.Z;
            
            // Moves come before each stepsize change, so the first step places the points with
            // stepsize 0.
            stepsize = 0;
            NurbsCurve Crvstation = Extensions.NurbsCurve(new List<Point3d>(), 3, false);
            
            // With m_amount 3, values 2, 2.5, 2.4 hit the no-gain exit on the third step, while 2
            // then 3.4 passes to the falling loop.
            while (curvature < m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                MBSstation1curve1 = this.m_MBSstation1curve1;
                MBSmirrorstation1curve1 = this.m_MBSmirrorstation1curve1;

                stepsize = stepsize + 0.01;
                Crvstation = My.SetCurve(MBSstation1curve1);
                curvature = My.computeMinRadius(Crvstation);
                if (curvature - curvature_temp3 > 0) curvature_temp3 = curvature;
                else
                {
                    // The fields and the caller's curves are put back.
                    this.m_MBSstation1curve1 = MBSstation1curve1_temp1;
                    this.m_MBSmirrorstation1curve1 = MBSstation1curve1_temp2;
                    MBSstation1curve1 = MBSstation1curve1_temp1;
                    MBSmirrorstation1curve1 = MBSstation1curve1_temp2;
                    return false;
                }
            }
            // Each step here moves with the stepsize left from the step before and then lowers it,
            // so the check below sees a value 0.01 smaller than the one the curve was built with.
            while (curvature > m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                MBSstation1curve1 = this.m_MBSstation1curve1;
                MBSmirrorstation1curve1 = this.m_MBSmirrorstation1curve1;

                stepsize = stepsize - 0.01;
                // Exits with the moved curves kept. Example: CP1.Y 1 and DistCP2Yaxis 0.8 exit
                // once stepsize is below −0.2.
                if (DistCP2Yaxis - stepsize > m_MBSstation1curve1.CP1.Y) return false;
                Crvstation = My.SetCurve(MBSstation1curve1);
                curvature = My.computeMinRadius(Crvstation);
                
            }
            
            return true;
        }

        /// <summary>
        /// Sets CP2 of the curve, and then of its mirror, where a line from CP1 along its stored
        /// direction meets the plane Y = DistCP2Yaxis − stepsize.
        /// </summary>
        private void MoveSecondCPs()
        {
            Point3d Direction1 = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d Origin1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d vector31 = new Vector3d(0.0, 1.0, 0.0);
            // Holds the current CP2 in case the intersection call leaves the ref argument
            // unwritten.
            Point3d interPoint3d = m_MBSstation1curve1.CP2;

            Point3d P1 = new Point3d(m_MBSstation1curve1.CP1.X, m_MBSstation1curve1.CP1.Y, m_MBSstation1curve1.CP1.Z);
            // The direction is a unit XY vector, so this point is 100 units from CP1 at the same
            // Z.
            Point3d P2 = new Point3d(m_MBSstation1curve1.CP1.X + Direction1.X * 100, m_MBSstation1curve1.CP1.Y + Direction1.Y * 100, m_MBSstation1curve1.CP1.Z + Direction1.Z * 100);
            Plane plane1 = new Plane(Origin1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1, P2, plane1, ref interPoint3d);

            m_MBSstation1curve1.CP2.X = interPoint3d.X;
            m_MBSstation1curve1.CP2.Y = interPoint3d.Y;
            m_MBSstation1curve1.CP2.Z = interPoint3d.Z;

            Point3d Direction1_m1 = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d Origin1_m1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d interPoint3d_m1 = m_MBSmirrorstation1curve1.CP2;

            Point3d P1_m1 = new Point3d(m_MBSmirrorstation1curve1.CP1.X, m_MBSmirrorstation1curve1.CP1.Y, m_MBSmirrorstation1curve1.CP1.Z);
            Point3d P2_m1 = new Point3d(m_MBSmirrorstation1curve1.CP1.X + Direction1_m1.X * 100, m_MBSmirrorstation1curve1.CP1.Y + Direction1_m1.Y * 100, m_MBSmirrorstation1curve1.CP1.Z + Direction1_m1.Z * 100);
            Plane plane1_m1 = new Plane(Origin1_m1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1_m1, P2_m1, plane1_m1, ref interPoint3d_m1);

            m_MBSmirrorstation1curve1.CP2.X = interPoint3d_m1.X;
            m_MBSmirrorstation1curve1.CP2.Y = interPoint3d_m1.Y;
            m_MBSmirrorstation1curve1.CP2.Z = interPoint3d_m1.Z;
        }

        /// <summary>
        /// Repeats MoveSecondCPs for CP3, with a line from CP4 and the plane Y = DistCP3Yaxis +
        /// stepsize. It reads only CP4, so running it after MoveSecondCPs gives the same points as
        /// running it before.
        /// </summary>
        private void MoveThirdCPs()
        {

            Point3d Direction2 = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d Origin2 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d vector32 = new Vector3d(0.0, 1.0, 0.0);
            Point3d interPoint3d1 = m_MBSstation1curve1.CP3;

            Point3d P3 = new Point3d(m_MBSstation1curve1.CP4.X, m_MBSstation1curve1.CP4.Y, m_MBSstation1curve1.CP4.Z);
            Point3d P4 = new Point3d(m_MBSstation1curve1.CP4.X + Direction2.X * 100, m_MBSstation1curve1.CP4.Y + Direction2.Y * 100, m_MBSstation1curve1.CP4.Z + Direction2.Z * 100);
            Plane plane2 = new Plane(Origin2, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3, P4, plane2, ref interPoint3d1);
            

            m_MBSstation1curve1.CP3.X = interPoint3d1.X;
            m_MBSstation1curve1.CP3.Y = interPoint3d1.Y;
            m_MBSstation1curve1.CP3.Z = interPoint3d1.Z;

            Point3d Direction2_m1 = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d Origin2_m1 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d interPoint3d1_m1 = m_MBSmirrorstation1curve1.CP3;
            
            Point3d P3_m1 = new Point3d(m_MBSmirrorstation1curve1.CP4.X, m_MBSmirrorstation1curve1.CP4.Y, m_MBSmirrorstation1curve1.CP4.Z);
            Point3d P4_m1 = new Point3d(m_MBSmirrorstation1curve1.CP4.X + Direction2_m1.X * 100, m_MBSmirrorstation1curve1.CP4.Y + Direction2_m1.Y * 100, m_MBSmirrorstation1curve1.CP4.Z + Direction2_m1.Z * 100);
            Plane plane2_m1 = new Plane(Origin2_m1, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3_m1, P4_m1, plane2_m1, ref interPoint3d1_m1);

            m_MBSmirrorstation1curve1.CP3.X = interPoint3d1_m1.X;
            m_MBSmirrorstation1curve1.CP3.Y = interPoint3d1_m1.Y;
            m_MBSmirrorstation1curve1.CP3.Z = interPoint3d1_m1.Z;
            
        }
    }
}
