/*
 * Moves a set of Bezier curves along the Z axis by one fixed amount and then refits a second set.
 * Every control-point Z of the entrance-section (ES) curves is shifted by the amount. Each listed
 * midship-section (MS) curve has only its first control point shifted, and is then paired with a
 * Rhino NurbsCurve and passed to SimilarityEvaluation.OptimizeInnerCPofCurve. The caller's ref
 * arguments are copied into fields, changed through those fields, and written back through the
 * same ref arguments. Construct the object with the amount, then call applyElongationOnMS with the
 * curves to change.
 */
namespace DorsaRex
{
    /// <summary>
    /// Keeps the shift amount and working references to the ES and MS curves. The curve fields only
    /// matter during and after applyElongationOnMS, which overwrites all of them with the caller's
    /// arguments.
    /// </summary>
    internal class ElongateMSection
    {
        /// <summary>
        /// Z offset added to control points. A negative value lowers Z, and zero leaves every Z
        /// unchanged, though the MS curves still go through the optimizer. Only the constructor
        /// sets it.
        /// </summary>
        private double m_amount;
        /// <summary>
        /// ES curve slots. MoveEntranceSection reads and writes only these fields, so they must
        /// hold the caller's curves before it runs.
        /// </summary>
        private BzrCrv m_ESdeckLine;
        private BzrCrv m_ESmirrorDeckline;
        private BzrCrv m_ESoutChineLine;
        private BzrCrv m_ESinnChineLine;
        private BzrCrv m_ESmirrorOutChineLine;
        private BzrCrv m_ESmirrorInnChineLine;
        private BzrCrv m_ESkeelLine;
        private BzrCrv m_ESstation1curve1;
        private BzrCrv m_ESstation1curve2;
        private BzrCrv m_ESmirrorstation1curve1;
        private BzrCrv m_ESmirrorstation1curve2;
        private BzrCrv m_ESbowline;
        private BzrCrv m_ESFeatureLineThickness;
        private BzrCrv m_ESMirrorFeatureLineThickness;
        private BzrCrv m_ESkeelThickness;
        private BzrCrv m_ESmirrorKeelThickness;
        /// <summary>
        /// MS curve slots. Only their CP1.Z is changed directly here; the rest of each curve comes
        /// from the optimizer's result.
        /// </summary>
        private BzrCrv m_MSdeckLine;
        private BzrCrv m_MSmirrorDeckline;
        private BzrCrv m_MSoutChineLine;
        private BzrCrv m_MSinnChineLine;
        private BzrCrv m_MSmirrorOutChineLine;
        private BzrCrv m_MSmirrorInnChineLine;
        private BzrCrv m_MSkeelLine;
        private BzrCrv m_MSkeelThickness;
        private BzrCrv m_MSmirrorKeelThickness;

        /// <summary>
        /// Gives every slot a fresh BzrCrv so no field is null before applyElongationOnMS replaces
        /// them, and stores the amount for both the ES and MS shifts.
        /// </summary>
        public ElongateMSection(double amount)
        {
            m_ESdeckLine = new BzrCrv();
            m_ESmirrorDeckline = new BzrCrv();
            m_ESoutChineLine = new BzrCrv();
            m_ESinnChineLine = new BzrCrv();
            m_ESmirrorOutChineLine = new BzrCrv();
            m_ESmirrorInnChineLine = new BzrCrv();
            m_ESkeelLine = new BzrCrv();
            m_ESstation1curve1 = new BzrCrv();
            m_ESstation1curve2 = new BzrCrv();
            m_ESmirrorstation1curve1 = new BzrCrv();
            m_ESmirrorstation1curve2 = new BzrCrv();
            m_ESbowline = new BzrCrv();
            m_ESFeatureLineThickness = new BzrCrv();
            m_ESMirrorFeatureLineThickness = new BzrCrv();
            m_ESkeelThickness = new BzrCrv();
            m_ESmirrorKeelThickness = new BzrCrv();
            m_MSdeckLine = new BzrCrv();
            m_MSmirrorDeckline = new BzrCrv();
            m_MSoutChineLine = new BzrCrv();
            m_MSinnChineLine = new BzrCrv();
            m_MSmirrorOutChineLine = new BzrCrv();
            m_MSmirrorInnChineLine = new BzrCrv();
            m_MSkeelLine = new BzrCrv();
            m_MSkeelThickness = new BzrCrv();
            m_MSmirrorKeelThickness = new BzrCrv();
            m_amount = amount;
        }

