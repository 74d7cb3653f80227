// Stand-in for the host product's parent form (see README.md): it starts the form, keeps its
// place between runs, and opens, saves and closes the model file.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Application;
using Haestad.Framework.Windows.Forms.Application;

namespace Haestad.Framework.Windows.Forms.Forms
{
    public class HaestadParentForm : Form
    {
        protected HelpProvider helpProviderHaestadForm = new HelpProvider();

        public HaestadParentForm(HaestadParentFormModel parentFormModel)
        {
            ParentFormModel = parentFormModel;
            Load += HaestadForm_Load;
            Closed += HaestadForm_Closed;
        }

        public HaestadParentFormModel ParentFormModel { get; }

        protected virtual void InitializeText() { }
        protected virtual void InitializeVisually() { }
        protected virtual void InitializeEvents() { }
        protected virtual void HaestadForm_Load(object sender, EventArgs e) { }
        protected virtual void HaestadForm_Closed(object sender, EventArgs e) { }

        /// <summary>The form is set up before Load is raised, so before it is shown.</summary>
        protected override void OnLoad(EventArgs e)
        {
            InitializeText();
            InitializeVisually();
            InitializeEvents();
            base.OnLoad(e);
        }

        /// <summary>
        /// Mono places the strips of a ToolStripPanel row only when the row changes size, and sizes
        /// the panel for one row, so once the form is shown and idle they are placed here.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            EventHandler arrange = null;
            arrange = (sender, args) =>
            {
                System.Windows.Forms.Application.Idle -= arrange;
                ArrangeToolStrips(this);
            };
            System.Windows.Forms.Application.Idle += arrange;
        }

        private static void ArrangeToolStrips(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                var panel = control as ToolStripPanel;
                if (panel != null && panel.Rows.Length > 0)
                {
                    foreach (ToolStripPanelRow row in panel.Rows)
                    {
                        int x = row.Bounds.X;
                        foreach (Control strip in row.Controls)
                        {
                            strip.Location = new Point(x + strip.Margin.Left, row.Bounds.Y + strip.Margin.Top);
                            x += strip.Margin.Horizontal + strip.Width;
                        }
                    }
                    panel.AutoSize = false;
                    panel.Height = panel.Rows[panel.Rows.Length - 1].Bounds.Bottom;
                }
                ArrangeToolStrips(control);
            }
        }

        /// <summary>The file that keeps the window's place and size between runs.</summary>
        private string SettingsPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Name + ".settings"); }
        }

        protected void LoadFormSettings()
        {
            if (!File.Exists(SettingsPath))
                return;
            int[] bounds = File.ReadAllText(SettingsPath).Split(' ').Select(n => int.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
        }

        protected void SaveFormSettings()
        {
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.WriteAllText(SettingsPath, string.Join(" ", bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        /// <summary>Reads the model and raises ProjectOpened.</summary>
        public void OpenFile(string path)
        {
            ParentFormModel.Open(path);
        }

        public void SaveCurrentFile()
        {
            ParentFormModel.SaveAs(ParentFormModel.CurrentProject, ParentFormModel.CurrentProject.Path);
        }

        /// <summary>Asks for a file name and saves the project there; Save then writes to it.</summary>
        public void PromptSaveAs(IProject project)
        {
            using (var dialog = new SaveFileDialog { Title = "Save As", Filter = "Hydraulic Water Models | *.wtg", DefaultExt = "wtg" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ParentFormModel.SaveAs(project, dialog.FileName);
            }
        }

        public void CloseCurrentFile()
        {
            ParentFormModel.Close();
        }

        /// <summary>Runs the form until it closes.</summary>
        public void StartApplication(ApplicationMode mode)
        {
            System.Windows.Forms.Application.Run(this);
        }
    }
}
