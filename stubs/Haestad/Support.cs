// Stand-in for the host product's support libraries (see README.md): ids, points, fields,
// filters, icons and the plane geometry that the crossing query needs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Haestad.Support.Library;
using Haestad.Support.Support;
using Haestad.Support.User;

namespace Haestad.Support.Support
{
    public struct GeometryPoint
    {
        public GeometryPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public static bool operator ==(GeometryPoint a, GeometryPoint b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(GeometryPoint a, GeometryPoint b) { return !(a == b); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
        }
    }

    public class GeometryRectangle
    {
        public GeometryRectangle(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    /// <summary>A list of element ids.</summary>
    public class HmIDCollection : List<int>
    {
    }

    public interface IHmIDDelayedCollection : IDisposable
    {
        int Count { get; }
        int this[int index] { get; }
    }

    public interface IHmIDToObjectDictionary
    {
        object this[int id] { get; }
    }

    internal class HmIDDelayedCollection : List<int>, IHmIDDelayedCollection
    {
        public HmIDDelayedCollection(IEnumerable<int> ids) : base(ids) { }
        public void Dispose() { Clear(); }
    }

    internal class HmIDToObjectDictionary : Dictionary<int, object>, IHmIDToObjectDictionary
    {
    }

    /// <summary>The images of the menus; each name gets a blank placeholder icon.</summary>
    public class GraphicResourceManager
    {
        public static GraphicResourceManager Current { get; } = new GraphicResourceManager();

        public Icon this[string name]
        {
            get { return new Icon(typeof(GraphicResourceManager).Assembly.GetManifestResourceStream("blank.ico")); }
        }
    }
}

namespace Haestad.Support.User
{
    public interface IDomainElementType
    {
        int Id { get; }
        string Label { get; }
    }

    public interface IField
    {
        object GetValue(int id);
        object GetValues(IHmIDDelayedCollection ids);
    }

    internal class DomainElementType : IDomainElementType
    {
        public DomainElementType(int id, string label)
        {
            Id = id;
            Label = label;
        }

        public int Id { get; }
        public string Label { get; }
    }
}

namespace Haestad.Framework.Support
{
    public enum ComparisonOperator { Equals }

    public class SortContextCollection
    {
    }

    /// <summary>Conditions on field values; an element passes when every one holds.</summary>
    public class FilterContextCollection
    {
        private readonly List<Tuple<IField, object>> _filters = new List<Tuple<IField, object>>();

        public void Clear()
        {
            _filters.Clear();
        }

        public void Add(IField field, ComparisonOperator comparison, object value)
        {
            _filters.Add(Tuple.Create(field, value));
        }

        internal bool Holds(int id)
        {
            return _filters.All(filter => Equals(filter.Item1.GetValue(id), filter.Item2));
        }
    }
}

namespace Haestad.Support.Library
{
    public static class MathLibrary
    {
        /// <summary>True where the two closed segments have at least one point in common.</summary>
        public static bool DoLineSegmentsIntersect(GeometryPoint a1, GeometryPoint a2, GeometryPoint b1, GeometryPoint b2)
        {
            double d1 = Cross(b1, b2, a1), d2 = Cross(b1, b2, a2), d3 = Cross(a1, a2, b1), d4 = Cross(a1, a2, b2);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                return true;
            return (d1 == 0 && OnSegment(b1, b2, a1)) || (d2 == 0 && OnSegment(b1, b2, a2))
                || (d3 == 0 && OnSegment(a1, a2, b1)) || (d4 == 0 && OnSegment(a1, a2, b2));
        }

        /// <summary>The cross product of (b - a) and (p - a): its sign tells the side of p.</summary>
        internal static double Cross(GeometryPoint a, GeometryPoint b, GeometryPoint p)
        {
            return (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
        }

        /// <summary>For p on the line through a and b: whether it lies between them.</summary>
        internal static bool OnSegment(GeometryPoint a, GeometryPoint b, GeometryPoint p)
        {
            return Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X)
                && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);
        }
    }

    public static class GeometryLibrary
    {
        /// <summary>
        /// The point where two meeting segments meet; where they overlap along one line, the first
        /// end point that lies on the other segment.
        /// </summary>
        public static GeometryPoint GetLineSegmentIntersection(GeometryPoint a1, GeometryPoint a2, GeometryPoint b1, GeometryPoint b2)
        {
            double denominator = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (denominator == 0)
            {
                GeometryPoint[] ends = { a1, a2, b1, b2 };
                return ends.First(p => MathLibrary.Cross(a1, a2, p) == 0 && MathLibrary.Cross(b1, b2, p) == 0
                    && MathLibrary.OnSegment(a1, a2, p) && MathLibrary.OnSegment(b1, b2, p));
            }
            double t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / denominator;
            return new GeometryPoint(a1.X + t * (a2.X - a1.X), a1.Y + t * (a2.Y - a1.Y));
        }
    }
}

namespace Haestad.Support.Mixed.Geometry
{
    /// <summary>An index of polylines by their extents.</summary>
    public class RangeTree2D : IDisposable
    {
        private readonly List<KeyValuePair<int, GeometryPoint[]>> _polylines = new List<KeyValuePair<int, GeometryPoint[]>>();

        public void AddPolyline(GeometryPoint[] points, int id)
        {
            _polylines.Add(new KeyValuePair<int, GeometryPoint[]>(id, points));
        }

        /// <summary>Hands every pair of polylines whose extents overlap to the searcher, once.</summary>
        public void Traverse(BulkCrossingPolyline2DSearcher searcher, object state)
        {
            for (int i = 0; i < _polylines.Count; i++)
                for (int j = i + 1; j < _polylines.Count; j++)
                    if (ExtentsOverlap(_polylines[i].Value, _polylines[j].Value))
                        searcher.Visit(_polylines[i], _polylines[j]);
        }

        private static bool ExtentsOverlap(GeometryPoint[] a, GeometryPoint[] b)
        {
            return a.Min(p => p.X) <= b.Max(p => p.X) && b.Min(p => p.X) <= a.Max(p => p.X)
                && a.Min(p => p.Y) <= b.Max(p => p.Y) && b.Min(p => p.Y) <= a.Max(p => p.Y);
        }

        public void Dispose()
        {
            _polylines.Clear();
        }
    }

    /// <summary>Collects the pairs of polylines that have segments meeting, under the first one's id.</summary>
    public class BulkCrossingPolyline2DSearcher : IDisposable
    {
        private readonly Dictionary<int, HmIDCollection> _found = new Dictionary<int, HmIDCollection>();

        internal void Visit(KeyValuePair<int, GeometryPoint[]> first, KeyValuePair<int, GeometryPoint[]> second)
        {
            for (int i = 0; i < first.Value.Length - 1; i++)
                for (int j = 0; j < second.Value.Length - 1; j++)
                    if (MathLibrary.DoLineSegmentsIntersect(first.Value[i], first.Value[i + 1], second.Value[j], second.Value[j + 1]))
                    {
                        if (!_found.ContainsKey(first.Key))
                            _found.Add(first.Key, new HmIDCollection());
                        _found[first.Key].Add(second.Key);
                        return;
                    }
        }

        public IDictionary<int, HmIDCollection> GetCrossingPolylinesFound()
        {
            return _found;
        }

        public void Dispose()
        {
            _found.Clear();
        }
    }
}
