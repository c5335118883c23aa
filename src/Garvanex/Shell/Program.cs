using System;
using System.Windows.Forms;

namespace Garvanex.Shell
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );
        }
    }
}
