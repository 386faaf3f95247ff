using System.Runtime.CompilerServices;

// Friend assemblies that use this part's internal members.
[assembly: InternalsVisibleTo("SelroVel.Joob.Interop")]
[assembly: InternalsVisibleTo("SelroVel.Joob.Internals")]
[assembly: InternalsVisibleTo("SelroVel.Jade.DotNetInterop")]
[assembly: InternalsVisibleTo("SelroVel.Joob.Management")]
[assembly: InternalsVisibleTo("SelroVel.Joob.Tests")]
[assembly: InternalsVisibleTo("SelroVel.Joob.Engine.Tests")]
