/*
 * Mirrors a menu as a tool strip: each non-separator entry becomes an icon-only button with the
 * same Name, image, tooltip, enabled state and shared click handler, unless flagged hidden.
 * Separators are copied.
 */
namespace WO.NET.FixCrossingLinks.Forms
{
    using System.Windows.Forms;

    public class Toolbar : ToolStrip
    {
        public Toolbar(ToolStripMenuItemBase menuItem)
		{
			MenuItem = menuItem;
			ContextMenuStrip = new MenuStripLockToolbar(this);
			
			foreach (ToolStripItem item in menuItem.DropDownItems)
			{
				if (item.GetType() != typeof (ToolStripSeparator))
				{
					if (item.AccessibleName == false.ToString()) 
						continue;

					ToolStripButton button = new ToolStripButton(string.Empty, item.Image, menuItem.OnMenuItemClick, item.Name);
					button.ToolTipText = item.ToolTipText;
					button.Enabled = item.Enabled;
					Items.Add(button);		
				}
				else
				{
					Items.Add(new ToolStripSeparator());
				}
			}
		}

		public ToolStripMenuItemBase MenuItem { get; private set;}
        
		/// <summary>
		/// Copies enabled state from menu entries matched by Name, so call it after the menu's
		/// EnableMenuItems.
		/// </summary>
		public void EnableToolBarButtons(bool enable, ToolStripMenuItemBase menuItem, Toolbar toolBar)
		{
			foreach (ToolStripItem item in toolBar.Items)
			{
				if (item.GetType() != typeof (ToolStripSeparator))
				{
					item.Enabled = menuItem.DropDownItems[item.Name].Enabled;

				}
			}
		}
    }
}
