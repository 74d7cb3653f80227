/*
 * Tests for Query > Crossing Links, each run through FormDriver the way a user would click it.
 * Every test opens a model, runs the query and then checks one of three things: the rows of the
 * results list, the message and log line given when nothing crosses, or the effect of the zoom
 * commands on the map. Each test ends with FormDriver.Stop, which closes the form and the logger,
 * so the next test starts a fresh form and log.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Haestad.Drawing.Windows.Forms.Components;
using Xunit;

namespace WO.NET.FixCrossingLinks.Tests
{
    public class CrossingQueryTests
    {
        [Fact]
        public void QueryListsEachCrossingPair()
        {
            var form = FormDriver.Open(FormDriver.ExampleModel);

            FormDriver.Click(form, "menuQueryCrossingLinks");

            // Each row's cells are joined with "|" as "id: label" of both pipes and then the
            // element type. The example model's pipe 10 (P-1) crosses both 11 and 12, so both rows
            // start with it, in that order.
            Assert.Equal(new[] { "10: P-1|11: P-2|Pipe", "10: P-1|12: P-3|Pipe" }, FormDriver.Results(form).Items.Cast<ListViewItem>()
                .Select(row => string.Join("|", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text))));
            // Zoom Next is enabled once the query has rows; the theory below checks that it stays
            // disabled when none are found.
            Assert.True(FormDriver.Item(form, "menuQueryResultsZoomNext").Enabled);
            FormDriver.Stop(form);
        }

        [Theory]
        [InlineData("pipes that meet at a junction", "Junction 1 J-1 True 0 0\nJunction 2 J-2 True 10 0\nJunction 3 J-3 True 10 10\nPipe 4 P-4 True 1 2\nPipe 5 P-5 True 2 3 5 5")]
        [InlineData("an inactive pipe", "Junction 1 J-1 True 0 5\nJunction 2 J-2 True 10 5\nJunction 3 J-3 True 5 0\nJunction 4 J-4 True 5 10\nPipe 5 P-5 True 1 2\nPipe 6 P-6 False 3 4")]
        public void QueryFindsNoCrossingIn(string model, string modelText)
        {
            var form = FormDriver.Open(modelText);

            // With no crossing found, the query reports it in a single box captioned with the
            // application's title, and AnswerDialogs closes that box.
            var captions = FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryCrossingLinks"));

            Assert.Equal(new[] { "Fix Crossing Links" }, captions);
            Assert.EndsWith("No Crossing Links found" + System.Environment.NewLine, FormDriver.Log());
            Assert.False(FormDriver.Item(form, "menuQueryResultsZoomNext").Enabled, model);
            FormDriver.Stop(form);
        }

        [Fact]
        public void ZoomNextPreviousAndDoubleClickZoomToAPair()
        {
            var form = FormDriver.OpenExampleAndQuery();
            var rows = FormDriver.Results(form);
            var map = FormDriver.All<GLDrawingControl>(form).Single();
            // This is the zoom at model extents after opening; the later steps compare against it
            // to show that each zoom moved the view and that Zoom Extents restores it.
            double extentsZoom = map.GetCurrentZoom();

            FormDriver.Click(form, "menuQueryResultsZoomNext");
            Assert.Equal(0, rows.SelectedIndices[0]);
            Assert.NotEqual(extentsZoom, map.GetCurrentZoom());
            // The pair that was zoomed to is drawn in red.
            Assert.True(FormDriver.Draws(map, Color.Red));
            FormDriver.Click(form, "menuQueryResultsZoomNext");
            Assert.Equal(1, rows.SelectedIndices[0]);
            FormDriver.Click(form, "menuQueryResultsZoomPrevious");
            Assert.Equal(0, rows.SelectedIndices[0]);
            // With no row selected, Zoom Previous takes the last row, which here is the second.
            rows.SelectedItems.Clear();
            FormDriver.Click(form, "menuQueryResultsZoomPrevious");
            Assert.Equal(1, rows.SelectedIndices[0]);

            FormDriver.Click(form, "menuViewZoomExtents");
            Assert.Equal(extentsZoom, map.GetCurrentZoom());
            rows.Items[1].Checked = true;
            // OnDoubleClick is protected, so reflection raises it on the list directly. The
            // handler zooms to the selected row's pair and unchecks the row that was checked just
            // before.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rows, new object[] { System.EventArgs.Empty });
            Assert.False(rows.Items[1].Checked);
            Assert.NotEqual(extentsZoom, map.GetCurrentZoom());
            FormDriver.Stop(form);
        }
    }
}
