/*
 * Applies the depth step to the RS curves alone. The keel line and station curve each lose the
 * stored amount from Y at their last control point and are re-optimized against their input NURBS
 * curves. The station curve then has its inner Z values restored before its mirror is rebuilt.
 */
using Rhino;
using Rhino.Geometry;

namespace DorsaRex
{
    internal class DepthRSection
    {
        /// <summary>
        /// Subtracted from CP4.Y of the keel line and station curve; for example, amount 3 moves 12
        /// to 9.
        /// </summary>
        double m_amount;

        BzrCrv m_RSkeelLine;
        BzrCrv m_RSstation1curve2;
        BzrCrv m_RSmirrorstation1curve2;
        BzrCrv m_RSkeelThickness;
        BzrCrv m_RSmirrorKeelThickness;

        public DepthRSection(double amount)
        {
            m_RSkeelLine = new BzrCrv();
            m_RSstation1curve2 = new BzrCrv();
            m_RSmirrorstation1curve2 = new BzrCrv();
            m_RSkeelThickness = new BzrCrv();
            m_RSmirrorKeelThickness = new BzrCrv();

            this.m_amount = amount;
        }
        ~DepthRSection()
        {
        }
        /// <summary>
        /// Outputs return through the ref curves; the result is always true.
        /// </summary>
        public bool applydepthOnRS(ref BzrCrv RSkeelLine, ref BzrCrv RSstation1curve2, ref BzrCrv RSmirrorstation1curve2, ref BzrCrv RSkeelThickness, ref BzrCrv RSmirrorKeelThickness,
                                   NurbsCurve KL_InpCurveRS, NurbsCurve LC_InpCurveRS, NurbsCurve KT_InpCurveRS)
        {
            m_RSkeelLine = RSkeelLine;
            m_RSstation1curve2 = RSstation1curve2;
            m_RSmirrorstation1curve2 = RSmirrorstation1curve2;
            m_RSkeelThickness = RSkeelThickness;
            m_RSmirrorKeelThickness = RSmirrorKeelThickness;

            SimilarityEvaluation simEvalRSKL = new SimilarityEvaluation(m_RSkeelLine, KL_InpCurveRS);
            // Both evaluators are created before either curve is shifted.
            SimilarityEvaluation simEvalRSLC = new SimilarityEvaluation(m_RSstation1curve2, LC_InpCurveRS);

            m_RSkeelLine.CP4.Y = m_RSkeelLine.CP4.Y - m_amount;
            RSkeelLine = simEvalRSKL.OptimizeInnerCPofCurve(m_RSkeelLine, m_RSkeelLine.CP1.Z, m_RSkeelLine.CP4.Z, 15.0, "Z");

            m_RSstation1curve2.CP4.Y = m_RSstation1curve2.CP4.Y - m_amount;
            // Bounds are the station curve's end Y values, read after the shift above.
            RSstation1curve2 = simEvalRSLC.OptimizeInnerCPofCurve(m_RSstation1curve2, m_RSstation1curve2.CP1.Y, m_RSstation1curve2.CP4.Y, 15.0, "Y");

            // replace tangent points
            RSstation1curve2.CP2.Z = m_RSstation1curve2.CP2.Z;
            RSstation1curve2.CP3.Z = m_RSstation1curve2.CP3.Z;

            // Comes after the Z restore so the mirror reflects the finished station curve.
            RSmirrorstation1curve2 = My.CreateMirrorCur(RSstation1curve2, RSmirrorstation1curve2);

            return true;
        }

    }
}
