using MS = SelroVel.Joob.MetaSchema;
using SelroVel.Joob.Client;

using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using JoobException=SelroVel.Joob.Client.JoobException;


namespace SelroVel.Joob.Management {
/// <summary>
/// Provides access to a number of methods of the JadeDatabaseAdmin class.
/// </summary>
    public partial class DatabaseAdmin {
    }
}
