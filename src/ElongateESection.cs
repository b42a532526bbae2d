using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// Lengthens the entrance section by one fixed amount along Z. The bowline is moved rigidly by
    /// that amount. The ES deck, chine and keel curves have only their first (bow) end point moved,
    /// and their inner control points are then re-fitted; their ends at the ES station stay put.
    /// </summary>
    internal class ElongateESection
    {
        private double m_amount;
        private BzrCrv m_ESbowline;
        private BzrCrv m_ESdeckLine;
        private BzrCrv m_ESoutChineLine;
        private BzrCrv m_ESinnChineLine;
        private BzrCrv m_ESkeelLine;
        private BzrCrv m_ESkeelThickness;

        public ElongateESection(double amount)
        {
            m_amount = amount;
        }

        ~ElongateESection()
        {
        }

        /// <summary>
        /// The curves come in through ref and are written back before returning. The five
        /// NurbsCurve inputs are the reference shapes that the ES deck, outer chine, inner chine,
        /// keel and keel-thickness curves are fitted back to. This method always returns true.
        /// </summary>
        public bool applyElongationOnES(ref BzrCrv ESbowline, ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline,
            ref BzrCrv ESoutChineLine, ref BzrCrv ESinnChineLine, ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine,
            ref BzrCrv ESkeelLine, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness,
            NurbsCurve DL_InpCurve, NurbsCurve OCL_InpCurve, NurbsCurve ICL_InpCurve, NurbsCurve KL_InpCurve, NurbsCurve KT_InpCurve)
        {
            m_ESbowline = ESbowline;
            m_ESdeckLine = ESdeckLine;
            m_ESoutChineLine = ESoutChineLine;
            m_ESinnChineLine = ESinnChineLine;
            m_ESkeelLine = ESkeelLine;
            m_ESkeelThickness = ESkeelThickness;

            // Both bowline points move by the same amount, so the bow keeps its shape and its
            // points stay the start points of the deck, chine and keel curves below.
            m_ESbowline.CP1.Z = m_ESbowline.CP1.Z + m_amount;
            m_ESbowline.CP2.Z = m_ESbowline.CP2.Z + m_amount;

            // Each evaluator is built before CP1 moves, so it takes the tangents of the curve as
            // it stood; the inner points are then re-fitted between the new CP1.Z and CP4.Z.
            var HelperCs = new SimilarityEvaluation(m_ESdeckLine, DL_InpCurve);
            m_ESdeckLine.CP1.Z = m_ESdeckLine.CP1.Z + m_amount;
            ESdeckLine = HelperCs.OptimizeInnerCPofCurve(m_ESdeckLine, m_ESdeckLine.CP1.Z, m_ESdeckLine.CP4.Z, 15, "Z");
            ESmirrordeckline = My.CreateMirrorCur(ESdeckLine, ESmirrordeckline);

            HelperCs = new SimilarityEvaluation(m_ESoutChineLine, OCL_InpCurve);
            m_ESoutChineLine.CP1.Z = m_ESoutChineLine.CP1.Z + m_amount;
            ESoutChineLine = HelperCs.OptimizeInnerCPofCurve(m_ESoutChineLine, m_ESoutChineLine.CP1.Z, m_ESoutChineLine.CP4.Z, 15, "Z");
            ESmirrorOutChineLine = My.CreateMirrorCur(ESoutChineLine, ESmirrorOutChineLine);

            HelperCs = new SimilarityEvaluation(m_ESinnChineLine, ICL_InpCurve);
            m_ESinnChineLine.CP1.Z = m_ESinnChineLine.CP1.Z + m_amount;
            ESinnChineLine = HelperCs.OptimizeInnerCPofCurve(m_ESinnChineLine, m_ESinnChineLine.CP1.Z, m_ESinnChineLine.CP4.Z, 15, "Z");
            ESmirrorInnChineLine = My.CreateMirrorCur(ESinnChineLine, ESmirrorInnChineLine);

            HelperCs = new SimilarityEvaluation(m_ESkeelThickness, KT_InpCurve);
            m_ESkeelThickness.CP1.Z = m_ESkeelThickness.CP1.Z + m_amount;
            ESkeelThickness = HelperCs.OptimizeInnerCPofCurve(m_ESkeelThickness, m_ESkeelThickness.CP1.Z, m_ESkeelThickness.CP4.Z, 15, "Z");
            ESmirrorKeelThickness = My.CreateMirrorCur(ESkeelThickness, ESmirrorKeelThickness);

            // The keel line has no mirror copy.
            HelperCs = new SimilarityEvaluation(m_ESkeelLine, KL_InpCurve);
            m_ESkeelLine.CP1.Z = m_ESkeelLine.CP1.Z + m_amount;
            ESkeelLine = HelperCs.OptimizeInnerCPofCurve(m_ESkeelLine, m_ESkeelLine.CP1.Z, m_ESkeelLine.CP4.Z, 15, "Z");

            ESbowline = m_ESbowline;
            return true;
        }
    }
}
