/*
 * Tests for Manual Run and Auto Run, which split crossing pipes at a new junction. Each test
 * queries a model, picks rows, runs a fix and then checks the new junction and pipe lines in the
 * text that Save As writes. New ids continue from the model's highest id, in this order: the
 * junction, then the two halves of the row's first pipe, then the two halves of its second pipe.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Haestad.Support.Support;
using WO.NET.FixCrossingLinks.Support;
using Xunit;

namespace WO.NET.FixCrossingLinks.Tests
{
    public class FixCrossingTests
    {
        /// <summary>
        /// Saves through the Save As dialog to a fresh temporary .wtg file and returns that file's
        /// text.
        /// </summary>
        private static string SavedModel(Form form)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wtg");
            FormDriver.SaveAs(form, path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void ManualRunSplitsBothPipesOfTheSelectedRowAtANewJunction()
        {
            var form = FormDriver.OpenExampleAndQuery();
            var rows = FormDriver.Results(form);
            // Manual Run acts on the selected row, while Auto Run acts on the checked rows.
            rows.Items[0].Selected = true;

            FormDriver.Click(form, "menuQueryResultsManualRun");

            // A row that has been fixed turns LightGreen.
            Assert.Equal(Color.LightGreen, rows.Items[0].BackColor);
            string saved = SavedModel(form);
            // Pipe 10 (J-1 to J-2) and pipe 11 (J-3 to J-4) cross at 20,50. Junction 15 goes
            // there, 10 becomes 16 (J-1 to 15) and 17 (15 to J-2), and 11 becomes 18 and 19.
            foreach (string line in new[] { "Junction 15 J-15 True 20 50", "Pipe 16 P-16 True 1 15", "Pipe 17 P-17 True 15 2", "Pipe 18 P-18 True 3 15", "Pipe 19 P-19 True 15 4" })
                Assert.Contains(line, saved);
            // The trailing space keeps ids that merely begin with these digits from matching.
            Assert.DoesNotContain("Pipe 10 ", saved);
            Assert.DoesNotContain("Pipe 11 ", saved);
            FormDriver.Stop(form);
        }

        /// <summary>The second row's P-1 is gone by then: it is split on the half of P-1 that P-3 crosses.</summary>
        [Fact]
        public void AutoRunSplitsEveryCheckedRowAndLeavesNoCrossing()
        {
            var form = FormDriver.OpenExampleAndQuery();
            var rows = FormDriver.Results(form);
            foreach (ListViewItem row in rows.Items)
                row.Checked = true;

            FormDriver.Click(form, "menuQueryResultsAutoRun");

            Assert.All(rows.Items.Cast<ListViewItem>(), row => Assert.Equal(Color.LightGreen, row.BackColor));
            string saved = SavedModel(form);
            // The first row gives ids 15 to 19 as in the manual run. P-3 (J-5 to J-6 by way of
            // 80,20) then crosses half 17 at 80,50, so junction 20 goes there: 17 becomes 21 and
            // 22, and 12 becomes 23 (J-5 to 20, keeping the vertex) and 24.
            foreach (string line in new[] { "Junction 20 J-20 True 80 50", "Pipe 21 P-21 True 15 20", "Pipe 22 P-22 True 20 2", "Pipe 23 P-23 True 5 20 80 20", "Pipe 24 P-24 True 20 6" })
                Assert.Contains(line, saved);
            Assert.DoesNotContain("Pipe 12 ", saved);
            Assert.DoesNotContain("Pipe 17 ", saved);
            FormDriver.Stop(form);

            // On the saved model, the only box the query opens is its no-crossing message, so the
            // fixes left no crossing.
            form = FormDriver.Open(saved);
            Assert.Equal(new[] { "Fix Crossing Links" }, FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryCrossingLinks")));
            FormDriver.Stop(form);
        }

        /// <summary>The third row's pipe 10 was split by the first fix, and its half 16 by the second.</summary>
        [Fact]
        public void AutoRunSplitsAPipeThatThreePipesCrossAtEachCrossing()
        {
            // Pipe 10 runs along y=50 from x=0 to x=100, and pipes 11, 12 and 13 cross it at x=20,
            // x=50 and x=80.
            var form = FormDriver.Open("Junction 1 J-1 True 0 50\nJunction 2 J-2 True 100 50\nJunction 3 J-3 True 20 0\nJunction 4 J-4 True 20 100\n" +
                "Junction 5 J-5 True 50 0\nJunction 6 J-6 True 50 100\nJunction 7 J-7 True 80 0\nJunction 8 J-8 True 80 100\n" +
                "Pipe 10 P-10 True 1 2\nPipe 11 P-11 True 3 4\nPipe 12 P-12 True 5 6\nPipe 13 P-13 True 7 8");
            FormDriver.Click(form, "menuQueryCrossingLinks");
            var rows = FormDriver.Results(form);
            foreach (ListViewItem row in rows.Items)
                row.Checked = true;

            // No box may open during the run.
            Assert.Empty(FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryResultsAutoRun")));

            Assert.All(rows.Items.Cast<ListViewItem>(), row => Assert.Equal(Color.LightGreen, row.BackColor));
            string saved = SavedModel(form);
            // The first fix puts junction 14 at 20,50, with halves 15 and 16 of pipe 10. The
            // second puts junction 19 on 16 at 50,50, with halves 20 and 21. The third puts
            // junction 24 on 21 at 80,50: 21 becomes 25 (19 to 24) and 26, and 13 becomes 27 and
            // 28.
            foreach (string line in new[] { "Junction 24 J-24 True 80 50", "Pipe 25 P-25 True 19 24", "Pipe 26 P-26 True 24 2", "Pipe 27 P-27 True 7 24" })
                Assert.Contains(line, saved);
            Assert.DoesNotContain("Pipe 21 ", saved);
            FormDriver.Stop(form);
        }

        [Fact]
        public void RunsWithoutAChoiceOrOnAFixedRowSaySo()
        {
            var form = FormDriver.OpenExampleAndQuery();
            var rows = FormDriver.Results(form);

            Assert.Equal(new[] { "Nothing selected" }, FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryResultsManualRun")));
            // These are the captions of the boxes that the manual and automatic runs show when
            // nothing is chosen.
            Assert.Equal(new[] { "None checked" }, FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryResultsAutoRun")));
            rows.Items[0].Selected = true;
            FormDriver.Click(form, "menuQueryResultsManualRun");
            // A row that has already been fixed is refused a second split.
            Assert.Equal(new[] { "No need to split again" }, FormDriver.AnswerDialogs(() => FormDriver.Click(form, "menuQueryResultsManualRun")));
            FormDriver.Stop(form);
        }

        [Fact]
        public void RemovedLinkIDsHoldThePipesAddedBeforeEachDelete()
        {
            var form = FormDriver.Open(FormDriver.ExampleModel);
            var manager = new CrossingLinkManager(null);

            // With the example model open, the first call makes junction 15 at 20,50 and returns
            // its id. The second call splits pipe 11 at that existing junction rather than making
            // a new one.
            int node = manager.SplitLink(10, new GeometryPoint(20, 50), 55);
            manager.SplitLink(11, node);

            // RemovedLinkIDs maps each deleted pipe to the two pipes that replaced it.
            Assert.Equal(new[] { 16, 17 }, manager.RemovedLinkIDs[10]);
            Assert.Equal(new[] { 18, 19 }, manager.RemovedLinkIDs[11]);
            FormDriver.Stop(form);
        }
    }
}
