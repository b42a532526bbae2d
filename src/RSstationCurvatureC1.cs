/*
 * Adjusts a curve with control points CP1 to CP4 and its mirror curve by sliding CP2 and CP3 along
 * fixed lines until the value My.computeMinRadius gives for the main curve crosses a target.
 * ApplyCurS3C1 stores line directions, starting heights and a zeroed stepsize in fields.
 * MoveSecondCPs and MoveThirdCPs then read those fields to reposition both curves. Stepsize grows
 * by 0.01 per pass while the value is under the target and shrinks while it is over. The mirror
 * curve follows the main curve's heights but is never evaluated itself.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DorsaRex
{
    class RSstationCurvatureC1
    {
        /// <summary>
        /// m_amount is the target for ApplyCurS3C1; the curve fields start as new BzrCrv and are
        /// replaced when ApplyCurS3C1 runs.
        /// </summary>
        public RSstationCurvatureC1(double amount)
        {
            m_RSstation1curve1 = new BzrCrv();
            m_RSmirrorstation1curve1 = new BzrCrv();
            m_amount = amount;
        }
        
        /// <summary>
        /// Returns true when the value ends at or below m_amount. A value equal to m_amount on
        /// entry skips both loops and leaves the ref curves as passed. Returns false when a raising
        /// pass brings no strict gain, or when lowering lifts the CP2 plane above CP1's Y.
        /// </summary>
        public bool ApplyCurS3C1(ref BzrCrv RSstation1curve1, ref BzrCrv RSmirrorstation1curve1, double curvature)
        {        
            m_RSstation1curve1 = RSstation1curve1;
            m_RSmirrorstation1curve1 = RSmirrorstation1curve1;

            // Starting at 0 means any positive first result counts as a gain.
            double  CurvePreviousValue = 0;
            
            BzrCrv copyRSstation = m_RSstation1curve1;     
            BzrCrv copyRSmirrorstation = m_RSmirrorstation1curve1;

            // CP1-to-CP2 direction in degrees; the extra 360 does not change the cosine or sine
            // used later.
            SCangleBw_CP1CP2 = 360 + Math.Atan2((m_RSstation1curve1.CP2.Y - m_RSstation1curve1.CP1.Y), (m_RSstation1curve1.CP2.X - m_RSstation1curve1.CP1.X)) * (180 / 3.1415926);
            // The 180 offset turns the direction around, so MoveThirdCPs draws its line from CP4
            // back toward CP3.
            SCangleBw_CP3CP4 = 180 + Math.Atan2((m_RSstation1curve1.CP4.Y - m_RSstation1curve1.CP3.Y), (m_RSstation1curve1.CP4.X - m_RSstation1curve1.CP3.X)) * (180 / 3.1415926);
            SCangleBw_CP1CP2_mirror = 360 + Math.Atan2((m_RSmirrorstation1curve1.CP2.Y - m_RSmirrorstation1curve1.CP1.Y), (m_RSmirrorstation1curve1.CP2.X - m_RSmirrorstation1curve1.CP1.X)) * (180 / 3.1415926);
            SCangleBw_CP3CP4_mirror = 180 + Math.Atan2((m_RSmirrorstation1curve1.CP4.Y - m_RSmirrorstation1curve1.CP3.Y), (m_RSmirrorstation1curve1.CP4.X - m_RSmirrorstation1curve1.CP3.X)) * (180 / 3.1415926);

            // Start heights for CP2 and CP3, shared by both curves in the move methods. The Z
            // values do not affect the result, because the cutting planes have their normal along
            // Y.
            DistCP2Yaxis = m_RSstation1curve1.CP2.Y;
            DistCP3Yaxis = m_RSstation1curve1.CP3.Y;
            DistCP2Zaxis = m_RSstation1curve1.CP2.Z;
            DistCP3Zaxis = m_RSstation1curve1.CP3.Z;
            // With stepsize 0, the first pass of either loop rebuilds the starting positions.
            stepsize = 0;

            NurbsCurve nurbsCurv = Extensions.NurbsCurve(new List<Point3d>(), 3, false);           

            // Raising phase: skipped if the value is already at or above the target.
            while (curvature < m_amount)
            {              
                // The moves run before the increment, so each evaluation reflects the stepsize of
                // the previous pass.
                MoveSecondCPs();
                MoveThirdCPs();

                // The caller's curves are replaced on every step, and put back when a step brings
                // no gain.
                RSstation1curve1 = m_RSstation1curve1;
                RSmirrorstation1curve1 = m_RSmirrorstation1curve1;
                
                stepsize = stepsize + 0.01;
                nurbsCurv = My.SetCurve(RSstation1curve1);
                curvature = My.computeMinRadius(nurbsCurv);                
                // Equal or lower values end the search.
                if (curvature > CurvePreviousValue)
                {
                    CurvePreviousValue = curvature;
                }
                else
                {
                    // Writes the values taken into copyRSstation and copyRSmirrorstation at entry
                    // back to the fields and the ref parameters.
                    m_RSstation1curve1 = copyRSstation;
                    m_RSmirrorstation1curve1 = copyRSmirrorstation;
                    RSstation1curve1 = copyRSstation;
                    RSmirrorstation1curve1 = copyRSmirrorstation;
                    return false;
                }
            }

            // Lowering phase, entered when the value starts above the target or the raising phase
            // overshoots.
            while (curvature > m_amount)
            {
               
                MoveSecondCPs();
                MoveThirdCPs();

                RSstation1curve1 = m_RSstation1curve1;
                RSmirrorstation1curve1 = m_RSmirrorstation1curve1;

                // Falling stepsize lifts CP2's plane and lowers CP3's.
                stepsize = stepsize - 0.01;

                // Example: DistCP2Yaxis 4, CP1.Y 4.025 and stepsize -0.03 give 4.03 > 4.025, so
                // false is returned and the curves stay as last moved.
                if (DistCP2Yaxis - stepsize > m_RSstation1curve1.CP1.Y)
                {
                    return false;
                }
              
                nurbsCurv = My.SetCurve(RSstation1curve1);
                curvature = My.computeMinRadius(nurbsCurv);
            }
            return true;
        }
               
        /// <summary>
        /// Puts CP2 of each curve on the plane y = DistCP2Yaxis - stepsize, along the line from its
        /// CP1 in the stored direction. Example: CP1 (0,0,0), direction (0.6, 0.8) and stepsize
        /// 0.01 from 4 give plane y 3.99 and CP2 (2.9925, 3.99, 0).
        /// </summary>
        void MoveSecondCPs()
        {
            // Degrees to radians; the zero Z keeps the line at CP1's Z.
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP1CP2 * 0.017453292519), Math.Sin(SCangleBw_CP1CP2 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_RSstation1curve1.CP1.X, m_RSstation1curve1.CP1.Y, m_RSstation1curve1.CP1.Z);
            Point3d lp2 = new Point3d((m_RSstation1curve1.CP1.X + (Point_Co.X) * 100), (m_RSstation1curve1.CP1.Y + (Point_Co.Y) * 100), (m_RSstation1curve1.CP1.Z + (Point_Co.Z) * 100));

            Plane P = new Plane(PPointDiv2, P_Norm2);
            // Seeded with the current CP2, then overwritten by the intersection.
            Point3d X = m_RSstation1curve1.CP2;           
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_RSstation1curve1.CP2.X = X.X;
            m_RSstation1curve1.CP2.Y = X.Y;
            m_RSstation1curve1.CP2.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP1CP2_mirror * 0.017453292519), Math.Sin(SCangleBw_CP1CP2_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP2Yaxis - stepsize, DistCP2Zaxis);
            Point3d lp1_mirror = new Point3d(m_RSmirrorstation1curve1.CP1.X, m_RSmirrorstation1curve1.CP1.Y, m_RSmirrorstation1curve1.CP1.Z);
            Point3d lp2_mirror = new Point3d((m_RSmirrorstation1curve1.CP1.X + (Point_Co_mirror.X) * 100), (m_RSmirrorstation1curve1.CP1.Y + (Point_Co_mirror.Y) * 100), (m_RSmirrorstation1curve1.CP1.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_RSmirrorstation1curve1.CP2;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_RSmirrorstation1curve1.CP2.X = X_mirror.X;
            m_RSmirrorstation1curve1.CP2.Y = X_mirror.Y;
            m_RSmirrorstation1curve1.CP2.Z = X_mirror.Z;
        }
                
        /// <summary>
        /// Mirrors MoveSecondCPs for CP3: the line starts at CP4 and the plane is y = DistCP3Yaxis
        /// + stepsize, so CP3 moves the other way in Y.
        /// </summary>
        void MoveThirdCPs()
        {
            Point3d Point_Co = new Point3d(Math.Cos(SCangleBw_CP3CP4 * 0.017453292519), Math.Sin(SCangleBw_CP3CP4 * 0.017453292519), 0);
            Point3d PPointDiv2 = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Vector3d P_Norm2 = new Vector3d(0, 1, 0);
            Point3d lp1 = new Point3d(m_RSstation1curve1.CP4.X, m_RSstation1curve1.CP4.Y, m_RSstation1curve1.CP4.Z);
            // A point 100 units out along the unit direction fixes the line.
            Point3d lp2 = new Point3d((m_RSstation1curve1.CP4.X + (Point_Co.X) * 100), (m_RSstation1curve1.CP4.Y + (Point_Co.Y) * 100), (m_RSstation1curve1.CP4.Z + (Point_Co.Z) * 100));
            Plane P = new Plane(PPointDiv2, P_Norm2);
            Point3d X = m_RSstation1curve1.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1, lp2, P, ref X);
            m_RSstation1curve1.CP3.X = X.X;
            m_RSstation1curve1.CP3.Y = X.Y;
            m_RSstation1curve1.CP3.Z = X.Z;

            Point3d Point_Co_mirror = new Point3d(Math.Cos(SCangleBw_CP3CP4_mirror * 0.017453292519), Math.Sin(SCangleBw_CP3CP4_mirror * 0.017453292519), 0);
            Point3d PPointDiv2_mirror = new Point3d(0, DistCP3Yaxis + stepsize, DistCP3Zaxis);
            Point3d lp1_mirror = new Point3d(m_RSmirrorstation1curve1.CP4.X, m_RSmirrorstation1curve1.CP4.Y, m_RSmirrorstation1curve1.CP4.Z);
            Point3d lp2_mirror = new Point3d((m_RSmirrorstation1curve1.CP4.X + (Point_Co_mirror.X) * 100), (m_RSmirrorstation1curve1.CP4.Y + (Point_Co_mirror.Y) * 100), (m_RSmirrorstation1curve1.CP4.Z + (Point_Co_mirror.Z) * 100));
            Plane P_mirror = new Plane(PPointDiv2_mirror, P_Norm2);
            Point3d X_mirror = m_RSmirrorstation1curve1.CP3;
            IntersectLinePlane.LinePlaneIntersection(lp1_mirror, lp2_mirror, P_mirror, ref X_mirror);
            m_RSmirrorstation1curve1.CP3.X = X_mirror.X;
            m_RSmirrorstation1curve1.CP3.Y = X_mirror.Y;
            m_RSmirrorstation1curve1.CP3.Z = X_mirror.Z;
        }

        ~RSstationCurvatureC1()
        {
        }
                
        double m_amount;
        /// <summary>
        /// Y offset shared by both move methods, reset at each ApplyCurS3C1 call.
        /// </summary>
        double stepsize;
        /// <summary>
        /// Directions in degrees set once per ApplyCurS3C1 call.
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
        /// Working curves the move methods edit; ApplyCurS3C1 copies them into its ref parameters
        /// each pass.
        /// </summary>
        BzrCrv m_RSstation1curve1;
        BzrCrv m_RSmirrorstation1curve1;

    }
}
