using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WO.NET.Elrator.Domain.Water.Support;
using WO.NET.FixCrossingLinks.Forms;
using WO.NET.FixCrossingLinks.Water.Application;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WO.NET.FixCrossingLinks.Tests
{
    /// <summary>Starts the form as Program does and drives it as a user would.</summary>
    internal static class FormDriver
    {
        /// <summary>Builds the models and the form as Program.StartApplication joins them, and shows it.</summary>
        public static FixCrossingLinksParentForm Start()
        {
            Logger.Open(false, false, "Logger.txt");
            var appModel = new WaterAppModel(new object[0], "08.11.04.50");
            var parentFormModel = new WaterParentFormModel(appModel);
            var parentFormUIModel = new WaterParentFormUIModel(parentFormModel);
            parentFormUIModel.InitializeOnStartUp();
            var form = new FixCrossingLinksParentForm(appModel, parentFormModel, parentFormUIModel);
            form.Show();
            Pump();
            return form;
        }

        /// <summary>Starts the form with a copy of the model open.</summary>
        public static FixCrossingLinksParentForm Open(string modelText)
        {
            var form = Start();
            form.OpenFile(ModelFile(modelText));
            Pump();
            return form;
        }

        /// <summary>Starts the form with the example model open and runs Query &gt; Crossing Links.</summary>
        public static FixCrossingLinksParentForm OpenExampleAndQuery()
        {
            var form = Open(ExampleModel);
            Click(form, "menuQueryCrossingLinks");
            return form;
        }

        public static void Stop(Form form)
        {
            form.Close();
            form.Dispose();
            Logger.Close();
        }

        public static string ExampleModel
        {
            get { return File.ReadAllText("crossing.wtg"); }
        }

        public static string ModelFile(string text)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wtg");
            File.WriteAllText(path, text);
            return path;
        }

        public static string Log()
        {
            using (var stream = new FileStream("Logger.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        public static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    yield return (T)control;
                foreach (T child in All<T>(control))
                    yield return child;
            }
        }

        /// <summary>The toolbar button, or else the menu item, of that name.</summary>
        public static ToolStripItem Item(Control form, string name)
        {
            List<ToolStrip> strips = All<ToolStrip>(form).ToList();
            return strips.Select(strip => strip.Items[name]).FirstOrDefault(item => item != null)
                ?? strips.SelectMany(strip => strip.Items.OfType<ToolStripMenuItem>()).Select(menu => menu.DropDownItems[name]).First(item => item != null);
        }

        public static void Click(Control form, string name)
        {
            Item(form, name).PerformClick();
            Pump();
        }

        /// <summary>Whether the map, drawn as it is now, has a pixel of that colour.</summary>
        public static bool Draws(Control map, System.Drawing.Color color)
        {
            using (var picture = new System.Drawing.Bitmap(map.Width, map.Height))
            {
                map.DrawToBitmap(picture, new System.Drawing.Rectangle(0, 0, map.Width, map.Height));
                return Enumerable.Range(0, map.Width).Any(x => Enumerable.Range(0, map.Height).Any(y => picture.GetPixel(x, y).ToArgb() == color.ToArgb()));
            }
        }

        /// <summary>File &gt; Save As, answering the save dialog with the path; returns the dialogs' captions.</summary>
        public static List<string> SaveAs(Control form, string path)
        {
            return AnswerDialogs(() => Click(form, "menuFileSaveAs"), dialog =>
            {
                All<ComboBox>(dialog).First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All<Button>(dialog).First(button => button.Text == "Save").PerformClick();
            });
        }

        public static ListView Results(Control form)
        {
            return All<ListView>(form).Single();
        }

        /// <summary>
        /// Runs the action and answers each modal box or dialog that it opens (by default closing it);
        /// returns their captions.
        /// </summary>
        public static List<string> AnswerDialogs(Action action, Action<Form> answer = null)
        {
            var captions = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    captions.Add(dialog.Text);
                    (answer ?? (f => f.Close()))(dialog);
                }
            };
            timer.Start();
            try
            {
                action();
                Pump();
            }
            finally
            {
                timer.Dispose();
            }
            return captions;
        }
    }
}
