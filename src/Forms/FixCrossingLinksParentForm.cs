/*
 * Shows a window that opens a water network model, draws it and lists pairs of links whose drawn
 * lines cross. The constructor keeps the three application models, and the overridden
 * initialization hooks set the title, build the menus and toolbars, and subscribe to project
 * opening. When a project opens, the handler builds the shared Lib, enables the commands and draws
 * the map into the left panel. The Query command then builds a CrossingLinkManager over that map
 * and fills a result list, created on first use in the right panel. Closing the project disables
 * the commands and tears down both panels, so the open path can run again from a clean state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Haestad.Domain;
using Haestad.Drawing.Support.DrawingTools;
using Haestad.Framework.Windows.Support;
using Haestad.Drawing.Domain;
using Haestad.Framework.Windows.Forms.Forms;

using WO.NET.Elrator.Domain.Water.Support;
using WO.NET.FixCrossingLinks.Support;
using WO.NET.FixCrossingLinks.Water.Application;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Forms.Components;
using Haestad.Drawing.Windows.Forms.Components;
using Haestad.Support.Support;

namespace WO.NET.FixCrossingLinks.Forms
{
    public partial class FixCrossingLinksParentForm : HaestadParentForm
    {
        
        #region Fields
        /// <summary>
        /// Set in InitializeText and read only by the Help handler's online content item.
        /// </summary>
        private string _blogArticleWebAddress;
        
        /// <summary>
        /// Backing field for the lazily created result viewer: null means the right panel holds
        /// nothing, and CloseCurrentProject resets it to null so the next query builds a fresh
        /// viewer.
        /// </summary>
        private QueryResultViewerModel _queryResultViewerModel;
        #endregion //Fields
        #region Construction

        /// <param name="appModel">Idaho Application Model.</param>
        /// <param name="parentFormModel">Idaho Parent Form Model.</param>
        /// <param name="parentFormUIModel">Idaho Parent Form UI Model.</param>
        public FixCrossingLinksParentForm(WaterAppModel appModel, WaterParentFormModel parentFormModel, WaterParentFormUIModel parentFormUIModel)
            : base(parentFormModel)
        {
            InitializeComponent();
            // The models are only stored here; they are used later, when a project opens, to build
            // Lib and the map.
            WaterAppModel = appModel;
            WaterParentFormModel = parentFormModel;
            WaterParentFormUIModel = parentFormUIModel;
        }

        #endregion //Construction

        #region FormInitializations

        protected override void InitializeText()
        {


            Text = "Fix Crossing Links";
            // Kept in a field so the Help handler can hand it to the shell.
            _blogArticleWebAddress = @"http://blog.example/fix-crossing-links-interactively.aspx";
        }

        protected override void InitializeVisually()
        {
            Icon = Properties.Resources.CrossingLinks;
            LoadMenusAndToolBar();
            // A splitter distance equal to the full width collapses the right panel, which the
            // designer's Panel2MinSize of 1 allows, so the map area fills the window until a query
            // creates the result viewer.
            splitContainerTwoColumns.SplitterDistance = splitContainerTwoColumns.Width;
        }

        #endregion //FormInitializations

        #region EventAttachmentDetection
        protected override void InitializeEvents()
        {
            // This subscription drives all post-open setup; without it no Lib is built and no map
            // is drawn.
            ParentFormModel.ProjectEventChannel.ProjectOpened += ProjectEventChannel_ProjectOpened;

            // The map panel shrinks when the result viewer moves the splitter, and this handler
            // then zooms so the whole network stays visible.
            splitContainerTwoColumns.Panel1.SizeChanged += Panel1_SizeChanged;
        }

        protected override void HaestadForm_Load(object sender, EventArgs e)
        {
            //Needs to happen before form is shown
            LoadFormSettings();

            base.HaestadForm_Load(sender, e);
        }

        protected override void HaestadForm_Closed(object sender, EventArgs e)
        {
            // Settings are saved before the base close handler runs.
            SaveFormSettings();

            base.HaestadForm_Closed(sender, e);
        }

        #endregion //EventAttachmentDetection

        #region Properties
        /// <summary>
        /// Static, so code outside the form can reach it without a form reference; replaced on
        /// every project open and used by FindCrossingLinks to find each link's element manager.
        /// </summary>
        public static Lib Lib
        {
            get;
            set;
        }
        /// <summary>
        /// Created in DrawNetworkMap after each open, disposed and set to null on close; null
        /// whenever no project is open.
        /// </summary>
        private Haestad.Drawing.Windows.Forms.Components.GLDrawingControl DrawingControl { get; set; }

        /// <summary>
        /// The first access creates the viewer bound to the current DrawingControl, docks it in
        /// Panel2 and moves the splitter to 70% of the width, for example 709 * 0.7 = 496.3,
        /// truncated to 496. Because the viewer keeps the map it was built with, it must first be
        /// touched after a map exists; CloseCurrentProject clears the field so the next access
        /// binds to the new map.
        /// </summary>
        private QueryResultViewerModel QueryResultViewerModel
        {
            get
            {
                if (this._queryResultViewerModel == null)
                {
                    this._queryResultViewerModel = new QueryResultViewerModel(this.DrawingControl);
                    this._queryResultViewerModel.Dock = DockStyle.Fill;
                    splitContainerTwoColumns.Panel2.Controls.Add(_queryResultViewerModel);
                    splitContainerTwoColumns.SplitterDistance = (int)(splitContainerTwoColumns.Width * (0.7));
                }
                
                return this._queryResultViewerModel;
            }
        }

        /// <summary>
        /// Rebuilt on every query and shared with the result viewer.
        /// </summary>
        private CrossingLinkManager CrossingLinkManager { get; set; }
        /// <summary>
        /// Filled once in LoadMenusAndToolBar, then walked to enable commands after open and
        /// disable them on close.
        /// </summary>
        private List<ToolStripMenuItemBase> MenuItems { get; set; }
        private List<Toolbar> Toolbars { get; set; }

        private IProject CurrentProject { get; set; }
        private IDomainDataSet DomainDataSet { get; set; }

        private WaterParentFormModel WaterParentFormModel { get; set; }
        private WaterParentFormUIModel WaterParentFormUIModel { get; set; }
        private WaterAppModel WaterAppModel { get; set; }

        #endregion //Properties
        #region EventHandlers
        /// <summary>
        /// Expects the opened project to implement IDomainProject; the cast throws otherwise. Lib
        /// is built before InitializeAfterFileOpen so it exists before the map is drawn and any
        /// query runs.
        /// </summary>
        private void ProjectEventChannel_ProjectOpened(object sender, ProjectEventArgs e)
        {

            CurrentProject = e.Project;
            DomainDataSet = ((IDomainProject)CurrentProject).DomainDataSet;

            Lib = new Lib(DomainDataSet, CurrentProject, WaterAppModel, WaterParentFormModel, WaterParentFormUIModel);

            InitializeAfterFileOpen();
            Logger.Write("Model got Opened");
        }
        private void Panel1_SizeChanged(object sender, EventArgs e)
        {
            // The panel can resize before the first open or after a close, when there is no map to
            // zoom.
            if (this.DrawingControl != null)
            {
                DrawingControl.ZoomExtents();
            }
        }

        private void MenuFile_OnClick(object sender, EventArgs e)
        {
            ToolStripItem menuItem = (ToolStripItem)sender;

            // Items are told apart by Name; an unknown name falls through and does nothing.
            switch (menuItem.Name)
            {
                case "menuFileOpen":
                    OpenProjectFile();
                    break;
                case "menuFileClose":
                    CloseCurrentProject();
                    break;
                case "menuFileSaveAs":
                    PromptSaveAs(CurrentProject);
                    break;
                case "menuFileSave":
                    SaveCurrentFile();
                    break;
                case "menuFileExit":
                    this.Close();
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// Every Query item runs the same search, whichever was clicked.
        /// </summary>
        private void MenuQuery_OnClick(object sender, EventArgs e)
        {
            FindCrossingLinks();
        }

        private void MenuView_OnClick(object sender, EventArgs e)
        {
            ToolStripItem menuItem = (ToolStripItem)sender;

            switch (menuItem.Name)
            {
                case "menuViewZoomExtents":
                    DrawingControl.ZoomExtents();
                    break;
                default:
                    break;
            } //end of switch			

        }
        private void MenuHelp_OnClick(object sender, EventArgs e)
        {
            ToolStripItem menuItem = (ToolStripItem)sender;

            switch (menuItem.Name)
            {
                case "menuHelpOnlineContent":
                    // Opens the stored address with the shell's default handler.
                    System.Diagnostics.Process.Start(_blogArticleWebAddress);
                    break;
                default:
                    break;
            } //end of switch			


        }

        #endregion //EventHandlers

        #region CoreMethods
        /// <summary>
        /// Builds one menu strip and one toolbar per menu. The toolbars go into the top panel in
        /// reverse of the menu order, followed by the menu strip, and changing the order of these
        /// Add calls changes how the strips stack.
        /// </summary>
        private void LoadMenusAndToolBar()
        {
            MenuStrip menuStrip = new MenuStrip();
            menuStrip.GripStyle = ToolStripGripStyle.Visible;
            // The strip's context menu is built around the strip it controls.
            MenuStripLockToolbar cms = new MenuStripLockToolbar(menuStrip);

            menuStrip.ContextMenuStrip = cms;

            MenuItems = new List<ToolStripMenuItemBase>();
            Toolbars = new List<Toolbar>();

            // Add To MenuStrip
            MenuFile menuFile = new MenuFile(MenuFile_OnClick);
            MenuQuery menuQuery = new MenuQuery(MenuQuery_OnClick);
            MenuView menuView = new MenuView(MenuView_OnClick);
            MenuHelp menuHelp = new MenuHelp(MenuHelp_OnClick);

            MenuItems.Add(menuFile);
            MenuItems.Add(menuQuery);
            MenuItems.Add(menuView);
            MenuItems.Add(menuHelp);
            menuStrip.Items.Add(menuFile);
            menuStrip.Items.Add(menuQuery);
            menuStrip.Items.Add(menuView);
            menuStrip.Items.Add(menuHelp);

            //ToolBarStrip
            Toolbar toolBarHelp = new Toolbar(menuHelp);
            // Each toolbar is built from its menu, and enabling later passes that menu back
            // through toolbar.MenuItem.
            Toolbar toolBarView = new Toolbar(menuView);
            Toolbar toolBarQuery = new Toolbar(menuQuery);
            Toolbar toolBarFile = new Toolbar(menuFile);

            Toolbars.Add(toolBarHelp);
            Toolbars.Add(toolBarView);
            Toolbars.Add(toolBarQuery);
            Toolbars.Add(toolBarFile);

            //ADD
            toolStripContainerMain.TopToolStripPanel.Controls.Add(toolBarHelp);
            toolStripContainerMain.TopToolStripPanel.Controls.Add(toolBarView);
            toolStripContainerMain.TopToolStripPanel.Controls.Add(toolBarQuery);
            toolStripContainerMain.TopToolStripPanel.Controls.Add(toolBarFile);
            toolStripContainerMain.TopToolStripPanel.Controls.Add(menuStrip);
        }

        private void OpenProjectFile()
        {
            OpenFileDialog FileOD = new OpenFileDialog();

            FileOD.Title = "Open";
            // Only .wtg files, one at a time, and both must exist; Cancel does nothing, and the
            // dialog is disposed on either result.
            FileOD.Filter = "Hydraulic Water Models | *.wtg";
            FileOD.CheckFileExists = true;
            FileOD.CheckPathExists = true;
            FileOD.Multiselect = false;

            if (FileOD.ShowDialog() == DialogResult.OK)
            {
                OpenFile(FileOD.FileName);
            }
            FileOD.Dispose();
        }
        /// <summary>
        /// Enables every menu, then turns File &gt; Open back off so a second project is not opened
        /// over the current one. The File menu is matched by its display text "&amp;File", so
        /// changing that text would leave Open enabled. The map is drawn last.
        /// </summary>
        private void InitializeAfterFileOpen()
        {
            foreach (ToolStripMenuItemBase item in MenuItems)
            {
                item.EnableMenuItems(true);
                if (item.Text == "&File")
                    item.DropDownItems["menuFileOpen"].Enabled = false;
            }
            foreach (var toolbar in Toolbars)
            {
                toolbar.EnableToolBarButtons(true, toolbar.MenuItem, toolbar);
            }

            DrawNetworkMap();
        }
        /// <summary>
        /// Populate List View with Crossing Links
        /// </summary>
        private void FindCrossingLinks()
        {
            try
            {                
                // The wait cursor is reset in the finally block, even when the search throws.
                Cursor.Current = Cursors.WaitCursor;
                
                // A new manager over the current map on each run, so results match the current
                // drawing; this needs DrawingControl, so a project must be open. The first use of
                // QueryResultViewerModel here also creates the viewer and opens the right panel.
                CrossingLinkManager = new CrossingLinkManager(DrawingControl );
                QueryResultViewerModel.CrossingLinkManager = CrossingLinkManager;

                var crossingLinksCollection = CrossingLinkManager.CrossingLinksCollection;

                Logger.Write("Number of crossing pipes =", crossingLinksCollection.Count);
                
               // Get Pipe Labels and Manage ListView, if there are any Crossing Links
               QueryResultViewerModel.QueryResultListView.Items.Clear();
                // The list was cleared just above, so a rerun replaces the rows rather than
                // appending to them.
                foreach (KeyValuePair<string, CrossingLink> keyMap in crossingLinksCollection)
                {
                    var crossingLink = keyMap.Value;

                    GeometryPoint intersectingPoint;
                    // Pairs without an intersection point are skipped, so the list can hold fewer
                    // rows than the logged count.
                    bool gotIntersectionPoint = CrossingLinkManager.GetIntersectingPoint(crossingLink.FirstLinkID, crossingLink.SecondLinkID, out intersectingPoint);
                    if (!gotIntersectionPoint)
                        continue;
                    //Add To Query Results UI after this
                    
                    //First Element Label
                    var firstElement = Lib.ElementManager(crossingLink.FirstLinkID);
                    var secondElement = Lib.ElementManager(crossingLink.SecondLinkID);
                    // Each label is looked up through its own link's element manager; the type
                    // column names both types when they differ.
                    var aLabel = firstElement.Element(crossingLink.FirstLinkID).Label;

                    // Each row starts with "ID: label", for example link 12 labelled P-5 gives
                    // "12: P-5".
                    var item = QueryResultViewerModel.QueryResultListView.Items.Add(crossingLink.FirstLinkID + ": " + aLabel);

                    //Second Element Label
                    var bLabel = secondElement.Element(crossingLink.SecondLinkID).Label;
                    item.SubItems.Add(crossingLink.SecondLinkID + ": " + bLabel);

                    //ElementType Label
                    var aTypeLabel = firstElement.DomainElementType().Label;
                    var bTypeLabel = secondElement.DomainElementType().Label;
                    item.SubItems.Add(aTypeLabel == bTypeLabel ? aTypeLabel : aTypeLabel + " & " + bTypeLabel);

                    // Set Tag and KeyLabel for the item in the ListView
                    crossingLink.KeyLabel = aLabel + " & " + bLabel;
                    crossingLink.ListViewItem = item;
                    item.Tag = crossingLink;
                }
                // An empty list, whether nothing crossed or every pair was skipped, disables the
                // viewer toolbar and tells the user.
                if (QueryResultViewerModel.QueryResultListView.Items.Count == 0)
                {
                    QueryResultViewerModel.EnableToolbar(false);
                    Logger.WriteAndShowMessageBox("No Crossing Links found", this.Text, MessageBoxIcon.Information);
                }
                else
                {
                    QueryResultViewerModel.EnableToolbar(true);
                }
            }
            catch (Exception e)
            {
                // Any error is logged and shown, and the list may be left partly filled.
                Logger.WriteExceptionAndShowMessage(e, "Exception Occurred!");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void DrawNetworkMap()
        {
            // Builds a new map control on each call. Drawing is suspended while it is wired to the
            // current graphical project and the UI model's shared tool manager, with the pan tool
            // selected, and is resumed before zooming to the whole network.
            this.DrawingControl = new GLDrawingControl();
            splitContainerTwoColumns.Panel1.Controls.Add(DrawingControl);
            DrawingControl.Dock = DockStyle.Fill;
            DrawingControl.ForeColor = Color.White;

            DrawingControl.SuspendDrawing();
            // Expects the factory to return an MDIDrawingFormModel; only its drawing control model
            // is used.
            var drawingFormModel = (MDIDrawingFormModel)WaterParentFormModel.GraphicalEditorFormModelFactory.NewMDIDrawingFormModel();

            DrawingControl.LoadUserControl(drawingFormModel.GLDrawingControlModel);

            DrawingControl.GraphicalProject = WaterParentFormUIModel.CurrentGraphicalProject;
            DrawingControl.DrawingToolManager = WaterParentFormUIModel.LayoutController.DrawingToolManager;
            DrawingControl.DrawingToolManager.CurrentTool = DrawingControl.DrawingToolManager.ToolNamed("PanTool");


            DrawingControl.ResumeDrawing();

            DrawingControl.ZoomExtents();


        }

        /// <summary>
        /// Order matters: the file is closed, commands are disabled, the viewer is disposed and the
        /// right panel collapsed, both panels are emptied, and the map control is disposed last.
        /// </summary>
        private void CloseCurrentProject()
        {
	
            CloseCurrentFile();
            //Disable Menu and Toolbar items
            foreach (ToolStripMenuItemBase item in MenuItems)
            {
                item.EnableMenuItems(false);
            }
            foreach (var toolbar in Toolbars)
            {
                toolbar.EnableToolBarButtons(false, toolbar.MenuItem, toolbar);
            }
            // The viewer exists only if a query ran; setting the field to null makes the next
            // query build a new one.
            this._queryResultViewerModel?.Dispose();
            this._queryResultViewerModel = null;
            // Collapses the right panel as at startup.
            splitContainerTwoColumns.SplitterDistance = splitContainerTwoColumns.Width;
            
            splitContainerTwoColumns.Panel1.Controls.Clear();
            splitContainerTwoColumns.Panel2.Controls.Clear();

            DrawingControl.Dispose();
            // Cleared, so a resize before the next open does not zoom the disposed map.
            DrawingControl = null;

        }
        #endregion //CoreMethods

    } //End of Class

}
