/*
 * Static helpers behind the server tool's Windows forms: running the JADE server in single-user
 * mode, opening configuration files in Notepad, editing TLS sections and filling the TLS combo
 * boxes. Paths come from JadeServerIO and values from the shared Server and JadeSsl singletons, so
 * each helper uses their state at the moment it is called. The file editors check that the file
 * exists, may create a default one after a Yes/No prompt, and only then start Notepad. The ini
 * editors first run UpdateIniSpacing on the file. The TLS editors move a connection off
 * NoSslConfiguration before opening JadeTlsForm, and copy the results back only when the form
 * returns OK.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BrasaTec.Common.Debugging;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Settings;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Server.Common.Forms;
using BrasaTec.Common;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;

namespace BrasaTec.Server.Common
{
    
    ///<summary>
    ///Server Windows form Util
    ///</summary>
    public static class ServerFormUtil
    {
        /// <summary>
        /// Builds one argument string and runs jade.exe from the server bin folder, passing the
        /// server base path. The string holds the deploy path and ini path commands,
        /// server=singleUser, the configured app and schema, and then the single-user ini settings.
        /// </summary>
        public static void RunSingleUser()
        {
            string schema = BrasaTec.Common.Settings.JADE.Server.Instance.Schema;
            string app = BrasaTec.Common.Settings.JADE.Server.Instance.App;
            // For example, with app "A" and schema "S" the middle of the string reads
            // "server=singleUser app=A schema=S", with single spaces between the parts.
            string args = JadeServerIO.GetJadeServerDeployPathCommand + " " + JadeServerIO.GetJadeServerIniPathCommand + " server=singleUser app=" + app + " schema=" + schema + " " + JadeServerIO.GetJadeServerSingleIniCommandSettings;
            string output;
            ProcessRun.RunProcess(JadeServerIO.GetJadeServerBinChildPath("jade.exe"), JadeServerIO.GetJadeServerBasePath, args, out output, false, false, true, true);
        }

        /// <summary>
        /// When jadewebconfig.xml is missing, Yes generates a blank config for the current schema,
        /// while No returns without opening anything.
        /// </summary>
        public static void EditJadeWebServicesXML()
        {
            if (!IoUtil.Exists(JadeServerIO.GetJadeServerWebXmlPath))
            {
                if (BrasaTecMessageBox.Show("No jadewebconfig.xml.\nDo you want to setup a default xml webconfig file?", "", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Question, BrasaTecMessageBoxDefaultButton.Button1)==BrasaTecDialogResult.Yes)
                {
                    SettingFileDefault.GenerateWebConfigBlank(JadeServerIO.GetJadeServerWebXmlPath, BrasaTec.Common.Settings.JADE.Server.Instance.Schema);
                    
                }
                else
                {
                    return;
                }

            }

            // Existence is checked again after the prompt, so Notepad opens only if the file now
            // exists.
            if (IoUtil.Exists(JadeServerIO.GetJadeServerWebXmlPath))
            {
                System.Diagnostics.Process.Start("notepad.exe", JadeServerIO.GetJadeServerWebXmlPath);
            }
        }
        
        /// <summary>
        /// Does nothing when the ini is missing. Otherwise the file is respaced by UpdateIniSpacing
        /// before Notepad opens it, so the editor shows the rewritten content.
        /// </summary>
        public static void EditJadeIni()
        {
            string iniPath = JadeServerIO.GetJadeServerIniPath;
            if (IoUtil.Exists(iniPath))
            {
                IniStatic.UpdateIniSpacing(iniPath);
                System.Diagnostics.Process.Start("notepad.exe", iniPath);
            }
        }

        /// <summary>
        /// Follows the same flow as EditJadeIni, applied to the BrasaTec ini path.
        /// </summary>
        public static void EditBrasaTecIni()
        {
            string iniPath = JadeServerIO.GetJadeServerBrasaTecIniPath;
            if (IoUtil.Exists(iniPath))
            {
                IniStatic.UpdateIniSpacing(iniPath);
                System.Diagnostics.Process.Start("notepad.exe", iniPath);
            }
        }

        /// <summary>
        /// Unlike the XML editors, this method never creates a missing ssl ini: it shows an error
        /// box and returns.
        /// </summary>
        public static void EditJadeSslConfigIni()
        {
            string iniPath = JadeServerIO.GetJadeServerJadeSslIniPath;
            if (!IoUtil.Exists(iniPath))
            {
                BrasaTecMessageBox.Show("Missing a jadesslconfig.ini.", "", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                return;
            }

            if (IoUtil.Exists(iniPath))
            {
                IniStatic.UpdateIniSpacing(iniPath);
                System.Diagnostics.Process.Start("notepad.exe", iniPath);
            }
        }

        /// <summary>
        /// A second prompt sets the access mode: Yes passes restrictToLocalhost as true to
        /// CreateODBCConfigXml, and No passes false. The file is then opened if it exists.
        /// </summary>
        public static void EditJadeOdbcConfigXml()
        {
            if (!IoUtil.Exists(JadeServerIO.GetJadeServerODBCXmlPath))
            {
                if (BrasaTecMessageBox.Show("No jadeodbcconfig.xml.\nDo you want to setup a default xml odbc file?", "", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Question, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
                {
                    bool restrictToLocalhost = BrasaTecMessageBox.Show("Do you want to allow access to only localhost?", "Access", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes;
                    JadeServerIO.CreateODBCConfigXml(BrasaTec.Common.Settings.JADE.Server.Instance.Schema, restrictToLocalhost);
                }
                else
                {
                    return;
                }
            }


            if (IoUtil.Exists(JadeServerIO.GetJadeServerODBCXmlPath))
            {
                System.Diagnostics.Process.Start("notepad.exe", JadeServerIO.GetJadeServerODBCXmlPath);
            }
        }
        
        /// <summary>
        /// The NoSslConfiguration section cannot be edited here. Yes renames this connection's
        /// section to JadeHttpToClientConfiguration before the form opens, and No abandons the edit
        /// with nothing changed.
        /// </summary>
        public static void TLSEditJadeHttpToClient()
        {

            if (JadeSsl.Instance.JadeHttpToClientSection.EqualsI("NoSslConfiguration"))
            {
                if (BrasaTecMessageBox.Show("You can't edit the NoSslConfiguration settings.\r\nDo you want to change this to JadeHttpToClientConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
                {
                    JadeSsl.Instance.JadeHttpToClientSection = "JadeHttpToClientConfiguration";
                }
                else
                {
                    return;
                }
            }

            // The form is built on JadeHttpToClientSpec. Only on OK are its UseEncryption and
            // RequireClientAuthentication copied onto the JadeSsl properties and
            // ReloadJadeHttpToClient called.
            JadeTlsForm tlsForm = new JadeTlsForm(JadeSsl.Instance.JadeHttpToClientSpec);
            if (tlsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                JadeSsl.Instance.JadeHttpToClientUseEncryption = JadeSsl.Instance.JadeHttpToClientSpec.UseEncryption;
                JadeSsl.Instance.JadeHttpToClientRequireClientAuthentication = JadeSsl.Instance.JadeHttpToClientSpec.RequireClientAuthentication;
                JadeSsl.Instance.ReloadJadeHttpToClient();
            }
        }

        /// <summary>
        /// Follows the same flow as TLSEditJadeHttpToClient for the SDS connection, with
        /// SDSConfiguration as the replacement section name and ReloadSDS after OK.
        /// </summary>
        public static void TLSEditSDS()
        {
            if (JadeSsl.Instance.SDSSection.EqualsI("NoSslConfiguration"))
            {
                if (BrasaTecMessageBox.Show("You can't edit the NoSslConfiguration settings.\r\nDo you want to change this to SDSConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
                {
                    JadeSsl.Instance.SDSSection = "SDSConfiguration";
                }
                else
                {
                    return;
                }
            }

            JadeTlsForm tlsForm = new JadeTlsForm(JadeSsl.Instance.SDSSpec);
            if (tlsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                JadeSsl.Instance.SDSUseEncryption = JadeSsl.Instance.SDSSpec.UseEncryption;
                JadeSsl.Instance.SDSRequireClientAuthentication = JadeSsl.Instance.SDSSpec.RequireClientAuthentication;
                JadeSsl.Instance.ReloadSDS();
            }
            
        }
        
        /// <summary>
        /// Follows the same flow for the ClientToRap connection, with ClientToRapConfiguration as
        /// the replacement name and ReloadClientToRap after OK.
        /// </summary>
        public static void TLSEditClientToRap()
        {
            if (JadeSsl.Instance.ClientToRapSection.EqualsI("NoSslConfiguration"))
            {
                if (BrasaTecMessageBox.Show("You can't edit the NoSslConfiguration settings.\r\nDo you want to change this to ClientToRapConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
                {
                    JadeSsl.Instance.ClientToRapSection = "ClientToRapConfiguration";
                }
                else
                {
                    return;
                }
            }

            JadeTlsForm tlsForm = new JadeTlsForm(JadeSsl.Instance.ClientToRapSpec);
            if (tlsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                JadeSsl.Instance.ClientToRapUseEncryption = JadeSsl.Instance.ClientToRapSpec.UseEncryption;
                JadeSsl.Instance.ClientToRapRequireClientAuthentication = JadeSsl.Instance.ClientToRapSpec.RequireClientAuthentication;
                JadeSsl.Instance.ReloadClientToRap();
            }
        }


        /// <summary>
        /// Each combo box is cleared and gets NoSslConfiguration, then its own default section,
        /// then every SectionList entry that is not one of the four fixed names. That comparison
        /// ignores case. For example, the sections SDSConfiguration and MyTls give the SDS box
        /// NoSslConfiguration, SDSConfiguration, MyTls.
        /// </summary>
        public static void LoadJadeTlsComboBox(System.Windows.Forms.ComboBox cbJadeTlsSds, System.Windows.Forms.ComboBox cbJadeTlsJadeHttp, System.Windows.Forms.ComboBox cbJadeTlsJadClient)
        {


            List<string> staticOptions = new List<string>()
            {
                "NoSslConfiguration",
                "JadeHttpToClientConfiguration",
                "SDSConfiguration",
                "ClientToRapConfiguration"
            };

            List<object> otherSections = new List<object>();
            foreach (string item in JadeSsl.Instance.SectionList)
            {
                if (!staticOptions.Contains(item, System.StringComparer.OrdinalIgnoreCase))
                {
                    otherSections.Add(item);
                }
            }

            // The same extra sections are appended, in SectionList order, after the two fixed
            // items in all three boxes.
            object[] extraItems = otherSections.ToArray();

            //cbJadeTlsSds
            cbJadeTlsSds.Items.Clear();
            cbJadeTlsSds.Items.AddRange(new object[] { "NoSslConfiguration", "SDSConfiguration"});
            if (otherSections.Count > 0)
            {
                cbJadeTlsSds.Items.AddRange(extraItems);
            }

            //cbJadeTlsJadeHttp
            cbJadeTlsJadeHttp.Items.Clear();
            cbJadeTlsJadeHttp.Items.AddRange(new object[] { "NoSslConfiguration", "JadeHttpToClientConfiguration"});
            if (otherSections.Count > 0)
            {
                cbJadeTlsJadeHttp.Items.AddRange(extraItems);
            }

            //cbJadeTlsJadClient
            cbJadeTlsJadClient.Items.Clear();
            cbJadeTlsJadClient.Items.AddRange(new object[] { "NoSslConfiguration", "ClientToRapConfiguration"});
            if (otherSections.Count > 0)
            {
                cbJadeTlsJadClient.Items.AddRange(extraItems);
            }


        }


        /// <summary>
        /// Walks only the form's top-level Controls, not nested child controls. Every binding whose
        /// update mode is not OnPropertyChanged is switched to OnPropertyChanged, and its control's
        /// name is recorded. An exception on any single binding is ignored, so the remaining
        /// bindings are still processed.
        /// </summary>
        public static void FixIncorrectDataBindings(System.Windows.Forms.Form form)
        {
            var dbUpdateErrors = new List<string>();
            foreach (System.Windows.Forms.Control ctl in form.Controls)
            {
                if (ctl.DataBindings.Count>0)
                {
                    foreach (System.Windows.Forms.Binding dbChange in ctl.DataBindings)
                    {
                        try
                        {
                            if (dbChange.DataSourceUpdateMode != System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged)
                            {
                                if (dbChange.Control != null)
                                {
                                    dbUpdateErrors.Add(dbChange.Control.Name);
                                }

                                dbChange.DataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged;
                            }
                        }
                        catch
                        {

                        }

                    }
                }
            }

            // The collected names are shown only when DebugHooks reports debug state, and the box
            // appears then even if the list is empty.
            if (DebugHooks.Instance.DebugState)
            {
                BrasaTecMessageBox.Show("Incorrect data binding update mode on: " + string.Join(", ", dbUpdateErrors), "Data Binding Errors", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
            }
        }


    }
}
