using System;
using System.IO;
using System.Windows.Forms;

namespace Axiom
{
    static class Program
    {
        /// <summary>
        /// Starts the main window, with the game file named on the command line, if any, opened by
        /// its full path.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(args.Length > 0 ? Path.GetFullPath(args[0]) : null));
        }
    }
}
