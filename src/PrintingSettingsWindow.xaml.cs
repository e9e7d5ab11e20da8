/*
 * Dialog that collects where converted PDFs go and which settings to use, and exposes the choices
 * as bindable properties on the window itself. Profiles come from the service client held by
 * MainWindow and are stored keyed by preset id with the name as value; the combo box shows the
 * names. Selecting a profile loads its child preset XML to preview its file name and whether a
 * save prompt is shown. The profile manager button starts an external process, waits for it, then
 * reloads the profiles and restores the selection. OK validates the folder and file name, may
 * create the folder and asks before overwriting existing PDFs, then sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web;
using ServiceClient.WAFService;
using ServiceClient;
using WAFramework;

namespace Startup
{
    /// <summary>
    /// Interaction logic for PrintingSettingsWindow.xaml
    /// </summary>
    public partial class PrintingSettingsWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _mergeAllDocs;
        private bool _convertEachDoc;
        private bool _useDefaultSettings;
        private bool _useProfile;
        private string _fileName;
        private string _folderName;
        private Dictionary<string, string> _profiles;
        private string _fileNameView;
        /// <summary>
        /// Static, so one Yes to the overwrite prompt suppresses the prompt in every later dialog
        /// in the same process; nothing here resets it.
        /// </summary>
        private static bool confirmedOverwriting = false;
        private bool _showName;

        /// <summary>
        /// Passed to the profile manager as its *printer argument.
        /// </summary>
        public string Printer;
        /// <summary>
        /// Key of the profile whose name matches the combo box selection; set only in
        /// profilesComboBox_SelectionChanged.
        /// </summary>
        public string SelectedProfileGuid;

        /// <summary>
        /// True from construction until Window_Closing. Because it is static, it reflects the most
        /// recently opened or closed instance.
        /// </summary>
        public static bool IsOpened;

        /// <summary>
        /// Each property setter raises PropertyChanged with its own name, so the bindings to this
        /// window refresh.
        /// </summary>
        public bool MergeAllDocs
        {
            get { return _mergeAllDocs; }
            set
            {
                _mergeAllDocs = value;
                OnPropertyChanged("MergeAllDocs");
            }
        }

        public bool ConvertEachDoc
        {
            get { return _convertEachDoc; }
            set
            {
                _convertEachDoc = value;
                OnPropertyChanged("ConvertEachDoc");
            }
        }

        public bool UseDefaultSettings
        {
            get { return _useDefaultSettings; }
            set
            {
                _useDefaultSettings = value;
                OnPropertyChanged("UseDefaultSettings");
            }
        }

        public bool UseProfile
        {
            get { return _useProfile; }
            set
            {
                _useProfile = value;
                OnPropertyChanged("UseProfile");
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        public string FolderName
        {
            get { return _folderName; }
            set
            {
                _folderName = value;
                OnPropertyChanged("FolderName");
            }
        }

        public Dictionary<string, string> Profiles
        {
            get { return _profiles; }
            set
            {
                _profiles = value;
                OnPropertyChanged("Profiles");
            }
        }

        /// <summary>
        /// File name pattern read from the selected profile's XML, for display.
        /// </summary>
        public string FileNameView
        {
            get { return _fileNameView; }
            set
            {
                _fileNameView = value;
                OnPropertyChanged("FileNameView");
            }
        }

        /// <summary>
        /// True when the selected profile's PromptSaveType is none.
        /// </summary>
        public bool ShowName
        {
            get { return _showName; }
            set
            {
                _showName = value;
                OnPropertyChanged("ShowName");
            }
        }

        /// <summary>
        /// GetProfiles queries the service in the constructor, so MainWindow.Client and
        /// MainWindow.OemID must already be set.
        /// </summary>
        public PrintingSettingsWindow(string printer, ImageSource icon)
        {
            InitializeComponent();
            Profiles = new Dictionary<string, string>();

            Printer = printer;

            MergeAllDocs = true;
            ConvertEachDoc = false;
            UseDefaultSettings = true;
            UseProfile = false;
            ShowName = false;
            FileName = "[N]";
            DataContext = this;

            // Called after DataContext is set; GetProfiles also points the combo box's DataContext
            // at this window.
            GetProfiles();

            IsOpened = true;
            this.Icon = icon;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void profilesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profilesComboBox.SelectedItem != null)
            {
                // Looks up the key by display name, so when two profiles share a name the first
                // match in enumeration order wins.
                SelectedProfileGuid = Profiles.Where(x => x.Value == profilesComboBox.SelectedItem.ToString()).FirstOrDefault().Key;
                // Fetches the child presets for a fixed component id and reads only the first
                // entry.
                Collection<Preset> pr = MainWindow.Client.GetChildByComponent(Guid.Parse(SelectedProfileGuid), Guid.Parse("AE0E11BD-7E16-42aa-94DE-CC8D98B547D9"), MainWindow.OemID);
                String xml = pr[0].Data;
                // 10 is the length of "<FileName>", so start lands on the first content character.
                // For example, "<FileName>abc</FileName>" gives start 10, end 13 and "abc".
                int start = xml.IndexOf("<FileName>") + 10;
                int end = xml.IndexOf("</FileName");
                FileNameView = xml.Substring(start, end - start);

                // 16 is the length of "<PromptSaveType>". The value is trimmed and lower-cased, so
                // " None " also counts as none.
                start = xml.IndexOf("<PromptSaveType>") + 16;
                end = xml.IndexOf("</PromptSaveType>");
                ShowName = xml.Substring(start, end - start).Trim().ToLower().Equals("none");
            }
        }

        private void GetProfiles()
        {
            // Requests the presets of the current Windows user, identified by domain and user
            // name.
            Collection<Preset> pcollection = MainWindow.Client.GetPresetsByComponent(new PresetsByUserRequest
            {
                ComponentId = Guid.Parse("24A7772A-B55E-4FAC-8DE2-9811DA6D927C"),
                User = new User
                {
                     Domain = Environment.UserDomainName,
                     Name = Environment.UserName
                }
            },
            MainWindow.OemID, false,
            null, false);
            // Cleared before refilling because this also runs after the profile manager closes,
            // and Dictionary.Add throws on a duplicate key.
            Profiles.Clear();

            foreach (Preset pset in pcollection)
            {
                Profiles.Add(pset.Id.ToString(), pset.Name);
                
            }
            profilesComboBox.DataContext = this;
            profilesComboBox.Items.Clear();
            
            // With no profiles, the combo box stays empty and nothing is selected.
            if (Profiles.Count > 0)
            {
                foreach (string profilename in Profiles.Values)
                {
                    profilesComboBox.Items.Add(profilename);
                }
                profilesComboBox.SelectedIndex = 0;
            }
        }

        private void ProfileManagerButton_Click(object sender, RoutedEventArgs e)
        {
            // Remembered before the reload because GetProfiles clears the combo box items.
            object selectedProfile = profilesComboBox.SelectedItem;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(App.RegistryPath);
            if (key != null)
            {
                String path = key.GetValue("GUIPath").ToString();
                key.Close();

                // With an OEM id and a port of zero or more, passes the oemid, port, admin mode
                // and printer arguments, plus *layout for one specific OEM id; otherwise only
                // admin mode is passed.
                ProcessStartInfo NewProcess = new ProcessStartInfo
                {
                    FileName = path + "\\ProfileManager.exe",
                    WorkingDirectory = path,
                    Arguments = MainWindow.OemID != null && Convert.ToInt32(MainWindow.Port) > -1 ? "*oemid=" + MainWindow.OemID + " *port=" + MainWindow.Port + " *mode=adm*printer=" + Printer + (MainWindow.OemID == "nPdfSdk8_Prilaria" ? " *layout" : "") : "*mode=adm"
                };
                Process procProfileMan = Process.Start(NewProcess);

                // Blocks the UI thread until the profile manager exits, so the reload below sees
                // its changes.
                procProfileMan.WaitForExit();
                procProfileMan.Dispose();
            }

            // Runs even when the registry key is missing.
            GetProfiles();

            if (Profiles.Count > 0)
            {
                // Restores the earlier choice if that name still exists; otherwise calls the
                // selection handler directly to refresh the preview for the current selection.
                if (selectedProfile != null && Profiles.Values.Contains(selectedProfile))
                {
                    profilesComboBox.SelectedItem = selectedProfile;
                }
                else
                {
                    profilesComboBox_SelectionChanged(null, null);
                }
            }
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // A merged file with default settings needs a full file path; every other mode needs
            // only a folder.
            if (MergeAllDocs && UseDefaultSettings)
            {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Multiselect = false;
                ofd.Filter = "(*.pdf)|*.pdf";
                // Turned off so that a new, not yet existing file name can be entered.
                ofd.CheckFileExists = false;

                if (ofd.ShowDialog() == true)
                {
                    int index = ofd.FileName.LastIndexOf("\\");
                    int extensionIndex = ofd.FileName.LastIndexOf(".");
                    FolderName = ofd.FileName.Substring(0, index);
                    // Strips the folder and extension. "C:\out\report.pdf" gives index 6 and
                    // extensionIndex 13, so the folder is "C:\out" and the name is "report"; with
                    // no dot after the last backslash, the rest of the path is kept.
                    FileName = ofd.FileName.Substring(index + 1, (extensionIndex > index ? extensionIndex : ofd.FileName.Length) - index - 1);

                    FolderFileNameTextBox.Text = ofd.FileName;
                }
            }
            else
            {
                FolderBrowserDialog fld = new FolderBrowserDialog() { ShowNewFolderButton = true };

                if (fld.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FolderName = fld.SelectedPath;
                    FolderFileNameTextBox.Text = fld.SelectedPath;
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            bool error = false;
            if (UseDefaultSettings)
            {
                // An empty box skips parsing, so FolderName keeps whatever Browse set or stays
                // null, which the check below reports.
                if (FolderFileNameTextBox.Text != null && FolderFileNameTextBox.Text != String.Empty)
                {
                    if (MergeAllDocs)
                    {
                        // The text is parsed again here because it may have been typed rather than
                        // browsed. With no backslash past index 0, FileName stays the whole text
                        // and FolderName is unchanged.
                        FileName = FolderFileNameTextBox.Text;
                        int indexOf = FileName.LastIndexOf("\\");
                        if (indexOf > 0)
                        {
                            FolderName = FileName.Substring(0, indexOf);
                            if (FileName.LastIndexOf(".") > indexOf)
                            {
                                FileName = FileName.Substring(indexOf + 1, FileName.LastIndexOf(".") - indexOf - 1);
                            }
                            else
                            {
                                FileName = FileName.Substring(indexOf + 1, FileName.Length - indexOf - 1);
                            }
                        }
                    }
                    else if (ConvertEachDoc)
                    {
                        // In this mode the text box holds only a folder.
                        FolderName = FolderFileNameTextBox.Text;
                    }

                    //Checking existence of the output directory
                    if (!Directory.Exists(FolderName))
                    {
                        try
                        {
                            // Creates the folder and any missing parents; a failure shows an error
                            // and keeps the dialog open.
                            Directory.CreateDirectory(FolderName);
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show(MainWindow._resources["CouldNotFindDirectoryError"].ToString(), String.Format(MainWindow._resources["MainWindowTitle"].ToString(), MainWindow.ProductName), MessageBoxButton.OK);
                            error = true;
                        }
                    }
                }

                if (!error)
                {
                    // Catches the case where neither Browse nor the text box supplied a folder.
                    if (FolderName == null || FolderName == String.Empty)
                    {
                        error = true;
                        System.Windows.MessageBox.Show(MainWindow._resources["EmptyFolderNameMessage"].ToString(), String.Format(MainWindow._resources["MainWindowTitle"].ToString(), MainWindow.ProductName), MessageBoxButton.OK);
                    }
                    else if (!confirmedOverwriting && new DirectoryInfo(FolderName).GetFiles("*.pdf", SearchOption.TopDirectoryOnly).Count() > 0)
                    {
                        // Counts only top-level PDFs. Yes is remembered in the static flag; any
                        // other answer keeps the dialog open.
                        MessageBoxWindow msg = new MessageBoxWindow(MessageBoxWindow.MessageType.Yes_No, MessageBoxWindow.BoxType.Warning);
                        msg.MessageCaption = String.Format(MainWindow._resources["MainWindowTitle"].ToString(), MainWindow.ProductName);
                        msg.MessageText = MainWindow._resources["OverwriteMessage"].ToString();
                        msg.ShowDialog();
                        if (msg.Result != MessageBoxWindow.ActualResult.Yes)
                        {
                            error = true;
                        }
                        else
                        {
                            confirmedOverwriting = true;
                        }
                    }

                    // Checked even after the overwrite prompt was refused, so one click can show
                    // more than one message.
                    if (MergeAllDocs)
                    {
                        if (FileName == null || FileName == String.Empty)
                        {
                            System.Windows.MessageBox.Show(MainWindow._resources["EmptyFileNameMessage"].ToString(), String.Format(MainWindow._resources["MainWindowTitle"].ToString(), MainWindow.ProductName), MessageBoxButton.OK);
                            error = true;
                        }
                    }
                }

            }
            // When UseDefaultSettings is false, no validation runs and the dialog closes with
            // true.
            if (!error)
            {
                // Setting DialogResult closes a window opened with ShowDialog and returns true to
                // the caller.
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }

        private void mergeAllDocsRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Cleared because a merge needs a file path, while the other mode holds only a folder.
            FolderFileNameTextBox.Text = String.Empty;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Reset here so that a later check of IsOpened sees the dialog as closed.
            IsOpened = false;
        }
    }
}
