using System.Management.Instrumentation;

// The WMI namespace of the provider's Joob_* classes (WmiProvider); the decoupled provider is
// registered by InstallUtil (JoobManagementInstaller) and published by the host that loads this assembly.
[assembly: WmiConfiguration(@"root\Joob", HostingModel = ManagementHostingModel.Decoupled)]
