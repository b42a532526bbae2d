/*
 * Extension methods for random sampling and rounding: a uniform double in a chosen range, a point
 * uniformly inside the box spanned by two corners, a Latin-hypercube-style draw across parameter
 * lists, and coordinate rounding for points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino;

namespace DorsaRex
{
    public static class RandomExtensions
    {
         public static double NextDouble(this Random random, double minValue, double maxValue)
        {
            // Scales the unit draw into the range, e.g. 0.25 with 2 and 6 gives 3.
            return (random.NextDouble() * (maxValue - minValue)) + minValue;
        }

        public static List<List<Double>> RandomHyperCube(this Random random, ref List<List<Double>> HyperParameterList, int count)
        {
            List<List<Double>> res = new List<List<Double>>();
            for (int te = 0; te < count; te++)            {
                List<Double> temp = new List<Double>();
                double val = 0;
                for (int i = 0; i < HyperParameterList.Count; i++)
                {
                    // Picks a value and removes it from the caller's list, so no value repeats
                    // across samples; each list needs at least count entries, or indexing the
                    // emptied list throws.
                    int ele = random.Next(HyperParameterList[i].Count);
                    val = HyperParameterList[i][ele];
                    HyperParameterList[i].RemoveAt(ele);
                    temp.Add(val);
                }
                res.Add(temp);
            }
            return res;
        }

        public static Point3d RandomPt(this Random random, Point3d LB, Point3d UB )
        {
            // Each axis is drawn independently between the matching corner coordinates.
            Point3d pt = new Point3d(random.NextDouble(LB.X, UB.X), random.NextDouble(LB.Y, UB.Y), random.NextDouble(LB.Z, UB.Z));
            return pt;
        }

        public static Point3d Round(this Point3d pt, int digits)
        {
            return new Point3d(Math.Round(pt[0], digits), Math.Round(pt[1], digits), Math.Round(pt[2], digits));
        }

        /// <summary>
        /// Builds a new list, leaving the input points unchanged.
        /// </summary>
        public static List<Point3d> Round(this List<Point3d> pt, int digits)
        {
            List<Point3d> pts = new List<Point3d>();
            foreach (Point3d p in pt)
            {
                pts.Add(p.Round(digits));
            }
            return pts;
        }

    }
}
