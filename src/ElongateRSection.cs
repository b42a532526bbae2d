/*
 * Stretches a set of hull curves along Z by one fixed amount. Entrance-section (ES) and
 * middle-section (MS) curves have control points shifted by that amount. The deck line, both chine
 * lines, keel line and keel thickness of the rear section (RS) have only their start point CP1
 * shifted, and then their inner control points are re-fitted against input NURBS curves.
 * applyElongationOnRS is the single entry point. It stores the caller's curves in the m_ fields,
 * runs MoveEntranceSection and then MoveMiddleSection on those fields, and processes the RS
 * curves. It then returns the results through its ref parameters. Every call overwrites the
 * fields.
 */
using Rhino.Collections;
using Rhino.Geometry;
using System.Security.Cryptography;

namespace DorsaRex
{
	/// <summary>
	/// An instance carries one amount, fixed at construction. The curve fields only hold meaningful
	/// values once applyElongationOnRS has assigned them.
	/// </summary>
	internal class ElongateRSection
	{
		/// <summary>
		/// Distance added to Z coordinates. A negative value moves points toward -Z. Zero leaves
		/// every shifted coordinate unchanged, but the RS curves are still re-optimized.
		/// </summary>
		private double m_amount;

		/// <summary>
		/// Entrance-section holders for the matching ref arguments. MoveEntranceSection edits these
		/// fields rather than the parameters, so they must be assigned before it runs.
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

		private BzrCrv m_ESchineThickness;

		private BzrCrv m_ESmirrorChineThickness;

		private BzrCrv m_ESkeelThickness;

		private BzrCrv m_ESmirrorKeelThickness;

		/// <summary>
		/// Middle-section holders, filled the same way and edited only by MoveMiddleSection.
		/// </summary>
		private BzrCrv m_MSdeckLine;

		private BzrCrv m_MSmirrorDeckline;

		private BzrCrv m_MSoutChineLine;

		private BzrCrv m_MSinnChineLine;

		private BzrCrv m_MSmirrorOutChineLine;

		private BzrCrv m_MSmirrorInnChineLine;

		private BzrCrv m_MSkeelLine;

		private BzrCrv m_MSstation1curve1;

		private BzrCrv m_MSstation1curve2;

		private BzrCrv m_MSmirrorstation1curve1;

		private BzrCrv m_MSmirrorstation1curve2;

		private BzrCrv m_MSchineThickness;

		private BzrCrv m_MSmirrorChineThickness;

		private BzrCrv m_MSkeelThickness;

		private BzrCrv m_MSmirrorKeelThickness;

		/// <summary>
		/// Rear-section holders. Of these, only the deck line, the two chine lines, the keel line
		/// and the keel thickness are edited, each at CP1 only, before re-optimization.
		/// </summary>
		private BzrCrv m_RSdeckLine;

		private BzrCrv m_RSmirrorDeckline;

		private BzrCrv m_RSoutChineLine;

		private BzrCrv m_RSinnChineLine;

		private BzrCrv m_RSmirrorOutChineLine;

		private BzrCrv m_RSmirrorInnChineLine;

		private BzrCrv m_RSkeelLine;

		private BzrCrv m_RSkeelThickness;

		private BzrCrv m_RSmirrorKeelThickness;

		/// <summary>
		/// Stores the amount without validation, so a NaN or infinite amount would carry into every
		/// shifted coordinate.
		/// </summary>
		public ElongateRSection(double amount)
		{
			m_amount = amount;
		}

		~ElongateRSection()
		{
		}

