using System;
using System.Windows.Forms;
using WO.NET.FixCrossingLinks.Support;
using WO.NET.Elrator.Domain.Water.Support;
using Haestad.Support.Support;
using Haestad.Drawing.Windows.Forms.Components;
using System.Drawing;
using System.Collections;

namespace WO.NET.FixCrossingLinks.Forms
{
	public class QueryResultViewerModel : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private GroupBox groupBoxQueryResult;
        
		public QueryResultViewerModel(GLDrawingControl drawingControl)
		{
			InitializeComponent();
			InitializeVisually();
			InitializeEvents();
			DrawingControl = drawingControl;
		}   
        
		public void EnableToolbar(bool enable)
		{
			MenuQueryResults.EnableMenuItems(enable);
			QueryResultsToolbar.EnableToolBarButtons(enable, MenuQueryResults, QueryResultsToolbar);
		}
        
		private void InitializeVisually()
		{
			CreateListView();		
			InitializeListView();
			CreateAndLoadToolbar();
		}
		
		private void InitializeEvents()
		{
			QueryResultListView.DoubleClick += QueryResultListView_DoubleClick;
		}
		
		private void CreateAndLoadToolbar()
		{
			MenuQueryResults = new MenuQueryResult(MenuQueryResults_OnClick);
			QueryResultsToolbar = new Toolbar(MenuQueryResults);
			QueryResultsToolbar.Dock = DockStyle.Top;
			groupBoxQueryResult.Controls.Add(QueryResultsToolbar);			
		}
        
		private Toolbar QueryResultsToolbar { get; set;}

		private ToolStripMenuItemBase MenuQueryResults { get; set;}
		
		private void CreateListView()
		{
			QueryResultListView = new ListView();
			QueryResultListView.Location = new Point(4, 40);
			QueryResultListView.Width = Width - 10;
			QueryResultListView.Height = Height - 48;
			QueryResultListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			QueryResultListView.View = View.Details;
			QueryResultListView.FullRowSelect = true;
			QueryResultListView.GridLines = true;
			QueryResultListView.HideSelection = false;
			QueryResultListView.MultiSelect = false;
			
			//Check box to be used for Batch Run

			QueryResultListView.CheckBoxes = true;
			groupBoxQueryResult.Controls.Add(QueryResultListView);
		}
		
		private void SelectNextItemInListView()
		{
			#region Sanity Check

			if (QueryResultListView.SelectedItems.Count == 0)
			{
				QueryResultListView.Items[0].Selected = true;
				ZoomToSelectedListViewItem(QueryResultListView.SelectedItems[0]);
				return;
			}

			#endregion

			int selectedIndex = QueryResultListView.SelectedItems[0].Index;
			if (selectedIndex < (QueryResultListView.Items.Count - 1))
			{
				//Use index rather than Next as the user may have sorted the list in meantime.
				QueryResultListView.Items[selectedIndex + 1].Selected = true;
				ZoomToSelectedListViewItem(QueryResultListView.SelectedItems[0]);
			}
		}	
		
		private void SelectPreviousItemInListView()
		{
			#region Sanity Check

			if (QueryResultListView.SelectedItems.Count == 0)
			{
				QueryResultListView.Items[QueryResultListView.Items.Count - 1].Selected = true;
				ZoomToSelectedListViewItem(QueryResultListView.SelectedItems[0]);
				return;
			}

			#endregion

			int selectedIndex = QueryResultListView.SelectedItems[0].Index;
			if (selectedIndex > 0)
			{
				//Use index rather than Next as the user may have sorted the list in meantime.
				QueryResultListView.Items[selectedIndex - 1].Selected = true;
				ZoomToSelectedListViewItem(QueryResultListView.SelectedItems[0]);
			}
		}

