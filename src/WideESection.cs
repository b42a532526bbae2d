/*
 * Widens the ES and MS boat curves by a set X offset and refits them. ApplyWideOnES copies the
 * caller's curves into fields, shifts the ES upper station curve as a whole, and shifts one end
 * point of each lower curve. It then hands each lower curve, together with its reference
 * NurbsCurve, to a new SimilarityEvaluation, which re-chooses the inner control points so the
 * curvature profile is kept. Results and their mirrored partners go back through the ref
 * parameters. The offset is set at construction and read by both ApplyWideOnES and
 * MoveCPofUpperCurveofES.
 */
using Rhino.Geometry;
using System;

namespace DorsaRex
{
    internal class WideESection : IDisposable
    {
        /// <summary>
        /// X distance added to the moved control points; the mirror-side fields have it subtracted
        /// instead.
        /// </summary>
        private double m_amount;
        private BzrCrv m_ESdeckLine;
        private BzrCrv m_ESmirrorDeckline;
        private BzrCrv m_ESoutChineLine;
        private BzrCrv m_ESinnChineLine;
        private BzrCrv m_ESmirrorOutChineLine;
        private BzrCrv m_ESmirrorInnChineLine;
        private BzrCrv m_ESstation1curve1;
        private BzrCrv m_ESstation1curve2;
        private BzrCrv m_ESmirrorstation1curve1;
        private BzrCrv m_ESmirrorstation1curve2;
        private BzrCrv m_ESFeatureLineThickness;
        private BzrCrv m_ESMirrorFeatureLineThickness;
        private BzrCrv m_MSdeckLine;
        private BzrCrv m_MSmirrorDeckline;
        private BzrCrv m_MSoutChineLine;
        private BzrCrv m_MSinnChineLine;
        private BzrCrv m_MSmirrorOutChineLine;
        private BzrCrv m_MSmirrorInnChineLine;
        private bool disposedValue;

        /// <summary>
        /// All fields start as default curves; ApplyWideOnES overwrites each one before using it.
        /// </summary>
        public WideESection(double amount)
        {
            m_ESdeckLine = new BzrCrv();
            m_ESmirrorDeckline = new BzrCrv();
            m_ESoutChineLine = new BzrCrv();
            m_ESinnChineLine = new BzrCrv();
            m_ESmirrorOutChineLine = new BzrCrv();
            m_ESmirrorInnChineLine = new BzrCrv();
            m_ESstation1curve1 = new BzrCrv();
            m_ESstation1curve2 = new BzrCrv();
            m_ESmirrorstation1curve1 = new BzrCrv();
            m_ESmirrorstation1curve2 = new BzrCrv();
            m_ESFeatureLineThickness = new BzrCrv();
            m_ESMirrorFeatureLineThickness = new BzrCrv();
            m_MSdeckLine = new BzrCrv();
            m_MSmirrorDeckline = new BzrCrv();
            m_MSoutChineLine = new BzrCrv();
            m_MSinnChineLine = new BzrCrv();
            m_MSmirrorOutChineLine = new BzrCrv();
            m_MSmirrorInnChineLine = new BzrCrv();

            m_amount = amount;
        }

        ~WideESection()
        {
        }

        //Apply Wide on ES Boat.

