using System;
using System.Windows;
using ServiceClient;

namespace Startup
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Read by PrintingSettingsWindow.
        /// </summary>
        public static string OemID;
        public static string Port;
        public static ResourceDictionary _resources;
        public static string ProductName;
        public static PresetServiceClient Client;

        public MainWindow(string oemId)
        {
            InitializeComponent();

            OemID = oemId;
            Port = "8501";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(App.RegistryPath);
            if (key != null)
            {
                Port = key.GetValue("ServicePort").ToString();
                key.Close();
            }

            // The application's resources hold the language file that App loaded.
            _resources = Application.Current.Resources;
            ProductName = _resources["ProductName"].ToString();
            Client = new PresetServiceClient();

            Title = String.Format(_resources["MainWindowTitle"].ToString(), ProductName);
        }

        /// <summary>
        /// The product's printer carries the product's name. ShowDialog is needed, because the
        /// dialog's OK button sets DialogResult.
        /// </summary>
        private void PrintingSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            new PrintingSettingsWindow(ProductName, Icon).ShowDialog();
        }
    }
}
