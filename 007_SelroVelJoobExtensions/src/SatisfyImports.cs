/*
 * Loads extension assemblies from an Extensions folder beside the running program and uses MEF to
 * fill three arrays of imported providers: authentication, action confirmation and development
 * security. The constructor runs the composition once, and each public method afterwards only
 * reads those arrays, treating null as nothing configured. Each public method sends a request to
 * the providers of one kind and folds their answers into a single bool or int, by rules that
 * differ per method: first match wins, first non-abstaining answer wins, or any true wins.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using SelroVel.Joob.Extensions.Interfaces;

namespace SelroVel.Joob.Extensions
{
    public class SatisfyImports
    {
        /// <summary>
        /// Ids the caller passes to ActionConfirmationCallback; the int is cast straight to this
        /// enum, so these numbers must stay in step with the caller's numbering.
        /// </summary>
        private enum CallbackActionId
        {
            GenericMessageBoxId = 1,
            FileOutOfSpaceId = 2,
            FileReplaceId = 3,
            FileRestoreId = 4
        }

        /// <summary>
        /// AllAuthentication contains the composed imported Authentication assemblies
        /// </summary>
        [ImportMany(typeof(IJoobAuthentication))]
        private IJoobAuthentication[] AllAuthentication { get; set; }

        /// <summary>
        /// AllActionConfirmations contains the composed imported assemblies that handle JADE action confirmation callbacks
        /// </summary>
        [ImportMany(typeof(IActionConfirmation))]
        private IActionConfirmation[] AllActionConfirmations { get; set; }

        /// <summary>
        /// Filled with every exported development security provider, and left null when no
        /// Extensions folder exists.
        /// </summary>
        [ImportMany(typeof(IDevelopmentSecurity))]
        private IDevelopmentSecurity[] AllDevelopmentSecurity { get; set; }

        /// <summary>
        /// Creates the object from the task 'exe\dll' file name. Loads all assemblies contributing extensions and Compose().
        /// </summary>
        public SatisfyImports()
        {
            // Composition happens only here, so assemblies added to the folder later are not seen
            // by this instance.
            Compose();
        }

        /// <summary>
        /// Returns true when nothing was composed or the array is empty, since valid starts true;
        /// otherwise true only if some provider's Membership validates the credentials, and
        /// authorityName then becomes that provider's Name, staying "None" in every other case.
        /// </summary>
        public bool IsUserValid(
            string userName,
            string password,
            out string authorityName)
        {
            authorityName = "None";
            var valid = true;

            if (AllAuthentication != null)
            {
                foreach (var authentication in AllAuthentication)
                {
                    if (authentication.Membership != null && authentication.Membership.ValidateUser(userName, password))
                    {
                        authorityName = authentication.Name;
                        valid = true;
                        break;
                    }
                    // Reached only when this provider did not validate, including a null
                    // Membership; if the loop ends without a break, the result is false.
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Checks if user is authorized to perform specific operation using policy-based authorization
        /// </summary>
        /// <param name="resource">Resource/entity being accessed</param>
        /// <param name="action">Action being performed</param>
        /// <param name="principal">User principal for authorization</param>
        /// <param name="nonConfiguredResult">Result to return when no security is configured, return the same value in all other cases</param>
        /// <returns>true if user is authorized, false otherwise</returns>
        public bool IsUserAuthorized(string resource, string action, IPrincipal principal, bool nonConfiguredResult)
        {
            var returnValue = nonConfiguredResult;

            if (AllAuthentication != null)
            {
                // The caller's default applies only while no provider offers a PolicyAuthorizer;
                // once one does, the result is whether any authorizer grants the action, so one
                // approval is enough and providers without an authorizer are skipped.
                if (AllAuthentication.Any(n => n.PolicyAuthorizer != null))
                {
                    return AllAuthentication.Any(s => s.PolicyAuthorizer != null &&
                                                      s.PolicyAuthorizer.IsUserAuthorized(resource, action, principal));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks if JADE security is applied
        /// </summary>
        /// <returns>true if JADE security is applied, false otherwise</returns>
        public bool IsSecurityApplied()
        {
            // True when composition produced a non-empty authentication array whose first entry is
            // set.
            return AllAuthentication != null && AllAuthentication.FirstOrDefault() != null;
        }

        /// <summary>
        /// Asks each confirmation provider in turn and returns the first answer other than Abstain
        /// as its int (Abstain 0, Retry 1, Done 2, Deny 3). For example, id 3 calls
        /// FileReplace(value1); if the first provider abstains and the second returns Deny, 3 is
        /// returned. value3 carries the message box options or the required disk space.
        /// </summary>
        public int ActionConfirmationCallback(
            int id,
            string value1,
            string value2,
            long value3)
        {
            var result = ActionConfirmationResult.Abstain;

            if (AllActionConfirmations != null)
            {
                foreach (var confirmation in AllActionConfirmations)
                {
                    switch ((CallbackActionId)id)
                    {
                        case CallbackActionId.GenericMessageBoxId:
                            result = confirmation.GenericMessageBox(value1, value2, (int)value3);
                            break;

                        case CallbackActionId.FileRestoreId:
                            result = confirmation.FileRestore(value1);
                            break;

                        case CallbackActionId.FileOutOfSpaceId:
                            result = confirmation.FileOutOfDiskSpace(value1, value3);
                            break;

                        case CallbackActionId.FileReplaceId:
                            result = confirmation.FileReplace(value1);
                            break;

                        // An unknown id makes every provider abstain, so 0 comes back.
                        default:
                            result = ActionConfirmationResult.Abstain;
                            break;
                    }

                    if (result != ActionConfirmationResult.Abstain)
                    {
                        break;
                    }
                }
            }

            return (int)result;
        }


        /// <summary>
        /// Centralised DevSec UserInfo
        /// </summary>
        public bool IsDevelopmentSecurityUserInfo(string userName, string password)
        {
            var result = false;

            if (AllDevelopmentSecurity != null)
            {
                // Every provider is asked, even after one says true, and the result is true if any
                // of them accepts.
                foreach (var devSec in AllDevelopmentSecurity)
                {
                    if (devSec.UserInfo(userName, password))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Centralised DevSec FunctionSelected
        /// </summary>
        public bool IsDevelopmentSecurityFunctionSelected(string userName, string taskName, string entityName)
        {
            var result = false;

            if (AllDevelopmentSecurity != null)
            {
                // Where is lazy, but the foreach enumerates it fully, so FunctionSelected runs on
                // every provider and one true is enough.
                foreach (var devSec in AllDevelopmentSecurity.Where(n => n.FunctionSelected(userName, taskName, entityName)))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Centralised DevSec PatchControl
        /// </summary>
        public bool IsDevelopmentSecurityPatchControl(string userName, string patchDetails, string entityName, string entityType, string operation)
        {
            var result = false;

            if (AllDevelopmentSecurity != null)
            {
                // Same rule as FunctionSelected: each provider's PatchControl is called and one
                // true is enough.
                foreach (var devSec in AllDevelopmentSecurity.Where(n => n.PatchControl(userName, patchDetails, entityName, entityType, operation)))
                {
                    result = true;
                }
            }

            return result;
        }


        /// <summary>
        /// Composes all the exports in the catalog
        /// </summary>
        private void Compose()
        {
            // Falls back to this assembly's location when there is no entry assembly.
            var executingFolder = Directory.GetParent((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location)?.ToString();
            var extensionsFolder = executingFolder + @"\Extensions";

            // Without the folder no composition happens and all three arrays stay null, which the
            // public methods treat as nothing configured; IsUserValid then returns true.
            if (!Directory.Exists(extensionsFolder))
            {
                return;
            }

            using (var catalog = new DirectoryCatalog(extensionsFolder))
            {
                using (var container = new CompositionContainer(catalog))
                {
                    // Fills the ImportMany properties from every matching export in the folder's
                    // assemblies.
                    container.ComposeParts(this);
                }
            }

            VerifyComposed();
        }

        private void VerifyComposed()
        {
            if (AllAuthentication != null)
            {
                AllAuthentication.Any(n => n.Membership == null);
                AllAuthentication.Any(n => n.PolicyAuthorizer == null);
                AllAuthentication.Any(n => n.Roles == null);
            }
        }
    }
}
