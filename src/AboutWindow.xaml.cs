using System;
using System.Windows;
using System.Diagnostics;
using ServiceClient;
using System.IO;

namespace Startup
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the activation client so the product key can be entered, and waits for it to
        /// exit. Does nothing if the registry key is absent.
        /// </summary>
        private void ProductKeyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(App.RegistryPath);

                if (key != null)
                {
                    ProcessStartInfo NewProcess = new ProcessStartInfo
                    {
                        FileName = key.GetValue("DriverPath").ToString() + "\\ActivationClient.exe",
                        Arguments = "/oem=" + ((App)Application.Current).OEMID + " /port=" + key.GetValue("ServicePort").ToString()
                    };
                    key.Close();

                    Process activationProcess = Process.Start(NewProcess);
                    activationProcess.WaitForExit();
                    activationProcess.Dispose();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(Utils.LogClient, Path.GetFileName(new StackFrame(true).GetFileName()), new StackFrame(true).GetFileLineNumber(), "ERROR", "ProductKeyButton_Click: error - " + ex.Message);
            }
        }
    }
}
