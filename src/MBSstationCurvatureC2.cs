/*
 * Reshapes a curve with control points CP1 to CP4, and a mirror curve alongside it, by sliding CP2
 * and CP3 along fixed lines until the value My.computeMinRadius returns for the main curve crosses
 * the target given to the constructor. ApplyCurS2C2 records the starting line directions and
 * control point heights in fields. It then calls MoveSecondCPs and MoveThirdCPs over and over, and
 * those two read the same fields and the shared stepsize to place the points. Stepsize rises by
 * 0.005 per pass while the value is below the target and falls while it is above. Only the main
 * curve is evaluated; the mirror curve is moved in step with it.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DorsaRex
{
    class MBSstationCurvatureC2
    {
        /// <summary>
        /// m_amount is the target that both loops in ApplyCurS2C2 compare the computed value
        /// against.
        /// </summary>
        public MBSstationCurvatureC2(double amount)
        {
            m_amount = amount;
        }
        
        /// <summary>
        /// Returns true once the value is at or below m_amount. If the value starts exactly at
        /// m_amount, neither loop runs, the ref curves are left as passed and the result is true.
        /// Returns false if a raising pass fails to beat the best value so far, or if lowering
        /// pushes the CP2 plane above CP1's Y.
        /// </summary>
        public bool ApplyCurS2C2(ref BzrCrv MBSstation1curve2, ref BzrCrv MBSmirrorstation1curve2, double curvature)
        {
            m_MBSstation1curve2 = MBSstation1curve2;
            m_MBSmirrorstation1curve2 = MBSmirrorstation1curve2;

            // Best value seen in the raising loop; starting at 0 lets any positive first result
            // count as a gain.
            double  CurvePreviousValue = 0;
            
            BzrCrv copyMBSstation = m_MBSstation1curve2;     
            BzrCrv copyMBSmirrorstation = m_MBSmirrorstation1curve2;

            // Direction from CP1 to CP2 in degrees; adding 360 leaves its cosine and sine
            // unchanged. Example: CP1 (0,0) and CP2 (3,4) give atan2 53.13°, stored as 413.13,
            // unit direction (0.6, 0.8).
            SCangleBw_CP1CP2 = 360 + Math.Atan2((m_MBSstation1curve2.CP2.Y - m_MBSstation1curve2.CP1.Y), (m_MBSstation1curve2.CP2.X - m_MBSstation1curve2.CP1.X)) * (180 / 3.1415926);
            // Adding 180 reverses the CP3-to-CP4 direction, so the line MoveThirdCPs builds from
            // CP4 points back toward CP3.
            SCangleBw_CP3CP4 = 180 + Math.Atan2((m_MBSstation1curve2.CP4.Y - m_MBSstation1curve2.CP3.Y), (m_MBSstation1curve2.CP4.X - m_MBSstation1curve2.CP3.X)) * (180 / 3.1415926);
            SCangleBw_CP1CP2_mirror = 360 + Math.Atan2((m_MBSmirrorstation1curve2.CP2.Y - m_MBSmirrorstation1curve2.CP1.Y), (m_MBSmirrorstation1curve2.CP2.X - m_MBSmirrorstation1curve2.CP1.X)) * (180 / 3.1415926);
            SCangleBw_CP3CP4_mirror = 180 + Math.Atan2((m_MBSmirrorstation1curve2.CP4.Y - m_MBSmirrorstation1curve2.CP3.Y), (m_MBSmirrorstation1curve2.CP4.X - m_MBSmirrorstation1curve2.CP3.X)) * (180 / 3.1415926);
                       
            // Starting heights of CP2 and CP3; the move methods offset these Y values by stepsize,
            // and the mirror curve is placed at the same main-curve heights. The Z values only set
            // the plane origin and do not shift the intersection, since the plane normal is along
            // Y.
            DistCP2Yaxis = m_MBSstation1curve2.CP2.Y;
            DistCP3Yaxis = m_MBSstation1curve2.CP3.Y;
            DistCP2Zaxis = m_MBSstation1curve2.CP2.Z;
            DistCP3Zaxis = m_MBSstation1curve2.CP3.Z;
            // Reset so the first pass of either loop places the points at their starting heights.
            stepsize = 0;

            NurbsCurve nurbsCurv = Extensions.NurbsCurve(new List<Point3d>(), 3, false);           

            // Raising phase: runs only while the value is below the target.
            while (curvature < m_amount)
            {
               
                // The moves use stepsize from before this pass's increment, so the first pass
                // rebuilds the starting positions and each evaluation sees the step before the
                // current stepsize.
                MoveSecondCPs();
                MoveThirdCPs();

                // The caller's curves are overwritten on every step, and put back when a step
                // brings no gain.
                MBSstation1curve2 = m_MBSstation1curve2;
                MBSmirrorstation1curve2 = m_MBSmirrorstation1curve2;
                
                stepsize = stepsize + 0.005;
                nurbsCurv = My.SetCurve(MBSstation1curve2);
                curvature = My.computeMinRadius(nurbsCurv);  
                
                // A pass that does not raise the value strictly ends the search.
                if (curvature > CurvePreviousValue)
                {
                    CurvePreviousValue = curvature;
                }
                else
                {
                    // Assigns the values taken into copyMBSstation and copyMBSmirrorstation at
                    // entry to both the fields and the caller's curves before reporting failure.
                    m_MBSstation1curve2 = copyMBSstation;
                    m_MBSmirrorstation1curve2 = copyMBSmirrorstation;                   
                    MBSstation1curve2 = copyMBSstation;
                    MBSmirrorstation1curve2 = copyMBSmirrorstation;
                    return false;
                }
            }

            // Lowering phase: entered directly when the starting value is above the target, or
            // after the raising loop overshoots it.
            while (curvature > m_amount)
            {
               
                MoveSecondCPs();
                MoveThirdCPs();

                MBSstation1curve2 = m_MBSstation1curve2;
                MBSmirrorstation1curve2 = m_MBSmirrorstation1curve2;

                // Stepsize goes down, so later passes move CP2's plane up in Y and CP3's plane
                // down, the reverse of the raising phase.
                stepsize = stepsize - 0.005;

                // Stops once the CP2 plane height, DistCP2Yaxis minus stepsize, lies above CP1's
                // Y. Example: DistCP2Yaxis 4, CP1.Y 4.012 and stepsize -0.015 give 4.015 > 4.012,
                // so false is returned with the curves as last moved.
                if (DistCP2Yaxis - stepsize > m_MBSstation1curve2.CP1.Y)
                {
                    return false;
                }
              
                nurbsCurv = My.SetCurve(MBSstation1curve2);
                curvature = My.computeMinRadius(nurbsCurv);
            }
            return true;
        }
               
        /// <summary>
        /// Places CP2 of each curve where the line from its CP1 along the stored CP1-to-CP2
        /// direction meets the plane y = DistCP2Yaxis - stepsize. Example: CP1 (0,0,0), direction
        /// (0.6, 0.8) and plane y 3.995 give CP2 (2.99625, 3.995, 0).
        /// </summary>
        void MoveSecondCPs()
        {
            // 0.017453292519 converts degrees to radians; Z is 0, so the line stays at CP1's Z.
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_MBSstation1curve2.CP1.X, m_MBSstation1curve2.CP1.Y, m_MBSstation1curve2.CP1.Z);
            // Second point 100 units along the unit direction; only the line it defines matters.
            Point3d lp2 = new Point3d((m_MBSstation1curve2.CP1.X + (Point_Co.X) * 100), (m_MBSstation1curve2.CP1.Y + (Point_Co.Y) * 100), (m_MBSstation1curve2.CP1.Z + (Point_Co.Z) * 100));

            Plane P = new Plane(PPointDiv2, P_Norm2);
            Point3d X = m_MBSstation1curve2.CP2;           
            // X starts as the current CP2 and receives the intersection.
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_MBSstation1curve2.CP2.X = X.X;
            m_MBSstation1curve2.CP2.Y = X.Y;
            m_MBSstation1curve2.CP2.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d lp1_mirror = new Point3d(m_MBSmirrorstation1curve2.CP1.X, m_MBSmirrorstation1curve2.CP1.Y, m_MBSmirrorstation1curve2.CP1.Z);
            Point3d lp2_mirror = new Point3d((m_MBSmirrorstation1curve2.CP1.X + (Point_Co_mirror.X) * 100), (m_MBSmirrorstation1curve2.CP1.Y + (Point_Co_mirror.Y) * 100), (m_MBSmirrorstation1curve2.CP1.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_MBSmirrorstation1curve2.CP2;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_MBSmirrorstation1curve2.CP2.X = X_mirror.X;
            m_MBSmirrorstation1curve2.CP2.Y = X_mirror.Y;
            m_MBSmirrorstation1curve2.CP2.Z = X_mirror.Z;
        }
                
        /// <summary>
        /// Works like MoveSecondCPs but for CP3, using a line from CP4 and the plane y =
        /// DistCP3Yaxis + stepsize, so CP3 moves opposite in Y to CP2.
        /// </summary>
        void MoveThirdCPs()
        {
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_MBSstation1curve2.CP4.X, m_MBSstation1curve2.CP4.Y, m_MBSstation1curve2.CP4.Z);
            Point3d lp2 = new Point3d((m_MBSstation1curve2.CP4.X + (Point_Co.X) * 100), (m_MBSstation1curve2.CP4.Y + (Point_Co.Y) * 100), (m_MBSstation1curve2.CP4.Z + (Point_Co.Z) * 100));
            Plane P = new Plane(PPointDiv2, P_Norm2);
            Point3d X = m_MBSstation1curve2.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_MBSstation1curve2.CP3.X = X.X;
            m_MBSstation1curve2.CP3.Y = X.Y;
            m_MBSstation1curve2.CP3.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d lp1_mirror = new Point3d(m_MBSmirrorstation1curve2.CP4.X, m_MBSmirrorstation1curve2.CP4.Y, m_MBSmirrorstation1curve2.CP4.Z);
            Point3d lp2_mirror = new Point3d((m_MBSmirrorstation1curve2.CP4.X + (Point_Co_mirror.X) * 100), (m_MBSmirrorstation1curve2.CP4.Y + (Point_Co_mirror.Y) * 100), (m_MBSmirrorstation1curve2.CP4.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_MBSmirrorstation1curve2.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_MBSmirrorstation1curve2.CP3.X = X_mirror.X;
            m_MBSmirrorstation1curve2.CP3.Y = X_mirror.Y;
            m_MBSmirrorstation1curve2.CP3.Z = X_mirror.Z;
        }

        ~MBSstationCurvatureC2()
        {
        }
                
        double m_amount;
        /// <summary>
        /// Y offset applied by the move methods; set to 0 at each ApplyCurS2C2 call.
        /// </summary>
        double stepsize;
        /// <summary>
        /// Line directions in degrees, fixed at the start of each ApplyCurS2C2 call.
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
        /// Working curves changed by the move methods; ApplyCurS2C2 hands them to its ref
        /// parameters after each pass.
        /// </summary>
        BzrCrv m_MBSstation1curve2;
        BzrCrv m_MBSmirrorstation1curve2;

    }
}
