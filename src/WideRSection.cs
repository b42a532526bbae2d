using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// Widens the transom (the RS station) by m_amount along X. The upper station curve moves
    /// rigidly; the deck and chine lines move their aft end and the lower station curve its upper
    /// end, and those are re-fitted. Mirror curves are rebuilt from their primary curve.
    /// </summary>
    internal class WideRSection
    {
        private double m_amount;
        private BzrCrv m_RSdeckLine;
        private BzrCrv m_RSoutChineLine;
        private BzrCrv m_RSinnChineLine;
        private BzrCrv m_RSstation1curve1;
        private BzrCrv m_RSstation1curve2;

        public WideRSection(double amount)
        {
            m_amount = amount;
        }

        ~WideRSection()
        {
        }

        /// <summary>
        /// The curves are written back through ref. It always returns true.
        /// </summary>
        public bool ApplyWideOnRS(ref BzrCrv RSdeckLine, ref BzrCrv RSmirrordeckline, ref BzrCrv RSoutChineLine,
                ref BzrCrv RSinnChineLine, ref BzrCrv RSmirrorOutChineLine, ref BzrCrv RSmirrorInnChineLine, ref BzrCrv RSstation1curve1,
                ref BzrCrv RSstation1curve2, ref BzrCrv RSmirrorstation1curve1, ref BzrCrv RSmirrorstation1curve2,
                NurbsCurve DL_InpCurveRS, NurbsCurve OCL_InpCurveRS, NurbsCurve ICL_InpCurveRS, NurbsCurve LC_InpCurveRS)
        {
            m_RSdeckLine = RSdeckLine;
            m_RSoutChineLine = RSoutChineLine;
            m_RSinnChineLine = RSinnChineLine;
            m_RSstation1curve1 = RSstation1curve1;
            m_RSstation1curve2 = RSstation1curve2;

            // The upper station curve shifts rigidly, so its ends stay on the deck and chine
            // points moved below.
            m_RSstation1curve1.CP1.X = m_RSstation1curve1.CP1.X + m_amount;
            m_RSstation1curve1.CP2.X = m_RSstation1curve1.CP2.X + m_amount;
            m_RSstation1curve1.CP3.X = m_RSstation1curve1.CP3.X + m_amount;
            m_RSstation1curve1.CP4.X = m_RSstation1curve1.CP4.X + m_amount;
            RSstation1curve1 = m_RSstation1curve1;
            RSmirrorstation1curve1 = My.CreateMirrorCur(RSstation1curve1, RSmirrorstation1curve1);

            SimilarityEvaluation SE_rsDeckline = new SimilarityEvaluation(m_RSdeckLine, DL_InpCurveRS);
            m_RSdeckLine.CP4.X = m_RSdeckLine.CP4.X + m_amount;
            RSdeckLine = SE_rsDeckline.OptimizeInnerCPofCurve(m_RSdeckLine, m_RSdeckLine.CP1.Z, m_RSdeckLine.CP4.Z, 15, "Z");
            RSmirrordeckline = My.CreateMirrorCur(RSdeckLine, RSmirrordeckline);

            SimilarityEvaluation SE_rsOutChineLine = new SimilarityEvaluation(m_RSoutChineLine, OCL_InpCurveRS);
            m_RSoutChineLine.CP4.X = m_RSoutChineLine.CP4.X + m_amount;
            RSoutChineLine = SE_rsOutChineLine.OptimizeInnerCPofCurve(m_RSoutChineLine, m_RSoutChineLine.CP1.Z, m_RSoutChineLine.CP4.Z, 15, "Z");
            RSmirrorOutChineLine = My.CreateMirrorCur(RSoutChineLine, RSmirrorOutChineLine);

            SimilarityEvaluation SE_rsInnChineLine = new SimilarityEvaluation(m_RSinnChineLine, ICL_InpCurveRS);
            m_RSinnChineLine.CP4.X = m_RSinnChineLine.CP4.X + m_amount;
            RSinnChineLine = SE_rsInnChineLine.OptimizeInnerCPofCurve(m_RSinnChineLine, m_RSinnChineLine.CP1.Z, m_RSinnChineLine.CP4.Z, 15, "Z");
            RSmirrorInnChineLine = My.CreateMirrorCur(RSinnChineLine, RSmirrorInnChineLine);

            // Refit in "Y" mode, so its inner points move along Y planes.
            SimilarityEvaluation SE_rsLongCurve = new SimilarityEvaluation(m_RSstation1curve2, LC_InpCurveRS);
            m_RSstation1curve2.CP1.X = m_RSstation1curve2.CP1.X + m_amount;
            RSstation1curve2 = SE_rsLongCurve.OptimizeInnerCPofCurve(m_RSstation1curve2, m_RSstation1curve2.CP1.Y, m_RSstation1curve2.CP4.Y, 15, "Y");
            RSmirrorstation1curve2 = My.CreateMirrorCur(RSstation1curve2, RSmirrorstation1curve2);

            return true;
        }
    }
}
