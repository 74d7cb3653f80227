/*
 * Holds string constants that pair each menu item's control name with its display label, grouped
 * into one struct per menu: File, View, Query, Query Results and Help. The structs have no
 * instance members, so callers read the constants directly through the struct name.
 */
namespace WO.NET.FixCrossingLinks.Forms
{
    #region Standard names and labels
    public struct StandardMenuFile
    {
        /// <summary>
        /// The top-level menu's own name has no Name suffix, unlike the item names below it.
        /// </summary>
        public const string MenuFile = "menuFile";
        /// <summary>
        /// In Windows Forms menu text the ampersand marks the following letter as the keyboard
        /// access key, so this label shows as File with F as its access key.
        /// </summary>
        public const string MenuFileLabel = "&File";
        public const string MenuFileOpenName = "menuFileOpen";
        public const string MenuFileOpenLabel = "&Open";
        public const string MenuFileSaveName = "menuFileSave";
        public const string MenuFileSaveLabel = "&Save";
        public const string MenuFileSaveAsName = "menuFileSaveAs";
        public const string MenuFileSaveAsLabel = "Save &As";
        public const string MenuFileCloseName = "menuFileClose";
        public const string MenuFileCloseLabel = "&Close";
        public const string MenuFileExitName = "menuFileExit";
        public const string MenuFileExitLabel = "E&xit";
    }

    public struct StandardMenuView
    {
        public const string MenuView = "menuView";
        public const string MenuViewLabel = "&View";
        public const string MenuViewZoomExtentsName = "menuViewZoomExtents";
        public const string MenuViewZoomExtentsLabel = "&Zoom Extents";
    }

    public struct StandardMenuQuery
    {
        public const string MenuQuery = "menuQuery";
        public const string MenuQueryLabel = "&Query";
        public const string MenuQueryCrossingLinksName = "menuQueryCrossingLinks";
        public const string MenuQueryCrossingLinksLabel = "&Crossing Links";
    }

    /// <summary>
    /// Unlike the other structs, this one lists all names first and then all labels.
    /// </summary>
    public struct StandardMenuQueryResults
    {
        public const string MenuQueryResults = "menuQueryResults";
        public const string MenuQueryResultsZoomPreviousName = "menuQueryResultsZoomPrevious";
        public const string MenuQueryResultsZoomNextName = "menuQueryResultsZoomNext";
        public const string MenuQueryResultsAutoRunName = "menuQueryResultsAutoRun";
        public const string MenuQueryResultsManualRunName = "menuQueryResultsManualRun";

        public const string MenuQueryResultsLabel = "&Query Results";
        public const string MenuQueryResultsZoomPreviousLabel = "Zoom &Previous";
        public const string MenuQueryResultsZoomNextLabel = "Zoom &Next";
        public const string MenuQueryResultsAutoRunLabel = "&Auto Run";
        public const string MenuQueryResultsManualRunLabel = "&Manual Run";
    }

    /// <summary>
    /// Names and labels for the Help menu.
    /// </summary>
    public struct StandardMenuHelp
    {
        public const string MenuHelp = "menuHelp";
        public const string MenuHelpLabel = "&Help";
        public const string MenuHelpOnlineContentName = "menuHelpOnlineContent";
        public const string MenuHelpOnlineContentLabel = "&Online Content";
    }
    #endregion
}
