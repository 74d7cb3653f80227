/*
 * Finds links in the model whose polylines cross each other, and splits a link at a node,
 * recording which elements each split adds and removes. The active links of every supported link
 * type go into a 2D range tree, a bulk searcher reports crossing pairs, and segment tests then
 * compute each pair's intersection point; CrossingLinksCollection runs this scan lazily. The
 * SplitLink overloads read the link's start and stop nodes and pass the split to the layout
 * controller's domain manager. While the split runs, they listen on the domain element event
 * channel to fill RemovedLinkIDs. All model access goes through the parent form's shared Lib.
 */
using System;
using System.Collections.Generic;
using Haestad.Drawing.Control.Application;
using Haestad.Support.Support;
using Haestad.Drawing.Windows.Forms.Components;
using Haestad.Drawing.Domain;
using WO.NET.Elrator.Domain.Water.Support;
using Haestad.Support.Mixed.Geometry;
using Haestad.Framework.Support;
using Haestad.Support.User;
using Haestad.Mapping.Support;
using Haestad.Support.Library;
using WO.NET.FixCrossingLinks.Forms;
using Haestad.Framework.Application;

namespace WO.NET.FixCrossingLinks.Support
{
    public class CrossingLinkManager
    {
        /// <summary>
        /// Scan results keyed by CrossingLink.KeyID; empty until CrossingLinksCollection is first
        /// read.
        /// </summary>
        Dictionary<string, CrossingLink> _crossingLinksCollection;

        /// <summary>
        /// Starts every collection empty, so the first read of CrossingLinksCollection triggers a
        /// scan and the event handler can add entries without null checks.
        /// </summary>
        public CrossingLinkManager(GLDrawingControl drawingControl)
        {
            _tempElementAddedID = new HmIDCollection();
            _crossingLinksCollection = new Dictionary<string, CrossingLink>();

            RemovedLinkIDs = new Dictionary<int, HmIDCollection>();
        }

        /// <summary>
        /// Rebuilds the crossing pairs from scratch on each call. Every active link's polyline is
        /// added to a range tree under its element ID, a searcher traverses the tree, and each
        /// reported pair becomes a CrossingLink whose intersection point is computed afterwards.
        /// </summary>
        private Dictionary<string, CrossingLink> FindCrossingLinkIDs() 
        {
            Dictionary<string, CrossingLink> dictionaryIDSets = new Dictionary<string, CrossingLink>();

            using (RangeTree2D tree = new RangeTree2D()) 
            {
                FilterContextCollection filterContexts = new FilterContextCollection();
                foreach (IDomainElementType elementType in Lib.SupportedLinkElementTypes())
                {
                    IField field = Lib.Fields.IsActiveField(elementType.Id);

                    filterContexts.Clear();
                    // Only elements whose is-active field equals true are selected, so inactive
                    // links never enter the tree.
                    filterContexts.Add(field, ComparisonOperator.Equals, true);

                    IHmIDDelayedCollection visibleIDs = Lib.DomainDataSet.DomainElementManager(elementType.Id).SelectElementIDs(new SortContextCollection(), filterContexts);

                    try
                    {
                        // Fetches the geometry of all selected IDs in one call; each value is then
                        // cast to a GeometryPoint array by ID.
                        IHmIDToObjectDictionary geometryDictionary = (IHmIDToObjectDictionary)Lib.Fields.GeometryField(elementType.Id).GetValues(visibleIDs);

                        for (int i = 0; i < visibleIDs.Count; i++)
                        {
                            int id = visibleIDs[i];

                            GeometryPoint[] geometry = (GeometryPoint[])geometryDictionary[id];

                            tree.AddPolyline(geometry, id);
                        }
                    }
                    finally
                    {
                        // Releases this element type's ID collection once its polylines are in the
                        // tree, even if a geometry lookup throws.
                        if (visibleIDs != null)
                        {
                            visibleIDs.Dispose();
                        }
                    }

                }

                BulkCrossingPolyline2DSearcher searcher = new BulkCrossingPolyline2DSearcher();

                try
                {
                    tree.Traverse(searcher, null);

                    // Maps a polyline ID to the IDs of the polylines found crossing it.
                    IDictionary<int, HmIDCollection> crossingPolylines = searcher.GetCrossingPolylinesFound();
                
                    foreach (KeyValuePair<int, HmIDCollection> pair in crossingPolylines)
                    {

                        foreach (int intersectingID in pair.Value)
                        {
                            // A polyline can be reported as crossing itself; those self-pairs are
                            // skipped.
                            if (pair.Key != intersectingID)
                            {
                                CrossingLink ids = new CrossingLink(pair.Key, intersectingID);

                                // Dictionary.Add throws ArgumentException on a repeated key, so
                                // each reported pair must produce a distinct KeyID.
                                dictionaryIDSets.Add(ids.KeyID, ids);
                            }
                        }

                    }
                }
                finally 
                {
                    if (searcher != null) 
                    {
                        searcher.Dispose();
                    }
                }
            }

            // A pair with no qualifying segment intersection stays in the result, without a point
            // under its KeyID.
            foreach (KeyValuePair<string, CrossingLink> pair in dictionaryIDSets)
            {
                CrossingLink ids = pair.Value;

                if (!ids.IntersectionPoint.ContainsKey(ids.KeyID))
                {
                    GeometryPoint intersectingPoint;

                    if (GetIntersectingPoint(ids.FirstLinkID, ids.SecondLinkID, out intersectingPoint))
                    {
                        ids.IntersectionPoint.Add(ids.KeyID, intersectingPoint);

                    }
                }
            }

            return dictionaryIDSets;
        }

