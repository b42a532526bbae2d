/*
 * Moves the bow foot along the bowline's own direction to a set Y offset from the bowline's first
 * control point, then refits the curves that start there. ApplyBowLength copies the caller's
 * curves into the fields and builds a SimilarityEvaluation for each of the four fitted curves.
 * Only then does it call MoveSecondCPs, which writes the new point into bowline CP2 and into CP1
 * of all seven hull curves. The four fitted curves are then optimized against their input curves,
 * three results pass through My.CreateMirrorCur, and true is returned.
 */
using System;

using Rhino;
using Rhino.Geometry;
using Rhino.Input;

namespace DorsaRex
{
    class BowLength
    {

        /// <summary>
        /// Y distance that MoveSecondCPs puts between bowline CP1 and the new CP2, measured toward
        /// -Y; a negative value moves the point the other way.
        /// </summary>
        private double m_amount;

        private BzrCrv m_ESbowline = new BzrCrv();
        private BzrCrv m_ESoutChineLine = new BzrCrv();
        private BzrCrv m_ESinnChineLine = new BzrCrv();
        private BzrCrv m_ESmirrorOutChineLine = new BzrCrv();
        private BzrCrv m_ESmirrorInnChineLine = new BzrCrv();
        private BzrCrv m_ESkeelLine = new BzrCrv();
        private BzrCrv m_ESkeelThickness = new BzrCrv();
        private BzrCrv m_ESmirrorKeelThickness = new BzrCrv();

        private double stepsizeCP3_KL, stepsizeCP2_KL,  KL_DistCP2Zaxis, KL_DistCP3Zaxis, KLangleBw_CP1CP2, KLangleBw_CP3CP4 = 0.0;


        public BowLength(double amount)
        {
            m_amount = amount;
        }

        ~BowLength()
        {
        }


        public bool ApplyBowLength(ref BzrCrv ESbowline, ref BzrCrv ESoutChineLine, ref BzrCrv ESinnChineLine, ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine,
            ref BzrCrv ESkeelLine, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness, NurbsCurve OCL_InpCurve,
            NurbsCurve ICL_InpCurve, NurbsCurve KL_InpCurve, NurbsCurve KT_InpCurve)
        {
            m_ESbowline = ESbowline;
            m_ESoutChineLine = ESoutChineLine;
            m_ESinnChineLine = ESinnChineLine;
            m_ESmirrorOutChineLine = ESmirrorOutChineLine;
            m_ESmirrorInnChineLine = ESmirrorInnChineLine;
            m_ESkeelLine = ESkeelLine;
            m_ESkeelThickness = ESkeelThickness;
            m_ESmirrorKeelThickness = ESmirrorKeelThickness;

            SimilarityEvaluation SE_outChineCurve = new SimilarityEvaluation(m_ESoutChineLine, OCL_InpCurve);
            SimilarityEvaluation SE_innChineCurve = new SimilarityEvaluation(m_ESinnChineLine, ICL_InpCurve);
            SimilarityEvaluation SE_KeelSECcurve = new SimilarityEvaluation(m_ESkeelLine, KL_InpCurve);
            SimilarityEvaluation SE_KeelTHKcurve = new SimilarityEvaluation(m_ESkeelThickness, KT_InpCurve);

            // This runs after the evaluators are built and before any optimization, so every
            // optimization starts from curves whose CP1 already sits on the new bow foot.
            MoveSecondCPs();

            ESoutChineLine = SE_outChineCurve.OptimizeInnerCPofCurve(m_ESoutChineLine, m_ESoutChineLine.CP1.Z,
                    m_ESoutChineLine.CP4.Z, 15, "Z");
            ESmirrorOutChineLine = My.CreateMirrorCur(ESoutChineLine, ESmirrorOutChineLine);

            ESinnChineLine = SE_innChineCurve.OptimizeInnerCPofCurve(m_ESinnChineLine, m_ESinnChineLine.CP1.Z,
                    m_ESinnChineLine.CP4.Z, 15, "Z");
            ESmirrorInnChineLine = My.CreateMirrorCur(ESinnChineLine, ESmirrorInnChineLine);

            ESkeelLine = SE_KeelSECcurve.OptimizeInnerCPofCurve(m_ESkeelLine, m_ESkeelLine.CP1.Z,
                    m_ESkeelLine.CP4.Z, 15, "Z");
            ESkeelThickness = SE_KeelTHKcurve.OptimizeInnerCPofCurve(m_ESkeelThickness, m_ESkeelThickness.CP1.Z,
                    m_ESkeelThickness.CP4.Z, 15, "Z");
            ESmirrorKeelThickness = My.CreateMirrorCur(ESkeelThickness, ESmirrorKeelThickness);
            ESbowline = m_ESbowline;
            return true;
        }