		/// <summary>
		/// Always returns true, so the result carries no success information. Five input curves are
		/// the re-fit targets, paired in order: DL_InpCurve with the deck line, OCL_InpCurve with
		/// the outer chine, ICL_InpCurve with the inner chine, KL_InpCurve with the keel line and
		/// KT_InpCurve with the keel thickness.
		/// </summary>
		public bool applyElongationOnRS(ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline, ref BzrCrv ESoutChineLine, ref BzrCrv ESinnChineLine, ref BzrCrv ESmirrorOutChineLine, ref BzrCrv ESmirrorInnChineLine, ref BzrCrv ESkeelLine, ref BzrCrv ESbowline, ref BzrCrv ESstation1curve1, ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve1, ref BzrCrv ESmirrorstation1curve2, ref BzrCrv ESchineThickness, ref BzrCrv ESmirrorChineThickness, ref BzrCrv ESkeelThickness, ref BzrCrv ESmirrorKeelThickness, ref BzrCrv MSdeckLine, ref BzrCrv MSmirrordeckline, ref BzrCrv MSoutChineLine, ref BzrCrv MSinnChineLine, ref BzrCrv MSmirrorOutChineLine, ref BzrCrv MSmirrorInnChineLine, ref BzrCrv MSkeelLine, ref BzrCrv MSstation1curve1, ref BzrCrv MSstation1curve2, ref BzrCrv MSmirrorstation1curve1, ref BzrCrv MSmirrorstation1curve2, ref BzrCrv MSchineThickness, ref BzrCrv MSmirrorChineThickness, ref BzrCrv MSkeelThickness, ref BzrCrv MSmirrorKeelThickness, ref BzrCrv RSdeckLine, ref BzrCrv RSmirrordeckline, ref BzrCrv RSoutChineLine, ref BzrCrv RSinnChineLine, ref BzrCrv RSmirrorOutChineLine, ref BzrCrv RSmirrorInnChineLine, ref BzrCrv RSkeelLine, ref BzrCrv RSkeelThickness, ref BzrCrv RSmirrorKeelThickness, NurbsCurve DL_InpCurve, NurbsCurve OCL_InpCurve, NurbsCurve ICL_InpCurve, NurbsCurve KL_InpCurve, NurbsCurve KT_InpCurve)
		{
			// Parameters are first stored in fields because both Move helpers take no arguments
			// and work only on the fields.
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
			m_ESchineThickness = ESchineThickness;
			m_ESmirrorChineThickness = ESmirrorChineThickness;
			m_ESbowline = ESbowline;
			m_ESkeelThickness = ESkeelThickness;
			m_ESmirrorKeelThickness = ESmirrorKeelThickness;
			m_MSdeckLine = MSdeckLine;
			m_MSmirrorDeckline = MSmirrordeckline;
			m_MSoutChineLine = MSoutChineLine;
			m_MSinnChineLine = MSinnChineLine;
			m_MSmirrorOutChineLine = MSmirrorOutChineLine;
			m_MSmirrorInnChineLine = MSmirrorInnChineLine;
			m_MSkeelLine = MSkeelLine;
			m_MSstation1curve1 = MSstation1curve1;
			m_MSstation1curve2 = MSstation1curve2;
			m_MSmirrorstation1curve1 = MSmirrorstation1curve1;
			m_MSmirrorstation1curve2 = MSmirrorstation1curve2;
			m_MSchineThickness = MSchineThickness;
			m_MSmirrorChineThickness = MSmirrorChineThickness;
			m_MSkeelThickness = MSkeelThickness;
			m_MSmirrorKeelThickness = MSmirrorKeelThickness;
			m_RSdeckLine = RSdeckLine;
			m_RSmirrorDeckline = RSmirrordeckline;
			m_RSoutChineLine = RSoutChineLine;
			m_RSinnChineLine = RSinnChineLine;
			m_RSmirrorOutChineLine = RSmirrorOutChineLine;
			m_RSmirrorInnChineLine = RSmirrorInnChineLine;
			m_RSkeelLine = RSkeelLine;
			m_RSkeelThickness = RSkeelThickness;
			m_RSmirrorKeelThickness = RSmirrorKeelThickness;
			// The two helpers write disjoint sets of fields, so their order relative to each other
			// does not matter. Both must follow the field assignments above.
			MoveEntranceSection();
			MoveMiddleSection();
			// The evaluator is created before CP1 is shifted, pairing the current RS deck line
			// with its input curve.
			SimilarityEvaluation SE_rsDeckline = new SimilarityEvaluation(m_RSdeckLine, DL_InpCurve);
			// Only the start point moves. With CP1.Z = 10, CP4.Z = 0 and an amount of 2, the span
			// becomes 12 to 0, so the curve stretches by 2 in Z while its far end stays put. ES
			// and MS receive the same 2 as a plain offset.
			m_RSdeckLine.CP1.Z += m_amount;
			// The inner control points are re-fitted between the new CP1.Z and the unchanged CP4.Z
			// along the Z axis, with 15.0 passed as a fixed argument. The returned curve replaces
			// the caller's deck line.
			RSdeckLine = SE_rsDeckline.OptimizeInnerCPofCurve(m_RSdeckLine, m_RSdeckLine.CP1.Z, m_RSdeckLine.CP4.Z, 15.0, "Z");
			// The mirror is rebuilt from the optimized curve, so this call must come after the
			// optimization. The old mirror argument goes in and the return value replaces it.
			RSmirrordeckline = My.CreateMirrorCur(RSdeckLine, RSmirrordeckline);
			// The outer chine line repeats the deck-line pattern: evaluator, CP1 shift, re-fit,
			// mirror.
			SimilarityEvaluation SE_rsOutChineLine = new SimilarityEvaluation(m_RSoutChineLine, OCL_InpCurve);
			m_RSoutChineLine.CP1.Z += m_amount;
			RSoutChineLine = SE_rsOutChineLine.OptimizeInnerCPofCurve(m_RSoutChineLine, m_RSoutChineLine.CP1.Z, m_RSoutChineLine.CP4.Z, 15.0, "Z");
			RSmirrorOutChineLine = My.CreateMirrorCur(RSoutChineLine, RSmirrorOutChineLine);
			// The inner chine line follows the same four steps.
			SimilarityEvaluation SE_rsInnChineLine = new SimilarityEvaluation(m_RSinnChineLine, ICL_InpCurve);
			m_RSinnChineLine.CP1.Z += m_amount;
			RSinnChineLine = SE_rsInnChineLine.OptimizeInnerCPofCurve(m_RSinnChineLine, m_RSinnChineLine.CP1.Z, m_RSinnChineLine.CP4.Z, 15.0, "Z");
			RSmirrorInnChineLine = My.CreateMirrorCur(RSinnChineLine, RSmirrorInnChineLine);
			// The keel line is re-fitted the same way but gets no mirror, because no mirrored keel
			// line is among the parameters.
			SimilarityEvaluation SE_rsKeelLine = new SimilarityEvaluation(m_RSkeelLine, KL_InpCurve);
			m_RSkeelLine.CP1.Z += m_amount;
			RSkeelLine = SE_rsKeelLine.OptimizeInnerCPofCurve(m_RSkeelLine, m_RSkeelLine.CP1.Z, m_RSkeelLine.CP4.Z, 15.0, "Z");
			// The keel thickness follows the full pattern, including its mirror.
			SimilarityEvaluation SE_rsKeelThickness = new SimilarityEvaluation(m_RSkeelThickness, KT_InpCurve);
			m_RSkeelThickness.CP1.Z += m_amount;
			RSkeelThickness = SE_rsKeelThickness.OptimizeInnerCPofCurve(m_RSkeelThickness, m_RSkeelThickness.CP1.Z, m_RSkeelThickness.CP4.Z, 15.0, "Z");
			RSmirrorKeelThickness = My.CreateMirrorCur(RSkeelThickness, RSmirrorKeelThickness);
			// ES and MS results go back to the caller from the fields. The RS results were already
			// assigned directly from the optimizer and mirror calls above.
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
			ESchineThickness = m_ESchineThickness;
			ESmirrorChineThickness = m_ESmirrorChineThickness;
			ESbowline = m_ESbowline;
			ESkeelThickness = m_ESkeelThickness;
			ESmirrorKeelThickness = m_ESmirrorKeelThickness;
			MSdeckLine = m_MSdeckLine;
			MSmirrordeckline = m_MSmirrorDeckline;
			MSoutChineLine = m_MSoutChineLine;
			MSinnChineLine = m_MSinnChineLine;
			MSmirrorOutChineLine = m_MSmirrorOutChineLine;
			MSmirrorInnChineLine = m_MSmirrorInnChineLine;
			MSkeelLine = m_MSkeelLine;
			MSstation1curve1 = m_MSstation1curve1;
			MSstation1curve2 = m_MSstation1curve2;
			MSmirrorstation1curve1 = m_MSmirrorstation1curve1;
			MSmirrorstation1curve2 = m_MSmirrorstation1curve2;
			MSchineThickness = m_MSchineThickness;
			MSmirrorChineThickness = m_MSmirrorChineThickness;
			MSkeelThickness = m_MSkeelThickness;
			MSmirrorKeelThickness = m_MSmirrorKeelThickness;
			return true;
		}

