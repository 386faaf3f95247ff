/*
 * Holds the SSL settings of one INI section as bindable properties, reads them in and writes them
 * back. Load records the file path and section name and then calls Reload, so Load must come
 * first, because Reload and Save take both from those fields. Reload assigns every value through
 * the property setters, so listeners hear of each value that differs from the one held. Save
 * writes the current values to the same keys that Reload reads.
 */
using System.Runtime.CompilerServices;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings.JADE
{
  public class JadeSslSpecification : UI.NotifyPropertyChangedBase
  {
    /// <summary>
    /// Set by Load and exposed read-only; Reload and Save never use it, so it has no effect on
    /// which keys are read or written.
    /// </summary>
    private string _connectionsKey;
    public string ConnectionsKey
    {
      get { return _connectionsKey; }
    }

    /// <summary>
    /// Target file and section for every read and write; both stay null until Load runs.
    /// </summary>
    private string _jadeSslIniPath;

    private string _sectionName;

    private bool _useEncryption;
    public bool UseEncryption
    {
      get { return _useEncryption; }
      set
      {
        // When CheckPropertyChanged returns false, the setter stops here, so no event is raised;
        // every setter below uses the same pattern.
        if (!CheckPropertyChanged("UseEncryption", ref _useEncryption, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    private bool _requireClientAuthentication;
    public bool RequireClientAuthentication
    {
      get { return _requireClientAuthentication; }
      set
      {
        if (!CheckPropertyChanged("RequireClientAuthentication", ref _requireClientAuthentication, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    private string _serverCertificateToSendName;
    public string ServerCertificateToSendName
    {
      get { return _serverCertificateToSendName; }
      set
      {
        if (!CheckPropertyChanged("ServerCertificateToSendName", ref _serverCertificateToSendName, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    /// <summary>
    /// Kept as one string that neither Reload nor Save splits or checks, so any list format lives
    /// in the INI value itself.
    /// </summary>
    private string _acceptableClientCertificateToReceiveNames;
    public string AcceptableClientCertificateToReceiveNames
    {
      get { return _acceptableClientCertificateToReceiveNames; }
      set
      {
        if (!CheckPropertyChanged("AcceptableClientCertificateToReceiveNames", ref _acceptableClientCertificateToReceiveNames, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    private string _clientCertificateToSendName;
    public string ClientCertificateToSendName
    {
      get { return _clientCertificateToSendName; }
      set
      {
        if (!CheckPropertyChanged("ClientCertificateToSendName", ref _clientCertificateToSendName, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    private string _brasatecServerCertificateThumbprint;
    public string BrasaTecServerCertificateThumbprint
    {
      get { return _brasatecServerCertificateThumbprint; }
      set
      {
        if (!CheckPropertyChanged("BrasaTecServerCertificateThumbprint", ref _brasatecServerCertificateThumbprint, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    private string _brasatecClientCertificateThumbprint;
    public string BrasaTecClientCertificateThumbprint
    {
      get { return _brasatecClientCertificateThumbprint; }
      set
      {
        if (!CheckPropertyChanged("BrasaTecClientCertificateThumbprint", ref _brasatecClientCertificateThumbprint, ref value)) return;
        RaiseEventPropertyChanged();
      }
    }

    /// <summary>
    /// The three fields must be assigned before Reload, which reads them; calling Load again with
    /// another section points the instance at it and replaces all values.
    /// </summary>
    public void Load(string connectionsKey, string jadeSslIniPath, string sectionName)
    {
      _connectionsKey = connectionsKey;
      _jadeSslIniPath = jadeSslIniPath;
      _sectionName = sectionName;

      Reload();
    }

    /// <summary>
    /// A missing key yields the default given here: false for the two flags and null for the five
    /// strings. A section with no entries therefore turns encryption and client authentication off
    /// and clears every name and thumbprint.
    /// </summary>
    public void Reload()
    {
      UseEncryption = IniStatic.IniReadValue(_sectionName, "UseEncryption", false, _jadeSslIniPath);
      RequireClientAuthentication = IniStatic.IniReadValue(_sectionName, "RequireClientAuthentication", false, _jadeSslIniPath);
      ServerCertificateToSendName = IniStatic.IniReadValue(_sectionName, "ServerCertificateToSendName", null, _jadeSslIniPath);
      AcceptableClientCertificateToReceiveNames = IniStatic.IniReadValue(_sectionName, "AcceptableClientCertificateToReceiveNames", null, _jadeSslIniPath);
      ClientCertificateToSendName = IniStatic.IniReadValue(_sectionName, "ClientCertificateToSendName", null, _jadeSslIniPath);
      // The INI key carries a "BrasaTec." prefix while the property does not; Save uses the same
      // prefixed key, so the two must be changed together.
      BrasaTecServerCertificateThumbprint = IniStatic.IniReadValue(_sectionName, "BrasaTec.ServerCertificateThumbprint", null, _jadeSslIniPath);
      BrasaTecClientCertificateThumbprint = IniStatic.IniReadValue(_sectionName, "BrasaTec.ClientCertificateThumbprint", null, _jadeSslIniPath);
    }

    /// <summary>
    /// Writes all seven keys on every call, changed or not; each key must match the one Reload
    /// reads, or a saved value will not load back.
    /// </summary>
    public void Save()
    {
      IniStatic.IniWriteValue(_sectionName, "UseEncryption", UseEncryption, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "RequireClientAuthentication", RequireClientAuthentication, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "ServerCertificateToSendName", ServerCertificateToSendName, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "AcceptableClientCertificateToReceiveNames", AcceptableClientCertificateToReceiveNames, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "ClientCertificateToSendName", ClientCertificateToSendName, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "BrasaTec.ServerCertificateThumbprint", BrasaTecServerCertificateThumbprint, _jadeSslIniPath);
      IniStatic.IniWriteValue(_sectionName, "BrasaTec.ClientCertificateThumbprint", BrasaTecClientCertificateThumbprint, _jadeSslIniPath);
    }
  }
}