        ~ElongateMSection()
        {

        }

        /// <summary>
        /// Shifts all ES curves, then shifts and optimizes five MS curves (deck, outer chine, inner
        /// chine, keel thickness, keel line) against DL, OCL, ICL, KT and KL respectively. It
        /// regenerates mirrors for the first four. The ES station, bowline and feature-line curves
        /// are only moved, never optimized. There is no path that returns false.
        /// </summary>
        public bool applyElongationOnMS(
            ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline, 
            ref BzrCrv ESoutChineLine, ref BzrCrv ESinnChineLine, 
            ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine, 
            ref BzrCrv ESkeelLine, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness,
            ref BzrCrv ESbowline, ref BzrCrv ESstation1curve1, 
            ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve1, 
            ref BzrCrv ESmirrorstation1curve2, ref BzrCrv ESFeatureLineThickness, ref BzrCrv ESMirrorFeatureLineThickness, 

            ref BzrCrv MSdeckLine, ref BzrCrv MSmirrordeckline, 
            ref BzrCrv MSoutChineLine, ref BzrCrv MSinnChineLine, 
            ref BzrCrv MSmirrorOutChineLine, ref BzrCrv MSmirrorInnChineLine, 
            ref BzrCrv MSkeelLine, ref BzrCrv MSkeelThickness, ref BzrCrv MSmirrorKeelThickness,

            Rhino.Geometry.NurbsCurve DL_InpCurve,
            Rhino.Geometry.NurbsCurve OCL_InpCurve,
            Rhino.Geometry.NurbsCurve ICL_InpCurve,
            Rhino.Geometry.NurbsCurve KL_InpCurve,
            Rhino.Geometry.NurbsCurve KT_InpCurve
            )
        {
            // These assignments must come before MoveEntranceSection, which works only on fields.
            // Without them, the constructor's blank curves would be moved instead of the caller's.
            m_ESdeckLine = ESdeckLine;
            m_ESmirrorDeckline = ESmirrordeckline;
            m_ESoutChineLine = ESoutChineLine;
            m_ESinnChineLine = ESinnChineLine;
            m_ESmirrorOutChineLine = ESmirrorOutChineLine;
            m_ESmirrorInnChineLine = ESmirrorInnChineLine;
            m_ESkeelLine = ESkeelLine;
            m_ESstation1curve1 = ESstation1curve1;
            m_ESstation1curve2 = ESstation1curve2;
            m_ESmirrorstation1curve1 = ESmirrorstation1curve1;
            m_ESmirrorstation1curve2 = ESmirrorstation1curve2;
            m_ESFeatureLineThickness = ESFeatureLineThickness;
            m_ESMirrorFeatureLineThickness = ESMirrorFeatureLineThickness;
            m_ESbowline = ESbowline;
            m_ESkeelThickness = ESkeelThickness;
            m_ESmirrorKeelThickness = ESmirrorKeelThickness;

            // Loads the MS fields so the shift and optimizer calls below read the caller's curves.
            m_MSdeckLine = MSdeckLine;
            m_MSmirrorDeckline = MSmirrordeckline;
            m_MSoutChineLine = MSoutChineLine;
            m_MSinnChineLine = MSinnChineLine;
            m_MSmirrorOutChineLine = MSmirrorOutChineLine;
            m_MSmirrorInnChineLine = MSmirrorInnChineLine;
            m_MSkeelLine = MSkeelLine;
            m_MSkeelThickness = MSkeelThickness;
            m_MSmirrorKeelThickness = MSmirrorKeelThickness;

            // The ES shift reads no MS field, so it does not depend on the optimization that
            // follows.
            MoveEntranceSection();

            // Adjust MidShip Control Points through similarity.
            var HelperCs = new SimilarityEvaluation(m_MSdeckLine, DL_InpCurve);
            // The evaluator is built from the curve before this shift. Only CP1 moves and CP4
            // keeps its Z: with m_amount 2, CP1.Z 10 and CP4.Z 30, the gap CP4.Z − CP1.Z goes from
            // 20 to 18.
            m_MSdeckLine.CP1.Z = m_MSdeckLine.CP1.Z + m_amount;
            // Passes the shifted CP1.Z, the unchanged CP4.Z, the value 15 and the axis label "Z".
            // The optimizer's return value, not the field, is what reaches the caller through
            // MSdeckLine.
            MSdeckLine = HelperCs.OptimizeInnerCPofCurve(m_MSdeckLine, m_MSdeckLine.CP1.Z, m_MSdeckLine.CP4.Z, 15, "Z");
            // Built from the optimized curve, so this call must stay after the one above for the
            // mirror to follow the refitted shape. The old mirror argument is passed in and the
            // returned curve replaces it.
            MSmirrordeckline = My.CreateMirrorCur(MSdeckLine, MSmirrordeckline);

            // Repeats the shift, optimize and mirror sequence for the outer chine against
            // OCL_InpCurve. The inner chine and keel thickness below do the same with ICL_InpCurve
            // and KT_InpCurve.
            HelperCs = new SimilarityEvaluation(m_MSoutChineLine, OCL_InpCurve);
            m_MSoutChineLine.CP1.Z = m_MSoutChineLine.CP1.Z + m_amount;
            MSoutChineLine = HelperCs.OptimizeInnerCPofCurve(m_MSoutChineLine, m_MSoutChineLine.CP1.Z, m_MSoutChineLine.CP4.Z, 15, "Z");
            MSmirrorOutChineLine = My.CreateMirrorCur(MSoutChineLine, MSmirrorOutChineLine);

            HelperCs = new SimilarityEvaluation(m_MSinnChineLine, ICL_InpCurve);
            m_MSinnChineLine.CP1.Z = m_MSinnChineLine.CP1.Z + m_amount;
            MSinnChineLine = HelperCs.OptimizeInnerCPofCurve(m_MSinnChineLine, m_MSinnChineLine.CP1.Z, m_MSinnChineLine.CP4.Z, 15, "Z");
            MSmirrorInnChineLine = My.CreateMirrorCur(MSinnChineLine, MSmirrorInnChineLine);

            HelperCs = new SimilarityEvaluation(m_MSkeelThickness, KT_InpCurve);
            m_MSkeelThickness.CP1.Z = m_MSkeelThickness.CP1.Z + m_amount;
            MSkeelThickness = HelperCs.OptimizeInnerCPofCurve(m_MSkeelThickness, m_MSkeelThickness.CP1.Z, m_MSkeelThickness.CP4.Z, 15, "Z");
            MSmirrorKeelThickness = My.CreateMirrorCur(MSkeelThickness, MSmirrorKeelThickness);

            // The keel line gets the same shift and optimization against KL_InpCurve, but no
            // mirror curve is produced for it here.
            HelperCs = new SimilarityEvaluation(m_MSkeelLine, KL_InpCurve);
            m_MSkeelLine.CP1.Z = m_MSkeelLine.CP1.Z + m_amount;
            MSkeelLine = HelperCs.OptimizeInnerCPofCurve(m_MSkeelLine, m_MSkeelLine.CP1.Z, m_MSkeelLine.CP4.Z, 15, "Z");

            // Hands the moved ES curves back through the ref arguments. The MS results were
            // already assigned above.
            ESdeckLine = m_ESdeckLine;
            ESmirrordeckline = m_ESmirrorDeckline;
            ESoutChineLine = m_ESoutChineLine;
            ESinnChineLine = m_ESinnChineLine;
            ESmirrorOutChineLine = m_ESmirrorOutChineLine;
            ESmirrorInnChineLine = m_ESmirrorInnChineLine;
            ESkeelLine = m_ESkeelLine;
            ESstation1curve1 = m_ESstation1curve1;
            ESstation1curve2 = m_ESstation1curve2;
            ESmirrorstation1curve1 = m_ESmirrorstation1curve1;
            ESmirrorstation1curve2 = m_ESmirrorstation1curve2;
            ESFeatureLineThickness = m_ESFeatureLineThickness;
            ESMirrorFeatureLineThickness = m_ESMirrorFeatureLineThickness;
            ESbowline = m_ESbowline;
            ESkeelThickness = m_ESkeelThickness;
            ESmirrorKeelThickness = m_ESmirrorKeelThickness;

            return true;
        }

