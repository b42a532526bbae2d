/*
 * Re-aims the second control point of a deck line and of its mirror so that the segment from CP1
 * leaves at a given angle in the XZ plane, keeping CP2's X. applyEntranceAngle stores both curves
 * in fields, ChangeEntranceAngle edits them, and the results return through the ref parameters.
 */
using Rhino.Geometry;
using System;
using System.Security.Cryptography;

namespace DorsaRex
{
	internal class EntranceAngle
	{
		/// <summary>
		/// Angle in degrees, converted to radians by the 0.017453292519 (π/180) factor.
		/// </summary>
		private double m_amount;

		private BzrCrv m_ESdeckLine;

		private BzrCrv m_ESmirrorDeckline;

		public EntranceAngle(double amount)
		{
			m_amount = amount;
		}

		~EntranceAngle()
		{
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool applyEntranceAngle(ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline, NurbsCurve DL_InpCurve)
		{
			m_ESdeckLine = ESdeckLine;
			m_ESmirrorDeckline = ESmirrordeckline;
			ChangeEntranceAngle();
			ESdeckLine = m_ESdeckLine;
			ESmirrordeckline = m_ESmirrorDeckline;
			return true;
		}

		private void ChangeEntranceAngle()
		{
			Point3d origin = new Point3d(m_ESdeckLine.CP2.X, m_ESdeckLine.CP2.Y, m_ESdeckLine.CP2.Z);
			Vector3d normal = new Vector3d(1.0, 0.0, 0.0);
			// Plane through the old CP2 with an X normal, i.e. X = CP2.X, so the new CP2 keeps its
			// X.
			Plane plane = new Plane(origin, normal);
			Point3d start = new Point3d(m_ESdeckLine.CP1.X, m_ESdeckLine.CP1.Y, m_ESdeckLine.CP1.Z);
			// Unit direction (sin a, 0, -cos a): 0 degrees points down -Z and 90 degrees along +X.
			// With CP1 = (0,0,0), CP2.X = 5 and 30 degrees, the direction is (0.5, 0, -0.866), and
			// the plane is met at (5, 0, -8.66).
			Point3d direction = new Point3d(Math.Sin(m_amount * 0.017453292519), 0.0, -Math.Cos(m_amount * 0.017453292519));
			Point3d end = new Point3d(m_ESdeckLine.CP1.X + direction.X * 100.0, m_ESdeckLine.CP1.Y + direction.Y * 100.0, m_ESdeckLine.CP1.Z + direction.Z * 100.0);
			Point3d hit = new Point3d();
			// At 0 degrees the ray runs parallel to the plane, and what hit holds then rests on
			// LinePlaneIntersection.
			IntersectLinePlane.LinePlaneIntersection(start, end, plane, ref hit);
			m_ESdeckLine.CP2.X = hit.X;
			m_ESdeckLine.CP2.Y = hit.Y;
			m_ESdeckLine.CP2.Z = hit.Z;
			Point3d mirrorOrigin = new Point3d(m_ESmirrorDeckline.CP2.X, m_ESmirrorDeckline.CP2.Y, m_ESmirrorDeckline.CP2.Z);
			Plane mirrorPlane = new Plane(mirrorOrigin, normal);
			Point3d mirrorStart = new Point3d(m_ESmirrorDeckline.CP1.X, m_ESmirrorDeckline.CP1.Y, m_ESmirrorDeckline.CP1.Z);
			// For the mirror side, the ray's X direction is negated, so it heads to the opposite
			// side in X while keeping the same Z drop.
			Point3d mirrorEnd = new Point3d(m_ESmirrorDeckline.CP1.X - direction.X * 100.0, m_ESmirrorDeckline.CP1.Y + direction.Y * 100.0, m_ESmirrorDeckline.CP1.Z + direction.Z * 100.0);
			Point3d mirrorHit = new Point3d();
			IntersectLinePlane.LinePlaneIntersection(mirrorStart, mirrorEnd, mirrorPlane, ref mirrorHit);
			m_ESmirrorDeckline.CP2.X = mirrorHit.X;
			m_ESmirrorDeckline.CP2.Y = mirrorHit.Y;
			m_ESmirrorDeckline.CP2.Z = mirrorHit.Z;
		}
	}
}
