/*
 * Grows a dataset of randomly perturbed control-point models, choosing each new model to lie far
 * from the models already stored. SolveInstance loads the rows of a fixed training CSV and of the
 * target CSV into one pool, then loops until the target holds the requested number of rows. In
 * each pass Generator perturbs the input points into Size candidates, and EnergyMin keeps the
 * candidate whose summed inverse squared distance to the pool is smallest. WriteControlPointFile
 * appends that candidate, which then joins the pool, so later picks in the same run are also
 * pushed away from it.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Linq;

namespace DorsaRex
{
    /// <summary>
    /// Inputs are base points, a Gen switch, candidates per step, a target row count and an
    /// optional output path; the single output is the final row count.
    /// </summary>
    public class inFeasibleMy : GH_Component
    {
        /// <summary>
        /// Kept for the component's lifetime, so later solutions continue the same random sequence
        /// instead of reseeding.
        /// </summary>
        private readonly Random rand = new Random();
        /// <summary>
        /// Initializes a new instance of the inFeasibleMy class.
        /// </summary>
        public inFeasibleMy()
          : base("inFeasibleGenMy", "inFeasGen",
              "Description",
              "SCAD", "PrilaVex")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Initial Model Points", "Points", "P", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Generate", "Gen", " ", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Size", "Size", " ", GH_ParamAccess.item);
            pManager.AddIntegerParameter("MaxDataSize", "Max Size", "Max Dataset Size", GH_ParamAccess.item);
            pManager.AddTextParameter("Path", "Path", "Path", GH_ParamAccess.item);
            pManager[4].Optional = true;

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddIntegerParameter("DataSetSize", "DataSize", "DatasetSize", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> p = new List<Point3d>();
            List<int> parallels = new List<int>();
            int genNum = 1000;
            int n = 0;
            // Per-axis bounds handed to RandomExtensions.RandomPt for every group offset in
            // Generator.
            Point3d LB = new Point3d(-0.602, -1.069, -3);
            Point3d UB = new Point3d(0.784, 1.218, 2);

            // Groups of point indices that share one position: Generator perturbs the point at
            // each group's first index and copies it to every index in the group. The groups cover
            // each index from 0 to 61 exactly once, matching the 62 points of a CSV row.
            List<List<int>> repetedIdx = new List<List<int>>
                {
                    new List<int> { 0, 20 }, new List<int> {1 }, new List<int> { 2 }, new List<int> { 3, 12, 22 }, new List<int> { 4, 8, 21 }, new List<int> { 5 }, new List<int> { 6 },
                    new List<int> { 7, 19, 38 }, new List<int> { 9 }, new List<int> { 10 }, new List<int> { 11, 15, 16, 26 }, new List<int> { 13 }, new List<int> { 14 }, new List<int> { 17 },
                    new List<int> { 18 }, new List<int> { 23 }, new List<int> { 24 }, new List<int> { 25, 30, 42 }, new List<int> { 27 }, new List<int> { 28 }, new List<int> { 29, 33, 34, 46 },
                    new List<int> { 31 }, new List<int> { 32 }, new List<int> { 35 }, new List<int> { 36 }, new List<int> { 37, 41, 58 }, new List<int> { 39 }, new List<int> { 40 }, new List<int> { 43 },
                    new List<int> { 44 }, new List<int> { 45, 50 }, new List<int> { 47 }, new List<int> { 48 }, new List<int> { 49, 53, 54 }, new List<int> { 51 }, new List<int> { 52 }, new List<int> { 55 },
                    new List<int> { 56 }, new List<int> { 57, 61 }, new List<int> { 59 }, new List<int> { 60 }
                };



            var models = new List<Point3d>();
            List<NurbsCurve> curveNet = new List<NurbsCurve>();


            bool gen = false;
            int sampleSize = 0;


            // Ftrain is only read; iFtrain is both read and appended to, unless the Path input
            // replaces it.
            string iFtrain = "C://MYModels//ifTraindataCP.csv";
            string Ftrain = "C://MYModels//TraindataCP.csv";
            List<List<Point3d>> iFmodels = new List<List<Point3d>>();
            List<List<Point3d>> fmodels = new List<List<Point3d>>();
            List<List<Point3d>> TotalPts = new List<List<Point3d>>();
            List<List<Point3d>> TotalPts2 = new List<List<Point3d>>();
            // When input 4 is absent, the default path is assigned again.
            if (!DA.GetData(4, ref iFtrain)) iFtrain = "C://MYModels//ifTraindataCP.csv";

            DA.GetDataList(0, p);
            DA.GetData(1, ref gen);
            DA.GetData(2, ref sampleSize);
            DA.GetData(3, ref genNum);

            // Unless Gen is true and Size is at least 1, nothing is read or written and
            // DataSetSize stays unset; Size of at least 1 also keeps EnergyMin from indexing an
            // empty candidate list.
            if (!gen || sampleSize < 1)
                return;

            // Both reads write n, but n is overwritten below; a missing file gives an empty list.
            TotalPts = ReadControlPointFile(Ftrain, out n);
            TotalPts2 = ReadControlPointFile(iFtrain, out n);
            TotalPts.AddRange(TotalPts2);

            // fmodels is the same list object as TotalPts, so each model added in the loop grows
            // the pool used by later energy checks.
            fmodels = TotalPts;
            // Only rows of the target file count: with 40 rows there and MaxDataSize 50, ten
            // models are generated and n ends at 50; if the file already holds 50 or more, nothing
            // is generated and that count is output.
            n = TotalPts2.Count;
            while (n < genNum)
            {
                List<List<Point3d>> iFmodels1 = new List<List<Point3d>>();
                List<Point3d> EnergyMinModel = new List<Point3d>();
                int selectIdx = 0;
                iFmodels1 = Generator(rand, p, repetedIdx, LB, UB, sampleSize);

                EnergyMinModel = EnergyMin(iFmodels1, fmodels, out selectIdx);
                WriteControlPointFile(iFtrain, EnergyMinModel);
                fmodels.Add(EnergyMinModel);
                n++;


            }
            DA.SetData(0, n);

        }

        /// <summary>
        /// Ties keep the earlier candidate because the comparison is strict. With an empty pool
        /// every energy is 0 and the first candidate is returned. An infinite energy never beats
        /// the start value, so if all are infinite, index 0 is returned.
        /// </summary>
        public static List<Point3d> EnergyMin(List<List<Point3d>> NewModels, List<List<Point3d>> ExistingModels, out int selectedInd)
        {
            selectedInd = 0;
            double MinEnergy = double.MaxValue;
            for (int i = 0; i < NewModels.Count; i++)
            {
                double Energy = ComputeEnergy(NewModels[i], ExistingModels);
                if (Energy < MinEnergy)
                {
                    MinEnergy = Energy;
                    selectedInd = i;
                }
            }

            return NewModels[selectedInd];
        }
        /// <summary>
        /// Sums 1 / d over the pool, where d is the squared shape distance, so near models
        /// dominate: distances 2 and 4 give 0.5 + 0.25 = 0.75. An identical model has d = 0, which
        /// in double arithmetic makes the term and the total positive infinity.
        /// </summary>
        public static double ComputeEnergy(List<Point3d> SelectedModel, List<List<Point3d>> ExistingModels)
        {
            double TotalEnergy = 0;
            for (int i = 0; i < ExistingModels.Count; i++)
            {
                var energ = ShapeDistance(SelectedModel, ExistingModels[i]);

                energ = 1 / energ;
                TotalEnergy += energ;
            }
            return TotalEnergy;
        }

        /// <summary>
        /// Adds the squared distances of corresponding points, taking the count from ExistingModel,
        /// so SelectedModel needs at least as many points. A pair offset by (1, 2, 2) is 3 apart
        /// and adds 9.
        /// </summary>
        public static double ShapeDistance(List<Point3d> SelectedModel, List<Point3d> ExistingModel)
        {
            double sum = 0;
            for (int i = 0; i < ExistingModel.Count; i++)
            {
                var squaredDistance = Math.Pow(SelectedModel[i].DistanceTo(ExistingModel[i]), 2);
                sum += squaredDistance;
            }
            return sum;

        }

        /// <summary>
        /// Creates the header when the file is missing, then reads the whole file back to number
        /// the new row: a header and 5 rows give model number 6. The row format is the one
        /// ReadControlPointFile parses: number, then X, Y, Z per point, with no trailing comma.
        /// </summary>
        private void WriteControlPointFile(string path, List<Point3d> CurvePoints)
        {
            List<List<Point3d>> CtrlPts = new List<List<Point3d>>();


            if (!File.Exists(path))
            {
                File.AppendAllText(path, "Model#,");
                var Partname = new List<string> { "E", "M", "R" };
                var variable = new List<string> { "X", "Y", "Z" };
                var part_variable = new List<string> 
                { "E_Bowline", "DeckLine","KeelLine","FeatureLine","Station_1","Station_2"};
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < variable.Count; k++)
                        File.AppendAllText(path, part_variable[0] + "_P" + j + "_" + variable[k] + ",");
                }
                for (int n = 0; n < Partname.Count; n++)
                {
                    for (int i = 1; i < part_variable.Count; i++)
                    {
                        for (int l = 0; l < 4; l++)
                        {
                            for (int k = 0; k < variable.Count; k++)
                                File.AppendAllText(path, Partname[n] + "_" + part_variable[i] + "_P" + l + "_" + variable[k] + ",");
                        }
                    }
                }
                File.AppendAllText(path, "Output\n");
            }
            CtrlPts = ReadControlPointFile(path, out int size);
            var indx = CtrlPts.Count;
            File.AppendAllText(path, (indx + 1) + ",");
            for (int i = 0; i < CurvePoints.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (i == CurvePoints.Count - 1 && j == 2)
                        File.AppendAllText(path, CurvePoints[i][j].ToString(CultureInfo.InvariantCulture));
                    else
                        File.AppendAllText(path, CurvePoints[i][j].ToString(CultureInfo.InvariantCulture) + ",");
                }
            }
            File.AppendAllText(path, "\n");

        }
        /// <summary>
        /// Writes one row of ten named values, numbered from the count of rows already present.
        /// Parameters needs at least ten entries, and the last value goes without a comma only when
        /// j reaches Parameters.Count - 1.
        /// </summary>
        private void WriteParameterFile(string path, List<double> Parameters)
        {
            var variables = new List<string> { "Le", "Lm", "Lr", "Be", "Bm", "Br", "De", "Dm", "Dr", "Ea" };
            List<List<double>> CtrsPa = new List<List<double>>();

            if (!File.Exists(path))
            {
                File.AppendAllText(path, "Model#,");

                for (int j = 0; j < variables.Count; j++)
                    File.AppendAllText(path, variables[j] + ",");
                File.AppendAllText(path, "Output\n");
            }
            CtrsPa = ReadParameterFile(path);
            var indx = CtrsPa.Count;
            File.AppendAllText(path, (indx + 1) + ",");
            for (int j = 0; j < variables.Count; j++)
            {
                if (j == Parameters.Count - 1)
                    File.AppendAllText(path, Parameters[j].ToString(CultureInfo.InvariantCulture));
                else
                    File.AppendAllText(path, Parameters[j].ToString(CultureInfo.InvariantCulture) + ",");
            }

            File.AppendAllText(path, "\n");

        }

        /// <summary>
        /// Skips the header and turns each later line into points, three comma-separated fields per
        /// point after the model number; a missing file yields an empty list and size 0.
        /// </summary>
        private List<List<Point3d>> ReadControlPointFile(string path, out int size)
        {
            size = 0;
            if (!File.Exists(path))
                return new List<List<Point3d>>();
            var CtrlPts = new List<List<Point3d>>();

            var lines = File.ReadAllLines(path).ToList();
            for (int i = 1; i < lines.Count; i++)
            {
                var pts = new List<Point3d>();
                var x = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                for (int j = 1; j < x.Length - 2; j += 3)
                {
                    pts.Add(new Point3d(Convert.ToDouble(x[j], CultureInfo.InvariantCulture), Convert.ToDouble(x[j + 1], CultureInfo.InvariantCulture), Convert.ToDouble(x[j + 2], CultureInfo.InvariantCulture)));
                }
                CtrlPts.Add(pts);
            }
            size = lines.Count - 1;
            return CtrlPts;
        }


        /// <summary>
        /// WriteParameterFile uses only the number of rows returned. Each row yields fields 1 up to
        /// x.Length - 3, so a row of a model number and ten values has 11 fields and gives its
        /// first eight values. File.ReadAllLines throws if the file does not exist.
        /// </summary>
        private List<List<double>> ReadParameterFile(string path)
        {

            var CtrlPt = new List<List<double>>();

            var lines = File.ReadAllLines(path).ToList();
            for (int i = 1; i < lines.Count; i++)
            {
                var pts = new List<double>();
                var x = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                for (int j = 1; j < x.Length - 2; j++)
                {
                    pts.Add(Convert.ToDouble(x[j], CultureInfo.InvariantCulture));
                }
                CtrlPt.Add(pts);
            }

            return CtrlPt;
        }
        /// <summary>
        /// Builds sample_size candidates of FeatureVector.Count points each. Every group gets its
        /// own offset, which is added to the base point at the group's first index and stored at
        /// all indices of the group; indices in no group keep the default Point3d value.
        /// </summary>
        private List<List<Point3d>> Generator(Random rand, List<Point3d> FeatureVector, List<List<int>> repetedidx, Point3d LB, Point3d UB, int sample_size)
        {
            List<List<Point3d>> generatedModels = new List<List<Point3d>>();
            for (int i = 0; i < sample_size; i++)
            {
                var pointMat = new Point3d[FeatureVector.Count];
                for (int j = 0; j < repetedidx.Count; j++)
                {
                    var offset = RandomExtensions.RandomPt(rand, LB, UB);
                    List<int> exc = new List<int> { 0, 4, 5, 6, 7, 37, 39, 40, 59, 60, 57 };
                    var FVector = FeatureVector[repetedidx[j][0]] + offset;

                    // Clamping keeps X at 0 or above and Y at 0 or below: base (0.1, 0.2, 0) plus
                    // offset (-0.5, 0.3, 1) gives (-0.4, 0.5, 1), stored as (0, 0, 1).
                    if (FVector[0] < 0) FVector[0] = 0;
                    if (FVector[1] > 0) FVector[1] = 0;
                    // Groups whose first index is listed in exc get X set to 0 whatever the
                    // offset.
                    foreach (var k in exc)
                    {
                        if (k == repetedidx[j][0])
                        {
                            FVector[0] = 0;
                            break;
                        }
                    }

                    for (int k = 0; k < repetedidx[j].Count; k++)
                    {

                        // Point3d is a struct, so each index receives its own copy of the same
                        // coordinates.
                        pointMat[repetedidx[j][k]] = FVector;

                    }
                }
                generatedModels.Add(pointMat.ToList());
            }





            return generatedModels;
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B91C5E48-3345-44E1-985E-4E3A1A6FCD6F");
    }
}
