// Stand-in for the Ops part of the maker's ServiceClient library, which can't be had. The licence
// and activation files, and the service that issues them, are the maker's too, so the licence
// checks here always refuse: not a trial, no key value, no valid licence.
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using ServiceClient;

namespace Ops
{
    public enum FileType
    {
        Activation
    }

    public static class UtilOps
    {
        /// <summary>
        /// Merges the program's language dictionary fileName, compiled into the program, into the
        /// application's resources. Logs and returns false when it cannot be loaded.
        /// </summary>
        public static bool SetLanguage(string oemId, string fileName)
        {
            try
            {
                ResourceDictionary language = (ResourceDictionary)Application.LoadComponent(new Uri(fileName, UriKind.Relative));
                Application.Current.Resources.MergedDictionaries.Add(language);
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(Utils.LogClient, Path.GetFileName(new StackFrame(true).GetFileName()), new StackFrame(true).GetFileLineNumber(), "ERROR", "SetLanguage: could not load " + fileName + " for OEM '" + oemId + "' - " + ex.Message);
                return false;
            }
        }

        public static bool IsTrial(string oemId)
        {
            return false;
        }

        public static string GetKey(string oemId, string name, FileType fileType)
        {
            return null;
        }

        public static bool ValidActivationLicense(string oemId)
        {
            return false;
        }

        public static bool ValidBlackListLicense(string oemId)
        {
            return false;
        }
    }
}
