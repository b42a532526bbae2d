/*
 * Moves CP2 and CP3 of one four-point curve and its mirror until the value My.computeMinRadius
 * returns for the curve meets m_amount. ApplyCurS1C2 records the CP1-to-CP2 and CP4-to-CP3
 * directions and the starting CP2 and CP3 coordinates. On each step it calls MoveSecondCPs and
 * MoveThirdCPs, which slide those points along the fixed directions onto planes of constant Y, and
 * then measures again through My.SetCurve. stepsize rises by 0.01 per step while the value is
 * below m_amount and falls by 0.01 while above.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;


namespace DorsaRex
{
    /// <summary>
    /// Fields carry state from ApplyCurS1C2 to the move methods, and every one but m_amount is
    /// reset at the start of each call.
    /// </summary>
    internal class ESstationCurvatureC2
    {
        BzrCrv m_ESstation1curve2;
        BzrCrv m_ESmirrorstation1curve2;
        double m_amount;

        /// <summary>
        /// The angles are XY directions in degrees, and the Dist fields hold the main curve's
        /// starting CP2 and CP3 coordinates.
        /// </summary>
        double stepsize, SCangleBw_CP1CP2, SCangleBw_CP1CP2_mirror, SCangleBw_CP3CP4, SCangleBw_CP3CP4_mirror, DistCP2Zaxis, DistCP3Zaxis, DistCP2Yaxis, DistCP3Yaxis;


        public ESstationCurvatureC2(double amount)
        {
            m_ESstation1curve2 = new BzrCrv();
            m_ESmirrorstation1curve2 = new BzrCrv();
            m_amount = amount;
        }


        ~ESstationCurvatureC2()
        {
        }



        /// <summary>
        /// Returns true when the falling loop ends or the rising loop lands exactly on m_amount.
        /// Returns false on a rising step with no gain, or when the falling loop carries the CP2
        /// plane above the curve's CP1.Y.
        /// </summary>
        public bool ApplyCurS1C2(ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve2, double curvature)
        {

            // Best value so far. Because it starts at 0, a first value of 0 or less counts as no
            // gain.
            double curvature_temp3 = 0.0;

            this.m_ESstation1curve2 = ESstation1curve2;
            this.m_ESmirrorstation1curve2 = ESmirrorstation1curve2;

            // These curves are put back if the radius stops growing.
            BzrCrv ESstation1curve2_temp1 = this.m_ESstation1curve2;
            BzrCrv ESstation1curve2_temp2 = this.m_ESmirrorstation1curve2;

            // Example: CP1 (0,0) and CP2 (2,0) give 0 + 360 = 360 degrees, so the line out of CP1
            // runs along +X; the 360 does not change cos or sin.
            SCangleBw_CP1CP2 = 360.0 + Math.Atan2(this.m_ESstation1curve2.CP2.Y - this.m_ESstation1curve2.CP1.Y, 
                                                  this.m_ESstation1curve2.CP2.X - this.m_ESstation1curve2.CP1.X) * 57.295780490442965;
            // The 180 turns the CP3-to-CP4 direction around, so the line built from CP4 heads back
            // towards CP3.
            SCangleBw_CP3CP4 = 180.0 + Math.Atan2(this.m_ESstation1curve2.CP4.Y - this.m_ESstation1curve2.CP3.Y,
                                                  this.m_ESstation1curve2.CP4.X - this.m_ESstation1curve2.CP3.X) * 57.295780490442965;

            SCangleBw_CP1CP2_mirror = 360.0 + Math.Atan2(this.m_ESmirrorstation1curve2.CP2.Y - this.m_ESmirrorstation1curve2.CP1.Y, 
                                                         this.m_ESmirrorstation1curve2.CP2.X - this.m_ESmirrorstation1curve2.CP1.X) * 57.295780490442965;
            SCangleBw_CP3CP4_mirror = 180.0 + Math.Atan2(this.m_ESmirrorstation1curve2.CP4.Y - this.m_ESmirrorstation1curve2.CP3.Y, 
                                                         this.m_ESmirrorstation1curve2.CP4.X - this.m_ESmirrorstation1curve2.CP3.X) * 57.295780490442965;

            DistCP2Yaxis = this.m_ESstation1curve2.CP2.Y;
            DistCP3Yaxis = this.m_ESstation1curve2.CP3.Y;
            DistCP2Zaxis = this.m_ESstation1curve2.CP2.Z;
            DistCP3Zaxis = this.m_ESstation1curve2.CP3.Z;
            
            // Moves happen before each change to stepsize, so the first step puts CP2 and CP3 on
            // planes at their starting heights.
            stepsize = 0 ;
            NurbsCurve Crvstation = Extensions.NurbsCurve(new List<Point3d>(), 3, false);
            
            // With m_amount 2, values 1.5, 1.8, 1.7 end in the no-gain exit at the third step,
            // while 1.5 then 2.3 hands over to the falling loop.
            while (curvature < m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                ESstation1curve2 = this.m_ESstation1curve2;
                ESmirrorstation1curve2 = this.m_ESmirrorstation1curve2;

                stepsize = stepsize + 0.01;
                Crvstation = My.SetCurve(ESstation1curve2);
                curvature = My.computeMinRadius(Crvstation);
                if (curvature - curvature_temp3 > 0) curvature_temp3 = curvature;
                else
                {

                    // The caller's curves are put back too, as they were before the first step.
                    this.m_ESstation1curve2 = ESstation1curve2_temp1;
                    this.m_ESmirrorstation1curve2 = ESstation1curve2_temp2;
                    ESstation1curve2 = ESstation1curve2_temp1;
                    ESmirrorstation1curve2 = ESstation1curve2_temp2;

                    return false;
                }
            }
            // Also reached when the value starts above m_amount. stepsize can go negative here,
            // which raises the CP2 plane and lowers the CP3 plane.
            while (curvature > m_amount)
            {
                MoveSecondCPs();
                MoveThirdCPs();

                ESstation1curve2 = this.m_ESstation1curve2;
                ESmirrorstation1curve2 = this.m_ESmirrorstation1curve2;

                stepsize = stepsize - 0.01;
                // Compares with CP1.Y, which the moves never change, and keeps the moved curves on
                // exit. Example: CP1.Y 0.3 and DistCP2Yaxis 0.2 exit once stepsize falls below
                // −0.1. The curve just measured was moved with the stepsize from before this
                // decrement.
                if (DistCP2Yaxis - stepsize > m_ESstation1curve2.CP1.Y) return false;
                Crvstation = My.SetCurve(ESstation1curve2);
                curvature = My.computeMinRadius(Crvstation);
                
            }
            
            return true;
        }

        /// <summary>
        /// CP2 of the curve, then of its mirror, goes where a line from CP1 along the direction
        /// stored at the start meets the plane Y = DistCP2Yaxis − stepsize.
        /// </summary>
        private void MoveSecondCPs()
        {
            Point3d Direction1 = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d Origin1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d vector31 = new Vector3d(0.0, 1.0, 0.0);
            // Starts as the current CP2, which stays if the intersection call leaves its ref
            // argument unwritten.
            Point3d interPoint3d = m_ESstation1curve2.CP2;

            Point3d P1 = new Point3d(m_ESstation1curve2.CP1.X, m_ESstation1curve2.CP1.Y, m_ESstation1curve2.CP1.Z);
            Point3d P2 = new Point3d(m_ESstation1curve2.CP1.X + Direction1.X * 100, m_ESstation1curve2.CP1.Y + Direction1.Y * 100, m_ESstation1curve2.CP1.Z + Direction1.Z * 100);
            Plane plane1 = new Plane(Origin1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1, P2, plane1, ref interPoint3d);

            m_ESstation1curve2.CP2.X = interPoint3d.X;
            m_ESstation1curve2.CP2.Y = interPoint3d.Y;
            m_ESstation1curve2.CP2.Z = interPoint3d.Z;

            Point3d Direction1_m1 = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d Origin1_m1 = new Point3d(0.0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d interPoint3d_m1 = m_ESmirrorstation1curve2.CP2;

            Point3d P1_m1 = new Point3d(m_ESmirrorstation1curve2.CP1.X, m_ESmirrorstation1curve2.CP1.Y, m_ESmirrorstation1curve2.CP1.Z);
            Point3d P2_m1 = new Point3d(m_ESmirrorstation1curve2.CP1.X + Direction1_m1.X * 100, m_ESmirrorstation1curve2.CP1.Y + Direction1_m1.Y * 100, m_ESmirrorstation1curve2.CP1.Z + Direction1_m1.Z * 100);
            Plane plane1_m1 = new Plane(Origin1_m1, vector31);
            IntersectLinePlane.LinePlaneIntersection(P1_m1, P2_m1, plane1_m1, ref interPoint3d_m1);

            m_ESmirrorstation1curve2.CP2.X = interPoint3d_m1.X;
            m_ESmirrorstation1curve2.CP2.Y = interPoint3d_m1.Y;
            m_ESmirrorstation1curve2.CP2.Z = interPoint3d_m1.Z;
        }

        /// <summary>
        /// Repeats MoveSecondCPs for CP3, with the line from CP4 and the plane Y = DistCP3Yaxis +
        /// stepsize. Neither method reads the point the other writes, so their call order does not
        /// matter.
        /// </summary>
        private void MoveThirdCPs()
        {

            Point3d Direction2 = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d Origin2 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d vector32 = new Vector3d(0.0, 1.0, 0.0);
            Point3d interPoint3d1 = m_ESstation1curve2.CP3;

            Point3d P3 = new Point3d(m_ESstation1curve2.CP4.X, m_ESstation1curve2.CP4.Y, m_ESstation1curve2.CP4.Z);
            Point3d P4 = new Point3d(m_ESstation1curve2.CP4.X + Direction2.X * 100, m_ESstation1curve2.CP4.Y + Direction2.Y * 100, m_ESstation1curve2.CP4.Z + Direction2.Z * 100);
            Plane plane2 = new Plane(Origin2, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3, P4, plane2, ref interPoint3d1);
            

            m_ESstation1curve2.CP3.X = interPoint3d1.X;
            m_ESstation1curve2.CP3.Y = interPoint3d1.Y;
            m_ESstation1curve2.CP3.Z = interPoint3d1.Z;

            Point3d Direction2_m1 = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d Origin2_m1 = new Point3d(0.0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d interPoint3d1_m1 = m_ESmirrorstation1curve2.CP3;

            Point3d P3_m1 = new Point3d(m_ESmirrorstation1curve2.CP4.X, m_ESmirrorstation1curve2.CP4.Y, m_ESmirrorstation1curve2.CP4.Z);
            Point3d P4_m1 = new Point3d(m_ESmirrorstation1curve2.CP4.X + Direction2_m1.X * 100, m_ESmirrorstation1curve2.CP4.Y + Direction2_m1.Y * 100, m_ESmirrorstation1curve2.CP4.Z + Direction2_m1.Z * 100);
            Plane plane2_m1 = new Plane(Origin2_m1, vector32);
            IntersectLinePlane.LinePlaneIntersection(P3_m1, P4_m1, plane2_m1, ref interPoint3d1_m1);
            
            m_ESmirrorstation1curve2.CP3.X = interPoint3d1_m1.X;
            m_ESmirrorstation1curve2.CP3.Y = interPoint3d1_m1.Y;
            m_ESmirrorstation1curve2.CP3.Z = interPoint3d1_m1.Z;
            
        }
    }
}
