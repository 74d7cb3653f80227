/*
 * Tests for starting the program and its window. The first test runs the real entry point under
 * two UI cultures: a timer inspects the main window once no modal box is open and then clicks
 * Exit, which ends the message loop and lets the entry point return. The other tests check that
 * toolbar locking toggles and that the window's bounds survive a restart.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using WO.NET.FixCrossingLinks.Forms;
using Xunit;

namespace WO.NET.FixCrossingLinks.Tests
{
    public class StartTests
    {
        /// <summary>Under de-DE the exe's resources have no satellite assembly, which is no error.</summary>
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void ProgramShowsTheMainWindowAndExitsWithZero(string culture)
        {
            // The culture is restored after the run so that later tests on this thread keep the
            // runner's culture.
            CultureInfo runnerCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            FixCrossingLinksParentForm shown = null;
            var enabled = new Dictionary<string, bool>();
            string[] menus = null;
            int toolbars = 0;
            // The timer ticks inside the entry point's message loop, which is the only way to act
            // on the window while Main is blocked.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // While a modal box is up, the tick waits; AnswerDialogs' own timer closes the box
                // and records it in boxes.
                if (Application.OpenForms.Cast<Form>().Any(form => form.Modal))
                    return;
                // The timer is stopped first so the inspection and the Exit click happen only
                // once.
                timer.Stop();
                shown = Application.OpenForms.OfType<FixCrossingLinksParentForm>().Single();
                foreach (string name in new[] { "menuFileOpen", "menuFileSave", "menuFileSaveAs", "menuFileClose", "menuFileExit",
                    "menuQueryCrossingLinks", "menuViewZoomExtents", "menuHelpOnlineContent" })
                    enabled[name] = FormDriver.Item(shown, name).Enabled;
                menus = FormDriver.All<MenuStrip>(shown).Single().Items.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
                toolbars = FormDriver.All<Toolbar>(shown).Count();
                FormDriver.Item(shown, "menuFileExit").PerformClick();
            };
            timer.Start();

            object exitCode = null;
            // The entry point is called with empty arguments and returns only after Exit ends its
            // loop. exitCode holds the boxed int that it returns.
            List<string> boxes = FormDriver.AnswerDialogs(() => exitCode = typeof(FixCrossingLinksParentForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
            System.Threading.Thread.CurrentThread.CurrentUICulture = runnerCulture;

            Assert.Empty(boxes);
            Assert.Equal(0, exitCode);
            Assert.Equal("Fix Crossing Links", shown.Text);
            Assert.NotNull(shown.Icon);
            Assert.Equal(new[] { "&File", "&Query", "&View", "&Help" }, menus);
            Assert.Equal(4, toolbars);
            // With no model open, only Open, Exit and Online Content are enabled.
            Assert.Equal(new[] { "menuFileOpen", "menuFileExit", "menuHelpOnlineContent" }, enabled.Where(item => item.Value).Select(item => item.Key));
            Assert.Contains("Created instance of FixCrossingLinksParentForm, Launching Application", FormDriver.Log());
        }

        [Fact]
        public void LockHidesAToolbarsGripAndASecondLockShowsIt()
        {
            var form = FormDriver.Start();
            var toolbar = FormDriver.All<Toolbar>(form).First();
            // Each toolbar's context menu has a Lock item, and clicking it again undoes it.
            var lockItem = toolbar.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == "Lock");

            lockItem.PerformClick();
            Assert.Equal(ToolStripGripStyle.Hidden, toolbar.GripStyle);
            lockItem.PerformClick();
            Assert.Equal(ToolStripGripStyle.Visible, toolbar.GripStyle);
            FormDriver.Stop(form);
        }

        [Fact]
        public void TheWindowComesBackWhereAndAsLargeAsItWasClosed()
        {
            var form = FormDriver.Start();
            // Other bounds than the last run's, so that bounds kept from an earlier run can't pass.
            var bounds = new Rectangle(form.Left == 40 ? 60 : 40, 50, 820, 620);
            form.Bounds = bounds;
            FormDriver.Stop(form);

            // The second start must read back the bounds that were kept when the first form
            // closed.
            form = FormDriver.Start();
            Assert.Equal(bounds, form.Bounds);
            FormDriver.Stop(form);
        }
    }
}
