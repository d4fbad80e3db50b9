using System;
using System.Windows.Forms;

namespace GpSpotMe
{
    /// <summary>
    /// Starts the app with a single main form; closing it ends Run.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
