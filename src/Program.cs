/*
 * Entry point that checks the exe sits beside the framework's domain assembly, loads assemblies
 * embedded as resources, and installs a resolver that serves those or loads DLLs from the exe's
 * folder. It then builds the application, parent form and UI models, runs the parent form, and
 * returns the application model's exit code. The folder check sets the install directory and the
 * loader fills the assembly cache, and the resolver reads both, so both must run before the
 * resolver is hooked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

using WO.NET.FixCrossingLinks.Water.Application;
using WO.NET.FixCrossingLinks.Forms;

using WO.NET.Elrator.Domain.Water.Support;
using Haestad.Framework.Application;
using Haestad.Framework.Windows.Forms.Application;
using Haestad.Drawing.Control.Application;


namespace WO.NET.FixCrossingLinks
{
    static class Program
    {
        #region Fields
        /// <summary>
        /// Keyed by DLL file name, such as "Foo.dll"; filled from embedded resources and extended
        /// by the resolver.
        /// </summary>
        private static Dictionary<string, Assembly> Assemblies { get; set; }
        /// <summary>
        /// The exe's base directory, set by the folder check.
        /// </summary>
        private static string HaestadProductInstallDirectory { get; set; }
        #endregion //Fields

        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The app stops with exit code -1 when the required framework assembly is absent from
            // the exe's folder.
            if (!RunningFromWaterInstalledDirectory())
            {
                MessageBox.Show("Please copy the exe to correct location for this tool to work",
                            "Exe at WRONG location", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }

            // The cache is filled before the resolver is hooked, so it is ready for the first
            // resolve request.
            LoadEmbeddedAssemblies();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            int intAppExitCode = StartApplication(args);
            return intAppExitCode;
        }

        public static bool RunningFromWaterInstalledDirectory()
        {
            HaestadProductInstallDirectory = AppDomain.CurrentDomain.BaseDirectory;
                
            // Only checks that the file exists; its contents are not inspected.
            return File.Exists(Path.Combine(HaestadProductInstallDirectory, "Haestad.Domain.dll"));
            
        }

        /// <summary>
        /// Starts the entire application.
        /// </summary>
        /// <param name="args">Command Line Arguments and any other Arguments Passed during Application Creation</param>
        /// <returns>Returns the Application's Exit Code.</returns>
        private static int StartApplication(string[] args)
        {
            // The log is opened first so that model creation is recorded, and it is closed after
            // the form returns.
            Logger.Open(true, true, @"Logger.txt");

            WaterAppModel waterAppModel = new WaterAppModel(args, "08.11.04.50");
            WaterParentFormModel waterParentFormModel = new WaterParentFormModel(waterAppModel);
            WaterParentFormUIModel waterParentFormUIModel = new WaterParentFormUIModel(waterParentFormModel);
            Logger.Write("Created WaterAppModel, ParentFormModel, and ParentFormUIModel");

            // The UI model is initialized before the form that uses it is created.
            waterParentFormUIModel.InitializeOnStartUp();

            var fixCrossingLinksForm = new FixCrossingLinksParentForm(waterAppModel, waterParentFormModel, waterParentFormUIModel);
            Logger.Write("Created instance of FixCrossingLinksParentForm, Launching Application");
            //Launch Application through this method.
            fixCrossingLinksForm.StartApplication(ApplicationMode.Normal);
            // After the form run returns, the UI model is closed before the log.
            waterParentFormUIModel.CloseParentFormUIModel();

            Logger.Close();
            //Return Exit code for error checking
            return waterAppModel.ExitCode;
        }

        private static void LoadEmbeddedAssemblies()
        {
            Assemblies = new Dictionary<string, System.Reflection.Assembly>();

            // Only resource names containing "EmbeddedAssemblies" are loaded.
            foreach (string strAssembly in Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(a => a.Contains("EmbeddedAssemblies")))
            {
                Byte[] assemblyData = null;

                using (Stream fileToRead = Assembly.GetExecutingAssembly().GetManifestResourceStream(strAssembly))
                {
                    if (fileToRead == null)
                        continue;
                    assemblyData = new Byte[fileToRead.Length];
                    fileToRead.Read(assemblyData, 0, (int)fileToRead.Length);
                    // Strips the resource prefix, so
                    // "WO.NET.FixCrossingLinks.EmbeddedAssemblies.Foo.dll" becomes "Foo.dll", the
                    // same key form the resolver builds; when names repeat, the first is kept.
                    string assemblyName = strAssembly.Replace("WO.NET.FixCrossingLinks.EmbeddedAssemblies.", string.Empty);
                    if (!Assemblies.ContainsKey(assemblyName))
                    {
                        Assemblies.Add(assemblyName, Assembly.Load(assemblyData));
                    }
                }
            }
        }


        /// <summary>
        /// Turns a request such as "Foo, Version=…, Culture=…" into "Foo.dll". It looks in the
        /// cache first, then loads and caches that file from the install directory. A missing file
        /// returns null, and an error shows a message and returns whatever was loaded.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {
            Assembly forceAssemblyload = null;

            string[] parsedString = args.Name.Split(',');
            string dllFileName = parsedString[0] + ".dll";
            //remove the version number and add to .dll extension name
            var fileNeededToLoadInTheCurrentDomain = Path.Combine(HaestadProductInstallDirectory, dllFileName);
            try
            {
                if (Assemblies.ContainsKey(dllFileName))
                {
                    return Assemblies[dllFileName];
                }
                else if (File.Exists(fileNeededToLoadInTheCurrentDomain))
                {
                    if (!Assemblies.ContainsKey(dllFileName))
                    {
                        forceAssemblyload = Assembly.LoadFile(fileNeededToLoadInTheCurrentDomain);
                        Assemblies.Add(dllFileName, forceAssemblyload);
                    }
                }
                // A satellite resource assembly is optional: without it the exe's own resources are used.
                else if (!dllFileName.EndsWith(".resources.dll"))
                {
                    MessageBox.Show("Please copy the exe to correct location for this tool to work",
                               "Exe at WRONG location", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch
            {
                MessageBox.Show("Failed to load Assemblies, application may not work properly.", "Error during loading Assemblies", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return forceAssemblyload;
        }
    }
}