        public bool ApplyWideOnES(ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline, ref BzrCrv ESoutChineLine,
                ref BzrCrv ESinnChineLine, ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine, ref BzrCrv ESstation1curve1,
                ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve1, ref BzrCrv ESmirrorstation1curve2, ref BzrCrv ESFeatureLineThickness,
                ref BzrCrv ESMirrorFeatureLineThickness, ref BzrCrv MSdeckLine, ref BzrCrv MSmirrordeckline, ref BzrCrv MSoutChineLine,
                ref BzrCrv MSinnChineLine, ref BzrCrv MSmirrorOutChineLine, ref BzrCrv MSmirrorInnChineLine, NurbsCurve DL_InpCurveES, NurbsCurve OCL_InpCurveES,
                NurbsCurve ICL_InpCurveES, NurbsCurve LC_InpCurveES, NurbsCurve DL_InpCurveMS, NurbsCurve OCL_InpCurveMS,
                NurbsCurve ICL_InpCurveMS)
        {
            //Input the similarity curves.

            m_ESdeckLine = ESdeckLine;
            // All eighteen curves are copied into fields first, so MoveCPofUpperCurveofES and the
            // edits below work on the fields; the ref arguments change only through the later
            // assignments.
            m_ESmirrorDeckline = ESmirrordeckline;
            m_ESoutChineLine = ESoutChineLine;
            m_ESinnChineLine = ESinnChineLine;
            m_ESmirrorOutChineLine = ESmirrorOutChineLine;
            m_ESmirrorInnChineLine = ESmirrorInnChineLine;
            m_ESstation1curve1 = ESstation1curve1;
            m_ESstation1curve2 = ESstation1curve2;
            m_ESmirrorstation1curve1 = ESmirrorstation1curve1;
            m_ESmirrorstation1curve2 = ESmirrorstation1curve2;
            m_ESFeatureLineThickness = ESFeatureLineThickness;
            m_ESMirrorFeatureLineThickness = ESMirrorFeatureLineThickness;
            m_MSdeckLine = MSdeckLine;
            m_MSmirrorDeckline = MSmirrordeckline;
            m_MSoutChineLine = MSoutChineLine;
            m_MSinnChineLine = MSinnChineLine;
            m_MSmirrorOutChineLine = MSmirrorOutChineLine;
            m_MSmirrorInnChineLine = MSmirrorInnChineLine;

            // Runs after the fields are filled so that it shifts the caller's station curve; the
            // result reaches the caller only through the ESstation1curve1 assignment further down.
            MoveCPofUpperCurveofES();

            //Optimized the ES boat's lower curves

            SimilarityEvaluation SE_esDeckline = new SimilarityEvaluation(m_ESdeckLine, DL_InpCurveES);
            // The evaluator was built before this shift, so it keeps the deck line's original end
            // tangents while CP4 moves out by m_amount in X.
            m_ESdeckLine.CP4.X = m_ESdeckLine.CP4.X + m_amount;
            // The plane bases are the curve's own end heights and the sweep is split into 15
            // steps; the returned curve replaces the caller's deck line, and its mirror is rebuilt
            // from it.
            ESdeckLine = SE_esDeckline.OptimizeInnerCPofCurve(m_ESdeckLine, m_ESdeckLine.CP1.Z, m_ESdeckLine.CP4.Z, 15, "Z");
            ESmirrordeckline = My.CreateMirrorCur(ESdeckLine, ESmirrordeckline);

            SimilarityEvaluation SE_esOutChineLine = new SimilarityEvaluation(m_ESoutChineLine, OCL_InpCurveES);
            m_ESoutChineLine.CP4.X = m_ESoutChineLine.CP4.X + m_amount;
            ESoutChineLine = SE_esOutChineLine.OptimizeInnerCPofCurve(m_ESoutChineLine, m_ESoutChineLine.CP1.Z, m_ESoutChineLine.CP4.Z, 15, "Z");
            ESmirrorOutChineLine = My.CreateMirrorCur(ESoutChineLine, ESmirrorOutChineLine);

            SimilarityEvaluation SE_esInnChineLine = new SimilarityEvaluation(m_ESinnChineLine, ICL_InpCurveES);
            m_ESinnChineLine.CP4.X = m_ESinnChineLine.CP4.X + m_amount;
            ESinnChineLine = SE_esInnChineLine.OptimizeInnerCPofCurve(m_ESinnChineLine, m_ESinnChineLine.CP1.Z, m_ESinnChineLine.CP4.Z, 15, "Z");
            ESmirrorInnChineLine = My.CreateMirrorCur(ESinnChineLine, ESmirrorInnChineLine);


            // This station curve shifts CP1 rather than CP4 and sweeps along Y, so its inner
            // points slide through planes normal to Y.
            SimilarityEvaluation SE_esLongCurve = new SimilarityEvaluation(m_ESstation1curve2, LC_InpCurveES);
            m_ESstation1curve2.CP1.X = m_ESstation1curve2.CP1.X + m_amount;
            ESstation1curve2 = SE_esLongCurve.OptimizeInnerCPofCurve(m_ESstation1curve2, m_ESstation1curve2.CP1.Y, m_ESstation1curve2.CP4.Y, 15, "Y");
            ESmirrorstation1curve2 = My.CreateMirrorCur(ESstation1curve2, ESmirrorstation1curve2);

            //Optimized the MS boat's lower curves

            SimilarityEvaluation SE_msDeckline = new SimilarityEvaluation(m_MSdeckLine, DL_InpCurveMS);
            // The MS curves shift CP1 rather than CP4 before the same Z sweep with 15 steps.
            m_MSdeckLine.CP1.X = m_MSdeckLine.CP1.X + m_amount;
            MSdeckLine = SE_msDeckline.OptimizeInnerCPofCurve(m_MSdeckLine, m_MSdeckLine.CP1.Z, m_MSdeckLine.CP4.Z, 15, "Z");
            MSmirrordeckline = My.CreateMirrorCur(MSdeckLine, MSmirrordeckline);

            SimilarityEvaluation SE_msOutChineLine = new SimilarityEvaluation(m_MSoutChineLine, OCL_InpCurveMS);
            m_MSoutChineLine.CP1.X = m_MSoutChineLine.CP1.X + m_amount;
            MSoutChineLine = SE_msOutChineLine.OptimizeInnerCPofCurve(m_MSoutChineLine, m_MSoutChineLine.CP1.Z, m_MSoutChineLine.CP4.Z, 15, "Z");
            MSmirrorOutChineLine = My.CreateMirrorCur(MSoutChineLine, MSmirrorOutChineLine);

            SimilarityEvaluation SE_msInnChineLine = new SimilarityEvaluation(m_MSinnChineLine, ICL_InpCurveMS);
            m_MSinnChineLine.CP1.X = m_MSinnChineLine.CP1.X + m_amount;
            MSinnChineLine = SE_msInnChineLine.OptimizeInnerCPofCurve(m_MSinnChineLine, m_MSinnChineLine.CP1.Z, m_MSinnChineLine.CP4.Z, 15, "Z");
            MSmirrorInnChineLine = My.CreateMirrorCur(MSinnChineLine, MSmirrorInnChineLine);

            //Widen the ES boat for Delivering to MS boat

            m_ESFeatureLineThickness.CP1.X = m_ESFeatureLineThickness.CP1.X + m_amount;
            // Only CP1 and CP2 of the thickness line move; the field copy of its mirror is shifted
            // the other way.
            m_ESMirrorFeatureLineThickness.CP1.X = m_ESMirrorFeatureLineThickness.CP1.X - m_amount;

            m_ESFeatureLineThickness.CP2.X = m_ESFeatureLineThickness.CP2.X + m_amount;
            m_ESMirrorFeatureLineThickness.CP2.X = m_ESMirrorFeatureLineThickness.CP2.X - m_amount;
            // Writes back the station curve shifted by MoveCPofUpperCurveofES and derives its
            // mirror from it.
            ESstation1curve1 = m_ESstation1curve1;
            ESmirrorstation1curve1 = My.CreateMirrorCur(ESstation1curve1, ESmirrorstation1curve1);
            ESFeatureLineThickness = m_ESFeatureLineThickness;
            // The mirrored thickness output gets only CP1.X and CP2.X, set to the negated widened
            // values, e.g. 5 + 2 → 7 gives −7; its other coordinates stay as passed in.
            ESMirrorFeatureLineThickness.CP1.X = -m_ESFeatureLineThickness.CP1.X;
            ESMirrorFeatureLineThickness.CP2.X = -m_ESFeatureLineThickness.CP2.X;
            return true;
        }

