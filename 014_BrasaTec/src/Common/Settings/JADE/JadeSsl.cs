/*
 * Keeps an INI file that maps four connection kinds (Default, JadeHttpToClient, SDS, ClientToRap)
 * to named sections holding TLS settings, and exposes those settings as bindable properties. The
 * default constructor, run once through the static Instance, creates the file from a template if
 * it is absent, appends any missing standard sections, fills empty mappings with
 * NoSslConfiguration, and then ReloadAll reads everything into fields and JadeSslSpecification
 * objects. Each section-name setter writes the new mapping to [Connections], reloads that kind's
 * specification and flags, and raises change events. Flag setters write straight to the mapped
 * section, but refuse to edit NoSslConfiguration and offer to switch the mapping first. ReloadAll
 * must run before any setter, because the setters call Load on specification objects that only
 * ReloadAll creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using BrasaTec.Common.FileIO;
using BrasaTec.Common.Crypto;
using BrasaTec.Common.UI;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;

namespace BrasaTec.Common.Settings.JADE
{
  /// <summary>
  /// Holds the section mapping and TLS flags for one INI file and notifies bound views when they
  /// change.
  /// </summary>
  public class JadeSsl : NotifyPropertyChangedBase
  {
    /// <summary>
    /// Section whose keys map each connection kind to the name of the section holding its settings.
    /// </summary>
    public const string ConnectionsSection = "Connections";
    /// <summary>
    /// Section name treated as "no encryption": flags for a kind mapped here are forced to false
    /// and are never written.
    /// </summary>
    public const string ConnectionsNoSslSection = "NoSslConfiguration";
    public const string ConnectionsJadeHttpToClientSection = "JadeHttpToClientConfiguration";
    public const string ConnectionsSDSSection = "SDSConfiguration";
    public const string ConnectionsClientToRapSection = "ClientToRapConfiguration";

    /// <summary>
    /// Keys inside [Connections], one per connection kind.
    /// </summary>
    public const string ConnectionsKeyDefault = "Default";
    public const string ConnectionsKeyJadeHttpToClient = "JadeHttpToClient";
    public const string ConnectionsKeySDS = "SDS";
    public const string ConnectionsKeyClientToRap = "ClientToRap";

    /// <summary>
    /// Keys read or written inside a settings section; this class reads only the first two as
    /// flags.
    /// </summary>
    public const string KeyUseEncryption = "UseEncryption";
    public const string KeyRequireClientAuthentication = "RequireClientAuthentication";
    public const string KeyServerCertificateToSendName = "ServerCertificateToSendName";
    public const string KeyAcceptableClientCertificateToReceiveNames = "AcceptableClientCertificateToReceiveNames";
    public const string KeyClientCertificateToSendName = "ClientCertificateToSendName";

    public const string KeyBrasaTecServerCertificateThumbprint = "BrasaTec.ServerCertificateThumbprint";
    public const string KeyBrasaTecClientCertificateThumbprint = "BrasaTec.ClientCertificateThumbprint";
    
    /// <summary>
    /// Template appended by EnsureJadeSslConfig when [Connections] is absent; every kind starts on
    /// NoSslConfiguration, and the commented lines show the alternative mapping.
    /// </summary>
    internal const string DefaultConnectionsSection =
    @"[Connections]
; Default
Default=NoSslConfiguration
; JadeHttpToClient
JadeHttpToClient=NoSslConfiguration
;JadeHttpToClient=JadeHttpToClientConfiguration
; SDS
SDS=NoSslConfiguration
;SDS=SDSConfiguration
; ClientToRap
ClientToRap=NoSslConfiguration
;ClientToRap=ClientToRapConfiguration";

    /// <summary>
    /// Template for the no-encryption section, which sets only UseEncryption.
    /// </summary>
    internal const string DefaultNoSslSection =
    @";No TLS
[NoSslConfiguration]
UseEncryption=false";

    /// <summary>
    /// Templates for the three standard settings sections, each with encryption on, client
    /// authentication off and empty certificate names.
    /// </summary>
    internal const string DefaultJadeHttpSection =
    @";Using only server cert
[JadeHttpToClientConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; IIS side
ClientCertificateToSendName=
; BrasaTec Settings
";

    internal const string DefaultSDSSection =
    @";Using only server cert
[SDSConfiguration]
; Server
UseEncryption=true
; Primary side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Secondary side
ClientCertificateToSendName=
; BrasaTec Settings
";

    internal const string DefaultClientToRapSection =
    @";Using only server cert
[ClientToRapConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Client side
ClientCertificateToSendName=
; BrasaTec Settings
";
    
    /// <summary>
    /// Path fixed at construction; every read and write in the instance goes to this file.
    /// </summary>
    private readonly string _jadeSslIniPath;
    
    /// <summary>
    /// Created anew by ReloadAll and the Reload methods, so references taken earlier become stale
    /// after a reload.
    /// </summary>
    public JadeSslSpecification DefaultSpec;
    public JadeSslSpecification SDSSpec;
    public JadeSslSpecification JadeHttpToClientSpec;
    public JadeSslSpecification ClientToRapSpec;

    public CertificateDetails SDSCertificate;
    public CertificateDetails JadeHttpToClientCertificate;
    public CertificateDetails ClientToRapCertificate;
    
    /// <summary>
    /// Section names currently mapped for each connection kind, as read from [Connections].
    /// </summary>
    private string _default;
    private string _sds;
    private string _jadeHttpToClient;
    private string _clientToRap;

    /// <summary>
    /// Cached flags for each kind, filled by the matching Load method and returned by the flag
    /// getters.
    /// </summary>
    private bool _defaultUseEncryption;
    private bool _defaultRequireClientAuthentication;
    
    private bool _sdsUseEncryption;
    private bool _sdsRequireClientAuthentication;
    
    private bool _clientToRapUseEncryption;
    private bool _clientToRapRequireClientAuthentication;

    private bool _jadeHttpToClientUseEncryption;
    private bool _jadeHttpToClientRequireClientAuthentication;
    
    /// <summary>
    /// Every section name in the file except Connections; rebuilt by ReloadSections.
    /// </summary>
    private List<string> _sections;

    private static readonly JadeSsl _instance;
    /// <summary>
    /// The shared instance is built in the static constructor, so the first use of the class reads
    /// or creates the default INI file.
    /// </summary>
    static JadeSsl() { _instance = new JadeSsl(); }
    public static JadeSsl Instance { get { return _instance; } }

    /// <summary>
    /// Order matters: the file is written blank only when absent, then gaps are filled, and only
    /// then is it read, so ReloadAll always sees the standard sections.
    /// </summary>
    public JadeSsl()
      : this(JadeServerIO.GetJadeServerJadeSslIniDefaultPath)
    {
      if (!IoUtil.Exists(_jadeSslIniPath))
      {
        GenerateJadeSslConfigBlank(_jadeSslIniPath);
      }

      EnsureJadeSslConfig(_jadeSslIniPath);
      ReloadAll();
    }
    /// <summary>
    /// Only stores the path; a caller using this constructor must call ReloadAll before using any
    /// setter or specification.
    /// </summary>
    public JadeSsl(string jadeSslIniPath)
    {
      _jadeSslIniPath = jadeSslIniPath;
    }

    public string JadeSslIniPath
    {
      get { return _jadeSslIniPath; }
    }

    public List<string> SectionList
    {
      get { return _sections; }
    }

    public string DefaultSection
    {
      get
      {
        return _default;
      }
      set
      {
        // The setter's runtime name is "set_DefaultSection", so Substring(4) yields
        // "DefaultSection". The field goes by ref and the later lines read _default as the new
        // name, so they rely on this call having stored it; the setter stops here when it returns
        // false.
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _default, ref value)) return;

        // The mapping is written to the file before the specification reloads, so Load reads the
        // section that was just chosen.
        IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyDefault, _default, _jadeSslIniPath);
        DefaultSpec.Load(ConnectionsKeyDefault, _jadeSslIniPath, _default);

        RaiseEventPropertyChanged("DefaultSection");

        // Refreshes the two cached flags from the newly mapped section and raises their change
        // events.
        LoadDefault();
      }
    }

    public string JadeHttpToClientSection
    {
      get
      {
        return _jadeHttpToClient;
      }
      set
      {
        // Same sequence as DefaultSection: store and compare, write the mapping, reload the
        // specification, notify, then refresh the flags.
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _jadeHttpToClient, ref value)) return;

        IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, _jadeHttpToClient, _jadeSslIniPath);
        JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);

        RaiseEventPropertyChanged("JadeHttpToClientSection");
        
        LoadJadeHttpToClient();
      }
    }

    public string SDSSection
    {
      get
      {
        return _sds;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _sds, ref value)) return;

        IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeySDS, _sds, _jadeSslIniPath);
        SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);

        RaiseEventPropertyChanged("SDSSection");

        LoadSDS();
      }
    }

    public string ClientToRapSection
    {
      get
      {
        return _clientToRap;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _clientToRap, ref value)) return;

        IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyClientToRap, _clientToRap, _jadeSslIniPath);
        ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);

        RaiseEventPropertyChanged("ClientToRapSection");

        LoadClientToRap();
      }
    }

    public bool DefaultUseEncryption
    {
      get
      {
        return _defaultUseEncryption;
      }
      set
      {
        // Default settings are read-only here: nothing is written to the file, the user is told
        // so, and the change event makes bound views read the getter again.
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _defaultUseEncryption, ref value)) return;
        BrasaTecMessageBox.Show("You can't edit the " + DefaultSection + " settings.", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        RaiseEventPropertyChanged("DefaultUseEncryption");
      }
    }

    public bool DefaultRequireClientAuthentication
    {
      get
      {
        return _defaultRequireClientAuthentication;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _defaultRequireClientAuthentication, ref value)) return;
        BrasaTecMessageBox.Show("You can't edit the " + DefaultSection + " settings.", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        RaiseEventPropertyChanged("DefaultRequireClientAuthentication");

      }
    }

    public bool SDSUseEncryption
    {
      get
      {
        return _sdsUseEncryption;
      }
      set
      {
        // Passes only when the value differs; nothing below runs for a repeat of the current
        // value.
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _sdsUseEncryption, ref value)) return;

        // True means the user accepted switching to SDSConfiguration; that switch reloads the
        // flags from the file, so the value just set is not written.
        if (CheckSDS()) return;
        // Reached with NoSslConfiguration still mapped only when the user declined the switch, so
        // the file stays as it is.
        if (SDSSection.EqualsI(ConnectionsNoSslSection)) return;

        // Writes to whichever section SDS is mapped to, which may be a custom section other than
        // SDSConfiguration.
        IniStatic.IniWriteValue(SDSSection, KeyUseEncryption, _sdsUseEncryption, _jadeSslIniPath);
        RaiseEventPropertyChanged("SDSUseEncryption");

      }
    }

    public bool SDSRequireClientAuthentication
    {
      get
      {
        return _sdsRequireClientAuthentication;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _sdsRequireClientAuthentication, ref value)) return;

        if (CheckSDS()) return;
        if (SDSSection.EqualsI(ConnectionsNoSslSection)) return;

        IniStatic.IniWriteValue(SDSSection, KeyRequireClientAuthentication, _sdsRequireClientAuthentication, _jadeSslIniPath);
        RaiseEventPropertyChanged("SDSRequireClientAuthentication");

      }
    }

    public bool JadeHttpToClientUseEncryption
    {
      get
      {
        return _jadeHttpToClientUseEncryption;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _jadeHttpToClientUseEncryption, ref value)) return;

        // Same guard pair as SDSUseEncryption, applied to the JadeHttpToClient mapping.
        if (CheckJadeHttpToClient()) return;
        if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)) return;

        IniStatic.IniWriteValue(JadeHttpToClientSection, KeyUseEncryption, _jadeHttpToClientUseEncryption, _jadeSslIniPath);
        RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");

      }
    }

    public bool JadeHttpToClientRequireClientAuthentication
    {
      get
      {
        return _jadeHttpToClientRequireClientAuthentication;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _jadeHttpToClientRequireClientAuthentication, ref value)) return;

        if (CheckJadeHttpToClient()) return;
        if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)) return;

        IniStatic.IniWriteValue(JadeHttpToClientSection, KeyRequireClientAuthentication, _jadeHttpToClientRequireClientAuthentication, _jadeSslIniPath);
        RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");

      }
    }

    public bool ClientToRapUseEncryption
    {
      get
      {
        return _clientToRapUseEncryption;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _clientToRapUseEncryption, ref value)) return;

        // Same guard pair as SDSUseEncryption, applied to the ClientToRap mapping.
        if (CheckClientToRap()) return;
        if (ClientToRapSection.EqualsI(ConnectionsNoSslSection)) return;

        IniStatic.IniWriteValue(ClientToRapSection, KeyUseEncryption, _clientToRapUseEncryption, _jadeSslIniPath);
        RaiseEventPropertyChanged("ClientToRapUseEncryption");

      }
    }

    public bool ClientToRapRequireClientAuthentication
    {
      get
      {
        return _clientToRapRequireClientAuthentication;
      }
      set
      {
        if (!CheckPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4), ref _clientToRapRequireClientAuthentication, ref value)) return;

        if (CheckClientToRap()) return;
        if (ClientToRapSection.EqualsI(ConnectionsNoSslSection)) return;

        IniStatic.IniWriteValue(ClientToRapSection, KeyRequireClientAuthentication, _clientToRapRequireClientAuthentication, _jadeSslIniPath);
        RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");

      }
    }

    /// <summary>
    /// Returns false both when the mapping is not NoSslConfiguration and when the user answers No;
    /// callers tell these apart with their own NoSsl check. Yes remaps through the public setter,
    /// which writes the file, reloads the specification and raises events.
    /// </summary>
    private bool CheckJadeHttpToClient()
    {
      if (!JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)) return false;
      if (BrasaTecMessageBox.Show(@"You can't edit the NoSslConfiguration settings." + Environment.NewLine + @"Do you want to change this to JadeHttpToClientConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
      {
        JadeHttpToClientSection = ConnectionsJadeHttpToClientSection;
        // Reloads the flags a second time; the setter above has already loaded them from the new
        // section.
        LoadJadeHttpToClient();
        return true;
      }
      return false;
    }

    private bool CheckSDS()
    {
      if (!SDSSection.EqualsI(ConnectionsNoSslSection)) return false;
      if (BrasaTecMessageBox.Show(@"You can't edit the NoSslConfiguration settings." + Environment.NewLine + @"Do you want to change this to SDSConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
      {
        SDSSection = ConnectionsSDSSection;
        LoadSDS();
        return true;
      }
      return false;
    }

    private bool CheckClientToRap()
    {
      if (!ClientToRapSection.EqualsI(ConnectionsNoSslSection)) return false;
      if (BrasaTecMessageBox.Show(@"You can't edit the NoSslConfiguration settings." + Environment.NewLine + @"Do you want to change this to ClientToRapConfiguration and continue to edit", "Error", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes)
      {
        ClientToRapSection = ConnectionsClientToRapSection;
        LoadClientToRap();
        return true;
      }
      return false;
    }

    /// <summary>
    /// For NoSslConfiguration the file is not read at all, so its UseEncryption line has no effect
    /// here. Other sections read both flags with false as the fallback, so a missing key counts as
    /// off.
    /// </summary>
    private void LoadDefault()
    {
      if (DefaultSection.EqualsI(ConnectionsNoSslSection))
      {
        _defaultUseEncryption = false;
        _defaultRequireClientAuthentication = false;
      }
      else
      {
        _defaultUseEncryption = IniStatic.IniReadValue<bool>(DefaultSection, KeyUseEncryption, false, _jadeSslIniPath);
        _defaultRequireClientAuthentication = IniStatic.IniReadValue<bool>(DefaultSection, KeyRequireClientAuthentication, false, _jadeSslIniPath);
      }
      RaiseEventPropertyChanged("DefaultUseEncryption");
      RaiseEventPropertyChanged("DefaultRequireClientAuthentication");
    }

    /// <summary>
    /// Same rule as LoadDefault; e.g. SDS mapped to SDSConfiguration with the template values gives
    /// UseEncryption true and RequireClientAuthentication false.
    /// </summary>
    private void LoadSDS()
    {
      if (SDSSection.EqualsI(ConnectionsNoSslSection))
      {
        _sdsUseEncryption = false;
        _sdsRequireClientAuthentication = false;
      }
      else
      {
        _sdsUseEncryption = IniStatic.IniReadValue<bool>(SDSSection, KeyUseEncryption, false, _jadeSslIniPath);
        _sdsRequireClientAuthentication = IniStatic.IniReadValue<bool>(SDSSection, KeyRequireClientAuthentication, false, _jadeSslIniPath);
      }
      RaiseEventPropertyChanged("SDSUseEncryption");
      RaiseEventPropertyChanged("SDSRequireClientAuthentication");
    }

    private void LoadJadeHttpToClient()
    {
      if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection))
      {
        _jadeHttpToClientUseEncryption = false;
        _jadeHttpToClientRequireClientAuthentication = false;
      }
      else
      {
        _jadeHttpToClientUseEncryption = IniStatic.IniReadValue<bool>(JadeHttpToClientSection, KeyUseEncryption, false, _jadeSslIniPath);
        _jadeHttpToClientRequireClientAuthentication = IniStatic.IniReadValue<bool>(JadeHttpToClientSection, KeyRequireClientAuthentication, false, _jadeSslIniPath);
      }
      RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");
      RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");
    }

    private void LoadClientToRap()
    {
      if (ClientToRapSection.EqualsI(ConnectionsNoSslSection))
      {
        _clientToRapUseEncryption = false;
        _clientToRapRequireClientAuthentication = false;
      }
      else
      {
        _clientToRapUseEncryption = IniStatic.IniReadValue<bool>(ClientToRapSection, KeyUseEncryption, false, _jadeSslIniPath);
        _clientToRapRequireClientAuthentication = IniStatic.IniReadValue<bool>(ClientToRapSection, KeyRequireClientAuthentication, false, _jadeSslIniPath);
      }
      RaiseEventPropertyChanged("ClientToRapUseEncryption");
      RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");
    }

    /// <summary>
    /// Full refresh from the file. An empty Default mapping is repaired to NoSslConfiguration
    /// first; the other three mappings are read as they stand and become empty strings if absent.
    /// </summary>
    public void ReloadAll()
    {
      if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeyDefault, _jadeSslIniPath))
      {
        IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyDefault, ConnectionsNoSslSection, _jadeSslIniPath);
      }
      _default = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyDefault, string.Empty, _jadeSslIniPath);
      _jadeHttpToClient = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, string.Empty, _jadeSslIniPath);
      _sds = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeySDS, string.Empty, _jadeSslIniPath);
      _clientToRap = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyClientToRap, string.Empty, _jadeSslIniPath);
      // Section list and flags are refreshed before the specifications are replaced with fresh
      // objects, one per kind, each loaded from its mapped section.
      ReloadSections();
      LoadDefault();
      LoadJadeHttpToClient();
      LoadSDS();
      LoadClientToRap();
      DefaultSpec = new JadeSslSpecification();
      DefaultSpec.Load(ConnectionsKeyDefault, _jadeSslIniPath, _default);
      JadeHttpToClientSpec = new JadeSslSpecification();
      JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);
      SDSSpec = new JadeSslSpecification();
      SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);
      ClientToRapSpec = new JadeSslSpecification();
      ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);
    }

    /// <summary>
    /// Rebuilds the list each time rather than editing it, so a list obtained earlier through
    /// SectionList keeps its old contents.
    /// </summary>
    public void ReloadSections()
    {
      _sections = new List<string>();
      foreach (var s in IniStatic.IniGetSections(_jadeSslIniPath))
      {
        if (!s.EqualsI(ConnectionsSection)) _sections.Add(s);
      }
    }

    /// <summary>
    /// Partial reload for a single kind: mapping, section list, flags and a new specification,
    /// leaving the other kinds untouched.
    /// </summary>
    public void ReloadJadeHttpToClient()
    {
      _jadeHttpToClient = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, string.Empty, _jadeSslIniPath);
      ReloadSections();
      LoadJadeHttpToClient();
      JadeHttpToClientSpec = new JadeSslSpecification();
      JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);
    }

    public void ReloadSDS()
    {
      _sds = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeySDS, string.Empty, _jadeSslIniPath);
      ReloadSections();
      LoadSDS();
      SDSSpec = new JadeSslSpecification();
      SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);
    }

    public void ReloadClientToRap()
    {
      _clientToRap = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyClientToRap, string.Empty, _jadeSslIniPath);
      ReloadSections();
      LoadClientToRap();
      ClientToRapSpec = new JadeSslSpecification();
      ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);
    }

    /// <summary>
    /// DefaultSpec is not saved, matching the read-only handling of Default in its flag setters.
    /// </summary>
    public void SaveSettings()
    {
      JadeHttpToClientSpec.Save();
      SDSSpec.Save();
      ClientToRapSpec.Save();
    }

    /// <summary>
    /// Can run on a file that does not exist yet: the section list then starts empty and all five
    /// templates are appended, which creates the file.
    /// </summary>
    public static void EnsureJadeSslConfig(string iniPath)
    {
      EnsureDirectoryPathForFile(iniPath);
      List<string> sections = null;
      if (IoUtil.CheckExistsFile(iniPath))
      {
        sections = IniStatic.IniGetSections(iniPath).ToList<string>();
      }
      else
      {
        sections = new List<string>();
      }
      bool missing = false;
      // Collects only the missing templates, each followed by a blank line; e.g. a file holding
      // just [Connections] and [NoSslConfiguration] gets the three settings templates appended.
      string text = "";
      if (!sections.Contains(JadeSsl.ConnectionsSection, StringComparer.OrdinalIgnoreCase))
      {
        missing = true;
        text += JadeSsl.DefaultConnectionsSection + "\r\n\r\n";
      }
      if (!sections.Contains(JadeSsl.ConnectionsNoSslSection, StringComparer.OrdinalIgnoreCase))
      {
        missing = true;
        text += JadeSsl.DefaultNoSslSection + "\r\n\r\n";
      }
      if (!sections.Contains(JadeSsl.ConnectionsJadeHttpToClientSection, StringComparer.OrdinalIgnoreCase))
      {
        missing = true;
        text += JadeSsl.DefaultJadeHttpSection + "\r\n\r\n";
      }
      if (!sections.Contains(JadeSsl.ConnectionsSDSSection, StringComparer.OrdinalIgnoreCase))
      {
        missing = true;
        text += JadeSsl.DefaultSDSSection + "\r\n\r\n";
      }
      if (!sections.Contains(JadeSsl.ConnectionsClientToRapSection, StringComparer.OrdinalIgnoreCase))
      {
        missing = true;
        text += JadeSsl.DefaultClientToRapSection + "\r\n\r\n";
      }
      if (missing)
      {
        // Leading line breaks keep the first appended header off the end of an existing last line.
        System.IO.File.AppendAllText(iniPath, "\r\n\r\n" + text);
      }
      // Runs after the append so keys that exist but are empty, including ones in a [Connections]
      // just added, all end up mapped to NoSslConfiguration.
      if (IniStatic.IniIsEmptyValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyDefault, iniPath))
      {
        IniStatic.IniWriteValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyDefault, JadeSsl.ConnectionsNoSslSection, iniPath);
      }
      if (IniStatic.IniIsEmptyValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyJadeHttpToClient, iniPath))
      {
        IniStatic.IniWriteValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyJadeHttpToClient, JadeSsl.ConnectionsNoSslSection, iniPath);
      }
      if (IniStatic.IniIsEmptyValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeySDS, iniPath))
      {
        IniStatic.IniWriteValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeySDS, JadeSsl.ConnectionsNoSslSection, iniPath);
      }
      if (IniStatic.IniIsEmptyValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyClientToRap, iniPath))
      {
        IniStatic.IniWriteValue(JadeSsl.ConnectionsSection, JadeSsl.ConnectionsKeyClientToRap, JadeSsl.ConnectionsNoSslSection, iniPath);
      }

    }

    /// <summary>
    /// Overwrites any existing file with the full template, including a commented example section
    /// that is not parsed as a section. Any failure, including in directory creation, is swallowed,
    /// and the default constructor then continues with EnsureJadeSslConfig.
    /// </summary>
    public static void GenerateJadeSslConfigBlank(string iniPath)
    {
      try
      {
        EnsureDirectoryPathForFile(iniPath);

        var txt = @"[Connections]
; Default
Default=NoSslConfiguration
; JadeHttpToClient
JadeHttpToClient=NoSslConfiguration
;JadeHttpToClient=JadeHttpToClientConfiguration
; SDS
SDS=NoSslConfiguration
;SDS=SDSConfiguration
; ClientToRap
ClientToRap=NoSslConfiguration
;ClientToRap=ClientToRapConfiguration


;No TLS
[NoSslConfiguration]
UseEncryption=false


;Using only server cert
[JadeHttpToClientConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; IIS side
ClientCertificateToSendName=
; BrasaTec Settings



;Using only server cert
[SDSConfiguration]
; Server
UseEncryption=true
; Primary side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Secondary side
ClientCertificateToSendName=
; BrasaTec Settings



;Using only server cert
[ClientToRapConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Client side
ClientCertificateToSendName=
; BrasaTec Settings



; Example

;Using a pair of certs
;[ServerClientPairConfiguration]
; Server and Client
;UseEncryption=true
; JADE db server side
;RequireClientAuthentication=true
;ServerCertificateToSendName=SampleServer.yyyy.zzzzzz.example
;AcceptableClientCertificateToReceiveNames=SampleClient
; Client side
;ClientCertificateToSendName=SampleClient
; BrasaTec Settings
";


        // StreamWriter with just a path replaces the file's contents rather than appending.
        using (var sw = new System.IO.StreamWriter(iniPath))
        {
          sw.Write(txt);
          sw.Close();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Creates the parent directory when absent so the later write or append can create the file.
    /// </summary>
    private static void EnsureDirectoryPathForFile(string path)
    {
      string dir = IoUtil.GetParentDirectory(path);

      if (!IoUtil.CheckExistsDirectory(dir))
      {
        IoUtil.CreateDirectory(dir);
      }
    }

    #region UI Event Handling

    /// <summary>
    /// Pushes each specification's flags through the public setters, so the setters' rules apply:
    /// unchanged values do nothing, a differing value on a NoSsl mapping can prompt the user, and
    /// accepted values are written to the file. Default is not included.
    /// </summary>
    public void TriggerUIUpdate()
    {
      JadeHttpToClientUseEncryption = JadeHttpToClientSpec.UseEncryption;
      JadeHttpToClientRequireClientAuthentication = JadeHttpToClientSpec.RequireClientAuthentication;
      SDSUseEncryption = SDSSpec.UseEncryption;
      SDSRequireClientAuthentication = SDSSpec.RequireClientAuthentication;
      ClientToRapUseEncryption = ClientToRapSpec.UseEncryption;
      ClientToRapRequireClientAuthentication = ClientToRapSpec.RequireClientAuthentication;
      // Raises the six events even for setters that returned early, so views always re-read the
      // current fields.
      RaisePropertyChanged();
    }

    public void RaisePropertyChanged()
    {
      RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");
      RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");
      RaiseEventPropertyChanged("SDSUseEncryption");
      RaiseEventPropertyChanged("SDSRequireClientAuthentication");
      RaiseEventPropertyChanged("ClientToRapUseEncryption");
      RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");
    }

    #endregion
  }
}
