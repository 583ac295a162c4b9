using System;
using System.Windows.Forms;

namespace GraphingLibrary
{
    static class Program
    {
        /// <summary>
        /// Standalone start: FormMain shows the banner, then the window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
