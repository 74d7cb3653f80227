/*
 * Builds the application's drop-down menus: an abstract base adds labelled, icon-bearing entries,
 * each wired to one click handler shared by the whole menu, and subclasses fill in the File,
 * Query, View, Help and Query Results entries and decide which stay enabled. Each entry's Name is
 * the key later used to look it up and to name the toolbar button that mirrors it. A small context
 * menu toggles a tool strip's grip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Haestad.Support.Support;
using WO.NET.FixCrossingLinks.Forms;

namespace WO.NET.FixCrossingLinks.Forms
{
    public abstract class ToolStripMenuItemBase : ToolStripMenuItem
    {
        /// <summary>
        /// Runs from the base constructor, after OnMenuItemClick is set, so an override must not
        /// rely on its own class's constructor body having run.
        /// </summary>
        protected abstract void AddMenuItems();

        public ToolStripMenuItemBase(string name, string label, EventHandler onClick)
            : base(name)
        {
            // Must come before AddMenuItems, because subclasses pass OnMenuItemClick to every
            // entry they add; assigning it later would leave those entries without a handler.
            OnMenuItemClick = onClick;
            // The base constructor is handed the name as text; this replaces it with the label,
            // where & marks the access key.
            Text = label;
            AddMenuItems();
        }

        public ToolStripItem AddItem(string label, string name, 
            Image image, EventHandler onClick, Keys shortcutKeys, string toolTipText, bool enable = false, bool visibleInToolbar = true)
        {
            ToolStripItem item = new ToolStripMenuItem(label, image, onClick, shortcutKeys);
            item.ToolTipText = toolTipText;
            item.Name = name;
            // enable defaults to false, so entries start disabled unless asked otherwise.
            item.Enabled = enable;
            // Stores the flag as "True" or "False"; Toolbar skips entries whose value is "False",
            // which keeps Exit off the toolbar.
            item.AccessibleName = visibleInToolbar.ToString();
            DropDownItems.Add(item);
            return item;
        }
        
        public void AddSeparator()
        {
            DropDownItems.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Sets every drop-down entry, separators included, to one state; overrides then adjust
        /// single entries looked up by Name.
        /// </summary>
        public virtual void EnableMenuItems(bool enable)
        {
            foreach (ToolStripItem item in DropDownItems)
                item.Enabled = enable;
        }
        
        public EventHandler OnMenuItemClick { get; set;}
    }
    
    public class MenuFile : ToolStripMenuItemBase
    {
        public MenuFile(EventHandler onClick) : base("menuFile", "&File", onClick){}

        public override void EnableMenuItems(bool enable)
        {
            base.EnableMenuItems(enable);
            if (enable == false)
            {
                // Open and Exit stay usable when everything else is disabled. The string indexer
                // returns null for an unknown name, so renaming either entry makes these lines
                // throw.
                DropDownItems["menuFileOpen"].Enabled = true;
                DropDownItems["menuFileExit"].Enabled = true;
            }        	
        }

	    protected override void AddMenuItems()
	    {        
            // Ctrl+O, enabled from the start and shown on the toolbar. The resource is cast to
            // Icon, so that key must hold an Icon.
            AddItem("&Open", "menuFileOpen", ((Icon)GraphicResourceManager.Current["open"]).ToBitmap(), OnMenuItemClick, Keys.O | Keys.Control , "Open up a model file", true, true);
            AddSeparator();
            AddItem("&Save", "menuFileSave", ((Icon)GraphicResourceManager.Current["save"]).ToBitmap(), OnMenuItemClick, Keys.S | Keys.Control , "Save current project", false, true);
            AddItem("Save &As", "menuFileSaveAs", ((Icon)GraphicResourceManager.Current["save"]).ToBitmap(), OnMenuItemClick, Keys.S | Keys.Shift | Keys.Control , "Save current project as", false, true);            
            AddSeparator();	
            AddItem("&Close", "menuFileClose", ((Icon)GraphicResourceManager.Current["close"]).ToBitmap(), OnMenuItemClick, Keys.W | Keys.Control  , "Close current project", false, true);
            // No image and visibleInToolbar false, so Exit appears only in the menu.
            AddItem("E&xit", "menuFileExit", null, OnMenuItemClick, Keys.F4 | Keys.Alt , "Exit out of the program.", true, false);
	    }
    }
    
    public class MenuQuery : ToolStripMenuItemBase
    {
        public MenuQuery(EventHandler onClick) : base("menuQuery", "&Query", onClick){}
        
        public override void EnableMenuItems(bool enable)
        {
            base.EnableMenuItems(enable);
            DropDownItems["menuQueryCrossingLinks"].Enabled = enable;
        }        
        
	    protected override void AddMenuItems()
	    {
	        AddItem("&Crossing Links", "menuQueryCrossingLinks", ((Icon)GraphicResourceManager.Current["query"]).ToBitmap(), OnMenuItemClick, Keys.None, "Find crossing links", false, true);
	        
	    }
    }
    
    public class MenuView : ToolStripMenuItemBase
    {
        public MenuView(EventHandler onClick) : base("menuView", "&View", onClick){}
        
        public override void EnableMenuItems(bool enable)
        {
            base.EnableMenuItems(enable);
            DropDownItems["menuViewZoomExtents"].Enabled = enable;
        }        
        
	    protected override void AddMenuItems()
	    {        
				AddItem("&Zoom Extents", "menuViewZoomExtents", ((Icon)GraphicResourceManager.Current["zoomextents"]).ToBitmap(), OnMenuItemClick, Keys.None, "Zoom Extents", false, true);
	    }
    }

    public class MenuHelp : ToolStripMenuItemBase
    {
        public MenuHelp(EventHandler onClick) : base("menuHelp", "&Help", onClick){}
        
        public override void EnableMenuItems(bool enable)
        {
            base.EnableMenuItems(enable);
            if (enable == false)
            {
                // Online Content stays usable while the rest of Help is disabled.
                DropDownItems["menuHelpOnlineContent"].Enabled = true;
            }
        }
        
	    protected override void AddMenuItems()
	    {        
				AddItem("&Online Content", "menuHelpOnlineContent", ((Icon)GraphicResourceManager.Current["help"]).ToBitmap(), OnMenuItemClick, Keys.None, "Online Help (Blog Article)", true, true);
	    }
	}
    
    public class MenuQueryResult : ToolStripMenuItemBase
    {
        public MenuQueryResult(EventHandler onClick) : base("menuQueryResults", "&Query Results", onClick){}
        
	    protected override void AddMenuItems()
	    {
            // All Query Results entries start disabled; their names are the cases
            // QueryResultViewerModel's click handler switches on.
            AddItem("Zoom &Previous", "menuQueryResultsZoomPrevious", ((Icon)GraphicResourceManager.Current["zoomprevious"]).ToBitmap(), OnMenuItemClick, Keys.None, "Zoom Previous", false, true);
            AddItem("Zoom &Next", "menuQueryResultsZoomNext",((Icon)GraphicResourceManager.Current["zoomnext"]).ToBitmap(), OnMenuItemClick, Keys.None, "Zoom Next", false, true);
		    AddSeparator();
            AddItem("&Auto Run", "menuQueryResultsAutoRun", ((Icon)GraphicResourceManager.Current["compute"]).ToBitmap(), OnMenuItemClick, Keys.None, "Fix all crossing pipes at once (Batch Run). Use check box to select.", false, true);
            AddItem("&Manual Run", "menuQueryResultsManualRun", ((Icon)GraphicResourceManager.Current["externaltool"]).ToBitmap(), OnMenuItemClick, Keys.None, "Fix current crossing pipes (No need to check, simply select the one)", false, true);
	    }
    }
    
    /// <summary>
    /// Context menu with one checkable Lock entry; each click flips the strip's grip between
    /// visible and hidden based on the grip's current state, not on the check mark.
    /// </summary>
    public class MenuStripLockToolbar : ContextMenuStrip
    {
        public MenuStripLockToolbar(ToolStrip toolStrip)
        {
            ToolStripMenuItem lockMenuItem = new ToolStripMenuItem("Lock");
            // CheckOnClick lets the check mark toggle itself without code.
            lockMenuItem.CheckOnClick = true;
            lockMenuItem.Checked = false;
            lockMenuItem.Click += item_Click;
            Items.Add(lockMenuItem);
            ToolStrip = toolStrip;
        }

        private ToolStrip ToolStrip { get; set;} 
        
        void item_Click(object sender, EventArgs e)
	    {
		    if (ToolStrip.GripStyle == ToolStripGripStyle.Visible) 
		    {
			    ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
		    } 
		    else 
		    {
			    ToolStrip.GripStyle =ToolStripGripStyle.Visible;
		    }
	    }
    }
}