        private void MoveSecondCPs()
        { 

            // Adding 180 to the CP1-to-CP2 angle in degrees makes l1 the reverse of that
            // direction. So l2 = CP1 - l1*1000 lies 1000 units from CP1 toward CP2 in the YZ
            // plane, and X stays at CP1.X.
            double angleFwLine2 = 180 + Math.Atan2(m_ESbowline.CP2.Y - m_ESbowline.CP1.Y, m_ESbowline.CP2.Z - m_ESbowline.CP1.Z) * 57.295780490442965;
            

            Point3d l1 = new Point3d (0.0, Math.Sin(angleFwLine2 * 0.017453292519), Math.Cos(angleFwLine2 * 0.017453292519));

            Point3d p2 = new Point3d(m_ESbowline.CP1.X, m_ESbowline.CP1.Y, m_ESbowline.CP1.Z);
            Point3d l2 = new Point3d(m_ESbowline.CP1.X - l1.X*1000,
                m_ESbowline.CP1.Y - l1.Y*1000, m_ESbowline.CP1.Z- l1.Z*1000);

            // The plane is Y = CP1.Y - m_amount, so CP2 stays on its line through CP1 but moves to
            // that Y. Example: CP1 (0,0,0), CP2 (0,-20,-10) and amount 30 give the new CP2
            // (0,-30,-15). If CP2 and CP1 share a Y value, the line is parallel to the plane.
            Point3d p3 = new Point3d(m_ESbowline.CP1.X, m_ESbowline.CP1.Y - m_amount, m_ESbowline.CP1.Z);
            Vector3d v1_2 = new Vector3d(0, 1, 0);
            Plane plane = new Plane(p3, v1_2);

            Point3d intersection_point = new Point3d();
            IntersectLinePlane.LinePlaneIntersection(p2, l2, plane, ref intersection_point);
            m_ESbowline.CP2.X = intersection_point.X;
            m_ESbowline.CP2.Y = intersection_point.Y;
            m_ESbowline.CP2.Z = intersection_point.Z;

            // The same point becomes CP1 of all seven hull curves, mirrors included, so each one
            // starts at the moved bow foot.
            m_ESkeelLine.CP1.X = intersection_point.X;
            m_ESkeelLine.CP1.Y = intersection_point.Y;
            m_ESkeelLine.CP1.Z = intersection_point.Z;

            m_ESoutChineLine.CP1.X = intersection_point.X;
            m_ESoutChineLine.CP1.Y = intersection_point.Y;
            m_ESoutChineLine.CP1.Z = intersection_point.Z;

            m_ESinnChineLine.CP1.X = intersection_point.X;
            m_ESinnChineLine.CP1.Y = intersection_point.Y;
            m_ESinnChineLine.CP1.Z = intersection_point.Z;

            m_ESmirrorOutChineLine.CP1.X = intersection_point.X;
            m_ESmirrorOutChineLine.CP1.Y = intersection_point.Y;
            m_ESmirrorOutChineLine.CP1.Z = intersection_point.Z;

            m_ESmirrorInnChineLine.CP1.X = intersection_point.X;
            m_ESmirrorInnChineLine.CP1.Y = intersection_point.Y;
            m_ESmirrorInnChineLine.CP1.Z = intersection_point.Z;

            m_ESkeelThickness.CP1.X = intersection_point.X;
            m_ESkeelThickness.CP1.Y = intersection_point.Y;
            m_ESkeelThickness.CP1.Z = intersection_point.Z;

            m_ESmirrorKeelThickness.CP1.X = intersection_point.X;
            m_ESmirrorKeelThickness.CP1.Y = intersection_point.Y;
            m_ESmirrorKeelThickness.CP1.Z = intersection_point.Z;

        }

    }
}
