/*
 * Entry point: enables visual styles, then runs GMPForm as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new GMPForm());
        }
    }
}
