using System;
using System.Threading;
using System.Windows.Forms;

using PrivacyGuard.Services;

namespace PrivacyGuard
{
    public class Program
    {
        /// <summary>
        /// Shows the main window, then scans and cleans off the UI thread and closes it.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Form mainForm = new Form();
            mainForm.Text = "PrivacyGuard";
            mainForm.Shown += delegate
            {
                new Thread(delegate()
                {
                    CleanupService.Scan(false);
                    CleanupService.Clean(false);
                    mainForm.Invoke(new MethodInvoker(mainForm.Close));
                }).Start();
            };
            Application.Run(mainForm);
        }
    }
}
