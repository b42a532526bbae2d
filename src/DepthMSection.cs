/*
 * Applies the same depth step to the MS and RS curves. The stored amount comes off Y at the last
 * control point of the MS keel line and MS station curve, and at the first control point of the RS
 * keel line. Each shifted curve then has its inner control points re-optimized against its input
 * NURBS curve. Keel lines are optimized in Z. The station curve is optimized in Y, has its inner Z
 * values restored and is then mirrored.
 */
using Rhino;
using Rhino.Geometry;

namespace DorsaRex
{
    internal class DepthMSection
    {
        /// <summary>
        /// Depth offset fixed in the constructor; it is subtracted once from Y of one end control
        /// point of each curve the method adjusts.
        /// </summary>
        double m_amount;

        BzrCrv m_MSkeelLine;
        BzrCrv m_MSstation1curve2;
        BzrCrv m_MSmirrorstation1curve2;
        BzrCrv m_MSkeelThickness;
        BzrCrv m_MSmirrorKeelThickness;

        BzrCrv m_RSkeelLine;
        BzrCrv m_RSstation1curve2;
        BzrCrv m_RSmirrorstation1curve2;
        BzrCrv m_RSkeelThickness;
        BzrCrv m_RSmirrorKeelThickness;

        /// <summary>
        /// Gives every curve field a fresh BzrCrv so the fields are set before applyDepthOnMS
        /// overwrites them with the caller's curves.
        /// </summary>
        public DepthMSection(double amount)
        {
            m_MSkeelLine = new BzrCrv();
            m_MSstation1curve2 = new BzrCrv();
            m_MSmirrorstation1curve2 = new BzrCrv();
            m_MSkeelThickness = new BzrCrv();
            m_MSmirrorKeelThickness = new BzrCrv();

            m_RSkeelLine = new BzrCrv();
            m_RSstation1curve2 = new BzrCrv();
            m_RSmirrorstation1curve2 = new BzrCrv();
            m_RSkeelThickness = new BzrCrv();
            m_RSmirrorKeelThickness = new BzrCrv();

            this.m_amount = amount;
        }
        ~DepthMSection()
        {
        }
        /// <summary>
        /// Results reach the caller only through the ref curve parameters; the method always
        /// returns true.
        /// </summary>
        public bool applyDepthOnMS(ref BzrCrv MSkeelLine, ref BzrCrv MSstation1curve2, ref BzrCrv MSmirrorstation1curve2, ref BzrCrv MSkeelThickness, ref BzrCrv MSmirrorKeelThickness,
                                   ref BzrCrv RSkeelLine, ref BzrCrv RSstation1curve2, ref BzrCrv RSmirrorstation1curve2, ref BzrCrv RSkeelThickness, ref BzrCrv RSmirrorKeelThickness,
                                   NurbsCurve KL_InpCurveMS, NurbsCurve LC_InpCurveMS, NurbsCurve KT_InpCurveMS,
                                   NurbsCurve KL_InpCurveRS, NurbsCurve LC_InpCurveRS, NurbsCurve KT_InpCurveRS)
        {
            m_MSkeelLine = MSkeelLine;
            m_MSstation1curve2 = MSstation1curve2;
            m_MSmirrorstation1curve2 = MSmirrorstation1curve2;
            m_MSkeelThickness = MSkeelThickness;
            m_MSmirrorKeelThickness = MSmirrorKeelThickness;

            m_RSkeelLine = RSkeelLine;
            m_RSstation1curve2 = RSstation1curve2;
            m_RSmirrorstation1curve2 = RSmirrorstation1curve2;
            m_RSkeelThickness = RSkeelThickness;
            m_RSmirrorKeelThickness = RSmirrorKeelThickness;

            SimilarityEvaluation simEvalMSKL = new SimilarityEvaluation(m_MSkeelLine, KL_InpCurveMS);
            m_MSkeelLine.CP4.Y = m_MSkeelLine.CP4.Y - m_amount;
            // The keel line is optimized in Z between its own first and last Z values, which the Y
            // shift above does not touch.
            MSkeelLine = simEvalMSKL.OptimizeInnerCPofCurve(m_MSkeelLine, m_MSkeelLine.CP1.Z, m_MSkeelLine.CP4.Z, 15.0, "Z");

            SimilarityEvaluation simEvalRSKL = new SimilarityEvaluation(m_RSkeelLine, KL_InpCurveRS);
            // The RS keel line is shifted at its first control point rather than its last, by the
            // same amount as the MS keel line's last point.
            m_RSkeelLine.CP1.Y = m_RSkeelLine.CP1.Y - m_amount;
            RSkeelLine = simEvalRSKL.OptimizeInnerCPofCurve(m_RSkeelLine, m_RSkeelLine.CP1.Z, m_RSkeelLine.CP4.Z, 15.0, "Z");

            SimilarityEvaluation simEvalMSLC = new SimilarityEvaluation(m_MSstation1curve2, LC_InpCurveMS);
            m_MSstation1curve2.CP4.Y = m_MSstation1curve2.CP4.Y - m_amount;
            // The Y bounds are read after the CP4.Y shift, so the optimizer works toward the
            // lowered end.
            MSstation1curve2 = simEvalMSLC.OptimizeInnerCPofCurve(m_MSstation1curve2, m_MSstation1curve2.CP1.Y, m_MSstation1curve2.CP4.Y, 15.0, "Y");

            // replace tangent points
            MSstation1curve2.CP2.Z = m_MSstation1curve2.CP2.Z;
            // Puts back the pre-optimization Z of both inner control points, replacing what the
            // optimizer returned for them.
            MSstation1curve2.CP3.Z = m_MSstation1curve2.CP3.Z;

            // Must follow the Z restore so the mirrored station curve carries the final inner
            // control points.
            MSmirrorstation1curve2 = My.CreateMirrorCur(MSstation1curve2, MSmirrorstation1curve2);

            return true;
        }

    }
}
