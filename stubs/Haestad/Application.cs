// Stand-in for the host product's application framework (see README.md): the models that open,
// save and close a .wtg file, and the domain manager that splits a pipe at a new junction.
using System;
using System.Collections.Generic;
using System.Linq;
using Haestad.Domain;
using Haestad.Drawing.Domain;
using Haestad.Drawing.Support.DrawingTools;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Application;
using Haestad.Framework.Windows.Forms.Components;
using Haestad.Framework.Windows.Support;
using Haestad.Drawing.Control.Application;
using Haestad.LicensingFacade;
using Haestad.Mapping.Support;
using Haestad.Support.Support;

namespace Haestad.Framework.Application
{
    public interface IApplicationModel
    {
    }

    public class DomainApplicationModel : IApplicationModel
    {
        public DomainElementEventChannel DomainElementEventChannel { get; } = new DomainElementEventChannel();
    }

    public interface IProject
    {
        ProjectDrawing Drawing { get; }
    }

    public class ProjectDrawing
    {
        /// <summary>The stand-in draws in world units, so the point is the same.</summary>
        public GeometryPoint ConvertWorldToPhysicalCoordinate(GeometryPoint point)
        {
            return point;
        }
    }

    public class ProjectEventArgs : EventArgs
    {
        internal ProjectEventArgs(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; }
    }

    public class ProjectEventChannel
    {
        public event EventHandler<ProjectEventArgs> ProjectOpened;

        internal void RaiseProjectOpened(IProject project)
        {
            ProjectOpened?.Invoke(this, new ProjectEventArgs(project));
        }
    }

    public enum ElementChangeType { Add, Delete }

    public delegate void DomainElementsChangeHandler(object sender, DomainElementsChangedEventArgs e);

    public class DomainElementsChangedEventArgs : EventArgs
    {
        internal DomainElementsChangedEventArgs(ElementChangeType changeType, params int[] ids)
        {
            ElementChangeType = changeType;
            ElementIds = ids;
        }

        public ElementChangeType ElementChangeType { get; }
        public int[] ElementIds { get; }
    }

    public class DomainElementEventChannel
    {
        public event DomainElementsChangeHandler ElementsChanged;

        internal void Raise(ElementChangeType changeType, int id)
        {
            ElementsChanged?.Invoke(this, new DomainElementsChangedEventArgs(changeType, id));
        }
    }
}

namespace Haestad.Framework.Windows.Forms.Application
{
    public enum ApplicationMode { Normal }
}

namespace Haestad.LicensingFacade
{
    public enum LicensePlatformType { ProductWaterPlatform }
}

namespace Haestad.Framework.Windows.Application
{
    /// <summary>Opens, saves and closes the project for the parent form.</summary>
    public class HaestadParentFormModel
    {
        public HaestadParentFormModel(IApplicationModel appModel)
        {
            AppModel = appModel;
        }

        internal IApplicationModel AppModel;
        internal ModelProject CurrentProject;

        public ProjectEventChannel ProjectEventChannel { get; } = new ProjectEventChannel();

        internal void Open(string path)
        {
            CurrentProject = new ModelProject(path);
            ProjectEventChannel.RaiseProjectOpened(CurrentProject);
        }

        internal void SaveAs(IProject project, string path)
        {
            var modelProject = (ModelProject)project;
            modelProject.DataSet.Write(path);
            modelProject.Path = path;
        }

        internal void Close()
        {
            CurrentProject = null;
        }
    }
}

namespace Haestad.Drawing.Control.Application
{
    public class GraphicalParentFormUIModelBase
    {
        public GraphicalParentFormUIModelBase(HaestadParentFormModel parentFormModel)
        {
            ParentFormModel = parentFormModel;
        }

        internal HaestadParentFormModel ParentFormModel;

        public LayoutController LayoutController { get; internal set; }
    }

    public class LayoutController
    {
        internal LayoutController(DomainApplicationModel appModel)
        {
            DomainManager = new DomainManager(appModel.DomainElementEventChannel);
        }

        public DrawingToolManager DrawingToolManager { get; } = new DrawingToolManager();
        public IDomainManager DomainManager { get; }
    }
}

namespace Haestad.Idaho.Application
{
    public class IdahoApplicationModel : DomainApplicationModel
    {
        public IdahoApplicationModel(LicensePlatformType platformType, string platformVersion, object[] args)
        {
        }

        public int ExitCode { get; }
    }

    public class IdahoParentFormModel : HaestadParentFormModel
    {
        public IdahoParentFormModel(IApplicationModel appModel) : base(appModel) { }

        public GraphicalEditorFormModelFactory GraphicalEditorFormModelFactory { get; } = new GraphicalEditorFormModelFactory();
    }

