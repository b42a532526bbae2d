/*
 * Supplies the plugin metadata Grasshopper reads from a GH_AssemblyInfo subclass: name, icon,
 * description, a fixed Guid identifier, author fields and a version string.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

using Rhino;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;

namespace DorsaRex
{
    public class DorsaRexInfo : GH_AssemblyInfo
    {
        public override string Name => "DorsaRex";
        public override Bitmap Icon => null;
        public override string Description => "";

        public override Guid Id => new Guid("c609b062-b05d-4ecf-9573-4bead8b169a4");

        public override string AuthorName => "";
        public override string AuthorContact => "";

        public override string AssemblyVersion
        {
            // Uses reflection to read the version from the assembly that defines the runtime type.
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }
    }
}
