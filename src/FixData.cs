/*
 * Rewrites a control-point CSV dataset into a sibling file whose name gains "_new", moving the
 * points at positions 20 and 21 of every row to the front. SolveInstance reads the source rows
 * with ReadControlPointFile and checks how many rows the target already holds. It then passes each
 * row through ChangeOrder before WriteControlPointFile appends it with a 1-based model number. The
 * reader and writer share one CSV layout: a header line, then per row a model number followed by
 * the X, Y and Z of each point, all written and parsed with the invariant culture so the decimal
 * point does not depend on the locale.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Linq;

namespace DorsaRex
{
    /// <summary>
    /// Takes one Path input and registers no outputs, so its only effect is the file it writes.
    /// </summary>
    public class FixData : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the FixData class.
        /// </summary>
        public FixData()
          : base("FixData", "Nickname",
              "Description",
              "SCAD", "PrilaVex")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "Path", "Path", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<List<Point3d>> CPtAll = new List<List<Point3d>>();
            List<List<Point3d>> CPtAll2 = new List<List<Point3d>>();

            // n and n2 receive the row counts of the source and target files; n2 stays 0 when the
            // target is missing.
            int n = 0;
            int n2 = 0;

            string path = "";
            DA.GetData(0, ref path);
            // "_new" goes between the file name and its extension, if it has one. For example
            // "data.csv" becomes "data_new.csv".
            string pathNew = Path.ChangeExtension(path, null) + "_new";
            var ext = Path.GetExtension(path);
            string newPath = pathNew + ext;


            // A missing source gives an empty list and n = 0, so the loop below writes nothing.
            CPtAll = ReadControlPointFile(path, out n);
            if (File.Exists(newPath))
                CPtAll2 = ReadControlPointFile(newPath, out n2);

            // Rows are appended when the target is missing or empty (n2 is 0), or when it already
            // holds more rows than the source; if it holds between 1 and n rows nothing is
            // written. Row i of the source is numbered i + 1 in the target.
            for (int i = 0; i < n; i++)
            {
                if(n<n2)
                    WriteControlPointFile(newPath, ChangeOrder(CPtAll[i]), i + 1);
                if(n2==0)
                    WriteControlPointFile(newPath, ChangeOrder(CPtAll[i]), i + 1);
            }
        }

        /// <summary>
        /// Requires at least 22 points, since indices 20 and 21 are read and removed. The count is
        /// unchanged: p0..p23 becomes p20, p21, p0..p19, p22, p23.
        /// </summary>
        private List<Point3d> ChangeOrder(List<Point3d> Pts)
        {
            var remainingPts = new List<Point3d>(Pts);
            var swap = new List<Point3d>();
            var newPTs = new List<Point3d>();
            for (int i = 20; i < 21 + 1; i++)
            {
                swap.Add(Pts[i]);
            }
            remainingPts.RemoveRange(20, 2);
            for (int i = 0; i < Pts.Count; i++)
            {
                if (i < 2)
                    newPTs.Add(swap[i]);
                else
                    newPTs.Add(remainingPts[i - 2]);
            }

            return newPTs;


        }
        /// <summary>
        /// The header is written only when the file does not exist yet; then one line is appended:
        /// idx, followed by X, Y, Z of each point, comma-separated, with no comma after the last
        /// value. The header names 2 E_Bowline points and 4 points for each of five curves in each
        /// of three parts, 62 points in all, plus a final Output column.
        /// </summary>
        private void WriteControlPointFile(string path, List<Point3d> CurvePoints, int idx)
        {
            List<List<Point3d>> CtrlPts = new List<List<Point3d>>();
            if (!File.Exists(path))
            {
                File.AppendAllText(path, "Model#,");
                var XYZ = new List<string> { "X", "Y", "Z" };

                var curveName = new List<string> { "E_Bowline", "DeckLine",
            "KeelLine","FeatureLine","Station_1","Station_2"};
                var Partname = new List<string> { "E", "M", "R" };
                for (int j = 0; j < 2; j++)
                {
                    for (int i = 0; i < XYZ.Count; i++)
                        File.AppendAllText(path, curveName[0] + "_P" + j + "_" + XYZ[i] + ",");
                }
                for (int n = 0; n < Partname.Count; n++)
                {
                    for (int i = 1; i < curveName.Count; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            for (int k = 0; k < XYZ.Count; k++)
                                File.AppendAllText(path, Partname[n] + "_" + curveName[i] + "_P" + j + "_" + XYZ[k] + ",");
                        }
                    }
                }
                File.AppendAllText(path, "Output\n");
            }
            File.AppendAllText(path, idx + ",");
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
            // size counts every line after the header.
            size = lines.Count - 1;
            return CtrlPts;
        }



        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A7B65263-5B84-4CBF-95FB-435EB36F8421");

    }
}
