/*
 * Connection settings: Application is read-only, while data source, schema, credentials,
 * integrated security, single-user mode and config file are settable.
 */
namespace SelroVel.Joob.Client;

using System;

public interface IJoobConnectionStringBuilder {
    string Application { get; }
    String DataSource { get; set; }
    String Schema { get; set; }
    String UserName { get; set; }
    String Password { get; set; }
    Boolean UseIntegratedSecurity { get; set; }
    Boolean SingleUser { get; set; }
    String ConfigFile { get; set; }
}
