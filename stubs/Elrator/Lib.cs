// Stand-in for the WO.NET.Elrator helper library (see README.md): the open model's data, types,
// fields and geometry, for the tool's classes to share.
using System.Linq;
using Haestad.Domain;
using Haestad.Drawing.Control.Application;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Application;
using Haestad.Support.Support;
using Haestad.Support.User;

namespace WO.NET.Elrator.Domain.Water.Support
{
    public class Lib
    {
        public Lib(IDomainDataSet domainDataSet, IProject project, IApplicationModel appModel,
            HaestadParentFormModel parentFormModel, GraphicalParentFormUIModelBase parentFormUIModel)
        {
            DomainDataSet = domainDataSet;
            Project = project;
            AppModel = appModel;
            ParentFormUIModel = parentFormUIModel;
            Fields = new LibFields((ModelDataSet)domainDataSet);
            Geometry = new LibGeometry((ModelDataSet)domainDataSet);
        }

        public IDomainDataSet DomainDataSet { get; }
        public IProject Project { get; }
        public IApplicationModel AppModel { get; }
        public GraphicalParentFormUIModelBase ParentFormUIModel { get; }
        public LibFields Fields { get; }
        public LibGeometry Geometry { get; }

        /// <summary>The types of link that the tool looks at: the pipe.</summary>
        public IDomainElementType[] SupportedLinkElementTypes()
        {
            return new[] { DomainDataSet.DomainElementManager(ModelDataSet.PipeTypeId).DomainElementType() };
        }

        public ElementManager ElementManager(int id)
        {
            return DomainDataSet.DomainElementManager(DomainElementTypeID(id));
        }

        public int DomainElementTypeID(int id)
        {
            return ((ModelDataSet)DomainDataSet).Elements[id].TypeId;
        }
    }

    public class LibFields
    {
        private readonly ModelDataSet _dataSet;

        internal LibFields(ModelDataSet dataSet)
        {
            _dataSet = dataSet;
        }

        public IField IsActiveField(int typeId) { return new ElementField(_dataSet, e => e.IsActive); }
        public IField GeometryField(int typeId) { return new ElementField(_dataSet, e => _dataSet.LinkPoints(e.Id)); }
        public IField StartNodeIDField(int typeId) { return new ElementField(_dataSet, e => e.StartNodeID); }
        public IField StopNodeIDField(int typeId) { return new ElementField(_dataSet, e => e.StopNodeID); }
    }

    public class LibGeometry
    {
        private readonly ModelDataSet _dataSet;

        internal LibGeometry(ModelDataSet dataSet)
        {
            _dataSet = dataSet;
        }

        /// <summary>The link's points, from its start node to its stop node; the flags are not used by the stand-in.</summary>
        public GeometryPoint[] LinkCoordinates(int id, bool unusedA, bool unusedB)
        {
            return _dataSet.LinkPoints(id);
        }

        public GeometryRectangle LinkBoundingBox(int id, bool unused)
        {
            GeometryPoint[] points = _dataSet.LinkPoints(id);
            return new GeometryRectangle(points.Min(p => p.X), points.Max(p => p.Y), points.Max(p => p.X), points.Min(p => p.Y));
        }
    }
}