        private HmIDCollection FindCrossingLinkIDs(object nullObject) 
        {
            HmIDCollection crossingIDCollection = new HmIDCollection();

            return crossingIDCollection;
        }

        private GLDrawingControl DrawingControl { get; set; }

        /// <summary>
        /// Reads both links' vertex arrays through Lib.Geometry and tests their segments against
        /// each other.
        /// </summary>
        public bool GetIntersectingPoint(int splitLinkID1, int splitLinkID2, out GeometryPoint intersectingPoint)
        {
            GeometryPoint[] firstLinkPoints = Lib.Geometry.LinkCoordinates(splitLinkID1, false, true);
            GeometryPoint[] secondLinkPoints = Lib.Geometry.LinkCoordinates(splitLinkID2, false, true);

            return GetIntersectingPoint(firstLinkPoints, secondLinkPoints, out intersectingPoint);
        }

        /// <summary>
        /// Compares segment i (vertex i to i+1) of the first link with every segment of the second
        /// link, and returns the first qualifying intersection in that order. Example: (0,0)-(10,0)
        /// against (5,-5)-(5,5) gives true with point (5,0).
        /// </summary>
        private bool GetIntersectingPoint(GeometryPoint[] firstLinkCoords, GeometryPoint[] secondLinkCoords, out GeometryPoint intersectingPoint)
        {
            // Default out value when nothing is found. An empty first array throws here; a
            // one-point array runs no iterations and returns false.
            intersectingPoint = firstLinkCoords[0];
            bool stop = false;
            bool returnValue = false;

            for (int i = 0; i < firstLinkCoords.Length - 1; i++)
            {
                if (stop)
                {
                    break;
                }
                for (int j = 0; j < secondLinkCoords.Length - 1; j++)
                {
                    // Segments that share any endpoint vertex are ignored, so links that merely
                    // meet at a common vertex, such as (10,0)-(10,5) touching (0,0)-(10,0), do not
                    // count as crossing.
                    if (MathLibrary.DoLineSegmentsIntersect(secondLinkCoords[j], secondLinkCoords[j + 1], firstLinkCoords[i], firstLinkCoords[i + 1]) &&
                        secondLinkCoords[j] != firstLinkCoords[i] &&
                        secondLinkCoords[j] != firstLinkCoords[i + 1] &&
                        secondLinkCoords[j + 1] != firstLinkCoords[i] &&
                        secondLinkCoords[j + 1] != firstLinkCoords[i + 1])
                    {
                        intersectingPoint = GeometryLibrary.GetLineSegmentIntersection(secondLinkCoords[j], secondLinkCoords[j + 1], firstLinkCoords[i], firstLinkCoords[i + 1]);

                        returnValue = true;
                        stop = true; //stop the loop if intersecting points are found.

                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Creates a node of the given element type at the point, then splits the link there
        /// between its current start and stop nodes. Returns the split result, or -1 if the split
        /// throws.
        /// </summary>
        public int SplitLink(int linkToBeSplitID, GeometryPoint intersectingPoint, int nodeElementTypeID)
        {
            IDomainManager domainManager = ((GraphicalParentFormUIModelBase)Lib.ParentFormUIModel).LayoutController.DomainManager;

            int newNodeID = domainManager.CreateNode(nodeElementTypeID, intersectingPoint, Lib.Project);

            //for debugging only
            GeometryPoint convertedPoint = Lib.Project.Drawing.ConvertWorldToPhysicalCoordinate(intersectingPoint);

            int elementTypeID = Lib.DomainElementTypeID(linkToBeSplitID);
            // The start and stop node IDs are read from the link before the split, while it still
            // exists.
            int startNodeID = (int)Lib.Fields.StartNodeIDField(elementTypeID).GetValue(linkToBeSplitID);
            int stopNodeID = (int)Lib.Fields.StopNodeIDField(elementTypeID).GetValue(linkToBeSplitID);

            Logger.Write("About to split link: TypeID:", elementTypeID, "StartNodeID:", startNodeID, "StopNodeID:", stopNodeID, "ID:", linkToBeSplitID);
            Logger.Write("New node got created at intersecting point:", convertedPoint, "and ID is", newNodeID);

            int returnValue = SplitLink(domainManager, newNodeID, linkToBeSplitID, startNodeID, stopNodeID);

            return returnValue;
        }

        /// <summary>
        /// Splits the link at an existing node instead of creating one first; the result is the
        /// same as for the other overload.
        /// </summary>
        public int SplitLink(int linkToBeSplitID, int nodeID)
        {

            IDomainManager domainManager = ((GraphicalParentFormUIModelBase)Lib.ParentFormUIModel).LayoutController.DomainManager;

            int elementTypeID = Lib.DomainElementTypeID(linkToBeSplitID);
            int startNodeID = (int)Lib.Fields.StartNodeIDField(elementTypeID).GetValue(linkToBeSplitID);
            int stopNodeID = (int)Lib.Fields.StopNodeIDField(elementTypeID).GetValue(linkToBeSplitID);

            int returnValue = SplitLink(domainManager, nodeID, linkToBeSplitID, startNodeID, stopNodeID);

            return returnValue;
        }

        private int SplitLink(IDomainManager domainManager, int newNodeID, int linkToBeSplitID, int startNodeID, int stopNodeID)
        {
            DomainElementEventChannel domainElementEventChannel = ((DomainApplicationModel)Lib.AppModel).DomainElementEventChannel;

            int returnValue = -1;

            try
            {
                // The handler is attached just before the split so that the add and delete events
                // raised during it reach RemovedLinkIDs.
                domainElementEventChannel.ElementsChanged += new DomainElementsChangeHandler(domainElementEventChannel_ElementsChanged);

                // Each element is passed as its domain element type ID plus its own ID, and the
                // undo manager is created with 100. If this call throws, returnValue stays -1.
                returnValue = ((GraphicalParentFormUIModelBase)Lib.ParentFormUIModel).LayoutController.DomainManager.SplitLink(
                    new ElementIdentifier(Lib.DomainElementTypeID(newNodeID), newNodeID),
                    new ElementIdentifier(Lib.DomainElementTypeID(linkToBeSplitID), linkToBeSplitID),
                    new ElementIdentifier(Lib.DomainElementTypeID(startNodeID), startNodeID),
                    new ElementIdentifier(Lib.DomainElementTypeID(stopNodeID), stopNodeID),
                    null, 
                    Lib.Project,
                    new GraphicalUndoManager(100));
                
                    Logger.Write("Link split performed on.", linkToBeSplitID);
            }
            catch (Exception ex)
            {
                // The exception is logged and shown to the user but not rethrown, so the caller
                // only sees -1.
                Logger.WriteExceptionAndShowMessage(ex, "Error occurred during link split. ID:");
            }
            finally 
            {
                // Removing a new delegate instance works because delegates compare equal on the
                // same target and method. Doing it in finally detaches the handler even after a
                // failed split.
                domainElementEventChannel.ElementsChanged -= new DomainElementsChangeHandler(domainElementEventChannel_ElementsChanged);
            }

            return returnValue;
        }

        /// <summary>
        /// Every model lookup in this class goes through the static Lib held by
        /// FixCrossingLinksParentForm.
        /// </summary>
        private Lib Lib { get { return FixCrossingLinksParentForm.Lib; } }


        /// <summary>
        /// IDs of elements added since the last delete event. On each delete they move into
        /// RemovedLinkIDs and this field is replaced with a fresh collection.
        /// </summary>
        HmIDCollection _tempElementAddedID;
        void domainElementEventChannel_ElementsChanged(object sender, DomainElementsChangedEventArgs e)
        {
            if (e.ElementChangeType == ElementChangeType.Add)
            {
                // Only the first ID of each event is recorded; any further IDs in the same event
                // are ignored.
                int id = e.ElementIds[0];
                
                _tempElementAddedID.Add(id);

                Logger.Write("New Element Added, ID:", id);
            }
            else if (e.ElementChangeType == ElementChangeType.Delete)
            {
                int id = e.ElementIds[0];

                Logger.Write("Element got removed, ID:", id);

                // Example: adds of 201 and 202 followed by a delete of 100 store
                // RemovedLinkIDs[100] = {201, 202}. Removing the same ID twice makes
                // Dictionary.Add throw.
                RemovedLinkIDs.Add(id, _tempElementAddedID);
                _tempElementAddedID = new HmIDCollection();

            }

        }

        /// <summary>
        /// Runs the scan lazily on first read and caches the result for later reads.
        /// </summary>
        public Dictionary<string, CrossingLink> CrossingLinksCollection
        {
            get
            {
                // A scan that finds no crossings leaves the dictionary empty, so every later read
                // scans again. A null field is returned as null without a scan.
                if (_crossingLinksCollection != null && _crossingLinksCollection.Count == 0)
                {
                    _crossingLinksCollection = FindCrossingLinkIDs();
                }

                return _crossingLinksCollection;
            }
        }

        /// <summary>
        /// Maps each removed element ID to the IDs added before it, as recorded by the event
        /// handler during SplitLink.
        /// </summary>
        public Dictionary<int, HmIDCollection> RemovedLinkIDs { get; private set; }
    }
}
