// Stand-in: serves OdbcMetaData.xml (beside this file, embedded in the program under the resource name
// that System.Data asks for) when Mono's System.Data does not hold it, so that OdbcConnection.GetSchema
// works under Mono. On the .NET Framework the resource is found and this handler is never asked.
using System;

namespace ODBCTest
{
  internal static class OdbcMetaDataResource
  {
    private const string ResourceName = "System.Data.Odbc.OdbcMetaData.xml";
    private static bool _registered;

    internal static void Register()
    {
      if (_registered)
      {
        return;
      }

      _registered = true;
      AppDomain.CurrentDomain.ResourceResolve += (sender, args) =>
        args.Name == ResourceName ? typeof(OdbcMetaDataResource).Assembly : null;
    }
  }
}
