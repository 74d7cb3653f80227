// Stand-in for the host product's model (see README.md): the elements of a .wtg file, with the
// element managers and fields that the tool reads them through.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Haestad.Framework.Application;
using Haestad.Framework.Support;
using Haestad.Support.Support;
using Haestad.Support.User;

namespace Haestad.Domain
{
    public interface IDomainProject : IProject
    {
        IDomainDataSet DomainDataSet { get; }
    }

    public interface IDomainDataSet
    {
        ElementManager DomainElementManager(int typeId);
    }

    /// <summary>A junction or a pipe. A removed element stays readable by id.</summary>
    public class Element
    {
        public string Label { get; internal set; }
        internal int Id;
        internal int TypeId;
        internal bool IsActive;
        internal GeometryPoint Point;
        internal int StartNodeID;
        internal int StopNodeID;
        internal List<GeometryPoint> BendPoints = new List<GeometryPoint>();
        internal bool Removed;
    }

    /// <summary>The elements of one type.</summary>
    public class ElementManager
    {
        private readonly ModelDataSet _dataSet;
        private readonly IDomainElementType _type;

        internal ElementManager(ModelDataSet dataSet, IDomainElementType type)
        {
            _dataSet = dataSet;
            _type = type;
        }

        /// <summary>The ids of this type's elements in the model for which every filter holds.</summary>
        public IHmIDDelayedCollection SelectElementIDs(SortContextCollection sorts, FilterContextCollection filters)
        {
            return new HmIDDelayedCollection(_dataSet.Elements.Values
                .Where(e => e.TypeId == _type.Id && !e.Removed && filters.Holds(e.Id)).Select(e => e.Id));
        }

        public Element Element(int id)
        {
            return _dataSet.Elements[id];
        }

        public IDomainElementType DomainElementType()
        {
            return _type;
        }
    }

    /// <summary>One value of every element, such as its geometry.</summary>
    internal class ElementField : IField
    {
        private readonly ModelDataSet _dataSet;
        private readonly Func<Element, object> _value;

        public ElementField(ModelDataSet dataSet, Func<Element, object> value)
        {
            _dataSet = dataSet;
            _value = value;
        }

        public object GetValue(int id)
        {
            return _value(_dataSet.Elements[id]);
        }

        public object GetValues(IHmIDDelayedCollection ids)
        {
            var values = new HmIDToObjectDictionary();
            for (int i = 0; i < ids.Count; i++)
                values[ids[i]] = GetValue(ids[i]);
            return values;
        }
    }

    internal class ModelDataSet : IDomainDataSet
    {
        internal const int JunctionTypeId = 55;
        internal const int PipeTypeId = 69;

        internal readonly SortedDictionary<int, Element> Elements = new SortedDictionary<int, Element>();
        private readonly Dictionary<int, ElementManager> _managers = new Dictionary<int, ElementManager>();

        /// <summary>Raised when an element is added or removed, so the map can be drawn again.</summary>
        internal event EventHandler Changed;

        internal ModelDataSet()
        {
            _managers[JunctionTypeId] = new ElementManager(this, new DomainElementType(JunctionTypeId, "Junction"));
            _managers[PipeTypeId] = new ElementManager(this, new DomainElementType(PipeTypeId, "Pipe"));
        }

        public ElementManager DomainElementManager(int typeId)
        {
            return _managers[typeId];
        }

        /// <summary>A pipe's points, from its start junction through its bend points to its stop junction.</summary>
        internal GeometryPoint[] LinkPoints(int id)
        {
            Element pipe = Elements[id];
            var points = new List<GeometryPoint> { Elements[pipe.StartNodeID].Point };
            points.AddRange(pipe.BendPoints);
            points.Add(Elements[pipe.StopNodeID].Point);
            return points.ToArray();
        }

        /// <summary>Adds an element of the type under the next free id, labelled like the file's own.</summary>
        internal Element Add(int typeId, bool isActive)
        {
            int id = Elements.Count == 0 ? 1 : Elements.Keys.Max() + 1;
            var element = new Element { Id = id, TypeId = typeId, IsActive = isActive, Label = (typeId == JunctionTypeId ? "J-" : "P-") + id };
            Elements.Add(id, element);
            OnChanged();
            return element;
        }

        internal void Remove(int id)
        {
            Elements[id].Removed = true;
            OnChanged();
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal static ModelDataSet Read(string path)
        {
            var dataSet = new ModelDataSet();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                    continue;
                var element = new Element { Id = int.Parse(fields[1], CultureInfo.InvariantCulture), Label = fields[2], IsActive = bool.Parse(fields[3]) };
                if (fields[0] == "Junction")
                {
                    element.TypeId = JunctionTypeId;
                    element.Point = new GeometryPoint(Number(fields[4]), Number(fields[5]));
                }
                else if (fields[0] == "Pipe")
                {
                    element.TypeId = PipeTypeId;
                    element.StartNodeID = int.Parse(fields[4], CultureInfo.InvariantCulture);
                    element.StopNodeID = int.Parse(fields[5], CultureInfo.InvariantCulture);
                    for (int i = 6; i + 1 < fields.Length; i += 2)
                        element.BendPoints.Add(new GeometryPoint(Number(fields[i]), Number(fields[i + 1])));
                }
                else
                {
                    throw new FormatException("Unknown element in " + path + ": " + line);
                }
                dataSet.Elements.Add(element.Id, element);
            }
            return dataSet;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the elements still in the model, junctions first.</summary>
        internal void Write(string path)
        {
            var lines = new List<string>();
            foreach (Element e in Elements.Values.Where(e => !e.Removed).OrderBy(e => e.TypeId))
            {
                var fields = new List<object> { e.TypeId == JunctionTypeId ? "Junction" : "Pipe", e.Id, e.Label, e.IsActive };
                if (e.TypeId == JunctionTypeId)
                    fields.AddRange(new object[] { e.Point.X, e.Point.Y });
                else
                {
                    fields.AddRange(new object[] { e.StartNodeID, e.StopNodeID });
                    foreach (GeometryPoint p in e.BendPoints)
                        fields.AddRange(new object[] { p.X, p.Y });
                }
                lines.Add(string.Join(" ", fields.Select(f => Convert.ToString(f, CultureInfo.InvariantCulture))));
            }
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>An open model file.</summary>
    internal class ModelProject : IDomainProject
    {
        public ModelProject(string path)
        {
            Path = path;
            DataSet = ModelDataSet.Read(path);
        }

        internal string Path;
        internal readonly ModelDataSet DataSet;

        public IDomainDataSet DomainDataSet { get { return DataSet; } }
        public ProjectDrawing Drawing { get; } = new ProjectDrawing();
    }
}
