using System.Collections.Generic;

using Haestad.Support.Support;
using System.Windows.Forms;

namespace WO.NET.FixCrossingLinks.Support
{
    /// <summary>
    /// One pair of pipes that cross. KeyID is "first-second", so the pair 12 and 40 gives "12-40",
    /// and order matters.
    /// </summary>
    public class CrossingLink
    {
        #region Construction

        public CrossingLink(int firstLinkID, int secondLinkID)
        {
            FirstLinkID = firstLinkID;
            SecondLinkID = secondLinkID;
            IntersectionPoint = new Dictionary<string, GeometryPoint>();
            NewCrossingLinkIDs = new HmIDCollection();
            // A value of -1 means no split node has been made yet.
            SplitNodeID = -1;
            SplitPerformed = false;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Intersecting Point of the two links specified
        /// </summary>
        public Dictionary<string, GeometryPoint> IntersectionPoint { get; private set; }

        /// <summary>
        /// The ID of the Pipe that was newly created when the one of the pipe in this link was split at the location where the links are crossing.
        /// </summary>
        public HmIDCollection NewCrossingLinkIDs { get; set; }

        public int FirstLinkID { get; private set; }
        public int SecondLinkID { get; set; }
        public int SplitNodeID { get; set; }
        public string KeyID
        {
            get
            {
                return this.FirstLinkID + "-" + this.SecondLinkID;
            }
        }
        public string KeyLabel { get; set; }

        public bool SplitPerformed { get; set; }

        /// <summary>
        /// Links back to the row that shows this pair in the results list. It is set when the list
        /// is filled.
        /// </summary>
        public ListViewItem ListViewItem { get; set; }
        #endregion //Properties

    }
}