        /// <summary>
        /// Moves entrance-section control points by amount in Z. Each block handles one
        /// control-point index across the curves and leaves X and Y untouched. Every block shifts
        /// all sixteen ES curves.
        /// </summary>
        private void MoveEntranceSection()
        {
            //Move for Z_value smaller to midship section
            m_ESmirrorDeckline.CP1.Z = m_ESmirrorDeckline.CP1.Z + m_amount;
            // Shifts CP1 of the ES curves. With m_amount 4 and a curve's points at Z 0, 5, 10, 20,
            // this block and the three below give 4, 9, 14, 24, so the spacing between its points
            // is kept.
            m_ESdeckLine.CP1.Z = m_ESdeckLine.CP1.Z + m_amount;
            m_ESkeelLine.CP1.Z = m_ESkeelLine.CP1.Z + m_amount;
            m_ESoutChineLine.CP1.Z = m_ESoutChineLine.CP1.Z + m_amount;
            m_ESmirrorOutChineLine.CP1.Z = m_ESmirrorOutChineLine.CP1.Z + m_amount;
            m_ESinnChineLine.CP1.Z = m_ESinnChineLine.CP1.Z + m_amount;
            m_ESmirrorInnChineLine.CP1.Z = m_ESmirrorInnChineLine.CP1.Z + m_amount;
            m_ESmirrorstation1curve1.CP1.Z = m_ESmirrorstation1curve1.CP1.Z + m_amount;
            m_ESmirrorstation1curve2.CP1.Z = m_ESmirrorstation1curve2.CP1.Z + m_amount;
            m_ESstation1curve1.CP1.Z = m_ESstation1curve1.CP1.Z + m_amount;
            m_ESstation1curve2.CP1.Z = m_ESstation1curve2.CP1.Z + m_amount;
            m_ESFeatureLineThickness.CP1.Z = m_ESFeatureLineThickness.CP1.Z + m_amount;
            m_ESMirrorFeatureLineThickness.CP1.Z = m_ESMirrorFeatureLineThickness.CP1.Z + m_amount;
            m_ESbowline.CP1.Z = m_ESbowline.CP1.Z + m_amount;
            m_ESkeelThickness.CP1.Z = m_ESkeelThickness.CP1.Z + m_amount;
            m_ESmirrorKeelThickness.CP1.Z = m_ESmirrorKeelThickness.CP1.Z + m_amount;

            // Each assignment adds to the current Z, so running a block twice would shift by twice
            // m_amount. X and Y are never written.
            m_ESmirrorDeckline.CP2.Z = m_ESmirrorDeckline.CP2.Z + m_amount;
            m_ESdeckLine.CP2.Z = m_ESdeckLine.CP2.Z + m_amount;
            m_ESkeelLine.CP2.Z = m_ESkeelLine.CP2.Z + m_amount;
            m_ESoutChineLine.CP2.Z = m_ESoutChineLine.CP2.Z + m_amount;
            m_ESmirrorOutChineLine.CP2.Z = m_ESmirrorOutChineLine.CP2.Z + m_amount;
            m_ESinnChineLine.CP2.Z = m_ESinnChineLine.CP2.Z + m_amount;
            m_ESmirrorInnChineLine.CP2.Z = m_ESmirrorInnChineLine.CP2.Z + m_amount;
            m_ESmirrorstation1curve1.CP2.Z = m_ESmirrorstation1curve1.CP2.Z + m_amount;
            m_ESmirrorstation1curve2.CP2.Z = m_ESmirrorstation1curve2.CP2.Z + m_amount;
            m_ESstation1curve1.CP2.Z = m_ESstation1curve1.CP2.Z + m_amount;
            m_ESstation1curve2.CP2.Z = m_ESstation1curve2.CP2.Z + m_amount;
            m_ESFeatureLineThickness.CP2.Z = m_ESFeatureLineThickness.CP2.Z + m_amount;
            m_ESMirrorFeatureLineThickness.CP2.Z = m_ESMirrorFeatureLineThickness.CP2.Z + m_amount;
            m_ESbowline.CP2.Z = m_ESbowline.CP2.Z + m_amount;
            m_ESkeelThickness.CP2.Z = m_ESkeelThickness.CP2.Z + m_amount;
            m_ESmirrorKeelThickness.CP2.Z = m_ESmirrorKeelThickness.CP2.Z + m_amount;

            m_ESmirrorDeckline.CP3.Z = m_ESmirrorDeckline.CP3.Z + m_amount;
            m_ESdeckLine.CP3.Z = m_ESdeckLine.CP3.Z + m_amount;
            m_ESkeelLine.CP3.Z = m_ESkeelLine.CP3.Z + m_amount;
            m_ESoutChineLine.CP3.Z = m_ESoutChineLine.CP3.Z + m_amount;
            m_ESmirrorOutChineLine.CP3.Z = m_ESmirrorOutChineLine.CP3.Z + m_amount;
            m_ESinnChineLine.CP3.Z = m_ESinnChineLine.CP3.Z + m_amount;
            m_ESmirrorInnChineLine.CP3.Z = m_ESmirrorInnChineLine.CP3.Z + m_amount;
            m_ESmirrorstation1curve1.CP3.Z = m_ESmirrorstation1curve1.CP3.Z + m_amount;
            m_ESmirrorstation1curve2.CP3.Z = m_ESmirrorstation1curve2.CP3.Z + m_amount;
            m_ESstation1curve1.CP3.Z = m_ESstation1curve1.CP3.Z + m_amount;
            m_ESstation1curve2.CP3.Z = m_ESstation1curve2.CP3.Z + m_amount;
            m_ESFeatureLineThickness.CP3.Z = m_ESFeatureLineThickness.CP3.Z + m_amount;
            m_ESMirrorFeatureLineThickness.CP3.Z = m_ESMirrorFeatureLineThickness.CP3.Z + m_amount;
            m_ESkeelThickness.CP3.Z = m_ESkeelThickness.CP3.Z + m_amount;
            m_ESmirrorKeelThickness.CP3.Z = m_ESmirrorKeelThickness.CP3.Z + m_amount;

            // Moves the last control points too. If an ES curve's CP4.Z matched an MS curve's
            // CP1.Z before the call, both receive +m_amount and still match afterwards. For
            // example, both at 30 with m_amount 2 end at 32.
            m_ESmirrorDeckline.CP4.Z = m_ESmirrorDeckline.CP4.Z + m_amount;
            m_ESdeckLine.CP4.Z = m_ESdeckLine.CP4.Z + m_amount;
            m_ESkeelLine.CP4.Z = m_ESkeelLine.CP4.Z + m_amount;
            m_ESoutChineLine.CP4.Z = m_ESoutChineLine.CP4.Z + m_amount;
            m_ESmirrorOutChineLine.CP4.Z = m_ESmirrorOutChineLine.CP4.Z + m_amount;
            m_ESinnChineLine.CP4.Z = m_ESinnChineLine.CP4.Z + m_amount;
            m_ESmirrorInnChineLine.CP4.Z = m_ESmirrorInnChineLine.CP4.Z + m_amount;
            m_ESmirrorstation1curve1.CP4.Z = m_ESmirrorstation1curve1.CP4.Z + m_amount;
            m_ESmirrorstation1curve2.CP4.Z = m_ESmirrorstation1curve2.CP4.Z + m_amount;
            m_ESstation1curve1.CP4.Z = m_ESstation1curve1.CP4.Z + m_amount;
            m_ESstation1curve2.CP4.Z = m_ESstation1curve2.CP4.Z + m_amount;
            m_ESFeatureLineThickness.CP4.Z = m_ESFeatureLineThickness.CP4.Z + m_amount;
            m_ESMirrorFeatureLineThickness.CP4.Z = m_ESMirrorFeatureLineThickness.CP4.Z + m_amount;
            m_ESkeelThickness.CP4.Z = m_ESkeelThickness.CP4.Z + m_amount;
            m_ESmirrorKeelThickness.CP4.Z = m_ESmirrorKeelThickness.CP4.Z + m_amount;
        }
    }
}
