/*
 * Tests for the File menu: opening a model draws it and switches the menus, Save As and Save write
 * the same model text, and Close removes the map and the results list so that another model can be
 * opened.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Haestad.Drawing.Windows.Forms.Components;
using Xunit;

namespace WO.NET.FixCrossingLinks.Tests
{
    public class ModelFileTests
    {
        [Fact]
        public void OpenDrawsTheModelAndEnablesTheMenus()
        {
            var form = FormDriver.Open(FormDriver.ExampleModel);

            // Open is disabled while a model is open.
            Assert.False(FormDriver.Item(form, "menuFileOpen").Enabled);
            Assert.True(FormDriver.Item(form, "menuQueryCrossingLinks").Enabled);
            Assert.True(FormDriver.Item(form, "menuFileSave").Enabled);
            Assert.Contains("Model got Opened", FormDriver.Log());
            // The map draws white pixels once the model is loaded.
            Assert.True(FormDriver.Draws(FormDriver.All<GLDrawingControl>(form).Single(), System.Drawing.Color.White));
            FormDriver.Stop(form);
        }

        [Fact]
        public void SaveAndSaveAsWriteTheModel()
        {
            var form = FormDriver.Open(FormDriver.ExampleModel);
            string saveAsPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wtg");

            Assert.Equal(new[] { "Save As" }, FormDriver.SaveAs(form, saveAsPath));
            string saved = File.ReadAllText(saveAsPath);
            // Pipe 12 keeps its vertex at 80,20 through the round trip.
            Assert.Contains("Pipe 12 P-3 True 5 6 80 20", saved);
            Assert.Contains("Junction 1 J-1 True 0 50", saved);

            // Deleting the file shows that a plain Save writes again to the path last used by Save
            // As, with no dialog, and produces the same text.
            File.Delete(saveAsPath);
            FormDriver.Click(form, "menuFileSave");
            Assert.Equal(saved, File.ReadAllText(saveAsPath));
            FormDriver.Stop(form);
        }

        [Fact]
        public void CloseClearsTheMapAndAnotherModelOpens()
        {
            var form = FormDriver.OpenExampleAndQuery();

            FormDriver.Click(form, "menuFileClose");

            // Closing the model disposes the map control and the results list, not just their
            // contents.
            Assert.Empty(FormDriver.All<GLDrawingControl>(form));
            Assert.Empty(FormDriver.All<ListView>(form));
            Assert.True(FormDriver.Item(form, "menuFileOpen").Enabled);
            Assert.False(FormDriver.Item(form, "menuFileSave").Enabled);
            // The same form can open a model again after Close.
            form.OpenFile(FormDriver.ModelFile(FormDriver.ExampleModel));
            Assert.Single(FormDriver.All<GLDrawingControl>(form));
            FormDriver.Stop(form);
        }
    }
}