		private void ZoomToSelectedListViewItem(ListViewItem listViewItem)
		{
			CrossingLink crossingLink = (CrossingLink) listViewItem.Tag;
			GeometryRectangle geometryRectangle = Lib.Geometry.LinkBoundingBox(crossingLink.FirstLinkID, true);
			DrawingControl.ZoomInWindow(geometryRectangle.Left, geometryRectangle.Top, geometryRectangle.Right, geometryRectangle.Bottom);            
			DrawingControl.GetCurrentZoom();
			DrawingControl.ZoomOut();
			
			Hashtable hashTable = new Hashtable {{Lib.DomainElementTypeID(crossingLink.FirstLinkID), new HmIDCollection{crossingLink.FirstLinkID}}};
			int secondLinkTypeID = Lib.DomainElementTypeID(crossingLink.SecondLinkID);
			if (!hashTable.ContainsKey(secondLinkTypeID))
				hashTable.Add(secondLinkTypeID, new HmIDCollection());
			((HmIDCollection)hashTable[secondLinkTypeID]).Add(crossingLink.SecondLinkID);
			DrawingControl.SelectElements(hashTable, true);
		}

		private void SplitCrossingLinks(bool batchRun)
		{
			if (QueryResultListView.Items.Count == 0)
			{
				Logger.WriteAndShowMessageBox("Either there are no crossing pipes or Crossing Pipe query has not been run",
					"Select an item or Run Query", MessageBoxIcon.Error);
				return;
			}

			try
			{
				Logger.AddSeparator(Separator.DashX );
				Logger.Write("Start Link Split");
				Cursor.Current = Cursors.WaitCursor;

				if (batchRun)
				{
					bool anyItemIsChecked = false;
					
					ListView.ListViewItemCollection listViewItems = QueryResultListView.Items;
					foreach (ListViewItem item in listViewItems)
					{
						anyItemIsChecked = anyItemIsChecked || item.Checked;
					}

					if (!anyItemIsChecked)
					{
						Logger.WriteAndShowMessageBox("Please put a check mark in at least one item.", "None checked", MessageBoxIcon.Information);
						return;
					}

					foreach (ListViewItem item in listViewItems)
					{
						if (item.Checked)
						{
							SplitCrossingLink((CrossingLink) item.Tag);
						}
					}
				}
				else
				{
					if (QueryResultListView.SelectedItems.Count == 0)
					{
						MessageBox.Show(@"Please select an entry in the list box.", "Nothing selected",
							MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					
					SplitCrossingLink((CrossingLink) this.QueryResultListView.SelectedItems[0].Tag);
				}

				Logger.Write("Link Split Completed");
				Logger.AddSeparator(Separator.DashX );
			}
			catch (Exception ex)
			{
				Logger.WriteExceptionAndShowMessage(ex, "Error occurred while performing the link split");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void SplitCrossingLink(CrossingLink crossingLink)
		{
			if (crossingLink.SplitPerformed)
			{
				Logger.WriteAndShowMessageBox("Split has already been performed on this entry: Key ID = " + crossingLink.KeyID, 
					"No need to split again", MessageBoxIcon.Information);
				return;
			}

			int splitNodeID = SplitCrossingLinkFirstLink(crossingLink);
			
			if (splitNodeID != -1)
			{
				splitNodeID = SplitCrossingLinkSecondLink(crossingLink, splitNodeID);
			}

			if (splitNodeID != -1)
			{
				crossingLink.SplitPerformed = true;
				crossingLink.ListViewItem.BackColor = Color.LightGreen;
			}
			else
			{
				crossingLink.ListViewItem.BackColor = Color.LightSalmon;
			}
			Logger.AddSeparator(Separator.DashEqual);
		}

		private int SplitCrossingLinkFirstLink(CrossingLink crossingLink)
		{
			int splitNodeID = -1;
			int linkID = crossingLink.FirstLinkID;
			//Special attention needed to check to see if the link trying to be fixed was already removed and was replaced by a series of link
			if (CrossingLinkManager.RemovedLinkIDs.ContainsKey(linkID))
			{
				Logger.Write("Link has been marked as deleted: ID:", linkID);
				splitNodeID = FindNewSplitLinkIDAndSplit(linkID, crossingLink.SecondLinkID, splitNodeID);
			}
			else if (crossingLink.IntersectionPoint.ContainsKey(crossingLink.KeyID))
			{
				splitNodeID = CrossingLinkManager.SplitLink(linkID, crossingLink.IntersectionPoint[crossingLink.KeyID], 55);
			}

			return splitNodeID;
		}

		private int SplitCrossingLinkSecondLink(CrossingLink crossingLink, int splitNodeID)
		{
			if (splitNodeID == -1) //If the first one was not able to be split for some reason, don't attempt to split the link
            {
				Logger.Write("Skipping Link ID", crossingLink.SecondLinkID, "as node where it needs to be split is invalid");
				return splitNodeID;
			}

			int linkID = crossingLink.SecondLinkID;
			//Special attention needed to check to see if the link trying to be fixed was already removed and was replaced by a series of link
			if (CrossingLinkManager.RemovedLinkIDs.ContainsKey(linkID))
			{
				Logger.Write("Link has been marked as deleted: ID:", linkID);
				splitNodeID = FindNewSplitLinkIDAndSplit(linkID, crossingLink.FirstLinkID, splitNodeID);
			}
			else
			{
				splitNodeID = CrossingLinkManager.SplitLink(linkID, splitNodeID);
			}
			return splitNodeID;
		}

		private int FindNewSplitLinkIDAndSplit(int deletedLinkID, int crossingLinkID, int splitNodeID)
		{
			foreach (int newLinkID in CrossingLinkManager.RemovedLinkIDs[deletedLinkID])
			{
				//See if the new link that replaced the deleted link is the one that intersects. If it is, then split it.
				GeometryPoint pt;
				if (CrossingLinkManager.GetIntersectingPoint(crossingLinkID, newLinkID, out pt))
				{
					//A new link that an earlier fix split again is searched the same way.
					if (CrossingLinkManager.RemovedLinkIDs.ContainsKey(newLinkID))
						return FindNewSplitLinkIDAndSplit(newLinkID, crossingLinkID, splitNodeID);
					Logger.Write("Found new link ID:", newLinkID);
					if (splitNodeID == -1)
					{
						//We need to recompute
						splitNodeID = CrossingLinkManager.SplitLink(newLinkID, pt, 55) ;
					}
					else
					{
						splitNodeID =	CrossingLinkManager.SplitLink(newLinkID, splitNodeID);
					}
					return splitNodeID;
				}
			}

			Logger.Write("Something is not right as this is unreachable");
			return splitNodeID;
		}

		public void InitializeListView()
		{
			QueryResultListView.Columns.Clear();
            QueryResultListView.Items.Clear();
			QueryResultListView.Columns.Add("Label", 100);
			QueryResultListView.Columns.Add("Xed Label", 100);
			QueryResultListView.Columns.Add("Type", 60);
		}

		public ListView QueryResultListView { get; private set;}
		
		public CrossingLinkManager CrossingLinkManager { get; set;}

		private GLDrawingControl DrawingControl { get; set;}
        
		private Lib Lib 
		{get {return FixCrossingLinksParentForm.Lib;}}

		//EVENTS
        
		private void MenuQueryResults_OnClick(object sender, EventArgs e)
		{
			ToolStripButton item = (ToolStripButton)sender;
			switch (item.Name)
			{
				case "menuQueryResultsAutoRun":
					SplitCrossingLinks(true);
					break;
				case "menuQueryResultsManualRun":
					SplitCrossingLinks(false);
					break;
				case "menuQueryResultsZoomNext":
					SelectNextItemInListView();
					break;
				case "menuQueryResultsZoomPrevious":			
					SelectPreviousItemInListView();
					break;			   						
			}
		}

		private void QueryResultListView_DoubleClick(object sender, EventArgs e)
		{
			if (QueryResultListView.SelectedItems.Count > 0)
			{
				QueryResultListView.SelectedItems[0].Checked = false;
				ZoomToSelectedListViewItem(QueryResultListView.SelectedItems[0]);
			}
		}

		#region Code Auto-Generated By Microsoft Visual Studio. Do Not Change!!!

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxQueryResult = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBoxQueryResult
            // 
            this.groupBoxQueryResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxQueryResult.Location = new System.Drawing.Point(0, 0);
            this.groupBoxQueryResult.Name = "groupBoxQueryResult";
            this.groupBoxQueryResult.Size = new System.Drawing.Size(363, 293);
            this.groupBoxQueryResult.TabIndex = 0;
            this.groupBoxQueryResult.TabStop = false;
            this.groupBoxQueryResult.Text = "Query Results";
            // 
            // QueryResultViewerModel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxQueryResult);
            this.Name = "QueryResultViewerModel";
            this.Size = new System.Drawing.Size(366, 296);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
