using System;
using System.Configuration;
using System.Windows.Forms;

namespace AsignaFotosAlumnos
{
    internal static class Program
    {
        /// <summary>
        /// The escolar connection string comes from App.config, so the database can be changed
        /// without rebuilding.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormAsignaFotosAlumnos(ConfigurationManager.ConnectionStrings["escolar"].ConnectionString));
        }
    }
}
