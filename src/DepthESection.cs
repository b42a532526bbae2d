/*
 * Lowers the ES section curves by a fixed depth and re-fits them to input NURBS curves. The stored
 * amount is subtracted from Y at the last control point of the ES keel line and keel thickness,
 * and at the first control point of the MS keel line and keel thickness. A SimilarityEvaluation
 * built against each curve's input curve then re-optimizes that curve's inner control points. The
 * ES station curve gets the same end shift and is optimized in Y, after which its inner Z values
 * are restored. The mirrored thickness and station curves are rebuilt from those results, and
 * every output goes back through the ref parameters.
 */
using Rhino;
using Rhino.Geometry;

namespace DorsaRex
{
    internal class DepthESection
    {
        /// <summary>
        /// Depth offset fixed in the constructor and subtracted from Y of one end control point per
        /// curve; for example, amount 2 turns a CP4.Y of 10 into 8.
        /// </summary>
        double m_amount;

        BzrCrv m_ESkeelLine;
        BzrCrv m_ESstation1curve2;
        BzrCrv m_ESmirrorstation1curve2;
        BzrCrv m_ESkeelThickness;
        BzrCrv m_ESmirrorKeelThickness;

        BzrCrv m_MSkeelLine;
        BzrCrv m_MSstation1curve2;
        BzrCrv m_MSmirrorstation1curve2;
        BzrCrv m_MSkeelThickness;
        BzrCrv m_MSmirrorKeelThickness;

        /// <summary>
        /// Fills every curve field with a new BzrCrv so none is null before applyDepthOnES replaces
        /// them with the caller's curves.
        /// </summary>
        public DepthESection(double amount)
        {
            m_ESkeelLine = new BzrCrv();
            m_ESstation1curve2 = new BzrCrv();
            m_ESmirrorstation1curve2 = new BzrCrv();
            m_ESkeelThickness = new BzrCrv();
            m_ESmirrorKeelThickness = new BzrCrv();

            m_MSkeelLine = new BzrCrv();
            m_MSstation1curve2 = new BzrCrv();
            m_MSmirrorstation1curve2 = new BzrCrv();
            m_MSkeelThickness = new BzrCrv();
            m_MSmirrorKeelThickness = new BzrCrv();

            this.m_amount = amount;
        }
        ~DepthESection()
        {
        }
        /// <summary>
        /// The curves are passed by ref so that the optimized and mirrored results can be assigned
        /// back to the caller. The NurbsCurve arguments are the targets each SimilarityEvaluation
        /// is built against. The result is true on every path.
        /// </summary>
        public bool applyDepthOnES(ref BzrCrv ESkeelLine, ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve2, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness,
                                   ref BzrCrv MSkeelLine, ref BzrCrv MSstation1curve2, ref BzrCrv MSmirrorstation1curve2, ref BzrCrv MSkeelThickness, ref BzrCrv MSmirrorKeelThickness,
                                   NurbsCurve KL_InpCurveES, NurbsCurve LC_InpCurveES, NurbsCurve KT_InpCurveES,
                                   NurbsCurve KL_InpCurveMS, NurbsCurve LC_InpCurveMS, NurbsCurve KT_InpCurveMS)
        {
            m_ESkeelLine = ESkeelLine;
            m_ESstation1curve2 = ESstation1curve2;
            m_ESmirrorstation1curve2 = ESmirrorstation1curve2;
            m_ESkeelThickness = ESkeelThickness;
            m_ESmirrorKeelThickness = ESmirrorKeelThickness;

            m_MSkeelLine = MSkeelLine;
            m_MSstation1curve2 = MSstation1curve2;
            m_MSmirrorstation1curve2 = MSmirrorstation1curve2;
            m_MSkeelThickness = MSkeelThickness;
            m_MSmirrorKeelThickness = MSmirrorKeelThickness;

            // The evaluator is created before the CP4 shift, and the optimizer's bounds are CP1.Z
            // and CP4.Z, which the Y shift leaves unchanged.
            SimilarityEvaluation simEvalESKL = new SimilarityEvaluation(m_ESkeelLine, KL_InpCurveES);
            m_ESkeelLine.CP4.Y = m_ESkeelLine.CP4.Y - m_amount;
            ESkeelLine = simEvalESKL.OptimizeInnerCPofCurve(m_ESkeelLine, m_ESkeelLine.CP1.Z, m_ESkeelLine.CP4.Z, 15.0f, "Z");

            SimilarityEvaluation simEvalESKT = new SimilarityEvaluation(m_ESkeelThickness, KT_InpCurveES);
            m_ESkeelThickness.CP4.Y = m_ESkeelThickness.CP4.Y - m_amount;
            ESkeelThickness = simEvalESKT.OptimizeInnerCPofCurve(m_ESkeelThickness, m_ESkeelThickness.CP1.Z, m_ESkeelThickness.CP4.Z, 15.0f, "Z");

            // The mirror is taken from the already optimized keel thickness, so this must stay
            // after the call above.
            ESmirrorKeelThickness = My.CreateMirrorCur(ESkeelThickness, ESmirrorKeelThickness);

            SimilarityEvaluation simEvalMSKL = new SimilarityEvaluation(m_MSkeelLine, KL_InpCurveMS);
            // The MS keel line moves at its first control point, while the ES curves move at their
            // last. Both drop by the same amount, so two Y values of 10 both become 8 for an
            // amount of 2.
            m_MSkeelLine.CP1.Y = m_MSkeelLine.CP1.Y - m_amount;
            MSkeelLine = simEvalMSKL.OptimizeInnerCPofCurve(m_MSkeelLine, m_MSkeelLine.CP1.Z, m_MSkeelLine.CP4.Z, 15.0f, "Z");

            SimilarityEvaluation simEvalMSKT = new SimilarityEvaluation(m_MSkeelThickness, KT_InpCurveMS);
            m_MSkeelThickness.CP1.Y = m_MSkeelThickness.CP1.Y - m_amount;
            MSkeelThickness = simEvalMSKT.OptimizeInnerCPofCurve(m_MSkeelThickness, m_MSkeelThickness.CP1.Z, m_MSkeelThickness.CP4.Z, 15.0f, "Z");

            MSmirrorKeelThickness = My.CreateMirrorCur(MSkeelThickness, MSmirrorKeelThickness);

            SimilarityEvaluation simEvalESLC = new SimilarityEvaluation(m_ESstation1curve2, LC_InpCurveES);
            m_ESstation1curve2.CP4.Y = m_ESstation1curve2.CP4.Y - m_amount;
            // Unlike the keel curves, the bounds here are Y values. CP4.Y is read after the shift,
            // so the upper bound already includes the new depth.
            ESstation1curve2 = simEvalESLC.OptimizeInnerCPofCurve(m_ESstation1curve2, m_ESstation1curve2.CP1.Y, m_ESstation1curve2.CP4.Y, 15.0f, "Y");

            // replace tangent points
            ESstation1curve2.CP2.Z = m_ESstation1curve2.CP2.Z;
            // With the line above, the inner control points keep the Z values of the curve handed
            // to the optimizer, so whatever Z the optimizer returned for them is discarded.
            ESstation1curve2.CP3.Z = m_ESstation1curve2.CP3.Z;

            // Built last, after the inner Z values are restored, so the mirror matches the final
            // station curve.
            ESmirrorstation1curve2 = My.CreateMirrorCur(ESstation1curve2, ESmirrorstation1curve2);

            return true;
        }

    }
}
