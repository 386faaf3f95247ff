/*
 * Contract for development security checks on login, function selection and patch operations;
 * SatisfyImports treats one provider returning true as acceptance.
 */
namespace SelroVel.Joob.Extensions.Interfaces
{
    /// <summary>
    /// Interface for centralised Dev Sec
    /// </summary>
    public interface IDevelopmentSecurity
    {
        bool UserInfo(string userName, string password);

        bool FunctionSelected(string userName, string taskName, string entityName);

        bool PatchControl(string userName, string patchDetails, string entityName, string entityType, string operation);
    }
}
