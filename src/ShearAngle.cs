/*
 * Tilts a set of four-point BzrCrv curves onto a shear plane, then tunes their inner control
 * points against reference NURBS curves. ShearAngle.apply copies the caller's curves into working
 * fields and records the end-tangent directions. It then calls MoveFirstCPs and MoveForthCPs,
 * which move end points onto the plane through the origin with normal (0, -cos a, sin a). Five
 * grid searches follow, each sliding CP2 and CP3 along those tangents in up to 15 steps, building
 * a NURBS curve with SetCurve and scoring it with ENERGY, a normalised correlation of curvature
 * magnitudes. The Move* methods share state with apply through fields (angles, base coordinates
 * and the public stepsize offsets), so apply sets these before each call. The best-scoring working
 * curve and its mirror are copied back through the ref parameters.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;

namespace DorsaRex
{
  /// <summary>
  /// Holds working copies of the curves plus the angles, bases and offsets that apply hands to the
  /// Move* helpers between calls; an instance keeps the state of its last apply.
  /// </summary>
  internal class ShearAngle
  {
    /// <summary>
    /// Tilt angle a in degrees, converted with π/180 wherever the shear plane is built. The plane
    /// normal is (0, -cos a, sin a), so a = 0 gives the plane Y = 0 and a = 90 gives Z = 0; every
    /// angle gives a plane containing the X axis.
    /// </summary>
    private double m_amount;
    /// <summary>
    /// Working copies of the ES deck line, its mirror, its upper curve and that curve's mirror.
    /// BzrCrv is a struct, so these are separate from the caller's variables; the Move* methods
    /// edit them in place.
    /// </summary>
    private BzrCrv m_ESdeckLine;
    private BzrCrv m_ESmirrorDeckline;
    /// <summary>
    /// Upper curve and its mirror; CP1 of each is overwritten by MoveForthCPs with the matching
    /// deck-line CP4.
    /// </summary>
    private BzrCrv m_ESstation1curve1, m_ESmirrorstation1curve1;

    /// <summary>
    /// MBS counterparts of the ES fields, handled by the same steps with their own angles, bases
    /// and offsets.
    /// </summary>
    private BzrCrv m_MBSdeckLine;
    private BzrCrv m_MBSmirrorDeckline;
    private BzrCrv m_MBSstation1curve1, m_MBSmirrorstation1curve1;

    /// <summary>
    /// RS deck line and mirror; RS has no upper curve, and MoveForthCPs leaves these CP4 values
    /// where the caller put them.
    /// </summary>
    private BzrCrv m_RSdeckLine;
    private BzrCrv m_RSmirrorDeckline;
    /// <summary>
    /// Bow line whose CP2 and reversed tangent fix the single point that MoveFirstCPs gives to CP1
    /// of the bow line, the ES deck line and its mirror.
    /// </summary>
    private BzrCrv m_ESbowline;
    /// <summary>
    /// Base Z values captured after the endpoint moves, from CP1 and CP4 of the ES deck line. CP2
    /// candidates lie on horizontal planes at the first base minus an offset, CP3 candidates at the
    /// second base plus an offset.
    /// </summary>
    private double DL_DistCP2Zaxis, DL_DistCP3Zaxis;
    /// <summary>
    /// Upper-curve bases are Y values, because those curves are searched on planes whose normal is
    /// the Y axis.
    /// </summary>
    private double UC_DistCP2Zaxis, UC_DistCP3Zaxis;

    /// <summary>
    /// MBS bases, taken the same way as the ES ones.
    /// </summary>
    private double DL_DistCP2ZaxisMBS, DL_DistCP3ZaxisMBS;
    private double UC_DistCP2ZaxisMBS, UC_DistCP3ZaxisMBS;

    /// <summary>
    /// RS deck-line bases; there are no RS upper-curve bases.
    /// </summary>
    private double DL_DistCP2ZaxisRS, DL_DistCP3ZaxisRS;

    /// <summary>
    /// End-tangent directions of the deck lines in degrees, measured in the XZ plane from +Z toward
    /// +X. The CP3CP4 values point from CP4 back toward CP3. All are computed from the caller's
    /// curves before any control point moves.
    /// </summary>
    private double DLangleBw_CP1CP2, DLangleBw_CP1CP2_mirror;
    private double DLangleBw_CP3CP4, DLangleBw_CP3CP4_mirror;
    /// <summary>
    /// Upper-curve end-tangent directions in degrees, measured in the XY plane from +X toward +Y.
    /// </summary>
    private double UCangleBw_CP1CP2;
    private double UCangleBw_CP3CP4;
    private double UCangleBw_CP1CP2_mirror;
    private double UCangleBw_CP3CP4_mirror;

    /// <summary>
    /// MBS angle fields, same conventions as the ES ones.
    /// </summary>
    private double MBS_DLangleBw_CP1CP2, MBS_DLangleBw_CP1CP2_mirror;
    private double MBS_DLangleBw_CP3CP4, MBS_DLangleBw_CP3CP4_mirror;
    private double MBS_UCangleBw_CP1CP2;
    private double MBS_UCangleBw_CP3CP4;
    private double MBS_UCangleBw_CP1CP2_mirror;
    private double MBS_UCangleBw_CP3CP4_mirror;

    /// <summary>
    /// RS deck-line angle fields, same conventions as the ES deck-line ones.
    /// </summary>
    private double RS_DLangleBw_CP1CP2, RS_DLangleBw_CP1CP2_mirror;
    private double RS_DLangleBw_CP3CP4, RS_DLangleBw_CP3CP4_mirror;
    /// <summary>
    /// Current offsets of the CP2 and CP3 planes from their bases. apply sets and advances them
    /// between calls; the Move* methods only read them, so the value at call time decides where the
    /// control point lands.
    /// </summary>
    public double stepsizeCP3_DL, stepsizeCP2_DL;
    public double stepsizeCP2_UC, stepsizeCP3_UC;

    /// <summary>
    /// MBS offsets, read by the MBS Move* methods.
    /// </summary>
    public double MBSstepsizeCP3_DL, MBSstepsizeCP2_DL;
    public double MBSstepsizeCP2_UC, MBSstepsizeCP3_UC;

    /// <summary>
    /// RS offsets, read by the RS Move* methods.
    /// </summary>
    public double RSstepsizeCP3_DL, RSstepsizeCP2_DL;


    /// <summary>
    /// Fills every curve field with a default BzrCrv and keeps the tilt angle in degrees. apply
    /// replaces all eleven curve fields before using any of them.
    /// </summary>
    public ShearAngle(double amount)
    {
      m_ESdeckLine = new BzrCrv();
      m_ESmirrorDeckline = new BzrCrv();
      m_ESstation1curve1 = new BzrCrv();
      m_ESmirrorstation1curve1 = new BzrCrv();

      m_MBSdeckLine = new BzrCrv();
      m_MBSmirrorDeckline = new BzrCrv();
      m_MBSstation1curve1 = new BzrCrv();
      m_MBSmirrorstation1curve1 = new BzrCrv();

      m_RSdeckLine = new BzrCrv();
      m_RSmirrorDeckline = new BzrCrv();

      m_ESbowline = new BzrCrv();

      m_amount = amount;
    }

    /// <summary>
    /// The finalizer body is empty, so collection of an instance releases nothing here.
    /// </summary>
    ~ShearAngle()
    {
    }

    /// <summary>
    /// Moves every curve endpoint onto the plane through the origin tilted by m_amount degrees. It
    /// then searches CP2 and CP3 of each curve to best match the matching reference curvature. The
    /// ref curves are copied into the working fields, and each gets back its best candidate.
    /// The method always returns true.
    /// </summary>
    public bool apply(ref BzrCrv ESdeckLine, ref BzrCrv ESmirrordeckline, ref BzrCrv ESstation1curve1,
      ref BzrCrv ESmirrorstation1curve1,
      ref BzrCrv MBSdeckLine, ref BzrCrv MBSmirrordeckline, ref BzrCrv MBSstation1curve1,
      ref BzrCrv MBSmirrorstation1curve1,
      ref BzrCrv RSdeckLine, ref BzrCrv RSmirrordeckline, ref BzrCrv ESbowline,
      NurbsCurve DL_InpCurveES, NurbsCurve UC_InpCurveES, NurbsCurve DL_InpCurveMBS, NurbsCurve UC_InpCurveMBS,
      NurbsCurve DL_InpCurveRS)
    {
      // Struct copies: the searches below mutate these working fields, while the ref parameters
      // keep the input until a better candidate is assigned to them.
      m_ESdeckLine = ESdeckLine;
      m_ESmirrorDeckline = ESmirrordeckline;
      m_ESstation1curve1 = ESstation1curve1;
      m_ESmirrorstation1curve1 = ESmirrorstation1curve1;

      m_MBSdeckLine = MBSdeckLine;
      m_MBSmirrorDeckline = MBSmirrordeckline;
      m_MBSstation1curve1 = MBSstation1curve1;
      m_MBSmirrorstation1curve1 = MBSmirrorstation1curve1;

      m_RSdeckLine = RSdeckLine;
      m_RSmirrorDeckline = RSmirrordeckline;

      m_ESbowline = ESbowline;

      // Angle of CP1→CP2 projected onto XZ, as Atan2(dx, dz) from +Z toward +X. Example: dx = 1,
      // dz = 1 gives 45°, and (sin 45°, 0, cos 45°) = (0.707, 0, 0.707) points the same way.
      // 180/3.1415926 and 0.017453292519 convert radians to degrees and back.
      DLangleBw_CP1CP2 = Math.Atan2(m_ESdeckLine.CP2.X - m_ESdeckLine.CP1.X, m_ESdeckLine.CP2.Z - m_ESdeckLine.CP1.Z) *
                         (180 / 3.1415926);
      // Adding 180 reverses the direction so it points from CP4 toward CP3. Example: CP3→CP4 with
      // dx = 1, dz = -1 gives Atan2 = 135°, plus 180 = 315°, and (sin 315°, 0, cos 315°) =
      // (-0.707, 0, 0.707), the CP4→CP3 direction.
      DLangleBw_CP3CP4 = 180 + Math.Atan2(m_ESdeckLine.CP4.X - m_ESdeckLine.CP3.X, m_ESdeckLine.CP4.Z - m_ESdeckLine.CP3.Z) *
        (180 / 3.1415926);

      // The mirror deck line gets its own directions, so its inner points move along its own
      // tangents in the Move* methods.
      DLangleBw_CP1CP2_mirror = Math.Atan2(m_ESmirrorDeckline.CP2.X - m_ESmirrorDeckline.CP1.X,
        m_ESmirrorDeckline.CP2.Z - m_ESmirrorDeckline.CP1.Z) * (180 / 3.1415926);
      DLangleBw_CP3CP4_mirror = 180 + Math.Atan2(m_ESmirrorDeckline.CP4.X - m_ESmirrorDeckline.CP3.X,
        m_ESmirrorDeckline.CP4.Z - m_ESmirrorDeckline.CP3.Z) * (180 / 3.1415926);

      // _Curve1 and _Curve2 receive the NURBS candidates of the ES deck-line and ES upper-curve
      // searches.
      NurbsCurve _Curve1, _Curve2;
      // Unit vectors in XZ rebuilt from the angles; their Y is 0, so tangent lines built from them
      // stay at the endpoint's Y.
      var DLUnitVec_CP1CP2 = new Point3d(Math.Sin(DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP1CP2 * 0.017453292519));
      var DLUnitVec_CP3CP4 = new Point3d(Math.Sin(DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP3CP4 * 0.017453292519));

      // MBS deck-line angles use the same formulas as the ES ones.
      MBS_DLangleBw_CP1CP2 = Math.Atan2(m_MBSdeckLine.CP2.X - m_MBSdeckLine.CP1.X,
        m_MBSdeckLine.CP2.Z - m_MBSdeckLine.CP1.Z) * (180 / 3.1415926);
      MBS_DLangleBw_CP3CP4 = 180 + Math.Atan2(m_MBSdeckLine.CP4.X - m_MBSdeckLine.CP3.X,
        m_MBSdeckLine.CP4.Z - m_MBSdeckLine.CP3.Z) *
        (180 / 3.1415926);

      MBS_DLangleBw_CP1CP2_mirror = Math.Atan2(m_MBSmirrorDeckline.CP2.X - m_MBSmirrorDeckline.CP1.X,
        m_MBSmirrorDeckline.CP2.Z - m_MBSmirrorDeckline.CP1.Z) * (180 / 3.1415926);
      MBS_DLangleBw_CP3CP4_mirror = 180 + Math.Atan2(m_MBSmirrorDeckline.CP4.X - m_MBSmirrorDeckline.CP3.X,
        m_MBSmirrorDeckline.CP4.Z - m_MBSmirrorDeckline.CP3.Z) * (180 / 3.1415926);

      var MBS_DLUnitVec_CP1CP2 = new Point3d(Math.Sin(MBS_DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP1CP2 * 0.017453292519));
      var MBS_DLUnitVec_CP3CP4 = new Point3d(Math.Sin(MBS_DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP3CP4 * 0.017453292519));


      // RS deck-line angles use the same formulas as the ES ones.
      RS_DLangleBw_CP1CP2 = Math.Atan2(m_RSdeckLine.CP2.X - m_RSdeckLine.CP1.X,
        m_RSdeckLine.CP2.Z - m_RSdeckLine.CP1.Z) * (180 / 3.1415926);
      RS_DLangleBw_CP3CP4 = 180 + Math.Atan2(m_RSdeckLine.CP4.X - m_RSdeckLine.CP3.X,
        m_RSdeckLine.CP4.Z - m_RSdeckLine.CP3.Z) * (180 / 3.1415926);

      RS_DLangleBw_CP1CP2_mirror = Math.Atan2(m_RSmirrorDeckline.CP2.X - m_RSmirrorDeckline.CP1.X,
        m_RSmirrorDeckline.CP2.Z - m_RSmirrorDeckline.CP1.Z) * (180 / 3.1415926);
      RS_DLangleBw_CP3CP4_mirror = 180 + Math.Atan2(m_RSmirrorDeckline.CP4.X - m_RSmirrorDeckline.CP3.X,
        m_RSmirrorDeckline.CP4.Z - m_RSmirrorDeckline.CP3.Z) * (180 / 3.1415926);

      var RSDLUnitVec_CP1CP2 = new Point3d(Math.Sin(RS_DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP1CP2 * 0.017453292519));
      var RSDLUnitVec_CP3CP4 = new Point3d(Math.Sin(RS_DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP3CP4 * 0.017453292519));


      // Upper-curve angle in XY, as Atan2(dy, dx) from +X toward +Y. Adding 360 changes the number
      // but not the direction: dy = -1, dx = 1 gives -45 + 360 = 315°, and (cos 315°, sin 315°) =
      // (0.707, -0.707) is the same step.
      UCangleBw_CP1CP2 = 360 + Math.Atan2(m_ESstation1curve1.CP2.Y - m_ESstation1curve1.CP1.Y,
        m_ESstation1curve1.CP2.X - m_ESstation1curve1.CP1.X) * (180 / 3.1415926);
      // The +180 makes this direction point from CP4 back toward CP3, as for the deck lines.
      UCangleBw_CP3CP4 = 180 + Math.Atan2(m_ESstation1curve1.CP4.Y - m_ESstation1curve1.CP3.Y,
        m_ESstation1curve1.CP4.X - m_ESstation1curve1.CP3.X) * (180 / 3.1415926);

      UCangleBw_CP1CP2_mirror = 360 + Math.Atan2(m_ESmirrorstation1curve1.CP2.Y - m_ESmirrorstation1curve1.CP1.Y,
        m_ESmirrorstation1curve1.CP2.X - m_ESmirrorstation1curve1.CP1.X) * (180 / 3.1415926);
      UCangleBw_CP3CP4_mirror = 180 + Math.Atan2(m_ESmirrorstation1curve1.CP4.Y - m_ESmirrorstation1curve1.CP3.Y,
        m_ESmirrorstation1curve1.CP4.X - m_ESmirrorstation1curve1.CP3.X) * (180 / 3.1415926);

      // Upper-curve unit vectors lie in XY, with Z component 0.
      var UCUnitVec_CP3CP4 = new Point3d(Math.Cos(UCangleBw_CP3CP4 * 0.017453292519),
        Math.Sin(UCangleBw_CP3CP4 * 0.017453292519), 0);
      var UCUnitVec_CP1CP2 = new Point3d(Math.Cos(UCangleBw_CP1CP2 * 0.017453292519),
        Math.Sin(UCangleBw_CP1CP2 * 0.017453292519), 0);


      // MBS upper-curve angles use the same formulas as the ES ones.
      MBS_UCangleBw_CP1CP2 = 360 + Math.Atan2(m_MBSstation1curve1.CP2.Y - m_MBSstation1curve1.CP1.Y,
        m_MBSstation1curve1.CP2.X - m_MBSstation1curve1.CP1.X) * (180 / 3.1415926);
      MBS_UCangleBw_CP3CP4 = 180 + Math.Atan2(m_MBSstation1curve1.CP4.Y - m_MBSstation1curve1.CP3.Y,
        m_MBSstation1curve1.CP4.X - m_MBSstation1curve1.CP3.X) * (180 / 3.1415926);

      MBS_UCangleBw_CP1CP2_mirror = 360 + Math.Atan2(m_MBSmirrorstation1curve1.CP2.Y - m_MBSmirrorstation1curve1.CP1.Y,
        m_MBSmirrorstation1curve1.CP2.X - m_MBSmirrorstation1curve1.CP1.X) * (180 / 3.1415926);
      MBS_UCangleBw_CP3CP4_mirror = 180 + Math.Atan2(m_MBSmirrorstation1curve1.CP4.Y - m_MBSmirrorstation1curve1.CP3.Y,
        m_MBSmirrorstation1curve1.CP4.X - m_MBSmirrorstation1curve1.CP3.X) * (180 / 3.1415926);

      var MBS_UCUnitVec_CP3CP4 = new Point3d(Math.Cos(MBS_UCangleBw_CP3CP4 * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP3CP4 * 0.017453292519), 0);
      var MBS_UCUnitVec_CP1CP2 = new Point3d(Math.Cos(MBS_UCangleBw_CP1CP2 * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP1CP2 * 0.017453292519), 0);


      // Endpoints move only after every angle is taken, so the searches keep the caller's original
      // end-tangent directions while anchoring them at the moved endpoints.
      MoveFirstCPs();
      MoveForthCPs();

      // Bases are read after the moves, so CP2 and CP3 offsets are measured from the endpoints as
      // they now sit.
      DL_DistCP2Zaxis = m_ESdeckLine.CP1.Z;
      DL_DistCP3Zaxis = m_ESdeckLine.CP4.Z;
      // The ES upper curve's CP1 now equals the ES deck-line CP4 (set in MoveForthCPs), while its
      // CP4 is still where the caller put it.
      UC_DistCP2Zaxis = m_ESstation1curve1.CP1.Y;
      UC_DistCP3Zaxis = m_ESstation1curve1.CP4.Y;

      DL_DistCP2ZaxisMBS = m_MBSdeckLine.CP1.Z;
      DL_DistCP3ZaxisMBS = m_MBSdeckLine.CP4.Z;
      UC_DistCP2ZaxisMBS = m_MBSstation1curve1.CP1.Y;
      UC_DistCP3ZaxisMBS = m_MBSstation1curve1.CP4.Y;

      // RS bases: CP1.Z after its move onto the shear plane, CP4.Z as given.
      DL_DistCP2ZaxisRS = m_RSdeckLine.CP1.Z;
      DL_DistCP3ZaxisRS = m_RSdeckLine.CP4.Z;


      // New Intersection Line of lines
      // ELLIPSOIDAL SHIELD
      var DLsecondvec1 = new Point3d(m_ESdeckLine.CP1.X, m_ESdeckLine.CP1.Y, m_ESdeckLine.CP1.Z);
      // Each deck-line tangent line is given by two points: the endpoint and a point 100 units
      // along its unit direction, at the same Y.
      var DLsecondvec2 = new Point3d(m_ESdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_ESdeckLine.CP1.Y,
        m_ESdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);

      var DLsecondvec3 = new Point3d(m_ESdeckLine.CP4.X, m_ESdeckLine.CP4.Y, m_ESdeckLine.CP4.Z);
      var DLsecondvec4 = new Point3d(m_ESdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_ESdeckLine.CP4.Y,
        m_ESdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);

      // Targets start as Point3d.Unset; IntersectLine.Intersect receives the two end tangents and
      // writes its result into the ref target, whose Z (or Y) then bounds each search.
      Point3d DLepsilon1 = Point3d.Unset;
      Point3d DLepsilon2 = Point3d.Unset;
      Point3d DLepsilon3_MBS = Point3d.Unset;
      Point3d DLepsilon4_MBS = Point3d.Unset;
      Point3d DLepsilon5_RS = Point3d.Unset;
      // ES deck line: tangent from CP1 along CP1→CP2 against tangent from CP4 along CP4→CP3.
      IntersectLine.Intersect(DLsecondvec1, DLsecondvec2, DLsecondvec3, DLsecondvec4, ref DLepsilon1);

      var UCsecondvec1 = new Point3d(m_ESstation1curve1.CP1.X, m_ESstation1curve1.CP1.Y, m_ESstation1curve1.CP1.Z);
      // Upper-curve tangents in XY: from CP1 along CP1→CP2, and from CP4 along CP4→CP3.
      var UCsecondvec2 = new Point3d(m_ESstation1curve1.CP1.X + UCUnitVec_CP1CP2.X * 100,
        m_ESstation1curve1.CP1.Y + UCUnitVec_CP1CP2.Y * 100, m_ESstation1curve1.CP1.Z + UCUnitVec_CP1CP2.Z * 100);

      var UCsecondvec3 = new Point3d(m_ESstation1curve1.CP4.X, m_ESstation1curve1.CP4.Y, m_ESstation1curve1.CP4.Z);
      var UCsecondvec4 = new Point3d(m_ESstation1curve1.CP4.X + UCUnitVec_CP3CP4.X * 100,
        m_ESstation1curve1.CP4.Y + UCUnitVec_CP3CP4.Y * 100, m_ESstation1curve1.CP4.Z + UCUnitVec_CP3CP4.Z * 100);

      // The upper-curve result goes into DLepsilon2; its Y bounds the ES upper-curve search.
      IntersectLine.Intersect(UCsecondvec1, UCsecondvec2, UCsecondvec3, UCsecondvec4, ref DLepsilon2);


      var MBS_DLsecondvec1 = new Point3d(m_MBSdeckLine.CP1.X, m_MBSdeckLine.CP1.Y, m_MBSdeckLine.CP1.Z);
      var MBS_DLsecondvec2 = new Point3d(m_MBSdeckLine.CP1.X + MBS_DLUnitVec_CP1CP2.X * 100, m_MBSdeckLine.CP1.Y,
        m_MBSdeckLine.CP1.Z + MBS_DLUnitVec_CP1CP2.Z * 100);

      var MBS_DLsecondvec3 = new Point3d(m_MBSdeckLine.CP4.X, m_MBSdeckLine.CP4.Y, m_MBSdeckLine.CP4.Z);
      var MBS_DLsecondvec4 = new Point3d(m_MBSdeckLine.CP4.X + MBS_DLUnitVec_CP3CP4.X * 100, m_MBSdeckLine.CP4.Y,
        m_MBSdeckLine.CP4.Z + MBS_DLUnitVec_CP3CP4.Z * 100);

      // MBS deck-line tangents; the result in DLepsilon3_MBS bounds the MBS deck-line search.
      IntersectLine.Intersect(MBS_DLsecondvec1, MBS_DLsecondvec2, MBS_DLsecondvec3, MBS_DLsecondvec4, ref DLepsilon3_MBS);

      var MBS_UCsecondvec1 = new Point3d(m_MBSstation1curve1.CP1.X, m_MBSstation1curve1.CP1.Y,
        m_MBSstation1curve1.CP1.Z);
      var MBS_UCsecondvec2 = new Point3d(m_MBSstation1curve1.CP1.X + MBS_UCUnitVec_CP1CP2.X * 100,
        m_MBSstation1curve1.CP1.Y + MBS_UCUnitVec_CP1CP2.Y * 100,
        m_MBSstation1curve1.CP1.Z + MBS_UCUnitVec_CP1CP2.Z * 100);

      var MBS_UCsecondvec3 = new Point3d(m_MBSstation1curve1.CP4.X, m_MBSstation1curve1.CP4.Y,
        m_MBSstation1curve1.CP4.Z);
      var MBS_UCsecondvec4 = new Point3d(m_MBSstation1curve1.CP4.X + MBS_UCUnitVec_CP3CP4.X * 100,
        m_MBSstation1curve1.CP4.Y + MBS_UCUnitVec_CP3CP4.Y * 100,
        m_MBSstation1curve1.CP4.Z + MBS_UCUnitVec_CP3CP4.Z * 100);

      // MBS upper-curve tangents; the Y of DLepsilon4_MBS bounds that search.
      IntersectLine.Intersect(MBS_UCsecondvec1, MBS_UCsecondvec2, MBS_UCsecondvec3, MBS_UCsecondvec4, ref DLepsilon4_MBS);

      var RSDLsecondvec1 = new Point3d(m_RSdeckLine.CP1.X, m_RSdeckLine.CP1.Y, m_RSdeckLine.CP1.Z);
      var RSDLsecondvec2 = new Point3d(m_RSdeckLine.CP1.X + RSDLUnitVec_CP1CP2.X * 100, m_RSdeckLine.CP1.Y,
        m_RSdeckLine.CP1.Z + RSDLUnitVec_CP1CP2.Z * 100);

      var RSDLsecondvec3 = new Point3d(m_RSdeckLine.CP4.X, m_RSdeckLine.CP4.Y, m_RSdeckLine.CP4.Z);
      var RSDLsecondvec4 = new Point3d(m_RSdeckLine.CP4.X + RSDLUnitVec_CP3CP4.X * 100, m_RSdeckLine.CP4.Y,
        m_RSdeckLine.CP4.Z + RSDLUnitVec_CP3CP4.Z * 100);

      // RS deck-line tangents; the Z of DLepsilon5_RS bounds that search.
      IntersectLine.Intersect(RSDLsecondvec1, RSDLsecondvec2, RSDLsecondvec3, RSDLsecondvec4, ref DLepsilon5_RS);


      // Each span from endpoint to target is split into 15 equal offsets. Example: CP1.Z = 10 and
      // target Z = 4 give stepsize1_DL = 0.4, so CP2 is tried at Z = 9.6, 9.2, … 4.4, and at 4.0
      // only if float rounding keeps j just below 6. A zero span gives step 0 and no candidates at
      // all.
      var steps1 = 15;
      // Absolute values make each step positive whichever side of the target the endpoint lies on;
      // the Move methods still subtract the CP2 offset and add the CP3 offset.
      var stepsize1_DL = Math.Abs((m_ESdeckLine.CP1.Z - DLepsilon1.Z) / steps1);
      var stepsize2_DL = Math.Abs((m_ESdeckLine.CP4.Z - DLepsilon1.Z) / steps1);

      // First CP2 offset; it advances once per outer iteration, so during iteration j it equals j.
      stepsizeCP2_DL = stepsize1_DL;

      // The best score starts at 0, so only a candidate scoring above 0 is returned; if none does,
      // ESdeckLine and ESmirrordeckline keep their input values, without the endpoint moves.
      var ENERGY_VAL_DL = 0.0;
      var compare_ENERGY_VAL_DL = 0.0;

      // j only counts iterations; the offset actually used is stepsizeCP2_DL. The nested loops try
      // up to 15 × 15 combinations, each costing one ENERGY call of about a thousand curvature
      // samples per curve.
      for (var j = stepsize1_DL; j < Math.Abs(m_ESdeckLine.CP1.Z - DLepsilon1.Z); j += stepsize1_DL)
      {
        // The CP3 offset restarts for each CP2 position, so every CP2 plane is paired with every
        // CP3 plane.
        stepsizeCP3_DL = stepsize2_DL;

        // Places CP2 of the working deck line and its mirror at the current stepsizeCP2_DL; the
        // increment must come after this call, or the first plane would be skipped.
        MoveSecondCPofDeckLineofES();
        stepsizeCP2_DL += stepsize1_DL;
        for (var i = stepsize2_DL; i < Math.Abs(m_ESdeckLine.CP4.Z - DLepsilon1.Z); i += stepsize2_DL)
        {
          // Places CP3 of both curves at the current stepsizeCP3_DL; CP2 stays where the outer
          // loop put it.
          MoveThirdCPofDeckLineofES();
          // Only the main deck line is scored; the mirror simply follows whichever main curve
          // wins.
          _Curve1 = SetCurve(m_ESdeckLine);
          // ENERGY overwrites ENERGY_VAL_DL with this candidate's score against DL_InpCurveES.
          ENERGY(DL_InpCurveES, _Curve1, ref ENERGY_VAL_DL);
          // Advanced after scoring, so the next inner pass uses the next CP3 plane.
          stepsizeCP3_DL += stepsize2_DL;

          // Strict comparison: on equal scores the earlier candidate stays, and a NaN score is
          // never taken.
          if (ENERGY_VAL_DL > compare_ENERGY_VAL_DL)
          {
            compare_ENERGY_VAL_DL = ENERGY_VAL_DL;

            // BzrCrv is a struct, so this copies the best candidate so far. Later iterations move
            // only the working curves.
            ESdeckLine = m_ESdeckLine;
            ESmirrordeckline = m_ESmirrorDeckline;
          }
        }
      }


      //_Curve 2 

      var stepsize1_UC = Math.Abs((m_ESstation1curve1.CP1.Y - DLepsilon2.Y) / steps1);
      // Upper-curve offsets are measured along Y, between CP1.Y or CP4.Y and the Y of DLepsilon2,
      // each split into 15 steps.
      var stepsize2_UC = Math.Abs((m_ESstation1curve1.CP4.Y - DLepsilon2.Y) / steps1);

      // First CP2 offset for the upper curve, advanced once per outer iteration.
      stepsizeCP2_UC = stepsize1_UC;

      var ENERGY_VAL_UC = 0.0;
      // Separate best score for the upper curve, starting at 0 with the same rule as the deck
      // line.
      var compare_ENERGY_VAL_UC = 0.0;

      // Same nested search as the deck line, but the CP2 and CP3 planes are normal to Y.
      for (var j = stepsize1_UC; j < Math.Abs(m_ESstation1curve1.CP1.Y - DLepsilon2.Y); j += stepsize1_UC)
      {
        stepsizeCP3_UC = stepsize2_UC;

        // Reads stepsizeCP2_UC before it is advanced on the next line.
        MoveSecondCPofUpperCurveofES();
        stepsizeCP2_UC += stepsize1_UC;
        for (var i = stepsize2_UC; i < Math.Abs(m_ESstation1curve1.CP4.Y - DLepsilon2.Y); i += stepsize2_UC)
        {
          MoveThirdCPofUpperCurveofES();
          // Scored against UC_InpCurveES; this search does not depend on the result of the ES
          // deck-line search.
          _Curve2 = SetCurve(m_ESstation1curve1);
          ENERGY(UC_InpCurveES, _Curve2, ref ENERGY_VAL_UC);
          stepsizeCP3_UC += stepsize2_UC;

          // A candidate replaces the returned upper curve only when it scores strictly higher.
          if (ENERGY_VAL_UC > compare_ENERGY_VAL_UC)
          {
            compare_ENERGY_VAL_UC = ENERGY_VAL_UC;

            // The best ES upper curve and its mirror are copied out together.
            ESstation1curve1 = m_ESstation1curve1;
            ESmirrorstation1curve1 = m_ESmirrorstation1curve1;
          }
        }
      }

      // MBS

      var MBS_stepsize1_DL = Math.Abs((m_MBSdeckLine.CP1.Z - DLepsilon3_MBS.Z) / steps1);
      // MBS deck line: same search as ES, with its own target DLepsilon3_MBS and offsets held in
      // MBSstepsizeCP2_DL and MBSstepsizeCP3_DL.
      var MBS_stepsize2_DL = Math.Abs((m_MBSdeckLine.CP4.Z - DLepsilon3_MBS.Z) / steps1);

      MBSstepsizeCP2_DL = MBS_stepsize1_DL;

      var MBS_ENERGY_VAL_DL = 0.0;
      // Separate best score for the MBS deck line, also starting at 0.
      var MBS_compare_ENERGY_VAL_DL = 0.0;

      for (var j = MBS_stepsize1_DL; j < Math.Abs(m_MBSdeckLine.CP1.Z - DLepsilon3_MBS.Z); j += MBS_stepsize1_DL)
      {
        MBSstepsizeCP3_DL = MBS_stepsize2_DL;

        // Uses MBSstepsizeCP2_DL before it is advanced.
        MoveSecondCPofDeckLineofMBS();
        MBSstepsizeCP2_DL += MBS_stepsize1_DL;
        for (var i = MBS_stepsize2_DL; i < Math.Abs(m_MBSdeckLine.CP4.Z - DLepsilon3_MBS.Z); i += MBS_stepsize2_DL)
        {
          MoveThirdCPofDeckLineofMBS();
          NurbsCurve _Curve = SetCurve(m_MBSdeckLine);
          // Scored against DL_InpCurveMBS.
          ENERGY(DL_InpCurveMBS, _Curve, ref MBS_ENERGY_VAL_DL);
          MBSstepsizeCP3_DL += MBS_stepsize2_DL;

          if (MBS_ENERGY_VAL_DL > MBS_compare_ENERGY_VAL_DL)
          {
            MBS_compare_ENERGY_VAL_DL = MBS_ENERGY_VAL_DL;

            // The MBS deck line and its mirror are copied out as a pair.
            MBSdeckLine = m_MBSdeckLine;
            MBSmirrordeckline = m_MBSmirrorDeckline;
          }
        }
      }

      //_Curve 2 MBS

      var MBS_stepsize1_UC = Math.Abs((m_MBSstation1curve1.CP1.Y - DLepsilon4_MBS.Y) / steps1);
      // MBS upper curve: offsets along Y toward DLepsilon4_MBS, 15 steps per span.
      var MBS_stepsize2_UC = Math.Abs((m_MBSstation1curve1.CP4.Y - DLepsilon4_MBS.Y) / steps1);

      MBSstepsizeCP2_UC = MBS_stepsize1_UC;

      var MBS_ENERGY_VAL_UC = 0.0;
      // Separate best score for the MBS upper curve, starting at 0.
      var MBS_compare_ENERGY_VAL_UC = 0.0;

      for (var j = MBS_stepsize1_UC; j < Math.Abs(m_MBSstation1curve1.CP1.Y - DLepsilon4_MBS.Y); j += MBS_stepsize1_UC)
      {
        MBSstepsizeCP3_UC = MBS_stepsize2_UC;

        // Uses MBSstepsizeCP2_UC before it is advanced.
        MoveSecondCPofUpperCurveofMBS();
        MBSstepsizeCP2_UC += MBS_stepsize1_UC;
        for (var i = MBS_stepsize2_UC; i < Math.Abs(m_MBSstation1curve1.CP4.Y - DLepsilon4_MBS.Y);
             i += MBS_stepsize2_UC)
        {
          MoveThirdCPofUpperCurveofMBS();
          NurbsCurve _Curve = SetCurve(m_MBSstation1curve1);
          // Scored against UC_InpCurveMBS.
          ENERGY(UC_InpCurveMBS, _Curve, ref MBS_ENERGY_VAL_UC);
          MBSstepsizeCP3_UC += MBS_stepsize2_UC;

          if (MBS_ENERGY_VAL_UC > MBS_compare_ENERGY_VAL_UC)
          {
            MBS_compare_ENERGY_VAL_UC = MBS_ENERGY_VAL_UC;

            // The MBS upper curve and its mirror are copied out as a pair.
            MBSstation1curve1 = m_MBSstation1curve1;
            MBSmirrorstation1curve1 = m_MBSmirrorstation1curve1;
          }
        }
      }


      // RS

      var RS_stepsize1_DL = Math.Abs((m_RSdeckLine.CP1.Z - DLepsilon5_RS.Z) / steps1);
      // RS deck line: offsets along Z toward DLepsilon5_RS; CP4.Z here is the caller's value,
      // since RS CP4 is not moved.
      var RS_stepsize2_DL = Math.Abs((m_RSdeckLine.CP4.Z - DLepsilon5_RS.Z) / steps1);

      RSstepsizeCP2_DL = RS_stepsize1_DL;

      var RS_ENERGY_VAL_DL = 0.0;
      // Separate best score for the RS deck line, starting at 0.
      var RS_compare_ENERGY_VAL_DL = 0.0;

      for (var j = RS_stepsize1_DL; j < Math.Abs(m_RSdeckLine.CP1.Z - DLepsilon5_RS.Z); j += RS_stepsize1_DL)
      {
        RSstepsizeCP3_DL = RS_stepsize2_DL;

        // Uses RSstepsizeCP2_DL before it is advanced.
        MoveSecondCPofDeckLineofRS();
        RSstepsizeCP2_DL += RS_stepsize1_DL;
        for (var i = RS_stepsize2_DL; i < Math.Abs(m_RSdeckLine.CP4.Z - DLepsilon5_RS.Z); i += RS_stepsize2_DL)
        {
          MoveThirdCPofDeckLineofRS();
          NurbsCurve _Curve = SetCurve(m_RSdeckLine);
          // Scored against DL_InpCurveRS.
          ENERGY(DL_InpCurveRS, _Curve, ref RS_ENERGY_VAL_DL);
          RSstepsizeCP3_DL += RS_stepsize2_DL;

          if (RS_ENERGY_VAL_DL > RS_compare_ENERGY_VAL_DL)
          {
            RS_compare_ENERGY_VAL_DL = RS_ENERGY_VAL_DL;

            // The RS deck line and its mirror are copied out as a pair.
            RSdeckLine = m_RSdeckLine;
            RSmirrordeckline = m_RSmirrorDeckline;
          }
        }
      }

      // The bow line is returned unconditionally with its CP1 moved by MoveFirstCPs; it takes part
      // in no search.
      ESbowline = m_ESbowline;

      // No path in this method reports false.
      return true;
    }

    /// <summary>
    /// Builds a NURBS curve from Line's four control points by flattening them to 12 doubles,
    /// regrouping them with ConvertP3d and calling Extensions.NurbsCurve with 3 and false. Two
    /// knots are then inserted and the first eight knot values replaced, so every candidate is
    /// built the same way before ENERGY compares it.
    /// </summary>
    private NurbsCurve SetCurve(BzrCrv Line)
    {
      // Array order is CP1 to CP4, each as X, Y, Z; ConvertP3d reads it back in triples.
      var _ControlPoints = new double[12];

      _ControlPoints[0] = Line.CP1.X;
      _ControlPoints[1] = Line.CP1.Y;
      _ControlPoints[2] = Line.CP1.Z;

      _ControlPoints[3] = Line.CP2.X;
      _ControlPoints[4] = Line.CP2.Y;
      _ControlPoints[5] = Line.CP2.Z;

      _ControlPoints[6] = Line.CP3.X;
      _ControlPoints[7] = Line.CP3.Y;
      _ControlPoints[8] = Line.CP3.Z;

      _ControlPoints[9] = Line.CP4.X;
      _ControlPoints[10] = Line.CP4.Y;
      _ControlPoints[11] = Line.CP4.Z;


      var _Curve5 = Extensions.NurbsCurve(ConvertP3d(_ControlPoints), 3, false);
      // The loop below writes eight knot positions, so the knot list must hold at least eight
      // values after these two insertions.
      _Curve5.Knots.InsertKnot(0.01);
      _Curve5.Knots.InsertKnot(0.02);

      // Replacement knots: 0, three values within 3e-9 of 0, three within 3e-9 of 1, then 1; the
      // sequence is strictly increasing.
      var cache =
        new[] { 0, 0.000000001, 0.000000002, 0.000000003, 0.999999997, 0.999999998, 0.999999999, 1 };
      // Overwrites knots in place, so the values inserted at 0.01 and 0.02 do not survive as such.
      for (var i = 0; i < 8; i++) _Curve5.Knots[i] = cache[i];

      return _Curve5;
    }

    #region Modifying the E_ShieldLines|

    /// <summary>
    /// Places CP2 of the ES deck line and its mirror for the current stepsizeCP2_DL. A point 100
    /// units along the CP1→CP2 tangent is projected onto the shear plane by a line parallel to Y;
    /// the line from CP1 to that projection is cut by the horizontal plane Z = DL_DistCP2Zaxis -
    /// stepsizeCP2_DL. CP1 already lies on the shear plane, so CP2 lands on it too.
    /// </summary>
    private void MoveSecondCPofDeckLineofES()
    {
      // Same unit vector as in apply, rebuilt from the stored angle.
      var DLUnitVec_CP1CP2 = new Point3d(Math.Sin(DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP1CP2 * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1 = new Point3d(0, 0, DL_DistCP2Zaxis - stepsizeCP2_DL);
      var DLpNormal1 = new Vector3d(0, 0, 1);
      // Horizontal plane at base minus offset. Example: base 10, offset 0.4 gives Z = 9.6.
      var DLpPlane1 = new Plane(DLpPlaneOrigin1, DLpNormal1);

      var MOVEPLANETHERUDDER_DL1 = new Point3d(m_ESdeckLine.CP1.X, m_ESdeckLine.CP1.Y, m_ESdeckLine.CP1.Z);
      var DIRVECPLANE_DL1 = new Point3d(m_ESdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_ESdeckLine.CP1.Y,
        m_ESdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);
      // The two DIRVECPLANE points differ only by 100 in Y, so they define a line parallel to Y
      // through the tangent point.
      var DIRVECPLANE2_DL1 = new Point3d(m_ESdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_ESdeckLine.CP1.Y - 100,
        m_ESdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      // Points on the shear plane satisfy z·sin a = y·cos a. Example a = 45°: the Y-parallel line
      // through (1, 2, 5) meets it at (1, 5, 5). With a = 90° the plane is Z = 0 and a Y-parallel
      // line does not cross it at a single point.
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_on_shear = Point3d.Unset;
      var point_On_DL = Point3d.Unset;
      // point_on_shear receives the projected tangent point.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1, DIRVECPLANE2_DL1, pPlane_shear, ref point_on_shear);


      //line-plane-intersection
      var Intersection_on_Pplane = Point3d.Unset;
      // The line from CP1 through the projected point, cut by the horizontal plane, gives the new
      // CP2.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1, point_on_shear, DLpPlane1,
        ref Intersection_on_Pplane);

      // Writes all three coordinates, so CP2 leaves its old position completely.
      m_ESdeckLine.CP2.X = Intersection_on_Pplane.X;
      m_ESdeckLine.CP2.Y = Intersection_on_Pplane.Y;
      m_ESdeckLine.CP2.Z = Intersection_on_Pplane.Z;


      //mirror

      var DLmirror_CP1CP2 = new Point3d(Math.Sin(DLangleBw_CP1CP2_mirror * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP1CP2_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1_mirror = new Point3d(0, 0, DL_DistCP2Zaxis - stepsizeCP2_DL);
      // The mirror uses the same plane height and shear plane as the main curve, but its own
      // tangent angle and CP1.
      var DLpNormal1_mirror = new Vector3d(0, 0, 1);
      var DLpPlane1_mirror = new Plane(DLpPlaneOrigin1_mirror, DLpNormal1_mirror);

      var MOVEPLANETHERUDDER_DL1m = new Point3d(m_ESmirrorDeckline.CP1.X, m_ESmirrorDeckline.CP1.Y,
        m_ESmirrorDeckline.CP1.Z);
      var DIRVECPLANE_DL1m = new Point3d(m_ESmirrorDeckline.CP1.X + DLmirror_CP1CP2.X * 100, m_ESmirrorDeckline.CP1.Y,
        m_ESmirrorDeckline.CP1.Z + DLmirror_CP1CP2.Z * 100);
      var DIRVECPLANE2_DL1m = new Point3d(m_ESmirrorDeckline.CP1.X + DLmirror_CP1CP2.X * 100,
        m_ESmirrorDeckline.CP1.Y - 100, m_ESmirrorDeckline.CP1.Z + DLmirror_CP1CP2.Z * 100);

      // point_On_DL holds the mirror's projected tangent point.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1m, DIRVECPLANE2_DL1m, pPlane_shear, ref point_On_DL);

      var Intersection_on_Pplane_m = Point3d.Unset;
      // The mirror's CP2 is the crossing of its CP1→projection line with the same horizontal
      // plane.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1m, point_On_DL, DLpPlane1_mirror,
        ref Intersection_on_Pplane_m);

      // Mirror CP2 is written in place, like the main curve's.
      m_ESmirrorDeckline.CP2.X = Intersection_on_Pplane_m.X;
      m_ESmirrorDeckline.CP2.Y = Intersection_on_Pplane_m.Y;
      m_ESmirrorDeckline.CP2.Z = Intersection_on_Pplane_m.Z;
    }


    /// <summary>
    /// Places CP3 of the ES deck line and its mirror, as MoveSecondCPofDeckLineofES does for CP2,
    /// but anchored at CP4 with the reversed CP3CP4 direction, on the horizontal plane Z =
    /// DL_DistCP3Zaxis + stepsizeCP3_DL.
    /// </summary>
    private void MoveThirdCPofDeckLineofES()
    {
      var DLUnitVec_CP3CP4 = new Point3d(Math.Sin(DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP3CP4 * 0.017453292519));

      // Plane at base plus offset. Example: base 2, offset 0.3 gives Z = 2.3.
      var DLpPlaneOrigin2 = new Point3d(0, 0, DL_DistCP3Zaxis + stepsizeCP3_DL);
      var DLpNormal2 = new Vector3d(0, 0, 1);
      var DLpPlane2 = new Plane(DLpPlaneOrigin2, DLpNormal2);

      var MOVEPLANE2THERUDDER_DL2 = new Point3d(m_ESdeckLine.CP4.X, m_ESdeckLine.CP4.Y, m_ESdeckLine.CP4.Z);
      var DIRVECPLANE_DL2 = new Point3d(m_ESdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_ESdeckLine.CP4.Y,
        m_ESdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);
      // Here the second point is 100 above in Y instead of below; either way it is the same
      // Y-parallel line.
      var DIRVECPLANE2_DL2 = new Point3d(m_ESdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_ESdeckLine.CP4.Y + 100,
        m_ESdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_On_DL = Point3d.Unset;
      var point_on_shear = Point3d.Unset;
      // Projects the CP4-side tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2, DIRVECPLANE2_DL2, pPlane_shear, ref point_on_shear);

      //line-plane-intersection
      var Intersection_on_Pplane2 = Point3d.Unset;
      // CP4 was put on the shear plane by MoveForthCPs, so the line from CP4 through the projected
      // point lies on that plane and so does CP3.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2, point_on_shear, DLpPlane2,
        ref Intersection_on_Pplane2);


      // Overwrites CP3 of the working deck line; the next ENERGY call sees this position.
      m_ESdeckLine.CP3.X = Intersection_on_Pplane2.X;
      m_ESdeckLine.CP3.Y = Intersection_on_Pplane2.Y;
      m_ESdeckLine.CP3.Z = Intersection_on_Pplane2.Z;


      // mirror
      var DLmirror_CP3CP4 = new Point3d(Math.Sin(DLangleBw_CP3CP4_mirror * 0.017453292519), 0,
        Math.Cos(DLangleBw_CP3CP4_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin2m = new Point3d(0, 0, DL_DistCP3Zaxis + stepsizeCP3_DL);

      var MOVEPLANE2THERUDDER_DL2_m = new Point3d(m_ESmirrorDeckline.CP4.X, m_ESmirrorDeckline.CP4.Y,
        m_ESmirrorDeckline.CP4.Z);
      var DIRVECPLANE_DL2_m = new Point3d(m_ESmirrorDeckline.CP4.X + DLmirror_CP3CP4.X * 100,
        m_ESmirrorDeckline.CP4.Y, m_ESmirrorDeckline.CP4.Z + DLmirror_CP3CP4.Z * 100);
      var DIRVECPLANE2_DL2_m = new Point3d(m_ESmirrorDeckline.CP4.X + DLmirror_CP3CP4.X * 100,
        m_ESmirrorDeckline.CP4.Y + 100, m_ESmirrorDeckline.CP4.Z + DLmirror_CP3CP4.Z * 100);

      // Projects the mirror's tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2_m, DIRVECPLANE2_DL2_m, pPlane_shear, ref point_On_DL);

      //line-plane-intersection
      var DLpPlane2m = new Plane(DLpPlaneOrigin2m, DLpNormal2);
      // The mirror's CP3 uses the same horizontal height as the main curve's.
      var Intersection_on_Pplane2_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2_m, point_On_DL, DLpPlane2m,
        ref Intersection_on_Pplane2_m);

      // Mirror CP3 is written in place.
      m_ESmirrorDeckline.CP3.X = Intersection_on_Pplane2_m.X;
      m_ESmirrorDeckline.CP3.Y = Intersection_on_Pplane2_m.Y;
      m_ESmirrorDeckline.CP3.Z = Intersection_on_Pplane2_m.Z;
    }

    /// <summary>
    /// Places CP2 of the ES upper curve and its mirror directly on their CP1→CP2 tangent lines at Y
    /// = UC_DistCP2Zaxis - stepsizeCP2_UC, with no shear-plane projection. Example: CP1.Y = 8,
    /// offset 0.5, tangent (0.6, -0.8, 0) gives a crossing 0.625 units along, at X = CP1.X + 0.375.
    /// </summary>
    private void MoveSecondCPofUpperCurveofES()
    {
      var UCUnitVec_CP1CP2 = new Point3d(Math.Cos(UCangleBw_CP1CP2 * 0.017453292519),
        Math.Sin(UCangleBw_CP1CP2 * 0.017453292519), 0);

      // pplane    
      var UCpPlaneOrigin2 = new Point3d(0, UC_DistCP2Zaxis - stepsizeCP2_UC, m_ESstation1curve1.CP1.Z);
      // With the normal along Y, the origin's X and Z do not affect the plane; only its Y does.
      var UCpNormal2 = new Vector3d(0, 1, 0);
      var UCpPlane2 = new Plane(UCpPlaneOrigin2, UCpNormal2);

      var MOVEPLANE2THERUDDER_UC2 = new Point3d(m_ESstation1curve1.CP1.X, m_ESstation1curve1.CP1.Y,
        m_ESstation1curve1.CP1.Z);
      var DIRVECPLANE_UC2 = new Point3d(m_ESstation1curve1.CP1.X + UCUnitVec_CP1CP2.X * 100,
        m_ESstation1curve1.CP1.Y + UCUnitVec_CP1CP2.Y * 100, m_ESstation1curve1.CP1.Z + UCUnitVec_CP1CP2.Z * 100);

      //line-plane-intersection
      var Intersection_on_Pplane_UC2 = Point3d.Unset;
      // Intersects the CP1 tangent line with that plane.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_UC2, DIRVECPLANE_UC2, UCpPlane2,
        ref Intersection_on_Pplane_UC2);

      // The new CP2 keeps CP1's Z, since the tangent has no Z component.
      m_ESstation1curve1.CP2.X = Intersection_on_Pplane_UC2.X;
      m_ESstation1curve1.CP2.Y = Intersection_on_Pplane_UC2.Y;
      m_ESstation1curve1.CP2.Z = Intersection_on_Pplane_UC2.Z;

      //mirror

      // pplane
      var UCmirror_CP1CP2 = new Point3d(Math.Cos(UCangleBw_CP1CP2_mirror * 0.017453292519),
        Math.Sin(UCangleBw_CP1CP2_mirror * 0.017453292519), 0);
      // The mirror plane has the same Y as the main curve's; the mirror's own CP1 and tangent
      // decide the crossing point.
      var UCpPlaneOrigin2_mirror = new Point3d(0, UC_DistCP2Zaxis - stepsizeCP2_UC,
        m_ESmirrorstation1curve1.CP1.Z);
      var MOVEPLANE2THERUDDER_UC2_mirror = new Point3d(m_ESmirrorstation1curve1.CP1.X, m_ESmirrorstation1curve1.CP1.Y,
        m_ESmirrorstation1curve1.CP1.Z);

      var DIRVECPLANE_UC2_mirror = new Point3d(m_ESmirrorstation1curve1.CP1.X + UCmirror_CP1CP2.X * 100,
        m_ESmirrorstation1curve1.CP1.Y + UCmirror_CP1CP2.Y * 100, m_ESmirrorstation1curve1.CP1.Z + UCmirror_CP1CP2.Z * 100);

      //line-plane-intersection
      var UCpPlane2_mirror = new Plane(UCpPlaneOrigin2_mirror, UCpNormal2);
      var Intersection_on_Pplane_UC2_m = Point3d.Unset;
      // Intersects the mirror tangent with the mirror plane.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_UC2_mirror, DIRVECPLANE_UC2_mirror, UCpPlane2_mirror,
        ref Intersection_on_Pplane_UC2_m);

      m_ESmirrorstation1curve1.CP2.X = Intersection_on_Pplane_UC2_m.X;
      m_ESmirrorstation1curve1.CP2.Y = Intersection_on_Pplane_UC2_m.Y;
      m_ESmirrorstation1curve1.CP2.Z = Intersection_on_Pplane_UC2_m.Z;
    }


    /// <summary>
    /// Places CP3 of the ES upper curve and its mirror on their CP4→CP3 tangent lines at Y =
    /// UC_DistCP3Zaxis + stepsizeCP3_UC. CP4 itself is moved neither here nor in MoveForthCPs.
    /// </summary>
    private void MoveThirdCPofUpperCurveofES()
    {
      var UCUnitVec_CP3CP4 = new Point3d(Math.Cos(UCangleBw_CP3CP4 * 0.017453292519),
        Math.Sin(UCangleBw_CP3CP4 * 0.017453292519), 0);

      //pplane     
      var UCpPlaneOrigin3 = new Point3d(0, UC_DistCP3Zaxis + stepsizeCP3_UC, m_ESstation1curve1.CP3.Z);
      // Only the origin's Y fixes this plane, because the normal is the Y axis.
      var UCpNormal3 = new Vector3d(0, 1, 0);
      var UCpPlane3 = new Plane(UCpPlaneOrigin3, UCpNormal3);

      var MOVEPLANE3THERUDDER_UC3 = new Point3d(m_ESstation1curve1.CP4.X, m_ESstation1curve1.CP4.Y,
        m_ESstation1curve1.CP4.Z);
      var DIRVECPLANE_UC3 = new Point3d(m_ESstation1curve1.CP4.X + UCUnitVec_CP3CP4.X * 100,
        m_ESstation1curve1.CP4.Y + UCUnitVec_CP3CP4.Y * 100, m_ESstation1curve1.CP4.Z + UCUnitVec_CP3CP4.Z * 100);

      //line-plane-intersection
      var Intersection_on_Pplane_UC3 = Point3d.Unset;
      // Intersects the CP4 tangent with the plane to get CP3.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE3THERUDDER_UC3, DIRVECPLANE_UC3, UCpPlane3,
        ref Intersection_on_Pplane_UC3);

      // CP3 keeps CP4's Z, since the tangent lies in XY.
      m_ESstation1curve1.CP3.X = Intersection_on_Pplane_UC3.X;
      m_ESstation1curve1.CP3.Y = Intersection_on_Pplane_UC3.Y;
      m_ESstation1curve1.CP3.Z = Intersection_on_Pplane_UC3.Z;

      // mirror
      var UCmirror_CP3CP4 = new Point3d(Math.Cos(UCangleBw_CP3CP4_mirror * 0.017453292519),
        Math.Sin(UCangleBw_CP3CP4_mirror * 0.017453292519), 0);

      // pplane
      var UCpPlaneOrigin3_mirror = new Point3d(0, UC_DistCP3Zaxis + stepsizeCP3_UC,
        m_ESmirrorstation1curve1.CP3.Z);

      // The mirror is anchored at its own CP4 with its own reversed tangent.
      var MOVEPLANE3THERUDDER_UC3_mirror = new Point3d(m_ESmirrorstation1curve1.CP4.X, m_ESmirrorstation1curve1.CP4.Y,
        m_ESmirrorstation1curve1.CP4.Z);
      var DIRVECPLANE_UC3_mirror = new Point3d(m_ESmirrorstation1curve1.CP4.X + UCmirror_CP3CP4.X * 100,
        m_ESmirrorstation1curve1.CP4.Y + UCmirror_CP3CP4.Y * 100, m_ESmirrorstation1curve1.CP4.Z + UCmirror_CP3CP4.Z * 100);

      //line-plane-intersection
      var UCpPlane3_mirror = new Plane(UCpPlaneOrigin3_mirror, UCpNormal3);
      var Intersection_on_Pplane_UC3_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE3THERUDDER_UC3_mirror, DIRVECPLANE_UC3_mirror, UCpPlane3_mirror,
        ref Intersection_on_Pplane_UC3_m);

      // Mirror CP3 is written in place.
      m_ESmirrorstation1curve1.CP3.X = Intersection_on_Pplane_UC3_m.X;
      m_ESmirrorstation1curve1.CP3.Y = Intersection_on_Pplane_UC3_m.Y;
      m_ESmirrorstation1curve1.CP3.Z = Intersection_on_Pplane_UC3_m.Z;
    }

    #endregion

    #region Modifying the MBS_ShieldLines

    /// <summary>
    /// Same construction as MoveSecondCPofDeckLineofES, on the MBS deck line and its mirror, using
    /// the MBS angles, DL_DistCP2ZaxisMBS and MBSstepsizeCP2_DL. MBS CP1 was moved onto the shear
    /// plane along Y by MoveFirstCPs, so CP2 lands on that plane too.
    /// </summary>
    private void MoveSecondCPofDeckLineofMBS()
    {
      var DLUnitVec_CP1CP2 = new Point3d(Math.Sin(MBS_DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP1CP2 * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1 = new Point3d(0, 0, DL_DistCP2ZaxisMBS - MBSstepsizeCP2_DL);
      // Horizontal plane at DL_DistCP2ZaxisMBS minus the current offset.
      var DLpNormal1 = new Vector3d(0, 0, 1);
      var DLpPlane1 = new Plane(DLpPlaneOrigin1, DLpNormal1);

      var MOVEPLANETHERUDDER_DL1 = new Point3d(m_MBSdeckLine.CP1.X, m_MBSdeckLine.CP1.Y, m_MBSdeckLine.CP1.Z);
      var DIRVECPLANE_DL1 = new Point3d(m_MBSdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_MBSdeckLine.CP1.Y,
        m_MBSdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);
      var DIRVECPLANE2_DL1 = new Point3d(m_MBSdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_MBSdeckLine.CP1.Y - 100,
        m_MBSdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_On_DL = Point3d.Unset;
      var point_on_shear = Point3d.Unset;
      // Projects the MBS tangent point onto the shear plane along Y.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1, DIRVECPLANE2_DL1, pPlane_shear, ref point_on_shear);

      //line-plane-intersection
      var Intersection_on_Pplane = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1, point_on_shear, DLpPlane1,
        ref Intersection_on_Pplane);

      // New CP2 of the working MBS deck line.
      m_MBSdeckLine.CP2.X = Intersection_on_Pplane.X;
      m_MBSdeckLine.CP2.Y = Intersection_on_Pplane.Y;
      m_MBSdeckLine.CP2.Z = Intersection_on_Pplane.Z;


      //mirror - m_MBSmirrorDeckline
      var MBS_DLmirror_CP1CP2 = new Point3d(Math.Sin(MBS_DLangleBw_CP1CP2_mirror * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP1CP2_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1_mirror = new Point3d(0, 0, DL_DistCP2ZaxisMBS - MBSstepsizeCP2_DL);
      var DLpNormal1_mirror = new Vector3d(0, 0, 1);
      var DLpPlane1_mirror = new Plane(DLpPlaneOrigin1_mirror, DLpNormal1_mirror);

      var MOVEPLANETHERUDDER_DL1_m = new Point3d(m_MBSmirrorDeckline.CP1.X, m_MBSmirrorDeckline.CP1.Y,
        m_MBSmirrorDeckline.CP1.Z);
      var DIRVECPLANE_DL1_m = new Point3d(m_MBSmirrorDeckline.CP1.X + MBS_DLmirror_CP1CP2.X * 100,
        m_MBSmirrorDeckline.CP1.Y, m_MBSmirrorDeckline.CP1.Z + MBS_DLmirror_CP1CP2.Z * 100);
      var DIRVECPLANE2_DL1_m = new Point3d(m_MBSmirrorDeckline.CP1.X + MBS_DLmirror_CP1CP2.X * 100,
        m_MBSmirrorDeckline.CP1.Y - 100, m_MBSmirrorDeckline.CP1.Z + MBS_DLmirror_CP1CP2.Z * 100);

      // Projects the MBS mirror's tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1_m, DIRVECPLANE2_DL1_m, pPlane_shear, ref point_On_DL);

      var Intersection_on_Pplane_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1_m, point_On_DL, DLpPlane1_mirror,
        ref Intersection_on_Pplane_m);

      // Mirror CP2 is written in place.
      m_MBSmirrorDeckline.CP2.X = Intersection_on_Pplane_m.X;
      m_MBSmirrorDeckline.CP2.Y = Intersection_on_Pplane_m.Y;
      m_MBSmirrorDeckline.CP2.Z = Intersection_on_Pplane_m.Z;
    }


    /// <summary>
    /// Same construction as MoveThirdCPofDeckLineofES, on the MBS deck line and its mirror, with
    /// the plane at DL_DistCP3ZaxisMBS + MBSstepsizeCP3_DL.
    /// </summary>
    private void MoveThirdCPofDeckLineofMBS()
    {
      var DLUnitVec_CP3CP4 = new Point3d(Math.Sin(MBS_DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP3CP4 * 0.017453292519));

      // pplane
      var DLpPlaneOrigin2 = new Point3d(0, 0, DL_DistCP3ZaxisMBS + MBSstepsizeCP3_DL);
      // Horizontal plane normal, shared by the main and mirror planes.
      var DLpNormal2 = new Vector3d(0, 0, 1);
      var DLpPlane2 = new Plane(DLpPlaneOrigin2, DLpNormal2);

      var MOVEPLANE2THERUDDER_DL2 = new Point3d(m_MBSdeckLine.CP4.X, m_MBSdeckLine.CP4.Y, m_MBSdeckLine.CP4.Z);
      var DIRVECPLANE_DL2 = new Point3d(m_MBSdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_MBSdeckLine.CP4.Y,
        m_MBSdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);
      var DIRVECPLANE2_DL2 = new Point3d(m_MBSdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_MBSdeckLine.CP4.Y + 100,
        m_MBSdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_On_DL = Point3d.Unset;
      var point_on_shear = Point3d.Unset;
      // Projects the CP4-side tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2, DIRVECPLANE2_DL2, pPlane_shear, ref point_on_shear);

      //line-plane-intersection
      var Intersection_on_Pplane2 = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2, point_on_shear, DLpPlane2,
        ref Intersection_on_Pplane2);


      // New CP3 of the working MBS deck line.
      m_MBSdeckLine.CP3.X = Intersection_on_Pplane2.X;
      m_MBSdeckLine.CP3.Y = Intersection_on_Pplane2.Y;
      m_MBSdeckLine.CP3.Z = Intersection_on_Pplane2.Z;


      // mirror
      var MBS_DLmirror_CP3CP4 = new Point3d(Math.Sin(MBS_DLangleBw_CP3CP4_mirror * 0.017453292519), 0,
        Math.Cos(MBS_DLangleBw_CP3CP4_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin2m = new Point3d(0, 0, DL_DistCP3ZaxisMBS + MBSstepsizeCP3_DL);

      var MOVEPLANE2THERUDDER_DL2_m = new Point3d(m_MBSmirrorDeckline.CP4.X, m_MBSmirrorDeckline.CP4.Y,
        m_MBSmirrorDeckline.CP4.Z);
      var DIRVECPLANE_DL2_m = new Point3d(m_MBSmirrorDeckline.CP4.X + MBS_DLmirror_CP3CP4.X * 100,
        m_MBSmirrorDeckline.CP4.Y, m_MBSmirrorDeckline.CP4.Z + MBS_DLmirror_CP3CP4.Z * 100);
      var DIRVECPLANE2_DL2_m = new Point3d(m_MBSmirrorDeckline.CP4.X + MBS_DLmirror_CP3CP4.X * 100,
        m_MBSmirrorDeckline.CP4.Y + 100, m_MBSmirrorDeckline.CP4.Z + MBS_DLmirror_CP3CP4.Z * 100);

      // Projects the MBS mirror's CP4-side tangent point.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2_m, DIRVECPLANE2_DL2_m, pPlane_shear, ref point_On_DL);

      //line-plane-intersection
      var DLpPlane2m = new Plane(DLpPlaneOrigin2m, DLpNormal2);
      var Intersection_on_Pplane2_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2_m, point_On_DL, DLpPlane2m,
        ref Intersection_on_Pplane2_m);

      m_MBSmirrorDeckline.CP3.X = Intersection_on_Pplane2_m.X;
      m_MBSmirrorDeckline.CP3.Y = Intersection_on_Pplane2_m.Y;
      m_MBSmirrorDeckline.CP3.Z = Intersection_on_Pplane2_m.Z;
    }

    /// <summary>
    /// Same construction as MoveSecondCPofUpperCurveofES, on the MBS upper curve and its mirror;
    /// CP1 here was set to the MBS deck-line CP4 in MoveForthCPs.
    /// </summary>
    private void MoveSecondCPofUpperCurveofMBS()
    {
      var UCUnitVec_CP1CP2 = new Point3d(Math.Cos(MBS_UCangleBw_CP1CP2 * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP1CP2 * 0.017453292519), 0);

      //pplane     
      var UCpPlaneOrigin2 = new Point3d(0, UC_DistCP2ZaxisMBS - MBSstepsizeCP2_UC, m_MBSstation1curve1.CP1.Z);
      // Only the origin's Y = UC_DistCP2ZaxisMBS - MBSstepsizeCP2_UC fixes this plane.
      var UCpNormal2 = new Vector3d(0, 1, 0);
      var UCpPlane2 = new Plane(UCpPlaneOrigin2, UCpNormal2);

      var MOVEPLANE2THERUDDER_UC2 = new Point3d(m_MBSstation1curve1.CP1.X, m_MBSstation1curve1.CP1.Y,
        m_MBSstation1curve1.CP1.Z);
      var DIRVECPLANE_UC2 = new Point3d(m_MBSstation1curve1.CP1.X + UCUnitVec_CP1CP2.X * 100,
        m_MBSstation1curve1.CP1.Y + UCUnitVec_CP1CP2.Y * 100, m_MBSstation1curve1.CP1.Z + UCUnitVec_CP1CP2.Z * 100);

      //line-plane-intersection
      var Intersection_on_Pplane_UC2 = Point3d.Unset;
      // Intersects the MBS CP1 tangent with the plane.
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_UC2, DIRVECPLANE_UC2, UCpPlane2,
        ref Intersection_on_Pplane_UC2);

      m_MBSstation1curve1.CP2.X = Intersection_on_Pplane_UC2.X;
      m_MBSstation1curve1.CP2.Y = Intersection_on_Pplane_UC2.Y;
      m_MBSstation1curve1.CP2.Z = Intersection_on_Pplane_UC2.Z;

      //mirror
      var MBS_UCmirror_CP1CP2 = new Point3d(Math.Cos(MBS_UCangleBw_CP1CP2_mirror * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP1CP2_mirror * 0.017453292519), 0);
      // The mirror plane uses the same Y as the main curve.
      var UCpPlaneOrigin2_mirror = new Point3d(0, UC_DistCP2ZaxisMBS - MBSstepsizeCP2_UC,
        m_MBSmirrorstation1curve1.CP1.Z);
      var MOVEPLANE2THERUDDER_UC2_mirror = new Point3d(m_MBSmirrorstation1curve1.CP1.X, m_MBSmirrorstation1curve1.CP1.Y,
        m_MBSmirrorstation1curve1.CP1.Z);

      var DIRVECPLANE_UC2_mirror = new Point3d(m_MBSmirrorstation1curve1.CP1.X + MBS_UCmirror_CP1CP2.X * 100,
        m_MBSmirrorstation1curve1.CP1.Y + MBS_UCmirror_CP1CP2.Y * 100, m_MBSmirrorstation1curve1.CP1.Z + MBS_UCmirror_CP1CP2.Z * 100);

      //line-plane-intersection
      var UCpPlane2_mirror = new Plane(UCpPlaneOrigin2_mirror, UCpNormal2);
      var Intersection_on_Pplane_UC2_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_UC2_mirror, DIRVECPLANE_UC2_mirror, UCpPlane2_mirror,
        ref Intersection_on_Pplane_UC2_m);

      m_MBSmirrorstation1curve1.CP2.X = Intersection_on_Pplane_UC2_m.X;
      m_MBSmirrorstation1curve1.CP2.Y = Intersection_on_Pplane_UC2_m.Y;
      m_MBSmirrorstation1curve1.CP2.Z = Intersection_on_Pplane_UC2_m.Z;
    }


    /// <summary>
    /// Same construction as MoveThirdCPofUpperCurveofES, on the MBS upper curve and its mirror, at
    /// Y = UC_DistCP3ZaxisMBS + MBSstepsizeCP3_UC.
    /// </summary>
    private void MoveThirdCPofUpperCurveofMBS()
    {
      var UCUnitVec_CP3CP4 = new Point3d(Math.Cos(MBS_UCangleBw_CP3CP4 * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP3CP4 * 0.017453292519), 0);

      //pplane     
      var UCpPlaneOrigin3 = new Point3d(0, UC_DistCP3ZaxisMBS + MBSstepsizeCP3_UC, m_ESstation1curve1.CP3.Z);
      // The origin above takes Z from the ES upper curve's CP3, but with this Y normal only its Y
      // decides the plane.
      var UCpNormal3 = new Vector3d(0, 1, 0);
      var UCpPlane3 = new Plane(UCpPlaneOrigin3, UCpNormal3);

      var MOVEPLANE3THERUDDER_UC3 = new Point3d(m_MBSstation1curve1.CP4.X, m_MBSstation1curve1.CP4.Y,
        m_MBSstation1curve1.CP4.Z);
      var DIRVECPLANE_UC3 = new Point3d(m_MBSstation1curve1.CP4.X + UCUnitVec_CP3CP4.X * 100,
        m_MBSstation1curve1.CP4.Y + UCUnitVec_CP3CP4.Y * 100, m_MBSstation1curve1.CP4.Z + UCUnitVec_CP3CP4.Z * 100);

      //line-plane-intersection
      var Intersection_on_Pplane_UC3 = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE3THERUDDER_UC3, DIRVECPLANE_UC3, UCpPlane3,
        ref Intersection_on_Pplane_UC3);

      m_MBSstation1curve1.CP3.X = Intersection_on_Pplane_UC3.X;
      m_MBSstation1curve1.CP3.Y = Intersection_on_Pplane_UC3.Y;
      m_MBSstation1curve1.CP3.Z = Intersection_on_Pplane_UC3.Z;


      // m_MBSmirrorstation1curve1
      var MBS_UCmirror_CP3CP4 = new Point3d(Math.Cos(MBS_UCangleBw_CP3CP4_mirror * 0.017453292519),
        Math.Sin(MBS_UCangleBw_CP3CP4_mirror * 0.017453292519), 0);

      // pplane
      var UCpPlaneOrigin3_mirror = new Point3d(0, UC_DistCP3ZaxisMBS + MBSstepsizeCP3_UC,
        m_ESmirrorstation1curve1.CP3.Z);

      // As above, the mirror plane's origin Z comes from an ES curve and has no effect; the MBS
      // mirror's own CP4 and tangent decide CP3.
      var MOVEPLANE3THERUDDER_UC3_mirror = new Point3d(m_MBSmirrorstation1curve1.CP4.X, m_MBSmirrorstation1curve1.CP4.Y,
        m_MBSmirrorstation1curve1.CP4.Z);
      var DIRVECPLANE_UC3_mirror = new Point3d(m_MBSmirrorstation1curve1.CP4.X + MBS_UCmirror_CP3CP4.X * 100,
        m_MBSmirrorstation1curve1.CP4.Y + MBS_UCmirror_CP3CP4.Y * 100, m_MBSmirrorstation1curve1.CP4.Z + MBS_UCmirror_CP3CP4.Z * 100);

      //line-plane-intersection
      var UCpPlane3_mirror = new Plane(UCpPlaneOrigin3_mirror, UCpNormal3);
      var Intersection_on_Pplane_UC3_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE3THERUDDER_UC3_mirror, DIRVECPLANE_UC3_mirror, UCpPlane3_mirror,
        ref Intersection_on_Pplane_UC3_m);

      m_MBSmirrorstation1curve1.CP3.X = Intersection_on_Pplane_UC3_m.X;
      m_MBSmirrorstation1curve1.CP3.Y = Intersection_on_Pplane_UC3_m.Y;
      m_MBSmirrorstation1curve1.CP3.Z = Intersection_on_Pplane_UC3_m.Z;
    }

    #endregion

    #region Modifying the RS_ShieldLines

    /// <summary>
    /// Same construction as MoveSecondCPofDeckLineofES, on the RS deck line and its mirror, using
    /// the RS angles, DL_DistCP2ZaxisRS and RSstepsizeCP2_DL.
    /// </summary>
    private void MoveSecondCPofDeckLineofRS()
    {
      var DLUnitVec_CP1CP2 = new Point3d(Math.Sin(RS_DLangleBw_CP1CP2 * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP1CP2 * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1 = new Point3d(0, 0, DL_DistCP2ZaxisRS - RSstepsizeCP2_DL);
      var DLpNormal1 = new Vector3d(0, 0, 1);
      var DLpPlane1 = new Plane(DLpPlaneOrigin1, DLpNormal1);

      var MOVEPLANETHERUDDER_DL1 = new Point3d(m_RSdeckLine.CP1.X, m_RSdeckLine.CP1.Y, m_RSdeckLine.CP1.Z);
      var DIRVECPLANE_DL1 = new Point3d(m_RSdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_RSdeckLine.CP1.Y,
        m_RSdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);
      var DIRVECPLANE2_DL1 = new Point3d(m_RSdeckLine.CP1.X + DLUnitVec_CP1CP2.X * 100, m_RSdeckLine.CP1.Y - 100,
        m_RSdeckLine.CP1.Z + DLUnitVec_CP1CP2.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_On_DL = Point3d.Unset;
      var point_on_shear = Point3d.Unset;
      // Projects the RS tangent point onto the shear plane along Y.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1, DIRVECPLANE2_DL1, pPlane_shear, ref point_on_shear);

      //line-plane-intersection
      var Intersection_on_Pplane = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1, point_on_shear, DLpPlane1,
        ref Intersection_on_Pplane);

      // New CP2 of the working RS deck line.
      m_RSdeckLine.CP2.X = Intersection_on_Pplane.X;
      m_RSdeckLine.CP2.Y = Intersection_on_Pplane.Y;
      m_RSdeckLine.CP2.Z = Intersection_on_Pplane.Z;


      //mirror
      var DLmirror_CP1CP2 = new Point3d(Math.Sin(RS_DLangleBw_CP1CP2_mirror * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP1CP2_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin1_mirror = new Point3d(0, 0, DL_DistCP2ZaxisRS - RSstepsizeCP2_DL);
      var DLpNormal1_mirror = new Vector3d(0, 0, 1);
      var DLpPlane1_mirror = new Plane(DLpPlaneOrigin1_mirror, DLpNormal1_mirror);

      var MOVEPLANETHERUDDER_DL1m = new Point3d(m_RSmirrorDeckline.CP1.X, m_RSmirrorDeckline.CP1.Y,
        m_RSmirrorDeckline.CP1.Z);
      var DIRVECPLANE_DL1m = new Point3d(m_RSmirrorDeckline.CP1.X + DLmirror_CP1CP2.X * 100, m_RSmirrorDeckline.CP1.Y,
        m_RSmirrorDeckline.CP1.Z + DLmirror_CP1CP2.Z * 100);
      var DIRVECPLANE2_DL1m = new Point3d(m_RSmirrorDeckline.CP1.X + DLmirror_CP1CP2.X * 100,
        m_RSmirrorDeckline.CP1.Y - 100, m_RSmirrorDeckline.CP1.Z + DLmirror_CP1CP2.Z * 100);

      // Projects the RS mirror's tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL1m, DIRVECPLANE2_DL1m, pPlane_shear, ref point_On_DL);

      var Intersection_on_Pplane_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER_DL1m, point_On_DL, DLpPlane1_mirror,
        ref Intersection_on_Pplane_m);

      m_RSmirrorDeckline.CP2.X = Intersection_on_Pplane_m.X;
      m_RSmirrorDeckline.CP2.Y = Intersection_on_Pplane_m.Y;
      m_RSmirrorDeckline.CP2.Z = Intersection_on_Pplane_m.Z;
    }


    /// <summary>
    /// Same construction as MoveThirdCPofDeckLineofES, on the RS deck line and its mirror.
    /// MoveForthCPs does not move RS CP4, so the line starts from CP4 as the caller gave it and
    /// DL_DistCP3ZaxisRS is that CP4's original Z.
    /// </summary>
    private void MoveThirdCPofDeckLineofRS()
    {
      var DLUnitVec_CP3CP4 = new Point3d(Math.Sin(RS_DLangleBw_CP3CP4 * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP3CP4 * 0.017453292519));

      // Horizontal plane at DL_DistCP3ZaxisRS plus the current offset.
      var DLpPlaneOrigin2 = new Point3d(0, 0, DL_DistCP3ZaxisRS + RSstepsizeCP3_DL);
      var DLpNormal2 = new Vector3d(0, 0, 1);
      var DLpPlane2 = new Plane(DLpPlaneOrigin2, DLpNormal2);

      var MOVEPLANE2THERUDDER_DL2 = new Point3d(m_RSdeckLine.CP4.X, m_RSdeckLine.CP4.Y, m_RSdeckLine.CP4.Z);
      var DIRVECPLANE_DL2 = new Point3d(m_RSdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_RSdeckLine.CP4.Y,
        m_RSdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);
      var DIRVECPLANE2_DL2 = new Point3d(m_RSdeckLine.CP4.X + DLUnitVec_CP3CP4.X * 100, m_RSdeckLine.CP4.Y + 100,
        m_RSdeckLine.CP4.Z + DLUnitVec_CP3CP4.Z * 100);

      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var point_On_DL = Point3d.Unset;
      var point_on_shear = Point3d.Unset;
      // Projects the RS CP4-side tangent point onto the shear plane.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2, DIRVECPLANE2_DL2, pPlane_shear, ref point_on_shear);

      //line-plane-intersection
      var Intersection_on_Pplane2 = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2, point_on_shear, DLpPlane2,
        ref Intersection_on_Pplane2);


      // New CP3 of the working RS deck line.
      m_RSdeckLine.CP3.X = Intersection_on_Pplane2.X;
      m_RSdeckLine.CP3.Y = Intersection_on_Pplane2.Y;
      m_RSdeckLine.CP3.Z = Intersection_on_Pplane2.Z;

      // mirror
      var DLmirror_CP3CP4 = new Point3d(Math.Sin(RS_DLangleBw_CP3CP4_mirror * 0.017453292519), 0,
        Math.Cos(RS_DLangleBw_CP3CP4_mirror * 0.017453292519));

      //pplane
      var DLpPlaneOrigin2m = new Point3d(0, 0, DL_DistCP3ZaxisRS + RSstepsizeCP3_DL);

      var MOVEPLANE2THERUDDER_DL2_m = new Point3d(m_RSmirrorDeckline.CP4.X, m_RSmirrorDeckline.CP4.Y,
        m_RSmirrorDeckline.CP4.Z);
      var DIRVECPLANE_DL2_m = new Point3d(m_RSmirrorDeckline.CP4.X + DLmirror_CP3CP4.X * 100,
        m_RSmirrorDeckline.CP4.Y, m_RSmirrorDeckline.CP4.Z + DLmirror_CP3CP4.Z * 100);
      var DIRVECPLANE2_DL2_m = new Point3d(m_RSmirrorDeckline.CP4.X + DLmirror_CP3CP4.X * 100,
        m_RSmirrorDeckline.CP4.Y + 100, m_RSmirrorDeckline.CP4.Z + DLmirror_CP3CP4.Z * 100);

      // Projects the RS mirror's CP4-side tangent point.
      IntersectLinePlane.LinePlaneIntersection(DIRVECPLANE_DL2_m, DIRVECPLANE2_DL2_m, pPlane_shear, ref point_On_DL);

      //line-plane-intersection
      var DLpPlane2m = new Plane(DLpPlaneOrigin2m, DLpNormal2);
      var Intersection_on_Pplane2_m = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(MOVEPLANE2THERUDDER_DL2_m, point_On_DL, DLpPlane2m,
        ref Intersection_on_Pplane2_m);

      m_RSmirrorDeckline.CP3.X = Intersection_on_Pplane2_m.X;
      m_RSmirrorDeckline.CP3.Y = Intersection_on_Pplane2_m.Y;
      m_RSmirrorDeckline.CP3.Z = Intersection_on_Pplane2_m.Z;
    }

    #endregion

    #region harmonizing Curves

    /// <summary>
    /// Moves CP1 of every deck line onto the shear plane. The ES bow line, ES deck line and ES
    /// mirror deck line all get one point, where the line from bow CP2 toward bow CP1 meets the
    /// plane. The MBS and RS deck lines and their mirrors each move parallel to Y, keeping X and Z.
    /// It runs after apply copies the curves and before the bases are read.
    /// </summary>
    private void MoveFirstCPs()
    {
      // Direction from bow CP2 toward CP1 in the YZ plane, measured from +Z toward +Y; the +180
      // reverses the CP1→CP2 angle.
      var Angle_Rudder_bow = 180 + Math.Atan2(m_ESbowline.CP2.Y - m_ESbowline.CP1.Y, m_ESbowline.CP2.Z - m_ESbowline.CP1.Z) *
        (180 / 3.1415926);
      // Unit vector (0, sin, cos) of that angle; its X is 0, so the crossing keeps bow CP2's X.
      var Unit_bow =
        new Point3d(0, Math.Sin(Angle_Rudder_bow * 0.017453292519), Math.Cos(Angle_Rudder_bow * 0.017453292519));

      var P1 = new Point3d(m_ESbowline.CP2.X, m_ESbowline.CP2.Y, m_ESbowline.CP2.Z);
      // A second point 1000 units along that direction defines the line to intersect.
      var P2 = new Point3d(m_ESbowline.CP2.X + Unit_bow.X * 1000, m_ESbowline.CP2.Y + Unit_bow.Y * 1000,
        m_ESbowline.CP2.Z + Unit_bow.Z * 1000);

      var Shear_origin = new Point3d(0, 0, 0);
      // Same shear plane as in the Move* methods.
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var MOVEPLANETHERUDDER21 = Point3d.Unset;
      // MOVEPLANETHERUDDER21 receives the crossing point.
      IntersectLinePlane.LinePlaneIntersection(P1, P2, pPlane_shear, ref MOVEPLANETHERUDDER21);

      // m_ESbowline
      m_ESbowline.CP1.X = MOVEPLANETHERUDDER21.X;
      // Bow line CP1 is replaced by the crossing point.
      m_ESbowline.CP1.Y = MOVEPLANETHERUDDER21.Y;
      m_ESbowline.CP1.Z = MOVEPLANETHERUDDER21.Z;


      // m_ESdeckLine
      m_ESdeckLine.CP1.X = MOVEPLANETHERUDDER21.X;
      // The ES deck line starts at the same point as the bow line.
      m_ESdeckLine.CP1.Y = MOVEPLANETHERUDDER21.Y;
      m_ESdeckLine.CP1.Z = MOVEPLANETHERUDDER21.Z;

      //mirror
      var mirror_point1_1 = Point3d.Unset;
      // The mirror deck line receives exactly the same CP1, copied through this temporary.
      mirror_point1_1.X = MOVEPLANETHERUDDER21.X;
      mirror_point1_1.Y = MOVEPLANETHERUDDER21.Y;
      mirror_point1_1.Z = MOVEPLANETHERUDDER21.Z;
      m_ESmirrorDeckline.CP1.X = mirror_point1_1.X;
      m_ESmirrorDeckline.CP1.Y = mirror_point1_1.Y;
      m_ESmirrorDeckline.CP1.Z = mirror_point1_1.Z;

      // MBS
      var P1_MBS = new Point3d(m_MBSdeckLine.CP1.X, m_MBSdeckLine.CP1.Y, m_MBSdeckLine.CP1.Z);

      // Line parallel to Y through MBS CP1. Example a = 45°: (3, 1, 4) moves to (3, 4, 4), since
      // the plane needs y = z there.
      var P2_MBS = new Point3d(m_MBSdeckLine.CP1.X, m_MBSdeckLine.CP1.Y + 1000, m_MBSdeckLine.CP1.Z);

      var MOVEPLANETHERUDDER_MBS21 = Point3d.Unset;
      // The crossing replaces MBS CP1 below.
      IntersectLinePlane.LinePlaneIntersection(P1_MBS, P2_MBS, pPlane_shear, ref MOVEPLANETHERUDDER_MBS21);

      // m_MBSdeckLine
      m_MBSdeckLine.CP1.X = MOVEPLANETHERUDDER_MBS21.X;
      m_MBSdeckLine.CP1.Y = MOVEPLANETHERUDDER_MBS21.Y;
      m_MBSdeckLine.CP1.Z = MOVEPLANETHERUDDER_MBS21.Z;

      //mirror
      var mirror_point1_1_MBS = new Point3d(m_MBSmirrorDeckline.CP1.X, m_MBSmirrorDeckline.CP1.Y,
        m_MBSmirrorDeckline.CP1.Z);

      // The MBS mirror moves along Y on its own, so its new Y follows its own Z.
      var mirror_point2_1_MBS = new Point3d(m_MBSmirrorDeckline.CP1.X, m_MBSmirrorDeckline.CP1.Y + 1000,
        m_MBSmirrorDeckline.CP1.Z);

      var mirror_13_MBS = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(mirror_point1_1_MBS, mirror_point2_1_MBS, pPlane_shear, ref mirror_13_MBS);

      m_MBSmirrorDeckline.CP1.X = mirror_13_MBS.X;
      m_MBSmirrorDeckline.CP1.Y = mirror_13_MBS.Y;
      m_MBSmirrorDeckline.CP1.Z = mirror_13_MBS.Z;

      // RS
      var P1_RS = new Point3d(m_RSdeckLine.CP1.X, m_RSdeckLine.CP1.Y, m_RSdeckLine.CP1.Z);

      // RS CP1 moves along Y onto the shear plane, like MBS.
      var P2_RS = new Point3d(m_RSdeckLine.CP1.X, m_RSdeckLine.CP1.Y + 1000, m_RSdeckLine.CP1.Z);

      var MOVEPLANETHERUDDER_RS21 = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(P1_RS, P2_RS, pPlane_shear, ref MOVEPLANETHERUDDER_RS21);

      // m_RSdeckLine
      m_RSdeckLine.CP1.X = MOVEPLANETHERUDDER_RS21.X;
      m_RSdeckLine.CP1.Y = MOVEPLANETHERUDDER_RS21.Y;
      m_RSdeckLine.CP1.Z = MOVEPLANETHERUDDER_RS21.Z;

      //mirror
      var mirror_point1_1_RS = new Point3d(m_RSmirrorDeckline.CP1.X, m_RSmirrorDeckline.CP1.Y,
        m_RSmirrorDeckline.CP1.Z);

      var mirror_point2_1_RS = new Point3d(m_RSmirrorDeckline.CP1.X, m_RSmirrorDeckline.CP1.Y + 1000,
        m_RSmirrorDeckline.CP1.Z);

      var mirror_13_RS = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(mirror_point1_1_RS, mirror_point2_1_RS, pPlane_shear, ref mirror_13_RS);

      m_RSmirrorDeckline.CP1.X = mirror_13_RS.X;
      m_RSmirrorDeckline.CP1.Y = mirror_13_RS.Y;
      m_RSmirrorDeckline.CP1.Z = mirror_13_RS.Z;
    }


    /// <summary>
    /// Moves CP4 of the ES and MBS deck lines and their mirrors onto the shear plane along Y, and
    /// copies each new point into CP1 of the matching upper curve so deck line and upper curve meet
    /// there. RS deck lines are not touched here.
    /// </summary>
    private void MoveForthCPs()
    {
      var Shear_origin = new Point3d(0, 0, 0);
      var Shear_dir_vector = new Vector3d(0, -Math.Cos(m_amount * 0.017453292519),
        Math.Sin(m_amount * 0.017453292519));
      var pPlane_shear = new Plane(Shear_origin, Shear_dir_vector);
      var MOVEPLANETHERUDDER22 = new Point3d(m_ESdeckLine.CP4.X, m_ESdeckLine.CP4.Y, m_ESdeckLine.CP4.Z);
      // Line parallel to Y through ES deck-line CP4.
      var MOVEPLANETHERUDDER31 = new Point3d(m_ESdeckLine.CP4.X, m_ESdeckLine.CP4.Y + 1000, m_ESdeckLine.CP4.Z);
      var Point_on_shearplane_22 = Point3d.Unset;

      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER22, MOVEPLANETHERUDDER31, pPlane_shear,
        ref Point_on_shearplane_22);

      // ES deck-line CP4 now lies on the shear plane.
      m_ESdeckLine.CP4.X = Point_on_shearplane_22.X;
      m_ESdeckLine.CP4.Y = Point_on_shearplane_22.Y;
      m_ESdeckLine.CP4.Z = Point_on_shearplane_22.Z;

      var distance_between_P3_P2 = m_ESdeckLine.CP4.Y - m_ESstation1curve1.CP1.Y;

      // The ES upper curve now starts at the moved deck-line end.
      m_ESstation1curve1.CP1.X = Point_on_shearplane_22.X;
      m_ESstation1curve1.CP1.Y = Point_on_shearplane_22.Y;
      m_ESstation1curve1.CP1.Z = Point_on_shearplane_22.Z;

      var mirror_point2_2 = new Point3d(m_ESmirrorDeckline.CP4.X, m_ESmirrorDeckline.CP4.Y, m_ESmirrorDeckline.CP4.Z);
      var mirror_point3_1 = new Point3d(m_ESmirrorDeckline.CP4.X, m_ESmirrorDeckline.CP4.Y + 1000,
        m_ESmirrorDeckline.CP4.Z);

      var mirror_23 = Point3d.Unset;
      // The mirror deck line's CP4 moves along Y on its own.
      IntersectLinePlane.LinePlaneIntersection(mirror_point2_2, mirror_point3_1, pPlane_shear, ref mirror_23);

      m_ESmirrorDeckline.CP4.X = mirror_23.X;
      m_ESmirrorDeckline.CP4.Y = mirror_23.Y;
      m_ESmirrorDeckline.CP4.Z = mirror_23.Z;

      // The mirror upper curve starts at the mirror deck line's new CP4.
      m_ESmirrorstation1curve1.CP1.X = mirror_23.X;
      m_ESmirrorstation1curve1.CP1.Y = mirror_23.Y;
      m_ESmirrorstation1curve1.CP1.Z = mirror_23.Z;

      // m_MBSdeckLine
      var MOVEPLANETHERUDDER22_MBS = new Point3d(m_MBSdeckLine.CP4.X, m_MBSdeckLine.CP4.Y, m_MBSdeckLine.CP4.Z);
      // Same Y-parallel move for the MBS deck line's CP4.
      var MOVEPLANETHERUDDER31_MBS = new Point3d(m_MBSdeckLine.CP4.X, m_MBSdeckLine.CP4.Y + 1000, m_MBSdeckLine.CP4.Z);
      var Point_on_shearplane_22_MBS = Point3d.Unset;

      IntersectLinePlane.LinePlaneIntersection(MOVEPLANETHERUDDER22_MBS, MOVEPLANETHERUDDER31_MBS, pPlane_shear,
        ref Point_on_shearplane_22_MBS);

      m_MBSdeckLine.CP4.X = Point_on_shearplane_22_MBS.X;
      m_MBSdeckLine.CP4.Y = Point_on_shearplane_22_MBS.Y;
      m_MBSdeckLine.CP4.Z = Point_on_shearplane_22_MBS.Z;

      var distance_between_P3_P2_MBS = m_MBSdeckLine.CP4.Y - m_MBSstation1curve1.CP1.Y;

      // The MBS upper curve starts at the moved MBS deck-line end.
      m_MBSstation1curve1.CP1.X = Point_on_shearplane_22_MBS.X;
      m_MBSstation1curve1.CP1.Y = Point_on_shearplane_22_MBS.Y;
      m_MBSstation1curve1.CP1.Z = Point_on_shearplane_22_MBS.Z;

      //mirror
      var mirror_point2_2_MBS = new Point3d(m_MBSmirrorDeckline.CP4.X, m_MBSmirrorDeckline.CP4.Y,
        m_MBSmirrorDeckline.CP4.Z);
      var mirror_point3_1_MBS = new Point3d(m_MBSmirrorDeckline.CP4.X, m_MBSmirrorDeckline.CP4.Y + 1000,
        m_MBSmirrorDeckline.CP4.Z);

      var mirror_23_MBS = Point3d.Unset;
      IntersectLinePlane.LinePlaneIntersection(mirror_point2_2_MBS, mirror_point3_1_MBS, pPlane_shear, ref mirror_23_MBS);

      m_MBSmirrorDeckline.CP4.X = mirror_23_MBS.X;
      m_MBSmirrorDeckline.CP4.Y = mirror_23_MBS.Y;
      m_MBSmirrorDeckline.CP4.Z = mirror_23_MBS.Z;

      // The MBS mirror upper curve starts at the MBS mirror deck line's new CP4.
      m_MBSmirrorstation1curve1.CP1.X = mirror_23_MBS.X;
      m_MBSmirrorstation1curve1.CP1.Y = mirror_23_MBS.Y;
      m_MBSmirrorstation1curve1.CP1.Z = mirror_23_MBS.Z;
    }

    #endregion

    /// <summary>
    /// Copies the three components into a point; every component of the Unset start is overwritten.
    /// </summary>
    private Point3d VectorToPoint(Vector3d vec)
    {
      var pt = Point3d.Unset;
      pt.X = vec.X;
      pt.Y = vec.Y;
      pt.Z = vec.Z;
      return pt;
    }

    /// <summary>
    /// Returns p1 - p2, the vector from p2 to p1.
    /// </summary>
    private Vector3d ComputeVector(Point3d p1, Point3d p2)
    {
      var vec = new Vector3d();
      vec.X = p1.X - p2.X;
      vec.Y = p1.Y - p2.Y;
      vec.Z = p1.Z - p2.Z;
      return vec;
    }

    /// <summary>
    /// Scores how closely Modified_cur's curvature-magnitude profile follows input_cur's: it
    /// samples both at the same t and returns sum(a·b) / (sqrt(sum a²) · sqrt(sum b²)), where a and
    /// b are curvature vector lengths. Lengths are non-negative, so the result lies in [0, 1],
    /// reaching 1 when one profile is a constant multiple of the other. Samples are matched by
    /// parameter, not arc length.
    /// </summary>
    private void ENERGY(NurbsCurve input_cur, NurbsCurve Modified_cur, ref double opt_function)
    {
      // Parameter step; t runs from 0 toward 1.
      var steps = 0.001;
      var crv_CURVACI_cur = 0.0;
      double inp_buyuklukCURVACI_cur;
      double Mod_buyuklukCURVACI_Mod;
      var crv_buyuklukCURVACI_XY_cur = 0.0;
      var crv_buyuklukCURVACI_XX_cur = 0.0;
      double t;
      // Float accumulation of 0.001 decides whether the last t lands just under or just over 1, so
      // 1000 or 1001 samples are taken.
      for (t = 0; t <= 1; t += steps)
      {
        inp_buyuklukCURVACI_cur = input_cur.CurvatureAt(t).Length;
        Mod_buyuklukCURVACI_Mod = Modified_cur.CurvatureAt(t).Length;
        // Running sums: the cross term, then the squared magnitudes of each curve.
        crv_CURVACI_cur = inp_buyuklukCURVACI_cur * Mod_buyuklukCURVACI_Mod + crv_CURVACI_cur;
        crv_buyuklukCURVACI_XY_cur = inp_buyuklukCURVACI_cur * inp_buyuklukCURVACI_cur + crv_buyuklukCURVACI_XY_cur;
        crv_buyuklukCURVACI_XX_cur = Mod_buyuklukCURVACI_Mod * Mod_buyuklukCURVACI_Mod + crv_buyuklukCURVACI_XX_cur;
      }

      // Example with two samples: a = (1, 2), b = (2, 4) gives 10 / (√5 · √20) = 1; a = (1, 0), b
      // = (0, 1) gives 0. If either curve has zero curvature at every sample the result is 0/0 =
      // NaN, which never wins the comparisons in apply.
      opt_function = crv_CURVACI_cur / (Math.Sqrt(crv_buyuklukCURVACI_XY_cur) * Math.Sqrt(crv_buyuklukCURVACI_XX_cur));
    }

    /// <summary>
    /// Writes into Cal_Angle the direction cosines of the vector from Pt2 to Pt1: it unitizes the
    /// difference, takes the angle to each axis with Acos of a dot product and converts back with
    /// Cos, so each component equals the unit vector's component up to rounding.
    /// </summary>
    private void ComputeAngle(Point3d Pt1, Point3d Pt2, ref Point3d Cal_Angle)
    {
      var vec = ComputeVector(Pt1, Pt2);
      vec.Unitize();
      var unit_v = vec;
      var vecU1 = new Vector3d(1, 0, 0);
      var vecU2 = new Vector3d(0, 1, 0);
      var vecU3 = new Vector3d(0, 0, 1);

      // Vector3d * Vector3d is the dot product; with a unit axis it picks out one component of
      // unit_v.
      var angle1 = Math.Acos(unit_v * vecU1) * (180 / 3.1415926);
      var angle2 = Math.Acos(unit_v * vecU2) * (180 / 3.1415926);
      var angle3 = Math.Acos(unit_v * vecU3) * (180 / 3.1415926);
      // Cos undoes the Acos above, after the degree round trip.
      Cal_Angle.X = Math.Cos(angle1 * 0.017453292519);
      Cal_Angle.Y = Math.Cos(angle2 * 0.017453292519);
      Cal_Angle.Z = Math.Cos(angle3 * 0.017453292519);
    }

    /// <summary>
    /// Groups the array in triples into points. The length must be a multiple of 3, or reading i +
    /// 1 or i + 2 throws IndexOutOfRangeException; SetCurve passes 12 values, giving 4 points.
    /// </summary>
    private List<Point3d> ConvertP3d(double[] PointArr)
    {
      var ptList = new List<Point3d>();
      // Steps by 3, so each pass consumes one X, Y, Z triple.
      for (var i = 0; i < PointArr.Length; i += 3)
      {
        var pt = new Point3d(PointArr[i], PointArr[i + 1], PointArr[i + 2]);
        ptList.Add(pt);
      }

      return ptList;
    }
  }
}
