/*
 * Points a 32-bit COM class, in the 64-bit registry view, at an AppID with the same GUID and gives
 * that AppID an empty DllSurrogate value, so the class can run in the default COM surrogate
 * process. It also creates the matching key under HKLM. The steps run in order, and any exception
 * ends the sequence and goes to a log file beside the executable.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace RepairSAP
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            try
            {
                // AppID для SapGui.ScriptingCtrl.1
                string id = "{62341062-29BC-4DCE-A87A-DC0CB19BF230}";
                // HKEY_CLASSES_ROOT на 64-битных системах
                RegistryKey key64 = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                // раздел SapGui.ScriptingCtrl.1 в HKEY_CLASSES_ROOT\WOW6432Node\CLSID
                RegistryKey subKey = key64.OpenSubKey("WOW6432Node\\CLSID\\" + id, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // The "" default is returned when AppID is absent, so a missing value still
                // differs from id and gets logged.
                object oldValue = subKey.GetValue("AppID", "");
                if (String.Format("{0}", oldValue) != id) AddLog(String.Format("Last value AppID: {0}", oldValue));
                subKey.SetValue("AppID", id);
                subKey.Close();
                // раздел id в HKEY_CLASSES_ROOT\WOW6432Node\AppID
                subKey = key64.CreateSubKey("WOW6432Node\\AppID\\" + id, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // An empty DllSurrogate string selects the system's default surrogate host.
                subKey.SetValue("DllSurrogate", "");
                subKey.Close();
                key64.Close();
                // HKEY_LOCAL_MACHINE на 64-битных системах
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // раздел id в HKEY_LOCAL_MACHINE\Software\Classes\AppID
                subKey = key.CreateSubKey("SOFTWARE\\Classes\\AppID\\" + id, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // Only the key's existence is ensured; no values are written here.
                subKey.Close();
                key.Close();
                MessageBox.Show("Операция выполнена. Перезапустите SAP.", "Example Automation", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // On failure no message box is shown; the only trace is this log entry.
                AddLog(ex.ToString());
            }
        }

        static void AddLog(string text)
        {
            try
            {
                // Each line is the local timestamp, " - ", then the text. A failure to write the
                // log is swallowed, so logging never throws back into Main.
                File.AppendAllText(Path.Combine(Application.StartupPath, "RepairSAP.log"), String.Format("{0} - {1}{2}", DateTime.Now, text, Environment.NewLine), Encoding.UTF8);
            }
            catch { }
        }

    }
}
