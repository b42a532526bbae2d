/*
 * Moves CP2 and CP3 of a curve and of its mirror curve along fixed lines until the value
 * My.computeMinRadius returns for the main curve reaches a target. ApplyCurS3C2 fixes the line
 * directions and starting heights in fields and clears stepsize. MoveSecondCPs and MoveThirdCPs
 * then use those fields to recompute the points. While the value is below the target, stepsize
 * climbs by 0.01 per pass; while it is above, stepsize drops. A raising pass that does not improve
 * the value restores the curves held at entry. Only the main curve is evaluated, and the mirror
 * curve takes the main curve's heights.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DorsaRex
{
    class RSstationCurvatureC2
    {
        /// <summary>
        /// Stores the target compared in both loops; the curve fields start empty and are replaced
        /// on each ApplyCurS3C2 call.
        /// </summary>
        public RSstationCurvatureC2(double amount)
        {
            m_RSstation1curve2 = new BzrCrv();
            m_RSmirrorstation1curve2 = new BzrCrv();           
            m_amount = amount;
        }
        
        /// <summary>
        /// True means the value ended at or below m_amount; a starting value equal to m_amount runs
        /// no loop and leaves the curves as passed. False comes from a raising pass with no strict
        /// gain, or from the CP2 plane rising above CP1's Y while lowering.
        /// </summary>
        public bool ApplyCurS3C2(ref BzrCrv RSstation1curve2, ref BzrCrv RSmirrorstation1curve2, double curvature)
        {
            m_RSstation1curve2 = RSstation1curve2;
            m_RSmirrorstation1curve2 = RSmirrorstation1curve2;

            // Starting from 0, any positive first result counts as a gain.
            double  CurvePreviousValue = 0;
            string warning = "";
            
            BzrCrv copyRSstation = m_RSstation1curve2;     
            BzrCrv copyRSmirrorstation = m_RSmirrorstation1curve2;

            // Direction from CP1 to CP2 in degrees; the added 360 leaves the cosine and sine
            // unchanged.
            SCangleBw_CP1CP2 = 360 + Math.Atan2((m_RSstation1curve2.CP2.Y - m_RSstation1curve2.CP1.Y), (m_RSstation1curve2.CP2.X - m_RSstation1curve2.CP1.X)) * (180 / 3.1415926);
            // Example: CP3 (7,4) and CP4 (10,0) give atan2 -53.13°, stored as 126.87°, unit
            // direction (-0.6, 0.8) pointing from CP4 back toward CP3.
            SCangleBw_CP3CP4 = 180 + Math.Atan2((m_RSstation1curve2.CP4.Y - m_RSstation1curve2.CP3.Y), (m_RSstation1curve2.CP4.X - m_RSstation1curve2.CP3.X)) * (180 / 3.1415926);
            SCangleBw_CP1CP2_mirror = 360 + Math.Atan2((m_RSmirrorstation1curve2.CP2.Y - m_RSmirrorstation1curve2.CP1.Y), (m_RSmirrorstation1curve2.CP2.X - m_RSmirrorstation1curve2.CP1.X)) * (180 / 3.1415926);
            SCangleBw_CP3CP4_mirror = 180 + Math.Atan2((m_RSmirrorstation1curve2.CP4.Y - m_RSmirrorstation1curve2.CP3.Y), (m_RSmirrorstation1curve2.CP4.X - m_RSmirrorstation1curve2.CP3.X)) * (180 / 3.1415926);

            // Starting heights reused for the mirror curve too; the Z values do not change the
            // intersection, since the planes face along Y.
            DistCP2Yaxis = m_RSstation1curve2.CP2.Y;
            DistCP3Yaxis = m_RSstation1curve2.CP3.Y;
            DistCP2Zaxis = m_RSstation1curve2.CP2.Z;
            DistCP3Zaxis = m_RSstation1curve2.CP3.Z;
            // The first pass of either loop therefore reproduces the starting geometry.
            stepsize = 0;

            NurbsCurve nurbsCurv = Extensions.NurbsCurve(new List<Point3d>(), 3, false);           

            // Raising phase, entered only below the target.
            while (curvature < m_amount)
            {              
                // The moves use the stepsize before this pass's increment, so each evaluation
                // trails the counter by one step.
                MoveSecondCPs();
                MoveThirdCPs();

                // The caller's curves are overwritten each step, and put back when a step brings
                // no gain.
                RSstation1curve2 = m_RSstation1curve2;
                RSmirrorstation1curve2 = m_RSmirrorstation1curve2;
                
                stepsize = stepsize + 0.01;
                nurbsCurv = My.SetCurve(RSstation1curve2);
                curvature = My.computeMinRadius(nurbsCurv);                
                // The value must rise strictly, or the search stops.
                if (curvature > CurvePreviousValue)
                {
                    CurvePreviousValue = curvature;
                }
                else
                {
                    // Puts the values held in copyRSstation and copyRSmirrorstation since entry
                    // back into the fields and the ref parameters.
                    m_RSstation1curve2 = copyRSstation;
                    m_RSmirrorstation1curve2 = copyRSmirrorstation;
                    RSstation1curve2 = copyRSstation;
                    RSmirrorstation1curve2 = copyRSmirrorstation;

                    string id1 = "Please enter another value for R_rs2 parameter\r\n";
                    warning += id1;
                    return false;
                }
            }

            // Lowering phase: used directly when the start is above the target, or after an
            // overshoot.
            while (curvature > m_amount)
            {               
                MoveSecondCPs();
                MoveThirdCPs();

                RSstation1curve2 = m_RSstation1curve2;
                RSmirrorstation1curve2 = m_RSmirrorstation1curve2;

                // Decreasing stepsize raises CP2's plane and lowers CP3's, the reverse of the
                // raising phase.
                stepsize = stepsize - 0.01;

                // Ends with false once DistCP2Yaxis minus stepsize exceeds CP1's Y; the curves
                // keep their last moved positions.
                if (DistCP2Yaxis - stepsize > m_RSstation1curve2.CP1.Y)
                {
                    return false;
                }
              
                nurbsCurv = My.SetCurve(RSstation1curve2);
                curvature = My.computeMinRadius(nurbsCurv);
            }
            return true;
        }
               
        /// <summary>
        /// Sets CP2 of each curve to the point where the line from its CP1 in the stored direction
        /// crosses the plane y = DistCP2Yaxis - stepsize.
        /// </summary>
        void MoveSecondCPs()
        {
            // 0.017453292519 turns degrees into radians; Z 0 keeps the line level at CP1's Z.
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_RSstation1curve2.CP1.X, m_RSstation1curve2.CP1.Y, m_RSstation1curve2.CP1.Z);
            Point3d lp2 = new Point3d((m_RSstation1curve2.CP1.X + (Point_Co.X) * 100), (m_RSstation1curve2.CP1.Y + (Point_Co.Y) * 100), (m_RSstation1curve2.CP1.Z + (Point_Co.Z) * 100));

            Plane P = new Plane(PPointDiv2, P_Norm2);
            // Starts as the current CP2 and is replaced by the intersection.
            Point3d X = m_RSstation1curve2.CP2;           
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_RSstation1curve2.CP2.X = X.X;
            m_RSstation1curve2.CP2.Y = X.Y;
            m_RSstation1curve2.CP2.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d lp1_mirror = new Point3d(m_RSmirrorstation1curve2.CP1.X, m_RSmirrorstation1curve2.CP1.Y, m_RSmirrorstation1curve2.CP1.Z);
            Point3d lp2_mirror = new Point3d((m_RSmirrorstation1curve2.CP1.X + (Point_Co_mirror.X) * 100), (m_RSmirrorstation1curve2.CP1.Y + (Point_Co_mirror.Y) * 100), (m_RSmirrorstation1curve2.CP1.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_RSmirrorstation1curve2.CP2;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_RSmirrorstation1curve2.CP2.X = X_mirror.X;
            m_RSmirrorstation1curve2.CP2.Y = X_mirror.Y;
            m_RSmirrorstation1curve2.CP2.Z = X_mirror.Z;
        }
                
        /// <summary>
        /// Sets CP3 on the line from CP4 at the plane y = DistCP3Yaxis + stepsize. Example: CP4
        /// (10,0), direction (-0.6, 0.8), height 4 and stepsize 0.01 give CP3 (6.9925, 4.01).
        /// </summary>
        void MoveThirdCPs()
        {
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_RSstation1curve2.CP4.X, m_RSstation1curve2.CP4.Y, m_RSstation1curve2.CP4.Z);
            // The far point sits 100 units along the unit direction and only fixes the line.
            Point3d lp2 = new Point3d((m_RSstation1curve2.CP4.X + (Point_Co.X) * 100), (m_RSstation1curve2.CP4.Y + (Point_Co.Y) * 100), (m_RSstation1curve2.CP4.Z + (Point_Co.Z) * 100));
            Plane P = new Plane(PPointDiv2, P_Norm2);
            Point3d X = m_RSstation1curve2.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_RSstation1curve2.CP3.X = X.X;
            m_RSstation1curve2.CP3.Y = X.Y;
            m_RSstation1curve2.CP3.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d lp1_mirror = new Point3d(m_RSmirrorstation1curve2.CP4.X, m_RSmirrorstation1curve2.CP4.Y, m_RSmirrorstation1curve2.CP4.Z);
            Point3d lp2_mirror = new Point3d((m_RSmirrorstation1curve2.CP4.X + (Point_Co_mirror.X) * 100), (m_RSmirrorstation1curve2.CP4.Y + (Point_Co_mirror.Y) * 100), (m_RSmirrorstation1curve2.CP4.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_RSmirrorstation1curve2.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_RSmirrorstation1curve2.CP3.X = X_mirror.X;
            m_RSmirrorstation1curve2.CP3.Y = X_mirror.Y;
            m_RSmirrorstation1curve2.CP3.Z = X_mirror.Z;
        }

        ~RSstationCurvatureC2()
        {
        }        
        double m_amount;
        /// <summary>
        /// Y offset read by both move methods and reset per ApplyCurS3C2 call.
        /// </summary>
        double stepsize;
        /// <summary>
        /// Directions in degrees, fixed when ApplyCurS3C2 starts.
        /// </summary>
        double SCangleBw_CP1CP2;
        double SCangleBw_CP1CP2_mirror;
        double SCangleBw_CP3CP4;
        double SCangleBw_CP3CP4_mirror;
        double DistCP2Zaxis;
        double DistCP3Zaxis;
        double DistCP2Yaxis;
        double DistCP3Yaxis;
        /// <summary>
        /// Working curves edited by the move methods and passed out through the ref parameters.
        /// </summary>
        BzrCrv m_RSstation1curve2;
        BzrCrv m_RSmirrorstation1curve2;
    }
}
