/*
 * Builds a three-section hull from fixed cubic Bezier curves and reshapes it with operators that
 * edit those curves in place. The constructor lays down the base curves and copies the outer
 * chines and keels into inner chines and keel thicknesses. It also builds X-negated mirrors and
 * NurbsCurve references for the operators to fit back to. RunMyCode passes the fields by ref to
 * each flagged operator in turn, so every operator starts from what the ones before it left. It
 * then flattens the 16 half-hull curves into points, counts and curves and, when asked, builds
 * bounding patches. The fields keep the changed curves, so a later call starts from the previous
 * call's result.
 */
using System.Collections.Generic;
using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// One hull: the base hull's curves, shaped by the operators whose flags are raised. X is the
    /// half-breadth, Y the height (deck at 0, below it negative) and Z the length (transom at 0,
    /// bow at 20). ES runs Z 20 to 12, MS 12 to 4 and RS 4 to 0, and each section's station curves
    /// sit at its aft end.
    /// </summary>
    internal class DisplacementHull
    {
        // Le, Lm, Lr, Be, Bm, Br, De, Dm, Dr of the base hull. A length, beam or depth operator
        // gets the difference between its value and these.
        private static readonly double[] m_BaseValues = { 8, 8, 4, 3.0, 3.2, 2.2, 3.3, 3.2, 2 };

        /// <summary>
        /// Held by reference, so the flags and values are read when RunMyCode runs, not when the
        /// hull is built. RunMyCode reads flags 0 to 8, 10 to 12 and 24 on every call, so the flag
        /// list needs at least 25 entries. Value 16 is read only when flag 24 is raised.
        /// </summary>
        private List<double> m_ParaValues;
        private List<int> m_OperatorName;

        /// <summary>
        /// In each section station1curve1 is the upper station curve, from deck to chine, and
        /// station1curve2 the lower one, from chine to keel. Side curves have an X-negated mirror;
        /// the keel line sits at X = 0 and has none.
        /// </summary>
        private BzrCrv m_ESbowline, m_ESdeckLine, m_ESmirrorDeckline, m_ESoutChineLine, m_ESinnChineLine,
            m_ESmirrorOutChineLine, m_ESmirrorInnChineLine, m_ESkeelLine, m_ESkeelThickness, m_ESmirrorKeelThickness,
            m_ESstation1curve1, m_ESstation1curve2, m_ESmirrorstation1curve1, m_ESmirrorstation1curve2,
            m_ESFeatureLineThickness, m_ESMirrorFeatureLineThickness;

        private BzrCrv m_MSdeckLine, m_MSmirrorDeckline, m_MSoutChineLine, m_MSinnChineLine,
            m_MSmirrorOutChineLine, m_MSmirrorInnChineLine, m_MSkeelLine, m_MSkeelThickness, m_MSmirrorKeelThickness,
            m_MSstation1curve1, m_MSstation1curve2, m_MSmirrorstation1curve1, m_MSmirrorstation1curve2,
            m_MSFeatureLineThickness, m_MSMirrorFeatureLineThickness;

        /// <summary>
        /// The rearmost section has no feature line thickness, and no operator here is given one
        /// for it.
        /// </summary>
        private BzrCrv m_RSdeckLine, m_RSmirrorDeckline, m_RSoutChineLine, m_RSinnChineLine,
            m_RSmirrorOutChineLine, m_RSmirrorInnChineLine, m_RSkeelLine, m_RSkeelThickness, m_RSmirrorKeelThickness,
            m_RSstation1curve1, m_RSstation1curve2, m_RSmirrorstation1curve1, m_RSmirrorstation1curve2;

        // The reference ("input") curves that the operators fit to: deck, outer and inner chine,
        // keel, keel thickness, upper and lower station curve of each section, as built.
        private NurbsCurve m_DL_InpCurveES, m_OCL_InpCurveES, m_ICL_InpCurveES, m_KL_InpCurveES, m_KT_InpCurveES, m_UC_InpCurveES, m_LC_InpCurveES;
        /// <summary>
        /// Assigned only in the constructor, so every operator fits to the base shapes even after
        /// earlier operators have moved the curves.
        /// </summary>
        private NurbsCurve m_DL_InpCurveMS, m_OCL_InpCurveMS, m_ICL_InpCurveMS, m_KL_InpCurveMS, m_KT_InpCurveMS, m_UC_InpCurveMS, m_LC_InpCurveMS;
        private NurbsCurve m_DL_InpCurveRS, m_OCL_InpCurveRS, m_ICL_InpCurveRS, m_KL_InpCurveRS, m_KT_InpCurveRS, m_UC_InpCurveRS, m_LC_InpCurveRS;

        /// <summary>
        /// Builds the base hull. ParaValues and OperatorName are the lists that
        /// SelectOperatorsG1 fills: OperatorName[i] == 1 runs operator i with its value.
        /// </summary>
        public DisplacementHull(List<double> ParaValues, List<int> OperatorName)
        {
            m_ParaValues = ParaValues;
            m_OperatorName = OperatorName;

            // Only CP1 (the deck bow point) and CP2 (the bow foot) of the bowline are used.
            m_ESbowline = new BzrCrv { CP1 = new Point3d(0, 0, 20), CP2 = new Point3d(0, -2, 18.322) };
            // Neighbouring curves share end points. The ES deck ends at (3, 0, 12), where the MS
            // deck and the ES upper station curve begin. The ES chine ends at (2.6, -2, 12), where
            // the upper station curve ends and the lower one begins. The chine and keel both start
            // at the bow foot (0, -2, 18.322), the bowline's CP2.
            m_ESdeckLine = NewCurve(0, 0, 20, 1.25, 0, 17.835, 3, 0, 14.5, 3, 0, 12);
            m_ESoutChineLine = NewCurve(0, -2, 18.322, 0.9, -2, 16.72, 2.6, -2, 14.2, 2.6, -2, 12);
            m_ESkeelLine = NewCurve(0, -2, 18.322, 0, -3, 17.49, 0, -3.3, 14.5, 0, -3.3, 12);
            m_ESstation1curve1 = NewCurve(3, 0, 12, 3.05, -0.7, 12, 2.8, -1.5, 12, 2.6, -2, 12);
            m_ESstation1curve2 = NewCurve(2.6, -2, 12, 2.2, -2.6, 12, 0.9, -3.2, 12, 0, -3.3, 12);

            // The MS curves start on the ES station points and end at Z = 4, such as the deck at
            // (3.2, 0, 4) and the keel at (0, -3.2, 4). The RS curves start there and end on the
            // transom at Z = 0.
            m_MSdeckLine = NewCurve(3, 0, 12, 3.15, 0, 9.5, 3.25, 0, 6.5, 3.2, 0, 4);
            m_MSoutChineLine = NewCurve(2.6, -2, 12, 2.75, -2, 9.5, 2.85, -2, 6.5, 2.8, -2, 4);
            m_MSkeelLine = NewCurve(0, -3.3, 12, 0, -3.45, 9.5, 0, -3.4, 6.5, 0, -3.2, 4);
            m_MSstation1curve1 = NewCurve(3.2, 0, 4, 3.25, -0.7, 4, 3, -1.5, 4, 2.8, -2, 4);
            m_MSstation1curve2 = NewCurve(2.8, -2, 4, 2.4, -2.6, 4, 1, -3.1, 4, 0, -3.2, 4);

            m_RSdeckLine = NewCurve(3.2, 0, 4, 3.15, 0, 2.7, 2.6, 0, 1.2, 2.2, 0, 0);
            m_RSoutChineLine = NewCurve(2.8, -2, 4, 2.75, -1.9, 2.7, 2.3, -1.6, 1.2, 1.9, -1.5, 0);
            m_RSkeelLine = NewCurve(0, -3.2, 4, 0, -3.1, 2.7, 0, -2.4, 1, 0, -2, 0);
            m_RSstation1curve1 = NewCurve(2.2, 0, 0, 2.22, -0.5, 0, 2.05, -1.1, 0, 1.9, -1.5, 0);
            m_RSstation1curve2 = NewCurve(1.9, -1.5, 0, 1.6, -1.8, 0, 0.6, -1.95, 0, 0, -2, 0);

            // The hull has no inner chine offset, no keel thickness and no chine thickness: each
            // inner chine equals its outer chine, each keel thickness its keel, and the feature
            // line thickness collapses onto the section's chine station point.
            m_ESinnChineLine = m_ESoutChineLine;
            // Struct assignment copies, so from here each inner chine and keel thickness is its
            // own curve that operators can move apart from its outer chine or keel.
            m_MSinnChineLine = m_MSoutChineLine;
            m_RSinnChineLine = m_RSoutChineLine;
            m_ESkeelThickness = m_ESkeelLine;
            m_MSkeelThickness = m_MSkeelLine;
            m_RSkeelThickness = m_RSkeelLine;
            // All four points sit on the chine's aft end: (2.6, -2, 12) for ES and (2.8, -2, 4)
            // for MS.
            m_ESFeatureLineThickness = new BzrCrv { CP1 = m_ESoutChineLine.CP4, CP2 = m_ESoutChineLine.CP4, CP3 = m_ESoutChineLine.CP4, CP4 = m_ESoutChineLine.CP4 };
            m_MSFeatureLineThickness = new BzrCrv { CP1 = m_MSoutChineLine.CP4, CP2 = m_MSoutChineLine.CP4, CP3 = m_MSoutChineLine.CP4, CP4 = m_MSoutChineLine.CP4 };

            // Built after the base curves and copies are final. CreateMirrorCur writes all four
            // points, so the default mirror passed in only supplies storage.
            m_ESmirrorDeckline = My.CreateMirrorCur(m_ESdeckLine, m_ESmirrorDeckline);
            m_ESmirrorOutChineLine = My.CreateMirrorCur(m_ESoutChineLine, m_ESmirrorOutChineLine);
            m_ESmirrorInnChineLine = My.CreateMirrorCur(m_ESinnChineLine, m_ESmirrorInnChineLine);
            m_ESmirrorKeelThickness = My.CreateMirrorCur(m_ESkeelThickness, m_ESmirrorKeelThickness);
            m_ESmirrorstation1curve1 = My.CreateMirrorCur(m_ESstation1curve1, m_ESmirrorstation1curve1);
            m_ESmirrorstation1curve2 = My.CreateMirrorCur(m_ESstation1curve2, m_ESmirrorstation1curve2);
            m_ESMirrorFeatureLineThickness = My.CreateMirrorCur(m_ESFeatureLineThickness, m_ESMirrorFeatureLineThickness);
            m_MSmirrorDeckline = My.CreateMirrorCur(m_MSdeckLine, m_MSmirrorDeckline);
            m_MSmirrorOutChineLine = My.CreateMirrorCur(m_MSoutChineLine, m_MSmirrorOutChineLine);
            m_MSmirrorInnChineLine = My.CreateMirrorCur(m_MSinnChineLine, m_MSmirrorInnChineLine);
            m_MSmirrorKeelThickness = My.CreateMirrorCur(m_MSkeelThickness, m_MSmirrorKeelThickness);
            m_MSmirrorstation1curve1 = My.CreateMirrorCur(m_MSstation1curve1, m_MSmirrorstation1curve1);
            m_MSmirrorstation1curve2 = My.CreateMirrorCur(m_MSstation1curve2, m_MSmirrorstation1curve2);
            m_MSMirrorFeatureLineThickness = My.CreateMirrorCur(m_MSFeatureLineThickness, m_MSMirrorFeatureLineThickness);
            m_RSmirrorDeckline = My.CreateMirrorCur(m_RSdeckLine, m_RSmirrorDeckline);
            m_RSmirrorOutChineLine = My.CreateMirrorCur(m_RSoutChineLine, m_RSmirrorOutChineLine);
            m_RSmirrorInnChineLine = My.CreateMirrorCur(m_RSinnChineLine, m_RSmirrorInnChineLine);
            m_RSmirrorKeelThickness = My.CreateMirrorCur(m_RSkeelThickness, m_RSmirrorKeelThickness);
            m_RSmirrorstation1curve1 = My.CreateMirrorCur(m_RSstation1curve1, m_RSmirrorstation1curve1);
            m_RSmirrorstation1curve2 = My.CreateMirrorCur(m_RSstation1curve2, m_RSmirrorstation1curve2);

            // Built from the curves' point values, so later changes to the BzrCrv fields leave
            // them as they are. The ICL and KT references match the OCL and KL ones, since the
            // inner chines and keel thicknesses are copies.
            m_DL_InpCurveES = My.SetCurve(m_ESdeckLine);
            m_OCL_InpCurveES = My.SetCurve(m_ESoutChineLine);
            m_ICL_InpCurveES = My.SetCurve(m_ESinnChineLine);
            m_KL_InpCurveES = My.SetCurve(m_ESkeelLine);
            m_KT_InpCurveES = My.SetCurve(m_ESkeelThickness);
            m_UC_InpCurveES = My.SetCurve(m_ESstation1curve1);
            m_LC_InpCurveES = My.SetCurve(m_ESstation1curve2);
            m_DL_InpCurveMS = My.SetCurve(m_MSdeckLine);
            m_OCL_InpCurveMS = My.SetCurve(m_MSoutChineLine);
            m_ICL_InpCurveMS = My.SetCurve(m_MSinnChineLine);
            m_KL_InpCurveMS = My.SetCurve(m_MSkeelLine);
            m_KT_InpCurveMS = My.SetCurve(m_MSkeelThickness);
            m_UC_InpCurveMS = My.SetCurve(m_MSstation1curve1);
            m_LC_InpCurveMS = My.SetCurve(m_MSstation1curve2);
            m_DL_InpCurveRS = My.SetCurve(m_RSdeckLine);
            m_OCL_InpCurveRS = My.SetCurve(m_RSoutChineLine);
            m_ICL_InpCurveRS = My.SetCurve(m_RSinnChineLine);
            m_KL_InpCurveRS = My.SetCurve(m_RSkeelLine);
            m_KT_InpCurveRS = My.SetCurve(m_RSkeelThickness);
            m_UC_InpCurveRS = My.SetCurve(m_RSstation1curve1);
            m_LC_InpCurveRS = My.SetCurve(m_RSstation1curve2);
        }

        /// <summary>
        /// Applies the operators of the raised flags in flag order, then fills ptlist with the
        /// control points of the half hull's 16 curves, SizeList with their point counts and, when
        /// draw is set, Breplist with the hull's surfaces, both halves, placed for display. Returns
        /// one curve per control point group, placed for display when draw is set. Flags 9, 13,
        /// 14, 21 to 23 and 25 to 27 have no operator here and are left.
        /// </summary>
        public List<NurbsCurve> RunMyCode(ref List<Point3d> ptlist, ref List<int> SizeList, ref List<Brep> Breplist, bool draw)
        {
            // Each operator reads the curves as the earlier ones left them: lengths first, then
            // beams, depths and angles, and the bow length last. Operators 0 to 8 get Amount(i),
            // the change from the base hull. The angle and bow length operators get their value as
            // it stands.
            if (m_OperatorName[0] == 1)
                new ElongateESection(Amount(0)).applyElongationOnES(ref m_ESbowline, ref m_ESdeckLine, ref m_ESmirrorDeckline,
                    ref m_ESoutChineLine, ref m_ESinnChineLine, ref m_ESmirrorOutChineLine, ref m_ESmirrorInnChineLine,
                    ref m_ESkeelLine, ref m_ESkeelThickness, ref m_ESmirrorKeelThickness,
                    m_DL_InpCurveES, m_OCL_InpCurveES, m_ICL_InpCurveES, m_KL_InpCurveES, m_KT_InpCurveES);
            // Also receives the ES curves, bowline and ES station curves by ref, so it can change
            // the section ahead of MS as well.
            if (m_OperatorName[1] == 1)
                new ElongateMSection(Amount(1)).applyElongationOnMS(ref m_ESdeckLine, ref m_ESmirrorDeckline,
                    ref m_ESoutChineLine, ref m_ESinnChineLine, ref m_ESmirrorOutChineLine, ref m_ESmirrorInnChineLine,
                    ref m_ESkeelLine, ref m_ESkeelThickness, ref m_ESmirrorKeelThickness, ref m_ESbowline,
                    ref m_ESstation1curve1, ref m_ESstation1curve2, ref m_ESmirrorstation1curve1, ref m_ESmirrorstation1curve2,
                    ref m_ESFeatureLineThickness, ref m_ESMirrorFeatureLineThickness,
                    ref m_MSdeckLine, ref m_MSmirrorDeckline, ref m_MSoutChineLine, ref m_MSinnChineLine,
                    ref m_MSmirrorOutChineLine, ref m_MSmirrorInnChineLine, ref m_MSkeelLine, ref m_MSkeelThickness, ref m_MSmirrorKeelThickness,
                    m_DL_InpCurveMS, m_OCL_InpCurveMS, m_ICL_InpCurveMS, m_KL_InpCurveMS, m_KT_InpCurveMS);
            // Receives every ES and MS curve by ref along with the RS ones, but only RS reference
            // curves to fit to.
            if (m_OperatorName[2] == 1)
                new ElongateRSection(Amount(2)).applyElongationOnRS(ref m_ESdeckLine, ref m_ESmirrorDeckline,
                    ref m_ESoutChineLine, ref m_ESinnChineLine, ref m_ESmirrorOutChineLine, ref m_ESmirrorInnChineLine,
                    ref m_ESkeelLine, ref m_ESbowline, ref m_ESstation1curve1, ref m_ESstation1curve2,
                    ref m_ESmirrorstation1curve1, ref m_ESmirrorstation1curve2, ref m_ESFeatureLineThickness, ref m_ESMirrorFeatureLineThickness,
                    ref m_ESkeelThickness, ref m_ESmirrorKeelThickness,
                    ref m_MSdeckLine, ref m_MSmirrorDeckline, ref m_MSoutChineLine, ref m_MSinnChineLine,
                    ref m_MSmirrorOutChineLine, ref m_MSmirrorInnChineLine, ref m_MSkeelLine, ref m_MSstation1curve1, ref m_MSstation1curve2,
                    ref m_MSmirrorstation1curve1, ref m_MSmirrorstation1curve2, ref m_MSFeatureLineThickness, ref m_MSMirrorFeatureLineThickness,
                    ref m_MSkeelThickness, ref m_MSmirrorKeelThickness,
                    ref m_RSdeckLine, ref m_RSmirrorDeckline, ref m_RSoutChineLine, ref m_RSinnChineLine,
                    ref m_RSmirrorOutChineLine, ref m_RSmirrorInnChineLine, ref m_RSkeelLine, ref m_RSkeelThickness, ref m_RSmirrorKeelThickness,
                    m_DL_InpCurveRS, m_OCL_InpCurveRS, m_ICL_InpCurveRS, m_KL_InpCurveRS, m_KT_InpCurveRS);
            // Beam operators for ES and MS also receive the deck and chine curves of the next
            // section aft, which start on this section's aft station points.
            if (m_OperatorName[3] == 1)
                new WideESection(Amount(3)).ApplyWideOnES(ref m_ESdeckLine, ref m_ESmirrorDeckline, ref m_ESoutChineLine,
                    ref m_ESinnChineLine, ref m_ESmirrorOutChineLine, ref m_ESmirrorInnChineLine, ref m_ESstation1curve1,
                    ref m_ESstation1curve2, ref m_ESmirrorstation1curve1, ref m_ESmirrorstation1curve2, ref m_ESFeatureLineThickness,
                    ref m_ESMirrorFeatureLineThickness, ref m_MSdeckLine, ref m_MSmirrorDeckline, ref m_MSoutChineLine,
                    ref m_MSinnChineLine, ref m_MSmirrorOutChineLine, ref m_MSmirrorInnChineLine,
                    m_DL_InpCurveES, m_OCL_InpCurveES, m_ICL_InpCurveES, m_LC_InpCurveES, m_DL_InpCurveMS, m_OCL_InpCurveMS, m_ICL_InpCurveMS);
            if (m_OperatorName[4] == 1)
                new WideMSection(Amount(4)).ApplyWideOnMS(ref m_MSdeckLine, ref m_MSmirrorDeckline, ref m_MSoutChineLine,
                    ref m_MSinnChineLine, ref m_MSmirrorOutChineLine, ref m_MSmirrorInnChineLine, ref m_MSstation1curve1,
                    ref m_MSstation1curve2, ref m_MSmirrorstation1curve1, ref m_MSmirrorstation1curve2, ref m_MSFeatureLineThickness,
                    ref m_MSMirrorFeatureLineThickness, ref m_RSdeckLine, ref m_RSmirrorDeckline, ref m_RSoutChineLine,
                    ref m_RSinnChineLine, ref m_RSmirrorOutChineLine, ref m_RSmirrorInnChineLine,
                    m_DL_InpCurveMS, m_OCL_InpCurveMS, m_ICL_InpCurveMS, m_LC_InpCurveMS, m_DL_InpCurveRS, m_OCL_InpCurveRS, m_ICL_InpCurveRS);
            if (m_OperatorName[5] == 1)
                new WideRSection(Amount(5)).ApplyWideOnRS(ref m_RSdeckLine, ref m_RSmirrorDeckline, ref m_RSoutChineLine,
                    ref m_RSinnChineLine, ref m_RSmirrorOutChineLine, ref m_RSmirrorInnChineLine, ref m_RSstation1curve1,
                    ref m_RSstation1curve2, ref m_RSmirrorstation1curve1, ref m_RSmirrorstation1curve2,
                    m_DL_InpCurveRS, m_OCL_InpCurveRS, m_ICL_InpCurveRS, m_LC_InpCurveRS);
            // Depth operators act on the keel, lower station curve and keel thickness. ES and MS
            // also receive those of the next section aft.
            if (m_OperatorName[6] == 1)
                new DepthESection(Amount(6)).applyDepthOnES(ref m_ESkeelLine, ref m_ESstation1curve2, ref m_ESmirrorstation1curve2,
                    ref m_ESkeelThickness, ref m_ESmirrorKeelThickness, ref m_MSkeelLine, ref m_MSstation1curve2, ref m_MSmirrorstation1curve2,
                    ref m_MSkeelThickness, ref m_MSmirrorKeelThickness,
                    m_KL_InpCurveES, m_LC_InpCurveES, m_KT_InpCurveES, m_KL_InpCurveMS, m_LC_InpCurveMS, m_KT_InpCurveMS);
            if (m_OperatorName[7] == 1)
                new DepthMSection(Amount(7)).applyDepthOnMS(ref m_MSkeelLine, ref m_MSstation1curve2, ref m_MSmirrorstation1curve2,
                    ref m_MSkeelThickness, ref m_MSmirrorKeelThickness, ref m_RSkeelLine, ref m_RSstation1curve2, ref m_RSmirrorstation1curve2,
                    ref m_RSkeelThickness, ref m_RSmirrorKeelThickness,
                    m_KL_InpCurveMS, m_LC_InpCurveMS, m_KT_InpCurveMS, m_KL_InpCurveRS, m_LC_InpCurveRS, m_KT_InpCurveRS);
            if (m_OperatorName[8] == 1)
                new DepthRSection(Amount(8)).applydepthOnRS(ref m_RSkeelLine, ref m_RSstation1curve2, ref m_RSmirrorstation1curve2,
                    ref m_RSkeelThickness, ref m_RSmirrorKeelThickness, m_KL_InpCurveRS, m_LC_InpCurveRS, m_KT_InpCurveRS);
            // Bow angle changes the ES chines, keel and bowline, and entrance angle only the ES
            // deck. Shear angle also reaches the MS deck and upper station curve and the RS deck.
            if (m_OperatorName[10] == 1)
                new BowAngle(m_ParaValues[10]).ApplyBowAngle(ref m_ESoutChineLine, ref m_ESinnChineLine, ref m_ESmirrorOutChineLine,
                    ref m_ESmirrorInnChineLine, ref m_ESkeelLine, ref m_ESkeelThickness, ref m_ESmirrorKeelThickness, ref m_ESbowline,
                    m_OCL_InpCurveES, m_ICL_InpCurveES, m_KL_InpCurveES, m_KT_InpCurveES);
            if (m_OperatorName[11] == 1)
                new EntranceAngle(m_ParaValues[11]).applyEntranceAngle(ref m_ESdeckLine, ref m_ESmirrorDeckline, m_DL_InpCurveES);
            if (m_OperatorName[12] == 1)
                new ShearAngle(m_ParaValues[12]).apply(ref m_ESdeckLine, ref m_ESmirrorDeckline, ref m_ESstation1curve1,
                    ref m_ESmirrorstation1curve1, ref m_MSdeckLine, ref m_MSmirrorDeckline, ref m_MSstation1curve1,
                    ref m_MSmirrorstation1curve1, ref m_RSdeckLine, ref m_RSmirrorDeckline, ref m_ESbowline,
                    m_DL_InpCurveES, m_UC_InpCurveES, m_DL_InpCurveMS, m_UC_InpCurveMS, m_DL_InpCurveRS);
            // SelectOperatorsG1 puts the bow length at value 16.
            if (m_OperatorName[24] == 1)
                new BowLength(m_ParaValues[16]).ApplyBowLength(ref m_ESbowline, ref m_ESoutChineLine, ref m_ESinnChineLine,
                    ref m_ESmirrorOutChineLine, ref m_ESmirrorInnChineLine, ref m_ESkeelLine, ref m_ESkeelThickness,
                    ref m_ESmirrorKeelThickness, m_OCL_InpCurveES, m_ICL_InpCurveES, m_KL_InpCurveES, m_KT_InpCurveES);

            // The order of the curves, and so of the points, is the column order of the control
            // point files: coincident points have the indices that inFeasibleMy groups.
            List<BzrCrv> halfHull = new List<BzrCrv>
            {
                m_ESdeckLine, m_ESkeelLine, m_ESoutChineLine, m_ESstation1curve1, m_ESstation1curve2, m_ESbowline,
                m_MSdeckLine, m_MSoutChineLine, m_MSstation1curve1, m_MSstation1curve2, m_MSkeelLine,
                m_RSdeckLine, m_RSoutChineLine, m_RSstation1curve1, m_RSstation1curve2, m_RSkeelLine
            };
            // The ref lists are replaced, so what the caller passed in is dropped. Fifteen cubics
            // and the two-point bowline give 15 × 4 + 2 = 62 points and 16 counts, in halfHull
            // order.
            ptlist = new List<Point3d>();
            SizeList = new List<int>();
            Breplist = new List<Brep>();
            List<NurbsCurve> crvlist = new List<NurbsCurve>();
            for (int i = 0; i < halfHull.Count; i++)
            {
                BzrCrv crv = halfHull[i];
                // The bowline, the sixth curve, is the straight line through its two points.
                List<Point3d> pts = i == 5
                    ? new List<Point3d> { crv.CP1, crv.CP2 }
                    : new List<Point3d> { crv.CP1, crv.CP2, crv.CP3, crv.CP4 };
                ptlist.AddRange(pts);
                SizeList.Add(pts.Count);
                // The degree is one less than the point count: 3 for the cubics, 1 for the
                // bowline. crvlist stays index-aligned with SizeList.
                crvlist.Add(Extensions.NurbsCurve(pts, pts.Count - 1, false));
            }

            if (draw)
            {
                // The bowline is split into thirds to form a cubic that can bound a patch. The
                // base bowline gives a step of (0, -0.667, -0.559) from (0, 0, 20) toward (0, -2,
                // 18.322).
                Vector3d bowStep = (m_ESbowline.CP2 - m_ESbowline.CP1) / 3;
                BzrCrv bow = new BzrCrv { CP1 = m_ESbowline.CP1, CP2 = m_ESbowline.CP1 + bowStep, CP3 = m_ESbowline.CP2 - bowStep, CP4 = m_ESbowline.CP2 };
                // The chine and keel both start at the bow foot, so the lower ES patch closes to a
                // point there through this one-point edge.
                BzrCrv bowFoot = new BzrCrv { CP1 = m_ESbowline.CP2, CP2 = m_ESbowline.CP2, CP3 = m_ESbowline.CP2, CP4 = m_ESbowline.CP2 };
                // A and B are the upper and lower longitudinal edges, C the forward station edge
                // and D the aft one. Forward of MS and RS sits the previous section's station
                // curve, so the patches meet along it.
                Breplist.Add(CoonsPatch(m_ESdeckLine, m_ESoutChineLine, bow, m_ESstation1curve1));
                Breplist.Add(CoonsPatch(m_ESoutChineLine, m_ESkeelLine, bowFoot, m_ESstation1curve2));
                Breplist.Add(CoonsPatch(m_MSdeckLine, m_MSoutChineLine, m_ESstation1curve1, m_MSstation1curve1));
                Breplist.Add(CoonsPatch(m_MSoutChineLine, m_MSkeelLine, m_ESstation1curve2, m_MSstation1curve2));
                Breplist.Add(CoonsPatch(m_RSdeckLine, m_RSoutChineLine, m_MSstation1curve1, m_RSstation1curve1));
                Breplist.Add(CoonsPatch(m_RSoutChineLine, m_RSkeelLine, m_MSstation1curve2, m_RSstation1curve2));
                // Placement for display comes after the patches are built from model curves.
                // ptlist already holds its point values.
                crvlist.TransfomCurves(out _);
                Breplist.TransfomBreps(out _);
            }
            return crvlist;
        }

        /// <summary>
        /// The index matches m_BaseValues, so only operators 0 to 8 use it. ParaValues[0] = 10
        /// gives 10 - 8 = 2, and ElongateESection moves the bow from Z 20 to 22. The base values
        /// match the curves: ES spans Z 20 to 12 (8), its deck ends at X 3 and its keel at Y -3.3.
        /// </summary>
        private double Amount(int i)
        {
            return m_ParaValues[i] - m_BaseValues[i];
        }

        /// <summary>
        /// Takes four XYZ triples in CP1 to CP4 order. Fewer than 12 numbers makes the indexing
        /// throw, and numbers past the twelfth are ignored.
        /// </summary>
        private static BzrCrv NewCurve(params double[] xyz)
        {
            List<Point3d> pts = My.ConvertP3d(xyz);
            return new BzrCrv { CP1 = pts[0], CP2 = pts[1], CP3 = pts[2], CP4 = pts[3] };
        }

        /// <summary>
        /// The bicubic patch bounded by the curves A (v = 0), B (v = 1), C (u = 0) and D (u = 1),
        /// which meet at their ends: each control point is the linear blend of A and B plus that of
        /// C and D, less the bilinear blend of the corners.
        /// </summary>
        private static Brep CoonsPatch(BzrCrv A, BzrCrv B, BzrCrv C, BzrCrv D)
        {
            // The corners come from A and B only, so the curves must meet as C.CP1 = A.CP1, C.CP4
            // = B.CP1, D.CP1 = A.CP4 and D.CP4 = B.CP4.
            Point3d[] a = { A.CP1, A.CP2, A.CP3, A.CP4 };
            Point3d[] b = { B.CP1, B.CP2, B.CP3, B.CP4 };
            Point3d[] c = { C.CP1, C.CP2, C.CP3, C.CP4 };
            Point3d[] d = { D.CP1, D.CP2, D.CP3, D.CP4 };
            // Three coordinates, not rational, order 4 (degree 3) and four points each way. The
            // knots 0,0,0,1,1,1 make one clamped Bezier patch whose boundary control rows are its
            // edge curves.
            NurbsSurface surface = NurbsSurface.Create(3, false, 4, 4, 4, 4);
            for (int k = 0; k < 3; k++)
            {
                surface.KnotsU[k] = 0;
                surface.KnotsU[k + 3] = 1;
                surface.KnotsV[k] = 0;
                surface.KnotsV[k + 3] = 1;
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // u follows A and B through i, and v follows C and D through j. At u = 0 the
                    // A, B and corner terms cancel, leaving c[j], so that edge is C exactly.
                    // Likewise v = 0 gives a[i], u = 1 gives d[j] and v = 1 gives b[i].
                    double u = i / 3.0;
                    double v = j / 3.0;
                    Point3d blend = (1 - v) * a[i] + v * b[i] + (1 - u) * c[j] + u * d[j];
                    Point3d corners = (1 - u) * (1 - v) * a[0] + u * (1 - v) * a[3] + (1 - u) * v * b[0] + u * v * b[3];
                    surface.Points.SetPoint(i, j, new Point3d(blend - corners));
                }
            }
            return Brep.CreateFromSurface(surface);
        }
    }
}
