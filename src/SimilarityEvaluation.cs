/*
 * Reshapes a four-control-point curve so its curvature profile matches a reference NURBS curve,
 * while its end tangents are kept. The constructor records the unit directions from CP1 toward CP2
 * and from CP4 toward CP3. OptimizeInnerCPofCurve then slides CP2 and CP3 along rays in those
 * directions, stepping them through parallel planes (normal to Z or Y) between each end point and
 * the point where the two rays meet. Each candidate is turned into a NurbsCurve by SetCurve and
 * scored by ComputeEnergy, and the highest-scoring control points are returned. MoveSecondCP and
 * MoveThirdCP read the step fields and plane bases that OptimizeInnerCPofCurve sets, so they only
 * give meaningful results inside its loops.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace DorsaRex
{
    public class SimilarityEvaluation
    {
        /// <summary>
        /// Running offset of CP3's plane from DistCP3Zaxis, read by MoveThirdCP; it is reset to one
        /// step at the start of each outer pass and grows by one step after each candidate.
        /// </summary>
        public double stepsizeCP3;
        /// <summary>
        /// Running offset of CP2's plane from DistCP2Zaxis, read by MoveSecondCP; it starts at one
        /// step and grows by one step per outer pass.
        /// </summary>
        public double stepsizeCP2;

        /// <summary>
        /// Curve whose CP1→CP2 and CP4→CP3 directions set the end tangents; only the constructor
        /// reads it.
        /// </summary>
        BzrCrv m_Line;
        /// <summary>
        /// Reference curve that ComputeEnergy compares every candidate against; Dispose releases
        /// it.
        /// </summary>
        NurbsCurve m_InpCurve;
        /// <summary>
        /// Holds the unit direction from CP1 toward CP2 as x, y, z components (direction cosines),
        /// the ray along which CP2 is moved.
        /// </summary>
        Point3d AngleBwCp1Cp2;
        /// <summary>
        /// Holds the unit direction from CP4 toward CP3 as x, y, z components, the ray along which
        /// CP3 is moved.
        /// </summary>
        Point3d AngleBwCp3Cp4;

        /// <summary>
        /// Working curve for the current optimization; MoveSecondCP and MoveThirdCP overwrite its
        /// CP2 and CP3 in place for each candidate.
        /// </summary>
        BzrCrv m_LinetoOPT;

        /// <summary>
        /// Base coordinate of CP2's sliding plane on the chosen axis, Z or Y despite the name; set
        /// from IntialPosOfPlane1.
        /// </summary>
        double DistCP2Zaxis;
        /// <summary>
        /// Base coordinate of CP3's sliding plane on the chosen axis, Z or Y; set from
        /// IntialPosOfPlane2.
        /// </summary>
        double DistCP3Zaxis;

        /// <summary>
        /// The directions are taken here from Line, so a caller may shift Line's end points
        /// afterwards and the optimization still keeps the original end tangents.
        /// </summary>
        public SimilarityEvaluation(BzrCrv Line, NurbsCurve InpCurve)
        {
            m_Line = Line;
            bool st = false;
            m_InpCurve = InpCurve;
            if (m_InpCurve.Points.Count < 4) st = true;
            ComputeAngle(this.m_Line.CP2, this.m_Line.CP1, ref AngleBwCp1Cp2);
            ComputeAngle(this.m_Line.CP3, this.m_Line.CP4, ref AngleBwCp3Cp4);
        }

        ~SimilarityEvaluation()
        {
        }

        /// <summary>
        /// Disposes the reference curve passed to the constructor, so the caller's NurbsCurve can
        /// no longer be used afterwards.
        /// </summary>
        public void Dispose()
        {
            m_InpCurve.Dispose();
        }

        //Optimizing the inner Cp of a curve.
        public BzrCrv OptimizeInnerCPofCurve(BzrCrv LinetoOPT, double IntialPosOfPlane1, double IntialPosOfPlane2, double DivisionConst, string NormalCP)
        {
            // Scores a grid of CP2/CP3 positions and returns the one with the highest
            // ComputeEnergy; CP1 and CP4 of LinetoOPT are kept and only CP2 and CP3 change.
            NurbsCurve NurbsCurvetoOPT = Extensions.NurbsCurve(new List<Point3d>(), 3, false);
            // Returned as a default BzrCrv when NormalCP is neither "Z" nor "Y", when no candidate
            // scores above 0, or when an end point already lies at the meeting point's level,
            // which makes the step 0 so the loop runs zero times.
            BzrCrv OPTCrv = new BzrCrv();

            m_LinetoOPT = LinetoOPT;
            DistCP2Zaxis = IntialPosOfPlane1;
            DistCP3Zaxis = IntialPosOfPlane2;

            //Create two lines to find the intersecting point, 1000 is the arbitary number.
            Point3d P1st_line = new Point3d(this.m_LinetoOPT.CP1.X, this.m_LinetoOPT.CP1.Y, this.m_LinetoOPT.CP1.Z);
            // Far end of a segment from CP1 along the CP1→CP2 direction; the segment from CP4
            // along CP4→CP3 follows, and where they meet bounds how far CP2 and CP3 are swept.
            Point3d P2nd_line = new Point3d(this.m_LinetoOPT.CP1.X + AngleBwCp1Cp2.X * 1000, this.m_LinetoOPT.CP1.Y + AngleBwCp1Cp2.Y * 1000, this.m_LinetoOPT.CP1.Z + AngleBwCp1Cp2.Z * 1000);
            Point3d P3rd_line = new Point3d(this.m_LinetoOPT.CP4.X, this.m_LinetoOPT.CP4.Y, this.m_LinetoOPT.CP4.Z);
            Point3d P4th_line = new Point3d(this.m_LinetoOPT.CP4.X + AngleBwCp3Cp4.X * 1000, this.m_LinetoOPT.CP4.Y + AngleBwCp3Cp4.Y * 1000, this.m_LinetoOPT.CP4.Z + AngleBwCp3Cp4.Z * 1000);

            Point3d Intersecting_Point = new Point3d();
            IntersectLine.Intersect(P1st_line, P2nd_line, P3rd_line, P4th_line, ref Intersecting_Point);

            if (NormalCP == "Z")
            {
                // Each step is one DivisionConst-th of the axis distance from the end point to the
                // meeting point; e.g. CP1.Z = 0, meeting Z = 30 and DivisionConst = 15 give step
                // 2, so m runs 2, 4, …, 28, 14 CP2 positions.
                double step1 = Math.Abs((this.m_LinetoOPT.CP1.Z - Intersecting_Point.Z) / DivisionConst);
                double step2 = Math.Abs((this.m_LinetoOPT.CP4.Z - Intersecting_Point.Z) / DivisionConst);
                this.stepsizeCP2 = step1;
                double energy;
                double maxEnergy = 0.0;
                // The counter m only limits the number of passes; CP2's actual position comes from
                // stepsizeCP2, which advances alongside it.
                for (double m = step1; m < Math.Abs(this.m_LinetoOPT.CP1.Z - Intersecting_Point.Z); m = m + step1)
                {
                    this.stepsizeCP3 = step2;
                    // MoveSecondCP reads stepsizeCP2 before it is advanced, so the first pass
                    // places CP2 one step from DistCP2Zaxis.
                    this.MoveSecondCP(NormalCP);
                    this.stepsizeCP2 = stepsizeCP2 + step1;

                    // Every CP3 position is tried for each CP2 position, so there are roughly
                    // (DivisionConst − 1) squared candidates, e.g. 14 × 14 = 196.
                    for (double n = step2; n < Math.Abs(this.m_LinetoOPT.CP4.Z - Intersecting_Point.Z); n = n + step2)
                    {
                        this.MoveThirdCP(NormalCP);
                        NurbsCurvetoOPT = this.SetCurve(this.m_LinetoOPT);
                        // A higher energy means more similar curvature profiles; a NaN score fails
                        // the comparison below and is never kept.
                        energy = ComputeEnergy(this.m_InpCurve, NurbsCurvetoOPT);
                        this.stepsizeCP3 = stepsizeCP3 + step2;
                        if (energy > maxEnergy)
                        {
                            maxEnergy = energy;
                            // BzrCrv is a struct, so this keeps a copy of the best candidate.
                            // Later iterations move only m_LinetoOPT.
                            OPTCrv = this.m_LinetoOPT;
                        }
                    }
                }
            }
            else if (NormalCP == "Y")
            {
                // Same sweep as the Z branch, measured along Y with planes normal to Y.
                double step1 = Math.Abs((this.m_LinetoOPT.CP1.Y - Intersecting_Point.Y) / DivisionConst);
                double step2 = Math.Abs((this.m_LinetoOPT.CP4.Y - Intersecting_Point.Y) / DivisionConst);
                this.stepsizeCP2 = step1;
                double energy;
                double maxEnergy = 0.0;
                for (double m = step1; m < Math.Abs(this.m_LinetoOPT.CP1.Y - Intersecting_Point.Y); m = m + step1)
                {
                    this.stepsizeCP3 = step2;
                    this.MoveSecondCP(NormalCP);
                    this.stepsizeCP2 = stepsizeCP2 + step1;

                    for (double n = step2; n < Math.Abs(this.m_LinetoOPT.CP4.Y - Intersecting_Point.Y); n = n + step2)
                    {
                        this.MoveThirdCP(NormalCP);
                        NurbsCurvetoOPT = this.SetCurve(this.m_LinetoOPT);
                        energy = ComputeEnergy(this.m_InpCurve, NurbsCurvetoOPT);
                        this.stepsizeCP3 = stepsizeCP3 + step2;
                        if (energy > maxEnergy)
                        {
                            maxEnergy = energy;
                            OPTCrv = this.m_LinetoOPT;
                        }
                    }
                }
            }
            return OPTCrv;
        }

        //Move the second CP of the line for finding the inner Cps.
        private void MoveSecondCP(string NormalCP2)
        {
            if (NormalCP2 == "Z")
            {
                // Plane normal to Z at height DistCP2Zaxis minus the current offset; intersecting
                // the ray from CP1 with it keeps CP2 on the original start tangent.
                Plane P_zx = new Plane(new Point3d(0.00, 0.00, DistCP2Zaxis - this.stepsizeCP2), new Vector3d(0.00, 0.00, 1.00));

                Point3d P1st_line = new Point3d(this.m_LinetoOPT.CP1.X,this.m_LinetoOPT.CP1.Y,this.m_LinetoOPT.CP1.Z);
                Point3d P2nd_line = new Point3d(this.m_LinetoOPT.CP1.X+AngleBwCp1Cp2.X*1000,this.m_LinetoOPT.CP1.Y+AngleBwCp1Cp2.Y*1000,this.m_LinetoOPT.CP1.Z+AngleBwCp1Cp2.Z * 1000);
                Point3d Intersecting_Pt = new Point3d();
                IntersectLinePlane.LinePlaneIntersection(P1st_line, P2nd_line, P_zx, ref Intersecting_Pt);

                this.m_LinetoOPT.CP2.X = Intersecting_Pt.X;
                this.m_LinetoOPT.CP2.Y = Intersecting_Pt.Y;
                this.m_LinetoOPT.CP2.Z = Intersecting_Pt.Z;
            }
            else if (NormalCP2 == "Y")
            {
                // Plane normal to Y at y = DistCP2Zaxis minus the offset; the origin's Z only
                // places the origin within that plane.
                Plane P_zx = new Plane(new Point3d(0.00, DistCP2Zaxis - this.stepsizeCP2, this.m_LinetoOPT.CP1.Z), new Vector3d(0.00, 1.00, 0.00));

                Point3d P1st_line = new Point3d(this.m_LinetoOPT.CP1.X, this.m_LinetoOPT.CP1.Y, this.m_LinetoOPT.CP1.Z);
                Point3d P2nd_line = new Point3d(this.m_LinetoOPT.CP1.X + AngleBwCp1Cp2.X * 1000, this.m_LinetoOPT.CP1.Y + AngleBwCp1Cp2.Y * 1000, this.m_LinetoOPT.CP1.Z + AngleBwCp1Cp2.Z * 1000);
                Point3d Intersecting_Pt = new Point3d();
                IntersectLinePlane.LinePlaneIntersection(P1st_line, P2nd_line, P_zx, ref Intersecting_Pt);

                this.m_LinetoOPT.CP2.X = Intersecting_Pt.X;
                this.m_LinetoOPT.CP2.Y = Intersecting_Pt.Y;
                this.m_LinetoOPT.CP2.Z = Intersecting_Pt.Z;
            }
        }

        //Move the Third CP of the line for finding the inner Cps.

        private void MoveThirdCP(string NormalCP3)
        {
            if (NormalCP3 == "Z")
            {
                // CP3's plane moves the opposite way to CP2's, at DistCP3Zaxis plus the offset,
                // and is intersected with the ray from CP4 toward the original CP3.
                Plane P_zx = new Plane(new Point3d(0.00, 0.00, DistCP3Zaxis + this.stepsizeCP3), new Vector3d(0.00, 0.00, 1.00));

                Point3d P1st_line = new Point3d(this.m_LinetoOPT.CP4.X, this.m_LinetoOPT.CP4.Y, this.m_LinetoOPT.CP4.Z);
                Point3d P2nd_line = new Point3d(this.m_LinetoOPT.CP4.X + AngleBwCp3Cp4.X * 1000, this.m_LinetoOPT.CP4.Y + AngleBwCp3Cp4.Y * 1000, this.m_LinetoOPT.CP4.Z + AngleBwCp3Cp4.Z * 1000);
                Point3d Intersecting_Pt = new Point3d();
                IntersectLinePlane.LinePlaneIntersection(P1st_line, P2nd_line, P_zx, ref Intersecting_Pt);

                this.m_LinetoOPT.CP3.X = Intersecting_Pt.X;
                this.m_LinetoOPT.CP3.Y = Intersecting_Pt.Y;
                this.m_LinetoOPT.CP3.Z = Intersecting_Pt.Z;
            }
            else if (NormalCP3 == "Y")
            {
                // Y counterpart: a plane normal to Y at y = DistCP3Zaxis plus the offset.
                Plane P_zx = new Plane(new Point3d(0.00, DistCP3Zaxis + this.stepsizeCP3, this.m_LinetoOPT.CP3.Z), new Vector3d(0.00, 1.00, 0.00));

                Point3d P1st_line = new Point3d(this.m_LinetoOPT.CP4.X, this.m_LinetoOPT.CP4.Y, this.m_LinetoOPT.CP4.Z);
                Point3d P2nd_line = new Point3d(this.m_LinetoOPT.CP4.X + AngleBwCp3Cp4.X * 1000, this.m_LinetoOPT.CP4.Y + AngleBwCp3Cp4.Y * 1000, this.m_LinetoOPT.CP4.Z + AngleBwCp3Cp4.Z * 1000);
                Point3d Intersecting_Pt = new Point3d();
                IntersectLinePlane.LinePlaneIntersection(P1st_line, P2nd_line, P_zx, ref Intersecting_Pt);

                this.m_LinetoOPT.CP3.X = Intersecting_Pt.X;
                this.m_LinetoOPT.CP3.Y = Intersecting_Pt.Y;
                this.m_LinetoOPT.CP3.Z = Intersecting_Pt.Z;
            }
        }

        //SetCurve (with the four CPs of the line) 
        private NurbsCurve SetCurve(BzrCrv curve)
        {
            // Flattens CP1 to CP4 into x, y, z triples in that order, so the built curve's control
            // points follow the BzrCrv order.
            double[] Points = { curve.CP1.X, curve.CP1.Y, curve.CP1.Z,
                            curve.CP2.X, curve.CP2.Y, curve.CP2.Z,
                            curve.CP3.X, curve.CP3.Y, curve.CP3.Z,
                            curve.CP4.X, curve.CP4.Y, curve.CP4.Z};

            NurbsCurve Setcurve = Extensions.NurbsCurve(My.ConvertP3d(Points), 3, false); //Get the position of Cps.
            return Setcurve;
        }

        /// <summary>
        /// Cosine similarity of the two curves' curvature magnitudes, sampled at parameters 0,
        /// 0.05, 0.10 and onward while k ≤ 1: n sums a·b, and d and e sum the squares. Because the
        /// magnitudes are non-negative, the result lies in [0, 1] and reaches 1 when one profile is
        /// a scaled copy of the other; e.g. samples (1, 2) and (2, 4) give 10 / (√5·√20) = 1.
        /// </summary>
        private double ComputeEnergy(NurbsCurve input_cur, NurbsCurve Modified_cur)
        {
            double step = 0.05;
            double a;
            double b;
            double n = 0.0;
            double d = 0.0;
            double e = 0.0;
            double f;
            double k = 0.00;
            while (k <= 1)
            {
                a = input_cur.CurvatureAt(k).Length;
                b = Modified_cur.CurvatureAt(k).Length;

                n = a * b + n;
                d = a * a + d;
                e = b * b + e;

                k = k + step;
            }
            // If either curve has zero curvature at every sample, d or e is 0 and the division
            // yields NaN rather than throwing.
            f = n / (Math.Sqrt(d) * Math.Sqrt(e));

            return f;
        }

        //Convert vector to angles
        private void ComputeAngle(Point3d Pt1, Point3d Pt2, ref Point3d Cal_Angle)
        {
            // Ver points from Pt2 to Pt1, so the constructor's two calls give the CP1→CP2 and
            // CP4→CP3 directions.
            Vector3d Ver = Pt1 - Pt2;

            Ver.Unitize(); //Make the vector' size one.
            Vector3d Ver_1 = new Vector3d(1.00, 0.00, 0.00);
            Vector3d Ver_2 = new Vector3d(0.00, 1.00, 0.00);
            Vector3d Ver_3 = new Vector3d(0.00, 0.00, 1.00);

            // Angle to each axis in degrees (180/π); the lines below convert back to radians
            // (π/180) and take the cosine, which returns the unit vector's own components, e.g.
            // (0.6, 0, 0.8) → 53.13°, 90°, 36.87° → (0.6, 0, 0.8).
            double a = Math.Acos(Ver * Ver_1) * 57.29577951308232;
            double b = Math.Acos(Ver * Ver_2) * 57.29577951308232;
            double c = Math.Acos(Ver * Ver_3) * 57.29577951308232;

            Cal_Angle.X = Math.Cos(a * 0.017453292519);
            // The round trip through 90° leaves a tiny nonzero cosine instead of 0, so values
            // within 1e-6 of zero are set to exactly 0.
            if (Cal_Angle.X < 1e-06 && Cal_Angle.X > -1e-06)
                Cal_Angle.X = 0.00;
            Cal_Angle.Y = Math.Cos(b * 0.017453292519);
            if (Cal_Angle.Y < 1e-06 && Cal_Angle.Y > -1e-06)
                Cal_Angle.Y = 0.00;
            Cal_Angle.Z = Math.Cos(c * 0.017453292519);
            if (Cal_Angle.Z < 1e-06 && Cal_Angle.Z > -1e-06)
                Cal_Angle.Z = 0.00;
        }

        private Point3d VectorToPoint(Vector3d vec)
        {
            Point3d Pt = new Point3d(vec);
            return Pt;
        }

        private Vector3d ComputeVector(Point3d p1, Point3d p2)
        {
            // p1 minus p2, pointing from p2 toward p1.
            Vector3d V = new Vector3d(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
            return V;
        }
    }

}
