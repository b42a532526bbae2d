using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Linq;

namespace DorsaRex
{
    /// <summary>
    /// This class contains all the function made to simplify the code
    /// </summary>
    public static class Extensions
    {
        #region Evaluataion Handlers

        /// <summary>
        /// Create a nurbs curve thourg a list of points
        /// </summary>
        public static NurbsCurve NurbsCurve(List<Point3d> pt, int degree = 3, bool periodic = false)
        {
            var c = Rhino.Geometry.NurbsCurve.Create(periodic, degree, pt);
            return c;
        }

        /// <summary>
        /// project the curves to x = 0 plan 
        /// and translate the curves to align their origin
        /// </summary>
        public static void TransfomCurves(this List<NurbsCurve> curves, out List<Transform> transformations)
        {
            transformations = new List<Transform>();
            List<bool> b = new List<bool>();

            // Each curve gets these three steps in list order: a -90° turn about Y, then +90°
            // about X, then a shift of one unit along +Z.
            transformations.Add(Rhino.Geometry.Transform.Rotation(-Math.PI / 2, Rhino.Geometry.Vector3d.YAxis, new Point3d()));
            transformations.Add(Rhino.Geometry.Transform.Rotation(Math.PI / 2, Rhino.Geometry.Vector3d.XAxis, new Point3d()));
            transformations.Add(Rhino.Geometry.Transform.Translation(Rhino.Geometry.Vector3d.ZAxis));

            BoundingBox bb = BoundingBox.Empty;
            for (int i = 0; i < curves.Count; i++)
            {
                for (int j = 0; j < transformations.Count; j++)
                {
                    // Curve.Transform returns whether it succeeded. The results pile up in b and
                    // are never checked, so a failed transform on one curve does not stop the
                    // others.
                    b.Add(curves[i].Transform(transformations[j]));
                }
            }
            // The box is built after the curves are moved, so the centring below uses the rotated
            // and shifted positions.
            foreach (var item in curves)
                bb.Union(item.GetBoundingBox(true));

            var offset = (bb.Max - bb.Min) / 2;
            // Every curve moves by the same vector, so their relative placement is kept and the
            // group's box ends up centred on the origin.
            for (int i = 0; i < curves.Count; i++)
                curves[i].Transform(Rhino.Geometry.Transform.Translation((Vector3d)(-bb.Center)));

            // The centring step is added to the output last, so replaying the list in order
            // reproduces the whole placement for other geometry.
            transformations.Add(Rhino.Geometry.Transform.Translation((Vector3d)(-bb.Center)));
        }

        public static void TransfomPoints(this List<Rhino.Geometry.Point3d> pts, List<Rhino.Geometry.Transform> transformations = null)
        {
            // Without a list, the same three steps as TransfomCurves are used.
            if (transformations == null)
            {
                transformations = new List<Rhino.Geometry.Transform>();
                transformations.Add(Rhino.Geometry.Transform.Rotation(-Math.PI / 2, Rhino.Geometry.Vector3d.YAxis, new Point3d()));
                transformations.Add(Rhino.Geometry.Transform.Rotation(Math.PI / 2, Rhino.Geometry.Vector3d.XAxis, new Point3d()));
                transformations.Add(Rhino.Geometry.Transform.Translation(Rhino.Geometry.Vector3d.ZAxis));
            }

            // Point3d is a struct, so each point is transformed as a copy and written back.
            for (int i = 0; i < pts.Count; i++)
            {
                Point3d pt = pts[i];
                for (int j = 0; j < transformations.Count; j++)
                {
                    pt.Transform(transformations[j]);
                }
                pts[i] = pt;
            }
            var bb = new BoundingBox(pts);

            for (int i = 0; i < pts.Count; i++)
            {
                Point3d pt = pts[i];
                pt.Transform(Rhino.Geometry.Transform.Translation((Vector3d)(-bb.Center)));
                pts[i] = pt;
            }
        }

        /// <summary>
        /// mirror the breps, project them to x = 0 plan 
        /// and translate them to align their origin
        /// </summary>
        public static void TransfomBreps(this List<Brep> breps, out List<Transform> transformations)
        {
            transformations = new List<Transform>();
            List<bool> b = new List<bool>();

            // The mirrored copies are added to the caller's list, so after the call it holds twice
            // as many breps. The originals come first, then their mirrors in the same order.
            var mirrorBreps = new List<Brep>();
            foreach (var item in breps)
                mirrorBreps.Add(item.DuplicateBrep());
            var mirror = Rhino.Geometry.Transform.Mirror(Rhino.Geometry.Plane.WorldYZ);
            foreach (var mb in mirrorBreps)
                mb.Transform(mirror);
            breps.AddRange(mirrorBreps);

            transformations = new List<Transform>();
            transformations.Add(Rhino.Geometry.Transform.Rotation(-Math.PI / 2, Rhino.Geometry.Vector3d.YAxis, new Point3d()));
            transformations.Add(Rhino.Geometry.Transform.Rotation(Math.PI / 2, Rhino.Geometry.Vector3d.XAxis, new Point3d()));
            transformations.Add(Rhino.Geometry.Transform.Translation(Rhino.Geometry.Vector3d.ZAxis));

            // The steps run in the order given for each brep, mirrors included, so both halves end
            // up in the same frame.
            for (int i = 0; i < breps.Count; i++)
            {
                for (int j = 0; j < transformations.Count; j++)
                {
                    b.Add(breps[i].Transform(transformations[j]));
                }
            }
            // The box covers the originals and the mirrors together, so the pair is centred as one
            // group.
            BoundingBox bb = BoundingBox.Empty;
            foreach (var item in breps)
                bb.Union(item.GetBoundingBox(true));

            var offset = (bb.Max - bb.Min) / 2;
            for (int i = 0; i < breps.Count; i++)
                breps[i].Transform(Rhino.Geometry.Transform.Translation((Vector3d)(-bb.Center)));
        }

        /// <summary>
        /// Changes the filename in the specidied path 
        /// </summary>
        public static string ChangeFileName(this string filepathWithFileName, string newFileName,string ext="")
        {
            // Get the directory path
            string directoryPath = Path.GetDirectoryName(filepathWithFileName);

            // Get the file extension
            string fileExtension = Path.GetExtension(filepathWithFileName);

            // Get the filename without extension
            string oldFilename = Path.GetFileNameWithoutExtension(filepathWithFileName);


            // Combine the directory path, new filename, and file extension to create the new filepath
            string newFilepath = Path.Combine(directoryPath, newFileName + fileExtension);
            // Without ext the source file's extension is kept. With ext, ChangeExtension replaces
            // it; the leading dot may be given or left out.
            if (ext != "")
                newFilepath = Path.ChangeExtension(newFilepath, ext);
            // Return the modified filepath
            return newFilepath;
        }
        #endregion

    }
}