		/// <summary>
		/// Adds m_amount to the Z of the entrance curves' control points, grouped by control point
		/// (CP1, then CP2, CP3, CP4) rather than by curve. X and Y are untouched. For example, a
		/// point at Z = 3 with an amount of 2 ends at Z = 5. Each step is an independent +=, so the
		/// order of the lines does not matter.
		/// </summary>
		private void MoveEntranceSection()
		{
			m_ESmirrorDeckline.CP1.Z += m_amount;
			m_ESdeckLine.CP1.Z += m_amount;
			m_ESkeelLine.CP1.Z += m_amount;
			m_ESoutChineLine.CP1.Z += m_amount;
			m_ESmirrorOutChineLine.CP1.Z += m_amount;
			m_ESinnChineLine.CP1.Z += m_amount;
			m_ESmirrorInnChineLine.CP1.Z += m_amount;
			m_ESmirrorstation1curve1.CP1.Z += m_amount;
			m_ESmirrorstation1curve2.CP1.Z += m_amount;
			m_ESstation1curve1.CP1.Z += m_amount;
			m_ESstation1curve2.CP1.Z += m_amount;
			m_ESchineThickness.CP1.Z += m_amount;
			m_ESmirrorChineThickness.CP1.Z += m_amount;
			m_ESbowline.CP1.Z += m_amount;
			m_ESkeelThickness.CP1.Z += m_amount;
			m_ESmirrorKeelThickness.CP1.Z += m_amount;
			// Second control points, shifted by the same amount as the first.
			m_ESmirrorDeckline.CP2.Z += m_amount;
			m_ESdeckLine.CP2.Z += m_amount;
			m_ESkeelLine.CP2.Z += m_amount;
			m_ESoutChineLine.CP2.Z += m_amount;
			m_ESmirrorOutChineLine.CP2.Z += m_amount;
			m_ESinnChineLine.CP2.Z += m_amount;
			m_ESmirrorInnChineLine.CP2.Z += m_amount;
			m_ESmirrorstation1curve1.CP2.Z += m_amount;
			m_ESmirrorstation1curve2.CP2.Z += m_amount;
			m_ESstation1curve1.CP2.Z += m_amount;
			m_ESstation1curve2.CP2.Z += m_amount;
			m_ESchineThickness.CP2.Z += m_amount;
			m_ESmirrorChineThickness.CP2.Z += m_amount;
			m_ESbowline.CP2.Z += m_amount;
			m_ESkeelThickness.CP2.Z += m_amount;
			m_ESmirrorKeelThickness.CP2.Z += m_amount;
			// Third control points, same shift.
			m_ESmirrorDeckline.CP3.Z += m_amount;
			m_ESdeckLine.CP3.Z += m_amount;
			m_ESkeelLine.CP3.Z += m_amount;
			m_ESoutChineLine.CP3.Z += m_amount;
			m_ESmirrorOutChineLine.CP3.Z += m_amount;
			m_ESinnChineLine.CP3.Z += m_amount;
			m_ESmirrorInnChineLine.CP3.Z += m_amount;
			m_ESmirrorstation1curve1.CP3.Z += m_amount;
			m_ESmirrorstation1curve2.CP3.Z += m_amount;
			m_ESstation1curve1.CP3.Z += m_amount;
			m_ESstation1curve2.CP3.Z += m_amount;
			m_ESchineThickness.CP3.Z += m_amount;
			m_ESmirrorChineThickness.CP3.Z += m_amount;
			m_ESkeelThickness.CP3.Z += m_amount;
			m_ESmirrorKeelThickness.CP3.Z += m_amount;
			// Fourth control points. Together with the blocks above, this gives a pure Z offset
			// for each curve edited in all four blocks.
			m_ESmirrorDeckline.CP4.Z += m_amount;
			m_ESdeckLine.CP4.Z += m_amount;
			m_ESkeelLine.CP4.Z += m_amount;
			m_ESoutChineLine.CP4.Z += m_amount;
			m_ESmirrorOutChineLine.CP4.Z += m_amount;
			m_ESinnChineLine.CP4.Z += m_amount;
			m_ESmirrorInnChineLine.CP4.Z += m_amount;
			m_ESmirrorstation1curve1.CP4.Z += m_amount;
			m_ESmirrorstation1curve2.CP4.Z += m_amount;
			m_ESstation1curve1.CP4.Z += m_amount;
			m_ESstation1curve2.CP4.Z += m_amount;
			m_ESchineThickness.CP4.Z += m_amount;
			m_ESmirrorChineThickness.CP4.Z += m_amount;
			m_ESkeelThickness.CP4.Z += m_amount;
			m_ESmirrorKeelThickness.CP4.Z += m_amount;
		}

