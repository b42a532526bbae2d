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
        private static List<List<Point3d>> Models(params double[] xs)
        {
            return xs.Select(x => new List<Point3d> { new Point3d(x, 0, 0) }).ToList();
        }

        [Fact]
        public void EnergyMinPicksTheFarthestCandidateBelowTheThresholdElseIndexZero()
        {
            List<List<Point3d>> existing = Models(0);

            // Energies 4, 1 and 0.25: the last is lowest.
            DorsaRexComponent.EnergyMin(Models(0.5, 1, 2), existing, null, out int selected);
            Assert.Equal(2, selected);

            // Energies 100 and 4: none is below 2.
            DorsaRexComponent.EnergyMin(Models(0.1, 0.5), existing, null, out selected);
            Assert.Equal(0, selected);
        }

        [Fact]
        public void ShapeDistanceIsNormalisedOnlyWhenRangesAreGiven()
        {
            List<Point3d> a = new List<Point3d> { new Point3d(0, 0, 0) };
            List<Point3d> b = new List<Point3d> { new Point3d(3, 0, 0) };

            Assert.Equal(1, DorsaRexComponent.ShapeDistance(a, b, new List<double> { 9 }));
            Assert.Equal(9, DorsaRexComponent.ShapeDistance(a, b, null));
        }

        [Fact]
        public void GenerateHyperParameterRefinesTheGridLevelByLevel()
        {
            MethodInfo generate = typeof(DorsaRexComponent).GetMethod("GenerateHyperParameter", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<int, List<double>> level = l => ((List<List<double>>)generate.Invoke(new DorsaRexComponent(),
                new object[] { new List<double> { 5 }, new List<double> { 8 }, 1000, l }))[0];

            List<double> level0 = level(0);
            Assert.Equal(1001, level0.Count);
            Assert.Equal(new[] { 5, 5.003, 8 }, new[] { level0[0], level0[1], level0[1000] }.Select(v => Math.Round(v, 9)));

            List<double> level1 = level(1);
            Assert.Equal(1000, level1.Count);
            Assert.Equal(new[] { 5.0015, 5.0045, 7.9985 }, new[] { level1[0], level1[1], level1[999] }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void RandomHyperCubeTakesEachValueOutOfThePool()
        {
            List<List<double>> pool = new List<List<double>> { new List<double> { 1, 2, 3 }, new List<double> { 4, 5, 6 } };

            List<List<double>> samples = new Random(1).RandomHyperCube(ref pool, 2);

            Assert.Equal(2, samples.Count);
            Assert.All(pool, values => Assert.Single(values));
            Assert.Equal(new double[] { 1, 2, 3 }, samples.Select(s => s[0]).Concat(pool[0]).OrderBy(v => v));
            Assert.Equal(new double[] { 4, 5, 6 }, samples.Select(s => s[1]).Concat(pool[1]).OrderBy(v => v));
        }

        [Fact]
        public void ChangeFileNameKeepsTheFolderAndTheExtensionUnlessGiven()
        {
            string path = Path.Combine("C:", "MYModels", "HyperObj.txt");

            Assert.Equal(Path.Combine("C:", "MYModels", "level.txt"), path.ChangeFileName("level"));
            Assert.Equal(Path.Combine("C:", "MYModels", "level.csv"), path.ChangeFileName("level", "csv"));
        }

        [Fact]
        public void IntersectLineFindsTheCrossingOnlyInsideTheFirstSegment()
        {
            Point3d hit = new Point3d();
            Assert.True(IntersectLine.Intersect(new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), ref hit));
            Assert.Equal(new Point3d(1, 0, 0), hit);

            Assert.False(IntersectLine.Intersect(new Point3d(0, 0, 0), new Point3d(0.5, 0, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), ref hit));
        }

        [Fact]
        public void LinePlaneIntersectionChangesThePointOnlyOnAHit()
        {
            Plane plane = new Plane(new Point3d(0, 0, 1), new Vector3d(0, 0, 1));
            Point3d hit = new Point3d();

            Assert.True(IntersectLinePlane.LinePlaneIntersection(new Point3d(1, 1, 0), new Point3d(1, 1, 4), plane, ref hit));
            Assert.Equal(new Point3d(1, 1, 1), hit);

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

            BzrCrv fitted = evaluation.OptimizeInnerCPofCurve(longer, longer.CP1.Z, longer.CP4.Z, 15, "Z");

            Assert.Equal(longer.CP1, fitted.CP1);
            Assert.Equal(longer.CP4, fitted.CP4);
            Assert.Equal(0, Vector3d.CrossProduct(fitted.CP2 - fitted.CP1, deck.CP2 - deck.CP1).Length, 6);
            Assert.Equal(3, fitted.CP3.X, 9);
            Assert.InRange(fitted.CP3.Z, 12.001, 21);
        }

        [Fact]
        public void CreateMirrorCurNegatesXAndComputeMinRadiusFindsTheTightestBend()
        {
            BzrCrv arch = new BzrCrv { CP1 = new Point3d(0, 0, 0), CP2 = new Point3d(1, 1, 0), CP3 = new Point3d(2, 1, 0), CP4 = new Point3d(3, 0, 0) };

            BzrCrv mirror = My.CreateMirrorCur(arch, new BzrCrv());

            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(-1, 1, 0), new Point3d(-2, 1, 0), new Point3d(-3, 0, 0) },
                new[] { mirror.CP1, mirror.CP2, mirror.CP3, mirror.CP4 });
            Assert.Equal(1.5, My.computeMinRadius(My.SetCurve(arch)), 9);
        }

        [Fact]
        public void SaveObjAndLoadObjRoundTripThePool()
        {
            string path = Path.GetTempFileName();
            List<List<double>> pool = new List<List<double>> { new List<double> { 5, 5.003 }, new List<double> { 30.5 } };

            DorsaRexComponent.SaveObj(pool, path);
            List<List<double>> loaded = DorsaRexComponent.LoadObj(path);
            File.Delete(path);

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
            List<double> values = new double[] { 8, 8, 4, 3, 3.2, 2.2, 3.3, 3.2, 2, 0, 50, 30 }.Concat(new double[15]).ToList();
            List<int> flags = new int[36].ToList();
            values[valueIndex] = value;
            flags[flag] = 1;
            List<Point3d> p = null;
            List<int> sizes = null;
            List<Brep> breps = null;

            new DisplacementHull(values, flags).RunMyCode(ref p, ref sizes, ref breps, false);

            Assert.True(p[point].EpsilonEquals(new Point3d(x, y, z), 1e-5), p[point] + " is not " + new Point3d(x, y, z));
            Assert.All(JobTests.Groups, g => Assert.All(g, k => Assert.True(p[k].EpsilonEquals(p[g[0]], 1e-9))));
            Assert.All(p, pt => Assert.True(pt.IsValid && pt != Point3d.Origin));
        }
    }
}