    public class IdahoParentFormUIModel : GraphicalParentFormUIModelBase
    {
        /// <param name="unused">Not used by the stand-in.</param>
        public IdahoParentFormUIModel(HaestadParentFormModel parentFormModel, bool unused) : base(parentFormModel) { }

        public void InitializeOnStartUp()
        {
            LayoutController = new LayoutController((DomainApplicationModel)ParentFormModel.AppModel);
        }

        /// <summary>Closes the project that is still open when the program ends.</summary>
        public void CloseParentFormUIModel()
        {
            ParentFormModel.Close();
        }

        /// <summary>The project that is open, or null.</summary>
        public IProject CurrentGraphicalProject
        {
            get { return ParentFormModel.CurrentProject; }
        }
    }
}

namespace Haestad.Mapping.Support
{
    public class ElementIdentifier
    {
        /// <param name="elementTypeId">Not used by the stand-in, whose ids are unique across types.</param>
        public ElementIdentifier(int elementTypeId, int id)
        {
            Id = id;
        }

        internal int Id;
    }
}

namespace Haestad.Drawing.Domain
{
    public interface IDomainManager
    {
        int CreateNode(int typeId, GeometryPoint point, IProject project);
        int SplitLink(ElementIdentifier node, ElementIdentifier link, ElementIdentifier startNode, ElementIdentifier stopNode,
            object options, IProject project, GraphicalUndoManager undoManager);
    }

    /// <summary>Changes the model of a project, and reports the changes to the element event channel.</summary>
    internal class DomainManager : IDomainManager
    {
        private readonly DomainElementEventChannel _channel;

        public DomainManager(DomainElementEventChannel channel)
        {
            _channel = channel;
        }

        public int CreateNode(int typeId, GeometryPoint point, IProject project)
        {
            Element node = ((ModelProject)project).DataSet.Add(typeId, true);
            node.Point = point;
            return node.Id;
        }

        /// <summary>
        /// Replaces the link by two pipes, start node to node and node to stop node, the bend points
        /// shared out at the segment that passes nearest the node. Returns the node's id.
        /// </summary>
        public int SplitLink(ElementIdentifier node, ElementIdentifier link, ElementIdentifier startNode, ElementIdentifier stopNode,
            object options, IProject project, GraphicalUndoManager undoManager)
        {
            ModelDataSet dataSet = ((ModelProject)project).DataSet;
            Element pipe = dataSet.Elements[link.Id];
            GeometryPoint at = dataSet.Elements[node.Id].Point;
            GeometryPoint[] points = dataSet.LinkPoints(link.Id);
            int segment = Enumerable.Range(0, points.Length - 1).OrderBy(i => Distance(at, points[i], points[i + 1])).First();

            var halves = new[]
            {
                NewPipe(dataSet, pipe, startNode.Id, node.Id, pipe.BendPoints.Take(segment)),
                NewPipe(dataSet, pipe, node.Id, stopNode.Id, pipe.BendPoints.Skip(segment)),
            };
            foreach (Element half in halves)
                _channel.Raise(ElementChangeType.Add, half.Id);
            dataSet.Remove(link.Id);
            _channel.Raise(ElementChangeType.Delete, link.Id);
            return node.Id;
        }

        private static Element NewPipe(ModelDataSet dataSet, Element pipe, int startNodeID, int stopNodeID, IEnumerable<GeometryPoint> bendPoints)
        {
            Element half = dataSet.Add(ModelDataSet.PipeTypeId, pipe.IsActive);
            half.StartNodeID = startNodeID;
            half.StopNodeID = stopNodeID;
            half.BendPoints.AddRange(bendPoints);
            return half;
        }

        private static double Distance(GeometryPoint p, GeometryPoint a, GeometryPoint b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return ex * ex + ey * ey;
        }
    }

    public class GraphicalUndoManager
    {
        public GraphicalUndoManager(int levels) { }
    }

    public class MDIDrawingFormModel
    {
        public GLDrawingControlModel GLDrawingControlModel { get; } = new GLDrawingControlModel();
    }
}

namespace Haestad.Framework.Windows.Support
{
    public class GraphicalEditorFormModelFactory
    {
        public MDIDrawingFormModel NewMDIDrawingFormModel()
        {
            return new MDIDrawingFormModel();
        }
    }
}

namespace Haestad.Framework.Windows.Forms.Components
{
    public class GLDrawingControlModel
    {
    }
}

namespace Haestad.Drawing.Support.DrawingTools
{
    /// <summary>The map's tools by name; the stand-in map only shows the model, whatever the tool.</summary>
    public class DrawingToolManager
    {
        public object ToolNamed(string name)
        {
            return name;
        }

        public object CurrentTool { get; set; }
    }
}
