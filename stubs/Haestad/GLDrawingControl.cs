// Stand-in for the host product's map control, a renderer (see README.md): it draws the open
// model's pipes as lines and junctions as points, fitted to its view window, the selected ones red.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Haestad.Domain;
using Haestad.Drawing.Support.DrawingTools;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Forms.Components;
using Haestad.Support.Support;

namespace Haestad.Drawing.Windows.Forms.Components
{
    public class GLDrawingControl : UserControl
    {
        private IProject _graphicalProject;
        private bool _suspended;
        private readonly HashSet<int> _selected = new HashSet<int>();
        private double _left, _top, _right, _bottom;

        public GLDrawingControl()
        {
            BackColor = Color.Black;
            DoubleBuffered = true;
        }

        public void LoadUserControl(GLDrawingControlModel model) { }

        public IProject GraphicalProject
        {
            get { return _graphicalProject; }
            set
            {
                _graphicalProject = value;
                DataSet.Changed += (sender, e) => Invalidate();
            }
        }

        public DrawingToolManager DrawingToolManager { get; set; }

        private ModelDataSet DataSet
        {
            get { return ((ModelProject)_graphicalProject).DataSet; }
        }

        private IEnumerable<Element> Elements
        {
            get { return DataSet.Elements.Values.Where(e => !e.Removed); }
        }

        public void SuspendDrawing()
        {
            _suspended = true;
        }

        public void ResumeDrawing()
        {
            _suspended = false;
            Invalidate();
        }

        /// <summary>Fits the view window to all the junctions.</summary>
        public void ZoomExtents()
        {
            List<GeometryPoint> points = Elements.Where(e => e.TypeId == ModelDataSet.JunctionTypeId).Select(e => e.Point)
                .Concat(Elements.Where(e => e.TypeId == ModelDataSet.PipeTypeId).SelectMany(e => e.BendPoints)).ToList();
            if (points.Count > 0)
                ZoomInWindow(points.Min(p => p.X), points.Max(p => p.Y), points.Max(p => p.X), points.Min(p => p.Y));
        }

        public void ZoomInWindow(double left, double top, double right, double bottom)
        {
            _left = Math.Min(left, right);
            _right = Math.Max(left, right);
            _bottom = Math.Min(top, bottom);
            _top = Math.Max(top, bottom);
            Invalidate();
        }

        /// <summary>
        /// Pixels per world unit, with a margin of 5% each side; a window with no width or height is
        /// taken as one unit wide.
        /// </summary>
        public double GetCurrentZoom()
        {
            double width = _right - _left, height = _top - _bottom;
            return 0.9 * Math.Min(ClientSize.Width / (width > 0 ? width : 1), ClientSize.Height / (height > 0 ? height : 1));
        }

        /// <summary>Doubles the view window about its centre.</summary>
        public void ZoomOut()
        {
            double width = _right - _left, height = _top - _bottom;
            double x = (_left + _right) / 2, y = (_top + _bottom) / 2;
            ZoomInWindow(x - width, y + height, x + width, y - height);
        }

        public void SelectElements(Hashtable elementIDsByType, bool clearSelection)
        {
            if (clearSelection)
                _selected.Clear();
            foreach (HmIDCollection ids in elementIDsByType.Values)
                _selected.UnionWith(ids);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_suspended || _graphicalProject == null)
                return;
            double zoom = GetCurrentZoom();
            double x0 = (_left + _right) / 2, y0 = (_top + _bottom) / 2;
            Func<GeometryPoint, PointF> toScreen = p => new PointF(
                (float)(ClientSize.Width / 2.0 + (p.X - x0) * zoom), (float)(ClientSize.Height / 2.0 - (p.Y - y0) * zoom));

            using (var pen = new Pen(ForeColor))
            using (var selectedPen = new Pen(Color.Red, 3))
            {
                foreach (Element pipe in Elements.Where(el => el.TypeId == ModelDataSet.PipeTypeId))
                    e.Graphics.DrawLines(_selected.Contains(pipe.Id) ? selectedPen : pen, DataSet.LinkPoints(pipe.Id).Select(toScreen).ToArray());
                foreach (Element junction in Elements.Where(el => el.TypeId == ModelDataSet.JunctionTypeId))
                {
                    PointF p = toScreen(junction.Point);
                    e.Graphics.FillRectangle(_selected.Contains(junction.Id) ? Brushes.Red : Brushes.DeepSkyBlue, p.X - 3, p.Y - 3, 6, 6);
                }
            }
        }
    }
}
