// Plays Grasshopper's part for the DorsaRex plug-in: it loads the plug-in, creates one of its
// components, puts the given values into its inputs, solves it once and prints what comes out.
//
//   dotnet run --project examples/Host -- COMPONENT [INPUT=VALUE ...] [--out DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Loads the DorsaRex assembly and prints the header of its first concrete GH_AssemblyInfo
        /// type. It then creates one instance of every concrete GH_Component type and picks the one
        /// whose Name or NickName equals the first argument. Later arguments fill that component's
        /// inputs, it is solved once, and each output's values are printed and, with --out, written
        /// to files. Returns 1 for an unknown component or input, otherwise 0.
        /// </summary>
        public static int Main(string[] args)
        {
            // Abstract types, interfaces included, are dropped so that Activator.CreateInstance is
            // only handed types it can create.
            Type[] types = Assembly.Load("DorsaRex").GetTypes().Where(t => !t.IsAbstract).ToArray();
            // First throws if the assembly has no such type, so one is required.
            GH_AssemblyInfo info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Console.WriteLine("Plug-in " + info.Name + " " + info.Id + " version " + info.AssemblyVersion);

            List<GH_Component> components = types.Where(t => typeof(GH_Component).IsAssignableFrom(t))
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            // With no arguments the component stays null and the usage text lists every
            // component's Name. When several components match, the first in type order wins.
            GH_Component component = args.Length == 0 ? null : components.FirstOrDefault(c => c.Name == args[0] || c.NickName == args[0]);
            if (component == null)
            {
                Console.Error.WriteLine("Usage: Host COMPONENT [INPUT=VALUE ...] [--out DIR], COMPONENT one of: " + string.Join(", ", components.Select(c => c.Name)));
                return 1;
            }

            string outDir = null;
            // Arguments from index 1 on are either "--out DIR" or "INPUT=VALUE". A trailing
            // "--out" with no directory falls through to input parsing and is reported as an
            // unknown input, because it has no '='.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--out" && i + 1 < args.Length)
                {
                    outDir = args[++i];
                    continue;
                }
                int eq = args[i].IndexOf('=');
                string name = eq < 0 ? args[i] : args[i].Substring(0, eq);
                // An argument without '=' is refused even when its text names an input.
                GH_Param input = component.Inputs.FirstOrDefault(p => p.Name == name || p.NickName == name);
                if (eq < 0 || input == null)
                {
                    Console.Error.WriteLine("Unknown input '" + args[i] + "'. Inputs: " + string.Join(", ", component.Inputs.Select(p => p.Name + " (" + p.NickName + ")")));
                    return 1;
                }
                string value = args[i].Substring(eq + 1);
                // "@path" gives one item per non-blank line of that file. For a list input
                // "a=1;2;3" gives three items, and any other input takes the whole value as one
                // item. Items are appended, so repeating an input adds to its earlier values.
                IEnumerable<string> items = value.StartsWith("@") ? File.ReadAllLines(value.Substring(1)).Where(l => l.Trim() != "")
                    : input.Access == GH_ParamAccess.list ? value.Split(';') : new[] { value };
                foreach (string item in items)
                    input.Values.Add(Parse(item.Trim(), input.Type));
            }

            Console.WriteLine("Solving " + component.Name);
            // Runs once, after every input is filled; each runtime message prints as "level:
            // text".
            component.Solve();
            foreach (KeyValuePair<GH_RuntimeMessageLevel, string> message in component.RuntimeMessages)
                Console.WriteLine(message.Key + ": " + message.Value);

            // Created before the outputs are written, each to NickName.txt; CreateDirectory does
            // nothing if the directory exists.
            if (outDir != null)
                Directory.CreateDirectory(outDir);
            foreach (GH_Param output in component.Outputs)
            {
                List<string> lines = output.Values.Select(Format).ToList();
                Console.WriteLine(output.NickName + ": " + lines.Count + " item(s)");
                foreach (string line in lines)
                    Console.WriteLine("  " + line);
                if (outDir != null)
                    File.WriteAllLines(Path.Combine(outDir, output.NickName + ".txt"), lines);
            }
            return 0;
        }

        /// <summary>
        /// "1.5,0,-2" becomes Point3d(1.5, 0, -2) with invariant culture, so the decimal separator
        /// is always '.'. Other types go through Convert.ChangeType.
        /// </summary>
        private static object Parse(string text, Type type)
        {
            if (type == typeof(Point3d))
            {
                double[] xyz = text.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                return new Point3d(xyz[0], xyz[1], xyz[2]);
            }
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives points as x,y,z, curves by degree, control point count and end points, and breps
        /// by face count and accurate bounding box. Anything else goes through invariant
        /// Convert.ToString.
        /// </summary>
        private static string Format(object value)
        {
            switch (value)
            {
                case Point3d pt:
                    return FormattableString.Invariant($"{pt.X},{pt.Y},{pt.Z}");
                case NurbsCurve curve:
                    return "degree " + curve.Degree + ", " + curve.Points.Count + " control points, from " + Format(curve.PointAtStart) + " to " + Format(curve.PointAtEnd);
                case Brep brep:
                    BoundingBox box = brep.GetBoundingBox(true);
                    return brep.Faces.Count + " face(s), bounding box " + Format(box.Min) + " to " + Format(box.Max);
                default:
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