        //Move the CPs of the upper Curve on ES boat

        private void MoveCPofUpperCurveofES()
        {
            // Moves all four control points of the upper station curve by +m_amount in X and its
            // mirror field by −m_amount; e.g. amount 0.5 takes CP1.X from 2.0 to 2.5 and the
            // mirror's from −2.0 to −2.5, so a pair that was symmetric about X = 0 stays
            // symmetric.
            m_ESstation1curve1.CP1.X = m_ESstation1curve1.CP1.X + m_amount;
            m_ESmirrorstation1curve1.CP1.X = m_ESmirrorstation1curve1.CP1.X - m_amount;
            m_ESstation1curve1.CP2.X = m_ESstation1curve1.CP2.X + m_amount;
            m_ESmirrorstation1curve1.CP2.X = m_ESmirrorstation1curve1.CP2.X - m_amount;

            m_ESstation1curve1.CP3.X = m_ESstation1curve1.CP3.X + m_amount;
            m_ESmirrorstation1curve1.CP3.X = m_ESmirrorstation1curve1.CP3.X - m_amount;
            m_ESstation1curve1.CP4.X = m_ESstation1curve1.CP4.X + m_amount;
            m_ESmirrorstation1curve1.CP4.X = m_ESmirrorstation1curve1.CP4.X - m_amount;

        }

        /// <summary>
        /// Releases nothing here; subclasses can override this to free their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize keeps the runtime from running the empty finalizer after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
