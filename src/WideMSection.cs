using Rhino.Geometry;

namespace DorsaRex
{
    /// <summary>
    /// Widens the MS station by m_amount along X: the MS station curves, the aft ends of the MS
    /// deck and chine lines and the forward ends of the RS ones. It is WideESection one station
    /// aft, so the work is done by WideESection on the MS and RS curves.
    /// </summary>
    internal class WideMSection
    {
        private double m_amount;

        public WideMSection(double amount)
        {
            m_amount = amount;
        }

        ~WideMSection()
        {
        }

        /// <summary>
        /// The curves are written back through ref. It always returns true.
        /// </summary>
        public bool ApplyWideOnMS(ref BzrCrv MSdeckLine, ref BzrCrv MSmirrordeckline, ref BzrCrv MSoutChineLine,
                ref BzrCrv MSinnChineLine, ref BzrCrv MSmirrorOutChineLine, ref BzrCrv MSmirrorInnChineLine, ref BzrCrv MSstation1curve1,
                ref BzrCrv MSstation1curve2, ref BzrCrv MSmirrorstation1curve1, ref BzrCrv MSmirrorstation1curve2, ref BzrCrv MSFeatureLineThickness,
                ref BzrCrv MSMirrorFeatureLineThickness, ref BzrCrv RSdeckLine, ref BzrCrv RSmirrordeckline, ref BzrCrv RSoutChineLine,
                ref BzrCrv RSinnChineLine, ref BzrCrv RSmirrorOutChineLine, ref BzrCrv RSmirrorInnChineLine, NurbsCurve DL_InpCurveMS, NurbsCurve OCL_InpCurveMS,
                NurbsCurve ICL_InpCurveMS, NurbsCurve LC_InpCurveMS, NurbsCurve DL_InpCurveRS, NurbsCurve OCL_InpCurveRS,
                NurbsCurve ICL_InpCurveRS)
        {
            using (WideESection wide = new WideESection(m_amount))
            {
                return wide.ApplyWideOnES(ref MSdeckLine, ref MSmirrordeckline, ref MSoutChineLine, ref MSinnChineLine, ref MSmirrorOutChineLine,
                    ref MSmirrorInnChineLine, ref MSstation1curve1, ref MSstation1curve2, ref MSmirrorstation1curve1, ref MSmirrorstation1curve2,
                    ref MSFeatureLineThickness, ref MSMirrorFeatureLineThickness, ref RSdeckLine, ref RSmirrordeckline, ref RSoutChineLine,
                    ref RSinnChineLine, ref RSmirrorOutChineLine, ref RSmirrorInnChineLine, DL_InpCurveMS, OCL_InpCurveMS,
                    ICL_InpCurveMS, LC_InpCurveMS, DL_InpCurveRS, OCL_InpCurveRS, ICL_InpCurveRS);
            }
        }
    }
}
