using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DorsaRex;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

// The jobs read and write C:/MYModels under the working folder, which is one for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorsaRex.Tests
{
    /// <summary>
    /// Each job of the three components, solved through the Grasshopper stand-in as the host does,
    /// in a new working folder that holds C:/MYModels.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// 23 values that Solve splits on ';' for the "Params" list input. The manual-move test
        /// sends the same list with only the second, fourth and seventh values changed.
        /// </summary>
        internal const string Defaults = "8;8;4;3;3.2;2.2;3.3;3.2;2;2;2;1.5;0.19;0.15;0;0;0;0;0;50;30;0;0";

        // The groups of coincident control points, and the groups pinned to X = 0, of inFeasibleMy.
        internal static readonly int[][] Groups =
        {
            new[] { 0, 20 }, new[] { 3, 12, 22 }, new[] { 4, 8, 21 }, new[] { 7, 19, 38 }, new[] { 11, 15, 16, 26 },
            new[] { 25, 30, 42 }, new[] { 29, 33, 34, 46 }, new[] { 37, 41, 58 }, new[] { 45, 50 }, new[] { 49, 53, 54 }, new[] { 57, 61 }
        };
        /// <summary>
        /// Point indices whose X must be exactly 0 in every row inFeasibleMy writes. Groups is
        /// shared with RuleTests, which checks DisplacementHull against it.
        /// </summary>
        private static readonly int[] Pinned = { 0, 4, 5, 6, 7, 37, 39, 40, 59, 60, 57 };

        /// <summary>
        /// The old working folder and culture are kept here so Dispose can put them back for the
        /// next test.
        /// </summary>
        private readonly string m_oldFolder = Environment.CurrentDirectory;
        private readonly CultureInfo m_oldCulture = CultureInfo.CurrentCulture;
        /// <summary>
        /// The GUID suffix gives every test instance its own folder, so files left by one test
        /// never reach another.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DorsaRexTests" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The jobs run under a culture that writes 1.5 as "1,5", as on many machines; their files
        /// must not change with it.
        /// </summary>
        public JobTests()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "C:", "MYModels"));
            Environment.CurrentDirectory = m_folder;
            // InvariantCulture is read-only, so a clone is changed instead.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // With "." as the group separator, double.Parse("1.5") under this culture reads 15
            // rather than 1.5. Any code that reads or writes numbers without InvariantCulture then
            // shows up in its files.
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
        }

        public void Dispose()
        {
            // Culture and working folder are restored before the delete, so the process no longer
            // sits in the folder that is removed with everything the jobs wrote.
            CultureInfo.CurrentCulture = m_oldCulture;
            Environment.CurrentDirectory = m_oldFolder;
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Puts the values into the named inputs, as a wire does, and solves the component once.
        /// A list input takes a list, or a ;-separated text of numbers.
        /// </summary>
        internal static T Solve<T>(T component, params (string Name, object Value)[] inputs) where T : GH_Component
        {
            // Tests reuse the same component for a second solve, so old input values are cleared
            // first; otherwise they would pile up behind the new ones.
            foreach (GH_Param input in component.Inputs)
                input.Values.Clear();
            foreach ((string name, object value) in inputs)
            {
                // First throws if neither Name nor NickName matches, so a misspelt input name
                // fails the test at once.
                GH_Param input = component.Inputs.First(p => p.Name == name || p.NickName == name);
                // Only a list input splits text. Defaults becomes 23 boxed doubles, parsed with
                // InvariantCulture whatever the current culture is; text sent to an item input
                // stays one string.
                if (value is string text && input.Access == GH_ParamAccess.list)
                    input.Values.AddRange(text.Split(';').Select(v => (object)double.Parse(v, CultureInfo.InvariantCulture)));
                else if (value is IEnumerable list && !(value is string))
                    input.Values.AddRange(list.Cast<object>());
                else
                    input.Values.Add(value);
            }
            // Solve clears the old outputs and messages, and stops with a warning before
            // SolveInstance when a required input is empty.
            component.Solve();
            return component;
        }

        internal static List<T> Output<T>(GH_Component component, int index)
        {
            // Cast unboxes each value, so asking for a type other than the one the component
            // stored throws.
            return component.Outputs[index].Values.Cast<T>().ToList();
        }

        /// <summary>
        /// A data row of a control point file: the model number, then x,y,z of each point.
        /// </summary>
        private static List<Point3d> Points(string row)
        {
            // Skip(1) drops the model number. For example, the row "1,100,0,0.5,101,-1,0.5" gives
            // (100,0,0.5) and (101,-1,0.5); fields left over past a multiple of three are dropped
            // by the integer division below.
            double[] fields = row.Split(',').Skip(1).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return Enumerable.Range(0, fields.Length / 3).Select(i => new Point3d(fields[3 * i], fields[3 * i + 1], fields[3 * i + 2])).ToList();
        }

        [Fact]
        public void DorsaRexWithoutInputsBuildsTheBaseHull()
        {
            // No inputs are given, so the empty message list shows that every input is optional
            // and the component builds its hull from its own defaults.
            DorsaRexComponent dorsaRex = Solve(new DorsaRexComponent());

            Assert.Empty(dorsaRex.RuntimeMessages);
            Assert.Equal(62, Output<Point3d>(dorsaRex, 0).Count);
            Assert.Equal(new[] { 4, 4, 4, 4, 4, 2, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4 }, Output<int>(dorsaRex, 1));
            Assert.Equal(16, Output<NurbsCurve>(dorsaRex, 2).Count);
            Assert.Equal(12, Output<Brep>(dorsaRex, 3).Count);
            Assert.Equal(new[] { 0 }, Output<int>(dorsaRex, 4));
        }

        [Fact]
        public void DorsaRexManualMovesThePointsOfTheChangedValues()
        {
            // Lm 9, Be 3.5 and De 3.8 instead of 8, 3 and 3.3.
            DorsaRexComponent dorsaRex = Solve(new DorsaRexComponent(),
                ("Params", "8;9;4;3.5;3.2;2.2;3.8;3.2;2;2;2;1.5;0.19;0.15;0;0;0;0;0;50;30;0;0"), ("Manual", true), ("MaxDataSize", 1));
            List<Point3d> p = Output<Point3d>(dorsaRex, 0);

            Assert.Equal(new Point3d(0, 0, 21), p[0]);
            Assert.Equal(new Point3d(3.5, 0, 13), p[3]);
            Assert.Equal(new Point3d(0, -3.8, 13), p[7]);
            Assert.Equal(new Point3d(3.2, 0, 4), p[25]);
        }

        [Fact]
        public void DorsaRexGenerateAloneBuildsARandomHullAndWritesNothing()
        {
            // Generate without Size yields one Remark and a hull whose first point differs from
            // (0,0,20), and no data set file appears.
            DorsaRexComponent dorsaRex = Solve(new DorsaRexComponent(), ("Params", Defaults), ("Generate", true), ("MaxDataSize", 1));

            Assert.Equal(GH_RuntimeMessageLevel.Remark, Assert.Single(dorsaRex.RuntimeMessages).Key);
            List<Point3d> p = Output<Point3d>(dorsaRex, 0);
            Assert.Equal(62, p.Count);
            Assert.NotEqual(new Point3d(0, 0, 20), p[0]);
            Assert.False(File.Exists("C://MYModels//HyperTraindataCP.csv"));
        }

        [Fact]
        public void DorsaRexGenerateWithSizeWritesTheDataSetUpToMaxDataSize()
        {
            DorsaRexComponent dorsaRex = new DorsaRexComponent();
            // Size 4 with MaxDataSize 3 gives a header plus three rows numbered 1 to 3, so the row
            // count follows MaxDataSize; output 4 reports 3.
            Solve(dorsaRex, ("Params", Defaults), ("Generate", true), ("Size", 4), ("MaxDataSize", 3));

            string[] cp = File.ReadAllLines("C://MYModels//HyperTraindataCP.csv");
            string[] param = File.ReadAllLines("C://MYModels//HyperTraindataParam.csv");
            Assert.Equal(4, cp.Length);
            Assert.Equal(4, param.Length);
            Assert.StartsWith("Model#,E_Bowline_P0_X", cp[0]);
            Assert.Equal(new[] { "1", "2", "3" }, cp.Skip(1).Select(r => r.Split(',')[0]));
            Assert.All(cp.Skip(1), r => Assert.Equal(62, Points(r).Count));
            Assert.All(param.Skip(1), r => Assert.Equal(11, r.Split(',').Length));
            Assert.True(File.Exists("C://MYModels//HyperObj.txt"));
            Assert.Equal("0", File.ReadAllText("C://MYModels//level.txt"));
            Assert.Equal(new[] { 3 }, Output<int>(dorsaRex, 4));

            // A second solve on the same component, with the files already full, still leaves four
            // lines.
            Solve(dorsaRex, ("Params", Defaults), ("Generate", true), ("Size", 4), ("MaxDataSize", 3));
            Assert.Equal(4, File.ReadAllLines("C://MYModels//HyperTraindataCP.csv").Length);
        }

        [Fact]
        public void FixDataMovesTheBowlinePointsToTheFront()
        {
            List<string> rows = new List<string> { "Model#,Output" };
            for (int r = 1; r <= 2; r++)
                rows.Add(r + "," + string.Join(",", Enumerable.Range(0, 62).Select(k => (100 * r + k) + "," + (-k) + ",0.5")));
            File.WriteAllLines("C://MYModels//cp.v2.csv", rows);

            Solve(new FixData(), ("Path", "C://MYModels//cp.v2.csv"));

            // FixData writes beside its input, with "_new" added before the extension.
            string[] fixedRows = File.ReadAllLines("C://MYModels//cp.v2_new.csv");
            Assert.Equal(3, fixedRows.Length);
            for (int r = 1; r <= 2; r++)
            {
                Assert.StartsWith(r + ",", fixedRows[r]);
                List<Point3d> pts = Points(fixedRows[r]);
                List<Point3d> old = Points(rows[r]);
                // Points 20 and 21 move to the front and the rest keep their order: 20, 21, 0…19,
                // 22…61.
                Assert.Equal(new[] { old[20], old[21] }.Concat(old.Take(20)).Concat(old.Skip(22)), pts);
            }
        }

        [Fact]
        public void InFeasibleGenMyWritesPerturbedHullsThatKeepTheirGroups()
        {
            // A base hull from a default DorsaRex solve is the input for the perturbed hulls.
            List<Point3d> p = Output<Point3d>(Solve(new DorsaRexComponent(), ("MaxDataSize", 1)), 0);
            inFeasibleMy inFeasible = new inFeasibleMy();

            // With Generate false nothing is written, even though Size and MaxDataSize are given.
            Solve(inFeasible, ("Points", p), ("Generate", false), ("Size", 3), ("MaxDataSize", 2));
            Assert.False(File.Exists("C://MYModels//ifTraindataCP.csv"));

            Solve(inFeasible, ("Points", p), ("Generate", true), ("Size", 3), ("MaxDataSize", 2));
            string[] rows = File.ReadAllLines("C://MYModels//ifTraindataCP.csv");
            // Header plus MaxDataSize rows, with output 0 reporting 2.
            Assert.Equal(3, rows.Length);
            Assert.Equal(new[] { 2 }, Output<int>(inFeasible, 0));
            foreach (string row in rows.Skip(1))
            {
                List<Point3d> pts = Points(row);
                Assert.Equal(62, pts.Count);
                // Every perturbed point stays on the side with X ≥ 0 and Y ≤ 0.
                Assert.All(pts, pt => Assert.True(pt.X >= 0 && pt.Y <= 0));
                // Each group's points must stay equal to its first member.
                Assert.All(Groups, g => Assert.All(g, k => Assert.Equal(pts[g[0]], pts[k])));
                Assert.All(Pinned, k => Assert.Equal(0, pts[k].X));
                // Each row must differ from the base hull, so each is really perturbed.
                Assert.NotEqual(p, pts);
            }
        }
    }
}