		/// <summary>
		/// Same Z translation for the fifteen middle-section curves, each at all four control
		/// points, with no bowline in this section.
		/// </summary>
		private void MoveMiddleSection()
		{
			// Because every point gets the same m_amount, the middle section keeps its shape and
			// only changes position in Z.
			m_MSmirrorDeckline.CP1.Z += m_amount;
			m_MSdeckLine.CP1.Z += m_amount;
			m_MSkeelLine.CP1.Z += m_amount;
			m_MSoutChineLine.CP1.Z += m_amount;
			m_MSmirrorOutChineLine.CP1.Z += m_amount;
			m_MSinnChineLine.CP1.Z += m_amount;
			m_MSmirrorInnChineLine.CP1.Z += m_amount;
			m_MSmirrorstation1curve1.CP1.Z += m_amount;
			m_MSmirrorstation1curve2.CP1.Z += m_amount;
			m_MSstation1curve1.CP1.Z += m_amount;
			m_MSstation1curve2.CP1.Z += m_amount;
			m_MSchineThickness.CP1.Z += m_amount;
			m_MSmirrorChineThickness.CP1.Z += m_amount;
			m_MSkeelThickness.CP1.Z += m_amount;
			m_MSmirrorKeelThickness.CP1.Z += m_amount;
			m_MSmirrorDeckline.CP2.Z += m_amount;
			m_MSdeckLine.CP2.Z += m_amount;
			m_MSkeelLine.CP2.Z += m_amount;
			m_MSoutChineLine.CP2.Z += m_amount;
			m_MSmirrorOutChineLine.CP2.Z += m_amount;
			m_MSinnChineLine.CP2.Z += m_amount;
			m_MSmirrorInnChineLine.CP2.Z += m_amount;
			m_MSmirrorstation1curve1.CP2.Z += m_amount;
			m_MSmirrorstation1curve2.CP2.Z += m_amount;
			m_MSstation1curve1.CP2.Z += m_amount;
			m_MSstation1curve2.CP2.Z += m_amount;
			m_MSchineThickness.CP2.Z += m_amount;
			m_MSmirrorChineThickness.CP2.Z += m_amount;
			m_MSkeelThickness.CP2.Z += m_amount;
			m_MSmirrorKeelThickness.CP2.Z += m_amount;
			m_MSmirrorDeckline.CP3.Z += m_amount;
			m_MSdeckLine.CP3.Z += m_amount;
			m_MSkeelLine.CP3.Z += m_amount;
			m_MSoutChineLine.CP3.Z += m_amount;
			m_MSmirrorOutChineLine.CP3.Z += m_amount;
			m_MSinnChineLine.CP3.Z += m_amount;
			m_MSmirrorInnChineLine.CP3.Z += m_amount;
			m_MSmirrorstation1curve1.CP3.Z += m_amount;
			m_MSmirrorstation1curve2.CP3.Z += m_amount;
			m_MSstation1curve1.CP3.Z += m_amount;
			m_MSstation1curve2.CP3.Z += m_amount;
			m_MSchineThickness.CP3.Z += m_amount;
			m_MSmirrorChineThickness.CP3.Z += m_amount;
			m_MSkeelThickness.CP3.Z += m_amount;
			m_MSmirrorKeelThickness.CP3.Z += m_amount;
			m_MSmirrorDeckline.CP4.Z += m_amount;
			m_MSdeckLine.CP4.Z += m_amount;
			m_MSkeelLine.CP4.Z += m_amount;
			m_MSoutChineLine.CP4.Z += m_amount;
			m_MSmirrorOutChineLine.CP4.Z += m_amount;
			m_MSinnChineLine.CP4.Z += m_amount;
			m_MSmirrorInnChineLine.CP4.Z += m_amount;
			m_MSmirrorstation1curve1.CP4.Z += m_amount;
			m_MSmirrorstation1curve2.CP4.Z += m_amount;
			m_MSstation1curve1.CP4.Z += m_amount;
			m_MSstation1curve2.CP4.Z += m_amount;
			m_MSchineThickness.CP4.Z += m_amount;
			m_MSmirrorChineThickness.CP4.Z += m_amount;
			m_MSkeelThickness.CP4.Z += m_amount;
			m_MSmirrorKeelThickness.CP4.Z += m_amount;
		}
	}
}
