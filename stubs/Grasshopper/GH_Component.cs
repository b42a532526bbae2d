// A stand-in for Grasshopper's kernel (Grasshopper.Kernel), the host program that loads this
// plug-in. It holds only what the DorsaRex components call, and solves a component the way
// Grasshopper does: the caller puts values into the input parameters, then one call to Solve runs
// SolveInstance once. There is no canvas, no data tree, no wires and no preview.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list }

    /// <summary>
    /// Grasshopper's own message level also has Blank and Error; this stub has only Remark and
    /// Warning.
    /// </summary>
    public enum GH_RuntimeMessageLevel { Remark, Warning }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
    }

    /// <summary>
    /// One input or output of a component: its names, the type of its values and the values
    /// themselves.
    /// </summary>
    public class GH_Param
    {
        public string Name { get; }
        public string NickName { get; }
        public Type Type { get; }
        public GH_ParamAccess Access { get; }
        public bool Optional { get; set; }
        public List<object> Values { get; } = new List<object>();

        public GH_Param(string name, string nickname, Type type, GH_ParamAccess access)
        {
            Name = name;
            NickName = nickname;
            Type = type;
            Access = access;
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => "";
        public virtual Bitmap Icon => null;
        public virtual string Description => "";
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => "";
        public virtual string AuthorContact => "";
        public virtual string AssemblyVersion => "";
    }

    public abstract class GH_Component
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> m_messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        public string Name { get; }
        public string NickName { get; }
        public List<GH_Param> Inputs { get; } = new List<GH_Param>();
        public List<GH_Param> Outputs { get; } = new List<GH_Param>();
        public IReadOnlyList<KeyValuePair<GH_RuntimeMessageLevel, string>> RuntimeMessages => m_messages;

        /// <summary>
        /// Description, category and subCategory are dropped here, while Grasshopper keeps them on
        /// the component.
        /// </summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual Bitmap Icon => null;
        public abstract Guid ComponentGuid { get; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            m_messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        /// <summary>
        /// Solves the component once with the values in its inputs. The previous messages and
        /// outputs are cleared first. An input that is not optional and has no value stops the
        /// solve with a warning, and SolveInstance does not run.
        /// </summary>
        public void Solve()
        {
            m_messages.Clear();
            foreach (GH_Param output in Outputs)
                output.Values.Clear();
            foreach (GH_Param input in Inputs)
            {
                if (!input.Optional && input.Values.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + input.NickName + " failed to collect data");
                    return;
                }
            }
            SolveInstance(new DataAccess(this));
        }

        private class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component m_owner;

            public DataAccess(GH_Component owner)
            {
                m_owner = owner;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                List<object> values = m_owner.Inputs[index].Values;
                if (values.Count == 0)
                    return false;
                // The first value is unboxed with a plain cast, so an int stored where a double is
                // read throws InvalidCastException. Grasshopper converts between compatible types
                // instead.
                destination = (T)values[0];
                return true;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                List<object> values = m_owner.Inputs[index].Values;
                foreach (object value in values)
                    list.Add((T)value);
                return values.Count > 0;
            }

            public bool SetData(int index, object data)
            {
                m_owner.Outputs[index].Values.Clear();
                m_owner.Outputs[index].Values.Add(data);
                return true;
            }

            public bool SetDataList(int index, IEnumerable data)
            {
                m_owner.Outputs[index].Values.Clear();
                foreach (object value in data)
                    m_owner.Outputs[index].Values.Add(value);
                return true;
            }
        }

        /// <summary>
        /// Adds parameters to one side of the component, inputs or outputs.
        /// </summary>
        public abstract class GH_ParamManager
        {
            protected readonly List<GH_Param> m_params;

            internal GH_ParamManager(List<GH_Param> parameters)
            {
                m_params = parameters;
            }

            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(Point3d), access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(int), access);

            protected int Add(string name, string nickname, string description, Type type, GH_ParamAccess access)
            {
                m_params.Add(new GH_Param(name, nickname, type, access));
                return m_params.Count - 1;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(List<GH_Param> parameters) : base(parameters) { }

            public GH_Param this[int index] => m_params[index];

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(double), access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(bool), access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(string), access);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(List<GH_Param> parameters) : base(parameters) { }

            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(Curve), access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, typeof(Brep), access);
        }
    }
}
