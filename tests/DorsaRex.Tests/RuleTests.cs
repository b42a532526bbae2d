/*
 * Checks, one rule at a time, the helpers the jobs rest on: energy-based candidate choice, shape
 * distance, the level-by-level grid, hypercube sampling from a pool, file renaming, segment and
 * plane intersection, inner control point fitting, mirroring and minimum radius, point transforms,
 * the entrance angle, the curvature controls and pool save/load. A theory then runs each operator
 * of DisplacementHull alone and checks where its point lands and that joined points and mirror
 * curves stay consistent. Private members are reached through reflection, so renaming them breaks
 * these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorsaRex;
using Rhino.Geometry;
using Xunit;

namespace DorsaRex.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Each model is a single point on the X axis, so the distance between two models is just
        /// the gap between their x values.
        /// </summary>
        private static List<List<Point3d>> Models(params double[] xs)
        {
            return xs.Select(x => new List<Point3d> { new Point3d(x, 0, 0) }).ToList();
        }

        [Fact]
        public void EnergyMinPicksTheCandidateFarthestFromAllStoredModels()
        {
            // Energies summed over the models at 0 and 10: 1 + 1/81 at 1, 1/25 + 1/25 at 5. The
            // model at 10 alone would pick 1.
            DorsaRexComponent.EnergyMin(Models(1, 5), Models(0, 10), null, out int selected);
            // The lower total wins: 0.08 for the candidate at 5 against about 1.012 for the one at
            // 1. The index returned is 1.
            Assert.Equal(1, selected);

            // Energies 100 and 4: both candidates are close, and the farther still wins.
            DorsaRexComponent.EnergyMin(Models(0.1, 0.5), Models(0), null, out selected);
            Assert.Equal(1, selected);
            // The inFeasibleMy version takes no third argument but picks the same candidate.
            inFeasibleMy.EnergyMin(Models(0.1, 0.5), Models(0), out selected);
            Assert.Equal(1, selected);
        }

        [Fact]
        public void ShapeDistanceIsNormalisedOnlyWhenRangesAreGiven()
        {
            List<Point3d> a = new List<Point3d> { new Point3d(0, 0, 0) };
            List<Point3d> b = new List<Point3d> { new Point3d(3, 0, 0) };

            // A gap of 3 gives 9 unscaled, and 1 when the given range is 9, matching 3² / 9.
            Assert.Equal(1, DorsaRexComponent.ShapeDistance(a, b, new List<double> { 9 }));
            Assert.Equal(9, DorsaRexComponent.ShapeDistance(a, b, null));
        }

        [Fact]
        public void GenerateHyperParameterRefinesTheGridLevelByLevel()
        {
            // GenerateHyperParameter is private, so it is found by name. Changing its name or its
            // four-argument shape makes this lookup or Invoke fail.
            MethodInfo generate = typeof(DorsaRexComponent).GetMethod("GenerateHyperParameter", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<int, List<double>> level = l => ((List<List<double>>)generate.Invoke(new DorsaRexComponent(),
                new object[] { new List<double> { 5 }, new List<double> { 8 }, 1000, l }))[0];

            List<double> level0 = level(0);
            Assert.Equal(1001, level0.Count);
            // Level 0 spans both ends in steps of (8 − 5) / 1000 = 0.003, which gives 1001 values.
            Assert.Equal(new[] { 5, 5.003, 8 }, new[] { level0[0], level0[1], level0[1000] }.Select(v => Math.Round(v, 9)));

            List<double> level1 = level(1);
            Assert.Equal(1000, level1.Count);
            // Level 1 is the 1000 midpoints of the level 0 steps: 5 + 0.0015, then every 0.003 up
            // to 8 − 0.0015.
            Assert.Equal(new[] { 5.0015, 5.0045, 7.9985 }, new[] { level1[0], level1[1], level1[999] }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void RandomHyperCubeTakesEachValueOutOfThePool()
        {
            List<List<double>> pool = new List<List<double>> { new List<double> { 1, 2, 3 }, new List<double> { 4, 5, 6 } };

            // RandomHyperCube extends Random and takes the pool by ref. The fixed seed makes the
            // draw repeatable.
            List<List<double>> samples = new Random(1).RandomHyperCube(ref pool, 2);

            Assert.Equal(2, samples.Count);
            // Each pool list loses one value for each of the 2 samples, so one of three values
            // remains.
            Assert.All(pool, values => Assert.Single(values));
            // The drawn values together with the leftover are exactly the original set, so no
            // value is drawn twice or invented.
            Assert.Equal(new double[] { 1, 2, 3 }, samples.Select(s => s[0]).Concat(pool[0]).OrderBy(v => v));
            Assert.Equal(new double[] { 4, 5, 6 }, samples.Select(s => s[1]).Concat(pool[1]).OrderBy(v => v));
        }

        [Fact]
        public void ChangeFileNameKeepsTheFolderAndTheExtensionUnlessGiven()
        {
            string path = Path.Combine("C:", "MYModels", "HyperObj.txt");

            // Without an extension the old ".txt" is kept; the folder is kept in both cases.
            Assert.Equal(Path.Combine("C:", "MYModels", "level.txt"), path.ChangeFileName("level"));
            Assert.Equal(Path.Combine("C:", "MYModels", "level.csv"), path.ChangeFileName("level", "csv"));
        }

        [Fact]
        public void IntersectLineFindsTheCrossingOnlyInsideTheFirstSegment()
        {
            Point3d hit = new Point3d();
            // The segment (0,0)–(2,0) and the crossing line at x = 1 meet at (1,0,0).
            Assert.True(IntersectLine.Intersect(new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), ref hit));
            Assert.Equal(new Point3d(1, 0, 0), hit);

            // The lines still cross at x = 1, but the first segment ends at 0.5, so the result is
            // false.
            Assert.False(IntersectLine.Intersect(new Point3d(0, 0, 0), new Point3d(0.5, 0, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), ref hit));
        }

        [Fact]
        public void LinePlaneIntersectionChangesThePointOnlyOnAHit()
        {
            Plane plane = new Plane(new Point3d(0, 0, 1), new Vector3d(0, 0, 1));
            Point3d hit = new Point3d();

            // The segment from z = 0 to z = 4 passes through the plane z = 1 at (1,1,1).
            Assert.True(IntersectLinePlane.LinePlaneIntersection(new Point3d(1, 1, 0), new Point3d(1, 1, 4), plane, ref hit));
            Assert.Equal(new Point3d(1, 1, 1), hit);

            // This segment runs from z = 2 to z = 4 and never reaches z = 1, though its line does.
            // The result is false and hit keeps the earlier point.
            Assert.False(IntersectLinePlane.LinePlaneIntersection(new Point3d(0, 0, 2), new Point3d(0, 0, 4), plane, ref hit));
            Assert.Equal(new Point3d(1, 1, 1), hit);
        }

        [Fact]
        public void OptimizeInnerCPofCurveKeepsTheEndsAndTheEndTangents()
        {
            BzrCrv deck = new BzrCrv { CP1 = new Point3d(0, 0, 20), CP2 = new Point3d(1.25, 0, 17.835), CP3 = new Point3d(3, 0, 14.5), CP4 = new Point3d(3, 0, 12) };
            SimilarityEvaluation evaluation = new SimilarityEvaluation(deck, My.SetCurve(deck));
            BzrCrv longer = deck;
            longer.CP1.Z = 21;

            // The end values are the passed curve's own CP1.Z and CP4.Z, the same call shape
            // WideRSection uses.
            BzrCrv fitted = evaluation.OptimizeInnerCPofCurve(longer, longer.CP1.Z, longer.CP4.Z, 15, "Z");

            Assert.Equal(longer.CP1, fitted.CP1);
            Assert.Equal(longer.CP4, fitted.CP4);
            // A zero cross product means the new CP2 − CP1 is parallel to the old one, so the
            // start tangent keeps its direction.
            Assert.Equal(0, Vector3d.CrossProduct(fitted.CP2 - fitted.CP1, deck.CP2 - deck.CP1).Length, 6);
            Assert.Equal(3, fitted.CP3.X, 9);
            // CP3.X stays equal to CP4.X, so the end tangent stays along Z, and CP3.Z stays
            // strictly between the new ends 12 and 21.
            Assert.InRange(fitted.CP3.Z, 12.001, 21);
        }

        [Fact]
        public void CreateMirrorCurNegatesXAndComputeMinRadiusFindsTheTightestBend()
        {
            BzrCrv arch = new BzrCrv { CP1 = new Point3d(0, 0, 0), CP2 = new Point3d(1, 1, 0), CP3 = new Point3d(2, 1, 0), CP4 = new Point3d(3, 0, 0) };

            // Only X is negated; the second argument is the curve the result is written into.
            BzrCrv mirror = My.CreateMirrorCur(arch, new BzrCrv());

            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(-1, 1, 0), new Point3d(-2, 1, 0), new Point3d(-3, 0, 0) },
                new[] { mirror.CP1, mirror.CP2, mirror.CP3, mirror.CP4 });
            // At t = 0.5 the arch has first derivative (3,0) and second derivative (0,−6), so the
            // curvature is 18 / 27 = 2/3 and the radius 1.5. At the ends the radius is about 4.24,
            // so the tightest bend is the middle.
            Assert.Equal(1.5, My.computeMinRadius(My.SetCurve(arch)), 9);
        }

        [Fact]
        public void TransfomPointsTurnsThePointsAndCentresThem()
        {
            List<Point3d> pts = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(2, 0, 0) };
            pts.TransfomPoints();
            // The midpoint (1,0,0) ends at the origin, and the pair that lay along X ends on the Y
            // axis.
            Assert.True(pts[0].EpsilonEquals(new Point3d(0, 1, 0), 1e-9) && pts[1].EpsilonEquals(new Point3d(0, -1, 0), 1e-9), pts[0] + " " + pts[1]);

            pts = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(2, 0, 0) };
            // Given transforms replace the default turn: the 6-unit span is scaled and centred,
            // which gives ±3 on X.
            pts.TransfomPoints(new List<Transform> { Transform.Scale(Point3d.Origin, 3) });
            Assert.Equal(new[] { new Point3d(-3, 0, 0), new Point3d(3, 0, 0) }, pts);
        }

        [Fact]
        public void EntranceAngleTurnsBothDeckLinesAlike()
        {
            BzrCrv deck = new BzrCrv { CP1 = new Point3d(0.5, 0, 20), CP2 = new Point3d(1.25, 0, 17.835), CP3 = new Point3d(3, 0, 14.5), CP4 = new Point3d(3, 0, 12) };
            BzrCrv mirror = My.CreateMirrorCur(deck, new BzrCrv());

            // applyEntranceAngle changes both curves through ref; the check is that the new mirror
            // CP2 is still the mirror of the new deck CP2.
            new EntranceAngle(40).applyEntranceAngle(ref deck, ref mirror, My.SetCurve(deck));

            Assert.True(mirror.CP2.EpsilonEquals(My.CreateMirrorCur(deck, new BzrCrv()).CP2, 1e-9), mirror.CP2 + " " + deck.CP2);
        }

        /// <summary>
        /// A radius that the curvature controls cannot reach: each stops, returns false and gives
        /// the curves back as they came.
        /// </summary>
        [Fact]
        public void CurvatureControlsGiveTheCurvesBackWhenTheRadiusIsOutOfReach()
        {
            BzrCrv upper = new BzrCrv { CP1 = new Point3d(3, 0, 12), CP2 = new Point3d(3.05, -0.7, 12), CP3 = new Point3d(2.8, -1.5, 12), CP4 = new Point3d(2.6, -2, 12) };
            BzrCrv lower = new BzrCrv { CP1 = new Point3d(2.6, -2, 12), CP2 = new Point3d(2.2, -2.6, 12), CP3 = new Point3d(0.9, -3.2, 12), CP4 = new Point3d(0, -3.3, 12) };
            BzrCrv keel = new BzrCrv { CP1 = new Point3d(0, -2, 18.322), CP2 = new Point3d(0, -3, 17.49), CP3 = new Point3d(0, -3.3, 14.5), CP4 = new Point3d(0, -3.3, 12) };
            BzrCrv[] curves = { upper, lower, My.CreateMirrorCur(upper, new BzrCrv()), My.CreateMirrorCur(lower, new BzrCrv()), keel, keel, keel };
            // Clone copies the array, so curves keeps the inputs to compare against after the
            // calls below.
            BzrCrv[] c = (BzrCrv[])curves.Clone();
            // Each control gets 1000 at construction and, as its last argument, the current
            // minimum radius of the curve it works on.
            Func<BzrCrv, double> radius = curve => My.computeMinRadius(My.SetCurve(curve));

            bool[] results = null;
            // Task.Run with a 60-second Wait keeps a control that never stops from hanging the
            // run; done is false if time runs out.
            bool done = System.Threading.Tasks.Task.Run(() => results = new[]
            {
                new ESKeelLineCurvature(1000).ApplyCurvature(ref c[4], ref c[5], ref c[6], radius(keel)),
                new ESstationCurvatureC1(1000).ApplyCurS1C1(ref c[0], ref c[1], ref c[2], ref c[3], radius(upper)),
                new ESstationCurvatureC2(1000).ApplyCurS1C2(ref c[1], ref c[3], radius(lower)),
                new RSstationCurvatureC1(1000).ApplyCurS3C1(ref c[0], ref c[2], radius(upper))
            }).Wait(TimeSpan.FromSeconds(60));

            Assert.True(done);
            Assert.Equal(new[] { false, false, false, false }, results);
            // Array equality is element by element, so all seven curves, including the three keel
            // slots, must come back unchanged.
            Assert.Equal(curves, c);
        }

        [Fact]
        public void SaveObjAndLoadObjRoundTripThePool()
        {
            string path = Path.GetTempFileName();
            List<List<double>> pool = new List<List<double>> { new List<double> { 5, 5.003 }, new List<double> { 30.5 } };

            DorsaRexComponent.SaveObj(pool, path);
            List<List<double>> loaded = DorsaRexComponent.LoadObj(path);
            File.Delete(path);

            // Lists of different lengths, with fractional values such as 5.003, must read back
            // exactly.
            Assert.Equal(pool, loaded);
        }

        /// <summary>
        /// Each operator of the hull, run alone with its value: the point it owns moves there, and
        /// no point comes apart from the points it is joined to, lands at the origin or is NaN.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 9, 0, 0, 0, 21)]
        [InlineData(1, 1, 9, 22, 3, 0, 13)]
        [InlineData(2, 2, 5, 42, 3.2, 0, 5)]
        [InlineData(3, 3, 3.5, 22, 3.5, 0, 12)]
        [InlineData(4, 4, 3.7, 42, 3.7, 0, 4)]
        [InlineData(5, 5, 2.7, 50, 2.7, 0, 0)]
        [InlineData(6, 6, 3.8, 38, 0, -3.8, 12)]
        [InlineData(7, 7, 3.7, 58, 0, -3.7, 4)]
        [InlineData(8, 8, 2.5, 61, 0, -2.5, 0)]
        [InlineData(10, 10, 40, 21, 0, -2, 17.616493)]
        [InlineData(11, 11, 40, 1, 1.25, 0, 18.510308)]
        [InlineData(12, 12, 5, 3, 3, 1.049867, 12)]
        [InlineData(24, 16, 1, 21, 0, -1, 19.161)]
        public void EachOperatorMovesThePointsOfItsFlag(int flag, int valueIndex, double value, int point, double x, double y, double z)
        {
            // 12 base values plus 15 zeros give 27 values, and 36 flags start at 0. Each case sets
            // one value and raises one flag, for example value 16 = 1 with flag 24, which must put
            // point 21 at (0,−1,19.161).
            List<double> values = new double[] { 8, 8, 4, 3, 3.2, 2.2, 3.3, 3.2, 2, 0, 50, 30 }.Concat(new double[15]).ToList();
            List<int> flags = new int[36].ToList();
            values[valueIndex] = value;
            flags[flag] = 1;
            List<Point3d> p = null;
            List<int> sizes = null;
            List<Brep> breps = null;

            DisplacementHull hull = new DisplacementHull(values, flags);
            // RunMyCode fills the points, sizes and breps through ref.
            hull.RunMyCode(ref p, ref sizes, ref breps, false);

            // The 1e-5 tolerance matches the six decimals of the expected points.
            Assert.True(p[point].EpsilonEquals(new Point3d(x, y, z), 1e-5), p[point] + " is not " + new Point3d(x, y, z));
            // The coincident groups checked for inFeasibleMy must also hold for every single
            // operator.
            Assert.All(JobTests.Groups, g => Assert.All(g, k => Assert.True(p[k].EpsilonEquals(p[g[0]], 1e-9))));
            // IsValid rules out NaN and infinite coordinates, and no point may collapse to the
            // origin.
            Assert.All(p, pt => Assert.True(pt.IsValid && pt != Point3d.Origin));
            // Every mirror curve stays the reflection of its own curve in X = 0.
            BindingFlags fields = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
            // Every private instance field whose name contains "mirror" in any case is taken, so a
            // new mirror field is checked with no change here.
            foreach (FieldInfo mirror in typeof(DisplacementHull).GetFields(fields).Where(f => f.Name.ToLower().Contains("mirror")))
            {
                // The matching curve's name is the mirror field's name with "mirror" or "Mirror"
                // removed, matched without regard to case. A mirror field with no such partner
                // gives null here and the test throws.
                BzrCrv side = (BzrCrv)typeof(DisplacementHull).GetField(mirror.Name.Replace("mirror", "").Replace("Mirror", ""), fields).GetValue(hull);
                BzrCrv expected = My.CreateMirrorCur(side, new BzrCrv());
                BzrCrv actual = (BzrCrv)mirror.GetValue(hull);
                Assert.True(new[] { expected.CP1, expected.CP2, expected.CP3, expected.CP4 }.Zip(new[] { actual.CP1, actual.CP2, actual.CP3, actual.CP4 },
                    (e, a) => e.EpsilonEquals(a, 1e-6)).All(equal => equal), mirror.Name);
            }
        }
    }
}
