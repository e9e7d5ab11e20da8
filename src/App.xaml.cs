/*
 * Starts the desktop application. OnStartup reads the command-line switches, sets up logging and
 * the language resources, and only then calls the base class, which raises the Startup event
 * handled by Application_Startup. Application_Startup runs the licence checks for the OEM
 * identifier parsed earlier. A failed activation or blacklist check sets the shared licenseFailed
 * flag, opens the About window's product-key dialog and requests shutdown, while a missing
 * activation file starts the external activation client and waits for it. The main window is
 * created after these checks and receives the same OEM identifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Reflection;
using System.Diagnostics;
using ServiceClient;
using System.IO;

namespace Startup
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared with other windows. It is created in OnStartup only after the language loads, so
        /// it stays null when startup returns early.
        /// </summary>
        public static UserPreferences UserPrefs;
        /// <summary>
        /// Set to true only when the licence checks in Application_Startup fail; it is public and
        /// static, so other classes can read it.
        /// </summary>
        public static bool licenseFailed = false;

        public enum Languages { All, List };
        /// <summary>
        /// Empty unless a /oem= argument is given. It is passed as the OEM key to the language,
        /// trial, licence and activation calls and to MainWindow.
        /// </summary>
        internal string OEMID = string.Empty;
        /// <summary>
        /// Local-machine registry subkey that holds the service port and driver path read here, and
        /// the GUI path read by PrintingSettingsWindow.
        /// </summary>
        internal const string RegistryPath = "SOFTWARE\\Prilaria\\novaPDF 8";
        /// <summary>
        /// Runs before Application_Startup, because base.OnStartup raises the Startup event. OEMID
        /// is therefore parsed before the licence checks read it. If /close is given or the language
        /// fails to load, this returns early, the Startup event never fires and no window opens.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args != null)
            {
                foreach (string cmdLineParameter in e.Args)
                {
                    if (cmdLineParameter.StartsWith("/oem="))
                    {
                        // Takes everything after the first '=', so "/oem=abc" yields "abc"; a
                        // later /oem= argument overwrites an earlier one.
                        OEMID = cmdLineParameter.Substring(cmdLineParameter.IndexOf('=') + 1);
                    }
                    else if (cmdLineParameter.StartsWith("/close"))
                    {
                        // Arguments are read in order, so any /oem= that comes after /close is
                        // never seen.
                        Application.Current.Shutdown();
                        return;
                    }
                }
            }

            Utils.TryInitializeLogging();
            Version versionNumber = Assembly.GetEntryAssembly().GetName().Version;
            Utils.WriteLog(Utils.LogClient, Path.GetFileName(new StackFrame(true).GetFileName()), new StackFrame(true).GetFileLineNumber(), "INFO", "MainWindow : Startup version: " + versionNumber.Major + "." + versionNumber.Minor + "." + versionNumber.Build);

            if (!Ops.UtilOps.SetLanguage(OEMID, "Resources.xaml"))
            {
                // Exit code 1 marks a language-load failure.
                this.Shutdown(1);
                return;
            }

            UserPrefs = new UserPreferences();

            base.OnStartup(e);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Trial installs skip both licence checks and go straight to the main window.
                if (!Ops.UtilOps.IsTrial(OEMID))
                {
                    // Fails when the activation key KOV is "1" and activation is invalid, or when
                    // the blacklist check fails, whatever KOV holds.
                    if ((Ops.UtilOps.GetKey(OEMID, "KOV", Ops.FileType.Activation) == "1" && !Ops.UtilOps.ValidActivationLicense(OEMID)) || !Ops.UtilOps.ValidBlackListLicense(OEMID))
                    {
                        licenseFailed = true;
                        AboutWindow aw = new AboutWindow();
                        // Raises a Click on the product-key button, so its handler runs as if the
                        // user had pressed it.
                        aw.ProductKeyButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        Application.Current.Shutdown();
                    }
                    else if (!File.Exists((Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Prilaria\\novaPDF 8\\" + OEMID + "\\" + OEMID + ".lic").Replace(".lic", ".act")) && Ops.UtilOps.GetKey(OEMID, "KOV", Ops.FileType.Activation) == "1")
                    {
                        // Reached when KOV is "1" but no activation file exists under the common
                        // application data folder. That path is the licence file path with ".lic"
                        // replaced by ".act".
                        TryOnlineActivation();
                    }
                }
                MainWindow myMainWindow = new MainWindow(OEMID);
                myMainWindow.Show();
            }
            catch (Exception ex)
            {
                // Any exception, including one from the licence calls, is logged and swallowed, so
                // a throw before Show leaves the app without a main window.
                Utils.WriteLog(Utils.LogClient, Path.GetFileName(new StackFrame(true).GetFileName()), new StackFrame(true).GetFileLineNumber(), "ERROR", "Application_Startup: error - " + ex.Message);
            }
        }

        public void TryOnlineActivation()
        {
            try
            {
                string reg = RegistryPath;
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(reg);
                // Default port, replaced by the ServicePort registry value. When the key is
                // missing, the activation client is not started at all.
                string port = "8501";

                if (key != null)
                {
                    port = key.GetValue("ServicePort").ToString();

                    string activationClientPath = key.GetValue("DriverPath").ToString() + "\\ActivationClient.exe";

                    ProcessStartInfo NewProcess = new ProcessStartInfo
                    {
                        FileName = activationClientPath,
                        Arguments = "/oem=" + OEMID + " /port=" + port + " /autoact /source=StartupAutoactivation"
                    };

                    Process activationProcess = Process.Start(NewProcess);
                    // Blocks the startup thread until the activation client exits, so the main
                    // window opens only afterwards.
                    activationProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(Utils.LogClient, Path.GetFileName(new StackFrame(true).GetFileName()), new StackFrame(true).GetFileLineNumber(), "ERROR", "TryOnlineActivation: error - " + ex.Message);
            }
        }

    }
}
