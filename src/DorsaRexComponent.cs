/*
 * Grasshopper component that builds a displacement hull from a list of shape parameters, and can
 * grow a training data set of generated hulls on disk. SolveInstance picks a mode from which
 * inputs are present: a default hull, a manual hull from the supplied list, one random hull, or a
 * loop. The loop samples candidate parameter sets from a persisted per-dimension pool, turns each
 * into control points, and keeps the candidate farthest from the models already stored. Every hull
 * build runs SetParams, then SelectOperatorsG1, then DisplacementHull.RunMyCode, sharing the VAL_
 * fields and the operator and value lists. Chosen models are appended to CSV files, and the pool
 * and its refinement level are saved beside them so a later run resumes where it stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DorsaRex
{

    /// <summary>
    /// Keeps the last drawn points, curves, breps and sizes in fields, so modes that do not redraw
    /// still output the previous hull.
    /// </summary>
    public class DorsaRexComponent : GH_Component
    {
        /// <summary>
        /// Rebuilt on every Set call; only the latest hull is kept.
        /// </summary>
        private DisplacementHull hull;
        /// <summary>
        /// Per-point divisors for ShapeDistance, read from Ranges.txt on each solve; null when that
        /// file is absent, which turns normalisation off.
        /// </summary>
        private List<double> maxPtRanges;
        /// <summary>
        /// Candidate pool with one list per sampled dimension (10, matching LB/UB), not one list
        /// per model; drawn from by RandomHyperCube and persisted with SaveObj.
        /// </summary>
        private List<List<double>> HyperParameterList;
        private List<List<double>> HyperParameterBase;
        private List<Brep> Breplist;
        private List<int> SizeList;
        private List<NurbsCurve> crvlist;
        /// <summary>
        /// The output lists stay null until the first solve, which is how SolveInstance recognises
        /// a first run.
        /// </summary>
        private List<Point3d> ptlist;
        /// <summary>
        /// One generator shared by all sampling, so draws differ across solves.
        /// </summary>
        private readonly Random rand = new Random();
        /// <summary>
        /// Full hull parameter list in the 23-entry layout read by SetParams; sampled values
        /// overwrite only indices 0-8 and 20.
        /// </summary>
        private List<double> parameters = new List<double>();
        /// <summary>
        /// Capacity only, no elements: Initilize must fill both lists before SelectOperatorsG1
        /// indexes into them.
        /// </summary>
        private List<int> m_OperatorName = new List<int>(36);
        private List<double> m_ParaValues = new List<double>(27);
        /// <summary>
        /// 0 means no chine operator, 1 sets operator 13 and 2 sets operator 14; derived from
        /// parameters 16 and 15 in SetParams.
        /// </summary>
        private int m_RADIO_CHINE;
        private double VAL_CUR_KEEL = 0;
        private double VAL_CUR_S1_UC = 0;
        private double VAL_CUR_S1_LC = 0;
        private double VAL_CUR_S2_UC = 0;
        private double VAL_CUR_S2_LC = 0;
        private double VAL_CUR_S3_UC = 0;
        private double VAL_CUR_S3_LC = 0;
        /// <summary>
        /// These defaults are the same numbers SelectOperatorsG1 compares against: an operator is
        /// enabled only when its value is positive and differs from them. Reset restores them.
        /// </summary>
        private double VAL_ENT_ELONG = 8;
        private double VAL_MID_ELONG = 8;
        private double VAL_RN_ELONG = 4;
        private double VAL_ENT_WIDE = 3.0;
        private double VAL_MID_WIDE = 3.2;
        private double VAL_RN_WIDE = 2.2;
        private double VAL_ENT_DEEP = 3.3;
        private double VAL_MID_DEEP = 3.2;
        private double VAL_RN_DEEP = 2;
        private double VAL_KEEL_THICK = 0;
        private double VAL_BOW_ANG = 50;
        private double VAL_ENT_ANG = 30;
        private double VAL_SHEAR_ANG = 0;
        private double VAL_CHINE_PS_S1 = 2;
        private double VAL_CHINE_PS_S2 = 2;
        private double VAL_CHINE_PS_S3 = 1.5;
        private double VAL_THICK_S1 = 0.19;
        private double VAL_THICK_S2 = 0.15;
        private double VAL_THICK_S3 = 0;
        private double VAL_BOW_VET_LEN = 0;




        public DorsaRexComponent()
          : base("DorsaRex", "MYGH",
              "Description",
              "SCAD", "PrilaVex")
        {
        }


        /// <summary>
        /// Every input is optional; which ones are supplied, and their values, select the mode in
        /// SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // A hull build needs at least 23 entries here, since SetParams reads up to index 22.
            pManager.AddNumberParameter("Shape Optimizer", "Params", "S", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Manual", "Manuel", "M", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Generate", "Gen", " ", GH_ParamAccess.item);
            // Number of candidates drawn per data-set step; below 1, Generate makes a single
            // random hull instead.
            pManager.AddIntegerParameter("Size", "Size", " ", GH_ParamAccess.item);
            // Read only when Generate and Size are both supplied; without it the data set grows to
            // one row.
            pManager.AddIntegerParameter("MaxDataSize", "Max Size", "Max Dataset Size", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        /// <summary>
        /// Outputs 0-3 come from the persisted output fields; output 4 is the data row count of the
        /// control point CSV.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("p", "p", "p", GH_ParamAccess.list);
            pManager.AddIntegerParameter("pL", "pL", "pL", GH_ParamAccess.list);
            pManager.AddCurveParameter("c", "c", "c", GH_ParamAccess.list);
            pManager.AddBrepParameter("B", "B", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("DataSetSize", "DataSize", "DatasetSize", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Define Variables  
            parameters = new List<double>();
            // Recreated empty on every solve; each Set path refills them through Initilize.
            m_OperatorName = new List<int>(36);
            m_ParaValues = new List<double>(27);
            // Grid resolution of the hyperparameter pool at level 0.
            int division = 1000;
            int level = 0;
            // Stays 1 when MaxDataSize is not supplied, so the loop stops once the file holds one
            // data row.
            int MaxDatasetSize = 1;
            int dataSetSize = 0;
            bool draw = false;

            maxPtRanges = ReadRanges("C://MYModels//Ranges.txt");

            // First solve only: allocate the outputs and let the parameter-only mode draw once.
            if (ptlist == null)
            {
                ptlist = new List<Point3d>();
                crvlist = new List<NurbsCurve>();
                Breplist = new List<Brep>();
                SizeList = new List<int>();
                draw = true;
            }

            // Bounds of the 10 sampled dimensions: parameters 0-8 and the entry angle (parameter
            // 20), in the order SwapParameters copies them.
            List<double> LB = new List<double>() { 5, 4, 2, 5, 5.4, 3.4, 2.3, 2.2, 1.7, 30 };
            List<double> UB = new List<double>() { 8.0, 10.0, 6.0, 7.0, 7.4, 5.4, 4.3, 4.2, 3.0, 90 };

            bool GrP1 = false; bool GrP2 = false;

            int Size = 0;
            string path_cp = "C://MYModels//HyperTraindataCP.csv";
            string path_param = "C://MYModels//HyperTraindataParam.csv";
            string path_obj = "C://MYModels//HyperObj.txt";
            List<List<double>> divisions = new List<List<double>>();
            List<List<Point3d>> loadedModelsCP = new List<List<Point3d>>();

            // Modes are tried in order, and later conditions rely on earlier ones failing.
            // Reaching the last branch means parameters were supplied, Generate is true and Size
            // is at least 1.
            if (!DA.GetDataList(0, parameters))
            {
                Reset();
                // After Reset every VAL_ field equals its threshold, so SelectOperatorsG1 enables
                // no value-based operator.
                Set(ref crvlist, ref ptlist, ref SizeList, ref Breplist, true);
            }
            else if (DA.GetData(1, ref GrP2) && GrP2)
            {
                // Manual mode builds straight from the input list.
                Set(parameters, ref crvlist, ref ptlist, ref SizeList, ref Breplist, true);
            }
            else if (DA.GetDataList(0, parameters) && (!DA.GetData(2, ref GrP1) || !GrP1))
            {
                // Parameters without Generate draw only on the first solve; afterwards the outputs
                // repeat the stored hull.
                if (draw) Set(parameters, ref crvlist, ref ptlist, ref SizeList, ref Breplist, true);
            }
            else if (DA.GetData(2, ref GrP1) && GrP1 && (!DA.GetData(3, ref Size) || Size < 1))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "This method generate Random model. Set sample size to save and generate multiple new models");
                // One random sample; its 10 values overwrite parameters 0-8 and 20, and the other
                // inputs stay as given.
                divisions = Generator(rand, LB, UB, 1);
                SwapParameters(divisions[0]);
                Set(parameters, ref crvlist, ref ptlist, ref SizeList, ref Breplist, true);
            }
            else if (DA.GetData(2, ref GrP1) && DA.GetData(3, ref Size))
            {

                // If MaxDataSize is absent, MaxDatasetSize keeps its default of 1.
                DA.GetData(4, ref MaxDatasetSize);
                // dataSetSize starts at the number of rows already stored, so the loop adds only
                // MaxDatasetSize minus that many models.
                loadedModelsCP = ReadControlPointFile(path_cp, out dataSetSize);

                // The first data-set run builds the level-0 pool; later runs resume from the saved
                // pool and level.
                if (File.Exists(path_obj) == false)
                {
                    HyperParameterList = GenerateHyperParameter(LB, UB, division, level);
                    writeLevel(path_obj, level);
                }
                else
                {
                    HyperParameterList = LoadObj(path_obj);
                    level=readLevel(path_obj);
                }

                while (dataSetSize < MaxDatasetSize)
                {
                    // Pool exhausted, judged by dimension 0: move to the next level, whose values
                    // are the midpoints between all values of earlier levels.
                    if (HyperParameterList[0].Count == 0)
                    {
                        level=readLevel(path_obj);
                        level++;
                        HyperParameterList = GenerateHyperParameter(LB, UB, division, level);
                        writeLevel(path_obj, level);
                    }

                    List<List<Point3d>> curvePointLists = new List<List<Point3d>>();
                    List<Point3d> curvePoints = new List<Point3d>();
                    int selectedInd = 0;

                    // Size candidates, or all remaining ones if the pool holds no more; each row
                    // is one 10-value candidate.
                    divisions = Generator(rand, LB, UB, Size, division);

                    // Builds each candidate hull without drawing and collects its control points
                    // in candidate order, so indices match divisions.
                    Set(divisions, ref curvePointLists);


                    // With no stored model every candidate has energy 0, so the first pick is
                    // random instead.
                    if (dataSetSize == 0)
                    {
                        selectedInd = rand.Next(curvePointLists.Count);
                        curvePoints = curvePointLists[selectedInd];
                    }
                    else
                        curvePoints = EnergyMin(curvePointLists, loadedModelsCP, maxPtRanges, out selectedInd);


                    // Both files get a row for the same model; each row number is that file's
                    // existing row count plus one.
                    WriteControlPointFile(path_cp, curvePoints);
                    WriteParameterFile(path_param, divisions[selectedInd]);

                    //Remove the selected element of the divisions
                    divisions.RemoveAt(selectedInd);

                    
                    //Append the unused hyperparameters back into the HyperParameterList
                    for (int i = 0; i < HyperParameterList.Count; i++)
                    {
                        // divisions is candidate-major and the pool is dimension-major, so value i
                        // of each leftover candidate returns to pool list i.
                        for (int j = 0; j < divisions.Count; j++)
                            HyperParameterList[i].Add(divisions[j][i]);
                    }
                    // Saved every iteration, so an interrupted run resumes with the current pool.
                    SaveObj(HyperParameterList, path_obj);
                    
                    // Added so the next EnergyMin call also avoids the model just stored.
                    loadedModelsCP.Add(curvePoints);
                    dataSetSize += 1;
                    // Collect, wait for finalizers, then collect again, so objects finalized in
                    // between are reclaimed before the next batch of hulls.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
            // Recounts the rows on disk for output 4; this runs in every mode.
            loadedModelsCP = ReadControlPointFile(path_cp, out dataSetSize);
            DA.SetDataList(0, ptlist);
            DA.SetDataList(1, SizeList);
            DA.SetDataList(2, crvlist);
            DA.SetDataList(3, Breplist);
            DA.SetData(4, dataSetSize);
        }



        /// <summary>
        /// Picks the candidate whose energy is lowest, where energy sums the reciprocals of its
        /// shape distances, so the lowest energy is the candidate farthest from the stored models.
        /// NewModels must not be empty.
        /// </summary>
        public static List<Point3d> EnergyMin(List<List<Point3d>> NewModels, List<List<Point3d>> ExistingModels, List<double> Ranges, out int selectedInd)
        {
            selectedInd = 0;
            double minEnergy = double.MaxValue;

            for (int i = 0; i < NewModels.Count; i++)
            {
                double energy = ComputeEnergy(NewModels[i], ExistingModels, Ranges);
                // Strict comparison keeps the earliest candidate on ties.
                if (energy < minEnergy)
                {
                    minEnergy = energy;
                    selectedInd = i;
                }
            }

            return NewModels[selectedInd];
        }

        /// <summary>
        /// Returns the sum of 1 / ShapeDistance over every entry of ExistingModels. With no existing
        /// models the result is 0. A distance of 0 gives positive infinity under double division,
        /// not an exception.
        /// </summary>
        public static double ComputeEnergy(List<Point3d> SelectedModel, List<List<Point3d>> ExistingModels, List<double> Ranges)
        {
            double energy = 0;
            for (int i = 0; i < ExistingModels.Count; i++)
            {
                double shapeDistance = ShapeDistance(SelectedModel, ExistingModels[i], Ranges);
                // E.g. distances 2 and 4 give 0.5 + 0.25 = 0.75, so models lying closer raise the
                // energy more.
                shapeDistance = 1 / shapeDistance;
                energy += shapeDistance;
            }
            return energy;
        }

        /// <summary>
        /// Sums squared point-to-point distances over matching indices, each divided by Ranges[i]
        /// when ranges were loaded. E.g. distances 1 and 2 with ranges 2 and 4 give 1/2 + 4/4 =
        /// 1.5. The loop runs over ExistingModel, so SelectedModel and Ranges must hold at least as
        /// many entries.
        /// </summary>
        public static double ShapeDistance(List<Point3d> SelectedModel, List<Point3d> ExistingModel, List<double> Ranges)
        {
            double ShapeDist = 0;

            bool norm = Ranges != null;

            for (int i = 0; i < ExistingModel.Count; i++)
            {
                double val = Math.Pow(SelectedModel[i].DistanceTo(ExistingModel[i]), 2);
                if (norm) val /= Ranges[i];
                ShapeDist += val;
            }

            return ShapeDist;
        }

        /// <summary>
        /// Stores the pool refinement level in a companion file whose name ChangeFileName derives
        /// from path.
        /// </summary>
        private void writeLevel(string path, int level)
        {
            string pathLevel = path.ChangeFileName("level", "txt");
            File.WriteAllText(pathLevel, level.ToString());
        }
        /// <summary>
        /// Reads the level back from the first line of that file; throws if the file is missing,
        /// empty or not an integer.
        /// </summary>
        private int readLevel(string path)
        {
            string pathLevel = path.ChangeFileName("level", "txt");

            string levelString = File.ReadAllLines(pathLevel)[0];
            int level = Convert.ToInt32(levelString);
            return level;
        }

        /// <summary>
        /// Appends one model as a row: the row number, then X, Y, Z of each control point in
        /// invariant culture. The header is written only when the file is new. It covers 2 bowline
        /// points plus 3 parts × 5 lines × 4 points, which is 62 points or 186 coordinate columns,
        /// and ends in an Output column that data rows leave unfilled.
        /// </summary>
        private void WriteControlPointFile(string path, List<Point3d> CurvePoints)
        {
            //Writing Header
            if (!File.Exists(path))
            {
                File.AppendAllText(path, "Model#,");

                List<string> Part = new List<string> { "E", "M", "R" };
                List<string> Axis = new List<string> { "X", "Y", "Z" };
                List<string> HLine = new List<string> { "E_Bowline", "DeckLine", "KeelLine", "FeatureLine", "Station_1", "Station_2" };

                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < Axis.Count; k++)
                        File.AppendAllText(path, HLine[0] + "_P" + j + "_" + Axis[k] + ",");
                }

                for (int i = 0; i < Part.Count; i++)
                {
                    for (int j = 1; j < HLine.Count; j++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            for (int l = 0; l < Axis.Count; l++)
                                File.AppendAllText(path, Part[i] + "_" + HLine[j] + "_P" + k + "_" + Axis[l] + ",");
                        }
                    }
                }
                File.AppendAllText(path, "Output\n");
            }

            // Reads the whole file only to count existing rows for the new row number.
            List<List<Point3d>> existingCurvePoints = ReadControlPointFile(path, out int val);
            int k1 = existingCurvePoints.Count;
            File.AppendAllText(path, (k1 + 1).ToString() + ",");

            for (int i = 0; i < CurvePoints.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // No comma follows the last coordinate, so the row splits into exactly 1 + 3 ×
                    // points fields for ReadControlPointFile.
                    if (i == CurvePoints.Count - 1 && j == 2)
                        File.AppendAllText(path, CurvePoints[i][j].ToString(CultureInfo.InvariantCulture));
                    else
                        File.AppendAllText(path, CurvePoints[i][j].ToString(CultureInfo.InvariantCulture) + ",");
                }
            }
            File.AppendAllText(path, "\n");
        }

        /// <summary>
        /// Appends the 10 sampled values using the same scheme: a header on creation, then the row
        /// number and the values. Parameters must hold at least 10 entries.
        /// </summary>
        private void WriteParameterFile(string path, List<double> Parameters)
        {
            List<string> ParameterHeaders = new List<string>
            {
            "Le", "Lm", "Lr", "Be", "Bm", "Br", "De", "Dm", "Dr", "Ea"
            };
            List<List<double>> loadedParameters = new List<List<double>>();

            if (!File.Exists(path))
            {
                File.AppendAllText(path, "Model#,");

                for (int i = 0; i < ParameterHeaders.Count; i++)
                    File.AppendAllText(path, ParameterHeaders[i] + ",");
                File.AppendAllText(path, "Output\n");
            }

            // Only the row count is used here.
            loadedParameters = ReadParameterFile(path);
            int k1 = loadedParameters.Count;
            File.AppendAllText(path, (k1 + 1).ToString() + ",");

            for (int i = 0; i < ParameterHeaders.Count; i++)
            {
                // The trailing comma is dropped after the last value when Parameters has exactly
                // 10 entries.
                if (i == Parameters.Count - 1)
                    File.AppendAllText(path, Parameters[i].ToString(CultureInfo.InvariantCulture));
                else
                    File.AppendAllText(path, Parameters[i].ToString(CultureInfo.InvariantCulture) + ",");
            }
            File.AppendAllText(path, "\n");
        }

        /// <summary>
        /// Parses each data row after the header into points, reading column triplets from column
        /// 1. E.g. "3,1,2,3,4,5,6" gives (1,2,3) and (4,5,6). size is the number of data rows, or 0
        /// when the file is missing.
        /// </summary>
        private List<List<Point3d>> ReadControlPointFile(string path, out int size)
        {
            size = 0;
            if (!File.Exists(path))
                return new List<List<Point3d>>();
            else
            {
                List<List<Point3d>> CurvePoints = new List<List<Point3d>>();
                List<string> cPoint = File.ReadAllLines(path).ToList();

                for (int i = 1; i < cPoint.Count; i++)
                {
                    List<Point3d> loadedPoints = new List<Point3d>();
                    string[] partitions = cPoint[i].Split(new string[] { "," }, StringSplitOptions.None);

                    for (int j = 1; j < partitions.Length - 2; j += 3)
                    {
                        loadedPoints.Add(new Point3d(
                        Convert.ToDouble(partitions[j], CultureInfo.InvariantCulture),
                        Convert.ToDouble(partitions[j + 1], CultureInfo.InvariantCulture),
                        Convert.ToDouble(partitions[j + 2], CultureInfo.InvariantCulture)));
                    }
                    CurvePoints.Add(loadedPoints);
                }
                size = cPoint.Count - 1;
                return CurvePoints;
            }
        }

        /// <summary>
        /// Parses the data rows of the parameter CSV; it has no missing-file check, and
        /// WriteParameterFile creates the file before calling it.
        /// </summary>
        private List<List<double>> ReadParameterFile(string path)
        {
            List<List<double>> parameters = new List<List<double>>();

            List<string> param = File.ReadAllLines(path).ToList();

            for (int i = 1; i < param.Count; i++)
            {
                List<double> loadedParams = new List<double>();
                string[] partitions = param[i].Split(new string[] { "," }, StringSplitOptions.None);

                for (int j = 1; j < partitions.Length - 2; j++)
                {
                    loadedParams.Add(Convert.ToDouble(partitions[j], CultureInfo.InvariantCulture));
                }
                parameters.Add(loadedParams);
            }
            return parameters;
        }

        /// <summary>
        /// One number per line, parsed with the current culture; returns null when the file does
        /// not exist, which ShapeDistance treats as no normalisation.
        /// </summary>
        private static List<double> ReadRanges(string path)
        {
            if (File.Exists(path))
            {
                List<double> Ranges = new List<double>();
                List<string> ranges = File.ReadAllLines(path).ToList();

                for (int i = 0; i < ranges.Count; i++)
                {
                    Ranges.Add(Convert.ToDouble(ranges[i]));
                }
                return Ranges;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copies obj by a DataContractSerializer round trip through memory, so T must be
        /// serializable by that serializer.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");

            var ser = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                ser.WriteObject(ms, obj);
                ms.Position = 0;
                return (T)ser.ReadObject(ms);
            }
        }

        /// <summary>
        /// Replaces the pool file with the DataContractSerializer XML form of the per-dimension
        /// lists.
        /// </summary>
        public static void SaveObj(List<List<double>> hyperparams, string path)
        {
            File.Delete(path);
            var serializer = new DataContractSerializer(typeof(List<List<double>>));
            using (FileStream fs = new FileStream(path, FileMode.Create,
                                          FileAccess.Write))
            {
                serializer.WriteObject(fs, hyperparams);
            }
        }

        /// <summary>
        /// Reads back the structure SaveObj wrote; throws if the file is absent.
        /// </summary>
        public static List<List<double>> LoadObj(string path)
        {
            var serializer = new DataContractSerializer(typeof(List<List<double>>));
            using (FileStream fs = new FileStream(path, FileMode.Open,
                                          FileAccess.Read))
            {
                // Deserialize the object and cast it to your List
                List<List<double>> list = (List<List<double>>)serializer.ReadObject(fs);

                return list;
            }
        }

        #region Set for GUnit
        /// <summary>
        /// For each VAL_ field that is positive and not equal to its default, marks an operator and
        /// copies the value; a field at its default leaves both lists untouched. Operator indices
        /// jump from 14 to 21 for the LIST2 group while value indices continue at 13, so the two
        /// lists are not parallel there.
        /// </summary>
        private void SelectOperatorsG1(ref List<int> OperatorName, ref List<double> ParaValues)
        {
            // LIST0
            if (VAL_ENT_ELONG > 0 && (VAL_ENT_ELONG > 8 || VAL_ENT_ELONG < 8))
            {
                OperatorName[0] = 1;
                ParaValues[0] = VAL_ENT_ELONG;
            }
            if (VAL_MID_ELONG > 0 && (VAL_MID_ELONG > 8 || VAL_MID_ELONG < 8))
            {
                OperatorName[1] = 1;
                ParaValues[1] = VAL_MID_ELONG;
            }
            if (VAL_RN_ELONG > 0 && (VAL_RN_ELONG > 4 || VAL_RN_ELONG < 4))
            {
                OperatorName[2] = 1;
                ParaValues[2] = VAL_RN_ELONG;
            }
            if (VAL_ENT_WIDE > 0 && (VAL_ENT_WIDE > 3 || VAL_ENT_WIDE < 3))
            {
                OperatorName[3] = 1;
                ParaValues[3] = VAL_ENT_WIDE;
            }
            if (VAL_MID_WIDE > 0 && (VAL_MID_WIDE > 3.2 || VAL_MID_WIDE < 3.2))
            {
                OperatorName[4] = 1;
                ParaValues[4] = VAL_MID_WIDE;
            }
            if (VAL_RN_WIDE > 0 && (VAL_RN_WIDE > 2.2 || VAL_RN_WIDE < 2.2))
            {
                OperatorName[5] = 1;
                ParaValues[5] = VAL_RN_WIDE;
            }
            if (VAL_ENT_DEEP > 0 && (VAL_ENT_DEEP > 3.3 || VAL_ENT_DEEP < 3.3))
            {
                OperatorName[6] = 1;
                ParaValues[6] = VAL_ENT_DEEP;
            }
            if (VAL_MID_DEEP > 0 && (VAL_MID_DEEP > 3.2 || VAL_MID_DEEP < 3.2))
            {
                OperatorName[7] = 1;
                ParaValues[7] = VAL_MID_DEEP;
            }
            if (VAL_RN_DEEP > 0 && (VAL_RN_DEEP > 2 || VAL_RN_DEEP < 2))
            {
                OperatorName[8] = 1;
                ParaValues[8] = VAL_RN_DEEP;
            }

            // LIST1
            if (VAL_KEEL_THICK > 0)
            {
                // Keel thickness and shear angle default to 0, so any positive value enables them.
                OperatorName[9] = 1;
                ParaValues[9] = VAL_KEEL_THICK;
            }
            if (VAL_BOW_ANG > 0 && (VAL_BOW_ANG > 50 || VAL_BOW_ANG < 50))
            {
                OperatorName[10] = 1;
                ParaValues[10] = VAL_BOW_ANG;
            }
            if (VAL_ENT_ANG > 0 && (VAL_ENT_ANG > 30 || VAL_ENT_ANG < 30))
            {
                OperatorName[11] = 1;
                ParaValues[11] = VAL_ENT_ANG;
            }
            if (VAL_SHEAR_ANG > 0)
            {
                OperatorName[12] = 1;
                ParaValues[12] = VAL_SHEAR_ANG;
            }
            // The chine shape is chosen by this flag alone; no value slot is written.
            if (m_RADIO_CHINE == 1)
                OperatorName[13] = 1;
            if (m_RADIO_CHINE == 2)
                OperatorName[14] = 1;

            // LIST2
            if (VAL_CHINE_PS_S1 > 0 && (VAL_CHINE_PS_S1 > 2 || VAL_CHINE_PS_S1 < 2))
            {
                OperatorName[21] = 1;
                ParaValues[13] = VAL_CHINE_PS_S1;
            }
            if (VAL_CHINE_PS_S2 > 0 && (VAL_CHINE_PS_S2 > 2 || VAL_CHINE_PS_S2 < 2))
            {
                OperatorName[22] = 1;
                ParaValues[14] = VAL_CHINE_PS_S2;
            }
            if (VAL_CHINE_PS_S3 > 0 && (VAL_CHINE_PS_S3 > 1.5 || VAL_CHINE_PS_S3 < 1.5))
            {
                OperatorName[23] = 1;
                ParaValues[15] = VAL_CHINE_PS_S3;
            }
            if (VAL_BOW_VET_LEN > 0)
            {
                OperatorName[24] = 1;
                ParaValues[16] = VAL_BOW_VET_LEN;
            }
            if (VAL_THICK_S1 > 0 && (VAL_THICK_S1 > 0.19 || VAL_THICK_S1 < 0.19))
            {
                OperatorName[25] = 1;
                ParaValues[17] = VAL_THICK_S1;
            }
            if (VAL_THICK_S2 > 0 && (VAL_THICK_S2 > 0.15 || VAL_THICK_S2 < 0.15))
            {
                OperatorName[26] = 1;
                ParaValues[18] = VAL_THICK_S2;
            }
            if (VAL_THICK_S3 > 0)
            {
                OperatorName[27] = 1;
                ParaValues[19] = VAL_THICK_S3;
            }
        }

        /// <summary>
        /// Replaces both lists with 36 and 27 zeros, the sizes SelectOperatorsG1 indexes into.
        /// </summary>
        private void Initilize()
        {
            m_OperatorName = new List<int>(36);
            m_ParaValues = new List<double>(27);
            for (int i = 0; i < 36; i++)
            {
                m_OperatorName.Add(0);
            }
            for (int i = 0; i < 27; i++)
            {
                m_ParaValues.Add(0);
            }
        }

        /// <summary>
        /// Copies a sampled row into parameters: values 0-8 go to the same indices and value 9 goes
        /// to index 20. parameters must already hold at least 21 entries, here taken from input 0.
        /// </summary>
        private void SwapParameters(List<double> genparams)
        {
            int k = 0;
            for (int i = 0; i < 9; i++)
            {
                parameters[i] = genparams[i];
                k = i;
            }
            // k is 8 after the loop, so genparams[k + 1] is the tenth value.
            if (genparams.Count > 9)
                parameters[20] = genparams[k + 1];
        }

        /// <summary>
        /// Maps the 23-entry list onto the VAL_ fields. Indices 0-14 feed the elongation, width,
        /// depth, chine and thickness fields, 15 and 16 are the chine flags, and 18-22 feed keel,
        /// angles and bow length. Throws if the list is shorter than 23.
        /// </summary>
        private void SetParams(List<double> parameters)
        {
            Initilize();

            VAL_ENT_ELONG = parameters[0];
            VAL_MID_ELONG = parameters[1];
            VAL_RN_ELONG = parameters[2];
            VAL_ENT_WIDE = parameters[3];
            VAL_MID_WIDE = parameters[4];
            VAL_RN_WIDE = parameters[5];
            VAL_ENT_DEEP = parameters[6];
            VAL_MID_DEEP = parameters[7];
            VAL_RN_DEEP = parameters[8];
            VAL_CHINE_PS_S1 = parameters[9];
            VAL_CHINE_PS_S2 = parameters[10];
            VAL_CHINE_PS_S3 = parameters[11];
            VAL_THICK_S1 = parameters[12];
            VAL_THICK_S2 = parameters[13];
            VAL_THICK_S3 = parameters[14];

            m_RADIO_CHINE = 0;
            double flat_chine = parameters[15];
            double round_chine = parameters[16];

            double skeg = parameters[17];
            // The flat flag is checked last, so when both flags equal 1 it wins with value 2.
            if (round_chine == 1)
                m_RADIO_CHINE = 1;
            if (flat_chine == 1)
                m_RADIO_CHINE = 2;
            VAL_KEEL_THICK = parameters[18];
            VAL_BOW_ANG = parameters[19];
            VAL_ENT_ANG = parameters[20];
            VAL_SHEAR_ANG = parameters[21];
            VAL_BOW_VET_LEN = parameters[22];
        }

        /// <summary>
        /// Builds one hull, drawn or not, into the output lists. It always reads the field
        /// parameters; parameterList is read only when genparam is true, to overwrite the sampled
        /// slots first.
        /// </summary>
        private void Set(List<double> parameterList, ref List<NurbsCurve> crvlist, ref List<Point3d> ptlist, ref List<int> SizeList, ref List<Brep> Breplist, bool draw = true, bool genparam = false)
        {
            if (genparam)
                SwapParameters(parameterList);

            SetParams(parameters);
            SelectOperatorsG1(ref m_OperatorName, ref m_ParaValues);

            // define object
            hull = new DisplacementHull(m_ParaValues, m_OperatorName);
            // run code
            crvlist = hull.RunMyCode(ref ptlist, ref SizeList, ref Breplist, draw);
        }

        /// <summary>
        /// Builds one undrawn hull per candidate row and appends its control points to ptlists.
        /// Each iteration leaves the VAL_ fields and parameters holding that candidate, so
        /// afterwards they reflect the last row.
        /// </summary>
        private void Set(List<List<double>> parameterList, ref List<List<Point3d>> ptlists)
        {
            for (int i = 0; i < parameterList.Count; i++)
            {
                List<Brep> Breplist = new List<Brep>();
                List<Point3d> ptlist = new List<Point3d>();
                List<NurbsCurve> crvlist = new List<NurbsCurve>();
                List<int> SizeList = new List<int>();

                SwapParameters(parameterList[i]);
                SetParams(parameters);
                SelectOperatorsG1(ref m_OperatorName, ref m_ParaValues);

                // define object
                hull = new DisplacementHull(m_ParaValues, m_OperatorName);
                // run code
                crvlist = hull.RunMyCode(ref ptlist, ref SizeList, ref Breplist, false);
                ptlists.Add(ptlist);
            }
        }

        /// <summary>
        /// Builds a hull from the current VAL_ fields without reading parameters; after Reset these
        /// are the defaults.
        /// </summary>
        private void Set(ref List<NurbsCurve> crvlist, ref List<Point3d> ptlist, ref List<int> SizeList, ref List<Brep> Breplist, bool draw = true)
        {

            Initilize();
            SelectOperatorsG1(ref m_OperatorName, ref m_ParaValues);
            // define object
            hull = new DisplacementHull(m_ParaValues, m_OperatorName);
            // run code
            crvlist = hull.RunMyCode(ref ptlist, ref SizeList, ref Breplist, draw);
        }

        /// <summary>
        /// Packs the VAL_ fields back into the SetParams layout, with 0 for both chine flags and
        /// slot 17, plus a trailing 24th 0.
        /// </summary>
        private void SetParameters()
        {
            Initilize();
            parameters = new double[23]
            {
            VAL_ENT_ELONG, VAL_MID_ELONG, VAL_RN_ELONG,
            VAL_ENT_WIDE, VAL_MID_WIDE, VAL_RN_WIDE,
            VAL_ENT_DEEP, VAL_MID_DEEP, VAL_RN_DEEP,
            VAL_CHINE_PS_S1, VAL_CHINE_PS_S2, VAL_CHINE_PS_S3,
            VAL_THICK_S1, VAL_THICK_S2, VAL_THICK_S3,
            0,0,0,
            VAL_KEEL_THICK, VAL_BOW_ANG, VAL_ENT_ANG, VAL_SHEAR_ANG,
            VAL_BOW_VET_LEN
            }.ToList();
            parameters.Add(0);
        }

        /// <summary>
        /// Restores every VAL_ field to its initial value; m_RADIO_CHINE is left as it is.
        /// </summary>
        private void Reset()
        {
            VAL_CUR_KEEL = 0;
            VAL_CUR_S1_UC = 0;
            VAL_CUR_S1_LC = 0;
            VAL_CUR_S2_UC = 0;
            VAL_CUR_S2_LC = 0;
            VAL_CUR_S3_UC = 0;
            VAL_CUR_S3_LC = 0;
            VAL_ENT_ELONG = 8;
            VAL_MID_ELONG = 8;
            VAL_RN_ELONG = 4;
            VAL_ENT_WIDE = 3.0;
            VAL_MID_WIDE = 3.2;
            VAL_RN_WIDE = 2.2;
            VAL_ENT_DEEP = 3.3;
            VAL_MID_DEEP = 3.2;
            VAL_RN_DEEP = 2;
            VAL_KEEL_THICK = 0;
            VAL_BOW_ANG = 50;
            VAL_ENT_ANG = 30;
            VAL_SHEAR_ANG = 0;
            VAL_CHINE_PS_S1 = 2;
            VAL_CHINE_PS_S2 = 2;
            VAL_CHINE_PS_S3 = 1.5;
            VAL_THICK_S1 = 0.19;
            VAL_THICK_S2 = 0.15;
            VAL_THICK_S3 = 0;
            VAL_BOW_VET_LEN = 0;
        }
        #endregion

        #region GeneratorFunctions

        /// <summary>
        /// Draws sample_size rows of LB.Count values, taking value i from rand.NextDouble between
        /// LB[i] and UB[i].
        /// </summary>
        private List<List<double>> Generator(Random rand, List<double> LB, List<double> UB, int sample_size)
        {
            List<List<double>> parameters = new List<List<double>>();

            for (int k = 0; k < sample_size; k++)
            {
                List<double> parameter = new List<double>();

                for (int i = 0; i < LB.Count; i++)
                {
                    parameter.Add(rand.NextDouble(LB[i], UB[i]));
                }
                parameters.Add(parameter);
            }
            return parameters;
        }

        /// <summary>
        /// Takes the smaller of sample_size and the pool size (read from dimension 0) via
        /// RandomHyperCube, which receives the pool by reference.
        /// </summary>
        private List<List<double>> Generator(Random rand, List<double> LB, List<double> UB, int sample_size, int division)
        {
            List<List<double>> parameters = new List<List<double>>();
            if(sample_size < HyperParameterList[0].Count)
                parameters = rand.RandomHyperCube(ref HyperParameterList, sample_size);
            else
                parameters = rand.RandomHyperCube(ref HyperParameterList, HyperParameterList[0].Count);

            return parameters;
        }
        /// <summary>
        /// Builds one grid per dimension. Level 0 gives division + 1 evenly spaced values from LB
        /// to UB inclusive: with LB 5, UB 8 and division 1000 that is 5, 5.003, ..., 8. Level L ≥ 1
        /// gives division·2^(L−1) values offset by half their own spacing. Level 1 is 5.0015,
        /// 5.0045, ..., 7.9985, the midpoints of level 0; level 2 is 5.00075 + j·0.0015, the
        /// midpoints of levels 0 and 1 together.
        /// </summary>
        private List<List<double>> GenerateHyperParameter(List<double> LB, List<double> UB, int division, int level = 0)
        {
            List<List<double>> parameters = new List<List<double>>();
            for (int i = 0; i < LB.Count; i++)
            {
                double frac = UB[i] - LB[i];
                List<double> dividedList = new List<double>();
                if (level == 0)
                {
                    for (int j = 0; j < division + 1; j++)
                        dividedList.Add(LB[i] + frac * j / division);
                }
                else
                {
                    for (int j = 0; j < division * Math.Pow(2, level - 1); j++)
                        dividedList.Add(LB[i] + frac / (Math.Pow(2, level) * division) + frac * j / (Math.Pow(2, level - 1) * division));
                }
                parameters.Add(dividedList);

            }
            return parameters;
        }
        #endregion

        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Fixed identifier Grasshopper uses to find this component in saved definitions; changing
        /// it breaks existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CCD4AC64-4570-45A9-9E46-16765C291390");
    }
}
