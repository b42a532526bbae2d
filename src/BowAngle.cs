/*
 * Swings the bow foot to a new angle and moves the start of the fitted curves onto it.
 * ApplyBowAngle first copies the caller's curves into the fields, because MoveFirstCPs reads the
 * bowline and outer chine from there and takes no arguments. The point MoveFirstCPs returns
 * becomes bowline CP2 and the CP1 of the outer chine, inner chine, keel line and keel thickness
 * curves. Each of those four then goes through its own SimilarityEvaluation.OptimizeInnerCPofCurve
 * with its input curve. The outer chine, inner chine and keel thickness results are then passed to
 * My.CreateMirrorCur, and every call that completes returns true.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.DocObjects;

namespace DorsaRex
{
    /// <summary>
    /// Reshapes the bow by swinging the bowline's second control point, the bow foot, about the
    /// first to a new angle, then pulls every hull curve's start onto that point and refits them to
    /// the designer's input curves.
    /// </summary>
    class BowAngle
    {
        /// <summary>
        /// Bow angle read by MoveFirstCPs; the factor 0.017453292519 there converts it from degrees
        /// to radians.
        /// </summary>
        private double m_amount;

        private BzrCrv m_ESoutChineLine = new BzrCrv();
        private BzrCrv m_ESinnChineLine = new BzrCrv();
        private BzrCrv m_ESmirrorOutChineLine = new BzrCrv();
        private BzrCrv m_ESmirrorInnChineLine = new BzrCrv();
        private BzrCrv m_ESkeelLine = new BzrCrv();
        private BzrCrv m_ESkeelThickness = new BzrCrv();
        private BzrCrv m_ESmirrorKeelThickness = new BzrCrv();

        private BzrCrv m_ESbowline = new BzrCrv();

        public BowAngle(double amount)
        {
            m_amount = amount;
        }

        ~BowAngle()
        {
        }

        public bool ApplyBowAngle(ref BzrCrv ESoutChineLine, ref BzrCrv ESinnChineLine, ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine,
            ref BzrCrv ESkeelLine, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness, ref BzrCrv ESbowline, NurbsCurve OCL_InpCurve,
            NurbsCurve ICL_InpCurve, NurbsCurve KL_InpCurve, NurbsCurve KT_InpCurve)
        {
            m_ESoutChineLine = ESoutChineLine;
            m_ESinnChineLine = ESinnChineLine;
            m_ESmirrorOutChineLine = ESmirrorOutChineLine;
            m_ESmirrorInnChineLine = ESmirrorInnChineLine;
            m_ESkeelLine = ESkeelLine;
            m_ESkeelThickness = ESkeelThickness;
            m_ESmirrorKeelThickness = ESmirrorKeelThickness;
            m_ESkeelLine = ESkeelLine;
            m_ESbowline = ESbowline;

            Point3d p_t_firstCP = new Point3d();

            // This call must follow the field assignments above, since MoveFirstCPs reads
            // m_ESbowline and m_ESoutChineLine.
            p_t_firstCP = MoveFirstCPs();

            m_ESbowline.CP2.X = p_t_firstCP.X;
            m_ESbowline.CP2.Y = p_t_firstCP.Y;
            m_ESbowline.CP2.Z = p_t_firstCP.Z;


            // Each SimilarityEvaluation is built from its curve before that curve's CP1 is moved.
            // The optimization then receives the moved curve, with the new CP1.Z and the unchanged
            // CP4.Z as its Z bounds.
            SimilarityEvaluation SE_outchinecurve = new SimilarityEvaluation(m_ESoutChineLine, OCL_InpCurve);

            m_ESoutChineLine.CP1.X = p_t_firstCP.X;
            m_ESoutChineLine.CP1.Y = p_t_firstCP.Y;
            m_ESoutChineLine.CP1.Z = p_t_firstCP.Z;

            ESoutChineLine = SE_outchinecurve.OptimizeInnerCPofCurve(m_ESoutChineLine, m_ESoutChineLine.CP1.Z,
                    m_ESoutChineLine.CP4.Z, 15, "Z");

            ESmirrorOutChineLine = My.CreateMirrorCur(ESoutChineLine, ESmirrorOutChineLine);

            SimilarityEvaluation SE_Innchinecurve = new SimilarityEvaluation(m_ESinnChineLine, ICL_InpCurve);

            m_ESinnChineLine.CP1.X = p_t_firstCP.X;
            m_ESinnChineLine.CP1.Y = p_t_firstCP.Y;
            m_ESinnChineLine.CP1.Z = p_t_firstCP.Z;

            ESinnChineLine = SE_Innchinecurve.OptimizeInnerCPofCurve(m_ESinnChineLine, m_ESinnChineLine.CP1.Z,
                    m_ESinnChineLine.CP4.Z, 15, "Z");

            ESmirrorInnChineLine = My.CreateMirrorCur(ESinnChineLine, ESmirrorInnChineLine);

            // The keel line result is not passed to My.CreateMirrorCur, unlike the other three.
            SimilarityEvaluation SE_keelcurve = new SimilarityEvaluation(m_ESkeelLine, KL_InpCurve);

            m_ESkeelLine.CP1.X = p_t_firstCP.X;
            m_ESkeelLine.CP1.Y = p_t_firstCP.Y;
            m_ESkeelLine.CP1.Z = p_t_firstCP.Z;

            ESkeelLine = SE_keelcurve.OptimizeInnerCPofCurve(m_ESkeelLine, m_ESkeelLine.CP1.Z,
                    m_ESkeelLine.CP4.Z, 15, "Z");

            SimilarityEvaluation SE_keelThicknesscurve = new SimilarityEvaluation(m_ESkeelThickness, KT_InpCurve);

            List<Point3d> poi = new List<Point3d>();

            m_ESkeelThickness.CP1.X = p_t_firstCP.X;
            m_ESkeelThickness.CP1.Y = p_t_firstCP.Y;
            m_ESkeelThickness.CP1.Z = p_t_firstCP.Z;

            ESkeelThickness = SE_keelThicknesscurve.OptimizeInnerCPofCurve(m_ESkeelThickness, m_ESkeelThickness.CP1.Z,
                    m_ESkeelThickness.CP4.Z, 15, "Z");

            ESmirrorKeelThickness = My.CreateMirrorCur(ESkeelThickness, ESmirrorKeelThickness);
            ESbowline = m_ESbowline;
            return true;
        }

        private Point3d MoveFirstCPs()
        {

            // The plane holds every point whose Y equals the outer chine's current CP1.Y, so the
            // returned point lies at that Y.
            Point3d planeP2 = new Point3d(m_ESoutChineLine.CP1.X, m_ESoutChineLine.CP1.Y, m_ESoutChineLine.CP1.Z);
            Vector3d v1_2 = new Vector3d(0, 1, 0);
            Plane plane = new Plane(planeP2, v1_2);

            Point3d p1 = new Point3d(m_ESbowline.CP1.X, m_ESbowline.CP1.Y, m_ESbowline.CP1.Z);

            // p3 is a unit direction in the YZ plane, m_amount degrees from straight down -Z
            // toward -Y, and p2 lies 100 units along it from bowline CP1, so the point keeps
            // bowline CP1.X. Example: amount 45, bowline CP1 at (0,0,0) and outer chine CP1.Y of
            // -10 give direction (0,-0.707,-0.707), and the line meets the plane at (0,-10,-10).
            // At amount 0 the line runs along Z, parallel to the plane.
            Point3d p3 = new Point3d(0, -Math.Sin(m_amount * 0.017453292519), -Math.Cos(m_amount * 0.017453292519));
            Point3d p2 = new Point3d(m_ESbowline.CP1.X + (p3.X * 100),
                m_ESbowline.CP1.Y + (p3.Y * 100), m_ESbowline.CP1.Z + (p3.Z * 100));


            Point3d intersection_point = new Point3d();
            IntersectLinePlane.LinePlaneIntersection(p1, p2, plane, ref intersection_point);

            return intersection_point;

        }


    }
}
