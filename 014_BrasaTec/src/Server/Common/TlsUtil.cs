using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Server.Common.UI;
using Settings = BrasaTec.Common.Settings;

namespace BrasaTec.Server.Common
{
    public static class TlsUtil
    {
        public static bool VerifyTlsSettings(int jadeVersionMajor, decimal windowsVersion, bool suppressUi = false)
        {
            // set it to false, meaning that StatusServerForm should determine that it has encryption.
            StatusServerForm.Instance.TlsHasAppServerCertificates = false;

            // RPC encryption alone decides for version 7 and below. From version 8, any of the
            // three connection specs using encryption also makes the certificates required.
            Boolean useTls = Settings.JADE.Tls.Instance.RpcEncryptionEnabled;

            if (jadeVersionMajor > 7)
            {
                //Eg: HTTPS as Client and HTTPS as Server
                if (JadeSsl.Instance.JadeHttpToClientSpec.UseEncryption ||
                    JadeSsl.Instance.SDSSpec.UseEncryption ||
                    JadeSsl.Instance.ClientToRapSpec.UseEncryption)
                {
                    useTls = true;
                }
            }
            if (!useTls)
            {
                //If TLS is not required, then no need to inspect the certs
                return true;
            }

            //Are the tls certificate settings full settings enough "Ok" to start the app server using tls?

            //criteria: 
            // - certificates can't be missing
            // - certificates must match tls/ssl settings - based on tls version
            // - certificate must be installed

            CertificateStatusEnum certStatus = CheckTlsCerts(Settings.JADE.Tls.Instance, TlsThin.Instance,
                StatusServerForm.Instance, jadeVersionMajor, out string errorMessage);

            // Only a full Ok passes. Even a state where only store installation is missing makes
            // this method return false.
            if (certStatus == CertificateStatusEnum.Ok)
            {
                return true;
            }
            List<CertificateStatusEnum> list = new List<CertificateStatusEnum>();
            list.Add(CertificateStatusEnum.CACertificateNotInStore);
            list.Add(CertificateStatusEnum.ServerCertificateNotInStore);
            list.Add(CertificateStatusEnum.ClientCertificateNotInStore);
            list.Add(CertificateStatusEnum.CACertificateNotInStore | CertificateStatusEnum.ServerCertificateNotInStore);
            list.Add(CertificateStatusEnum.CACertificateNotInStore | CertificateStatusEnum.ClientCertificateNotInStore);
            list.Add(CertificateStatusEnum.ServerCertificateNotInStore | CertificateStatusEnum.ClientCertificateNotInStore);
            list.Add(CertificateStatusEnum.CACertificateNotInStore | CertificateStatusEnum.ServerCertificateNotInStore | CertificateStatusEnum.ClientCertificateNotInStore);

            bool onlyNotInStore = list.Any(statusEnum => certStatus == statusEnum);
            return false;
        }

        public static void DoCopyCertificates(List<string> otherInstallations)
        {
            foreach (string folder in otherInstallations)
            {
            }
        }

        /// <summary>
        /// 
        /// Try to use one function for all TLS errors.
        /// </summary>
        /// <param name="certStatus">use CheckTlsCerts method to get correct option</param>
        public static void CorrectTlsSetup(CertificateStatusEnum certStatus)
        {
            //extract variables for better readability
            List<SecurityIdentifier> importAcl = new List<SecurityIdentifier>
            {
                new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)
            };

            //CA certificate
            string caPfxPath = Settings.JADE.Tls.Instance.CaCertPfxFilePath;
            string caCrtPath = Settings.JADE.Tls.Instance.CaCertCrtFilePath;
            //server certificate
            string serverPfxPath = Settings.JADE.Tls.Instance.ServerCertPfxFilePath;
            //client certificate
            string clientPfxPath = Settings.JADE.TlsThin.Instance.ClientCertPfxFilePath;

            //extract .crt if not exist is good to have but might be missing password

            #region extract

            if (certStatus.HasFlag(CertificateStatusEnum.MissingCACrtFile) && caPfxPath.CheckExistsFile())
            {
                try
                {
                    // The CA PFX is read with an empty password. If it has one, the exception is
                    // swallowed and no .crt is written, which the note above about the password
                    // refers to.
                    BrasaTecPkcs12Store p12 = new BrasaTecPkcs12Store(caPfxPath, "");
                    byte[] cert = p12.CertificateData.X509Certificate?.GetEncoded();

                    if (cert != null && cert.Length > 0)
                    {
                        // Writes only the DER certificate, without the key, to the .crt path. The
                        // CA store install below reads that file, so this extract runs first in
                        // the same call.
                        IoUtil.FileWriteBytes(caCrtPath, cert);
                    }
                }
                catch
                {
                    // ignored
                }
            }

            //extract if not exist
            if (certStatus.HasFlag(CertificateStatusEnum.MissingCAPemFile))
            {
                string caPemPath = Settings.JADE.Tls.Instance.CaCertPemFilePath;
                // The last argument is true only for the CA. The server and client calls pass
                // false.
                CertificateUtil.PfxExportToPem(caPfxPath, caPemPath, "", true);
            }

            if (certStatus.HasFlag(CertificateStatusEnum.MissingServerPemFile) ||
                certStatus.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKeyFile) ||
                certStatus.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKey))
            {
                string serverPemPath = Settings.JADE.Tls.Instance.ServerCertPemFilePath;
                // Any of the three server PEM flags leads to one full re-export from the PFX,
                // which rewrites the certificate PEM path.
                CertificateUtil.PfxExportToPem(serverPfxPath, serverPemPath, "", false);
            }

            if (certStatus.HasFlag(CertificateStatusEnum.MissingClientPemFile) ||
                certStatus.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKeyFile) ||
                certStatus.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKey))
            {
                string clientPemPath = Settings.JADE.TlsThin.Instance.ClientCertPemFilePath;
                // The client PEM path is read from TlsThin, the same as the source PFX.
                CertificateUtil.PfxExportToPem(clientPfxPath, clientPemPath, "", false);
            }
            #endregion

            //try to install certificates when not installed
            #region install

            if (certStatus.HasFlag(CertificateStatusEnum.CACertificateNotInStore) && caCrtPath.CheckExistsFile())
            {
                try
                {
                    byte[] cert = File.ReadAllBytes(caCrtPath);

                    if (cert != null && cert.Length > 0)
                    {
                        // The CA goes into LocalMachine Root with no access list, since the .crt
                        // carries no private key to protect.
                        cert.InstallCert("", StoreName.Root, StoreLocation.LocalMachine, true, null);
                    }
                }
                catch
                {
                    // ignored
                }
            }

            if (certStatus.HasFlag(CertificateStatusEnum.ServerCertificateNotInStore) && serverPfxPath.CheckExistsFile())
            {
                try
                {
                    byte[] cert = File.ReadAllBytes(serverPfxPath);

                    if (cert != null && cert.Length > 0)
                    {
                        // Server and client PFX files go into LocalMachine My with importAcl,
                        // which grants LocalSystem access to the imported key.
                        cert.InstallCert("", StoreName.My, StoreLocation.LocalMachine, true, importAcl);
                    }
                }
                catch
                {
                    // ignored
                }
            }

            if (certStatus.HasFlag(CertificateStatusEnum.ClientCertificateNotInStore) && clientPfxPath.CheckExistsFile())
            {
                try
                {
                    byte[] cert = File.ReadAllBytes(clientPfxPath);

                    if (cert != null && cert.Length > 0)
                    {
                        cert.InstallCert("", StoreName.My, StoreLocation.LocalMachine, true, importAcl);
                    }
                }
                catch
                {
                    // ignored
                }
            }
            #endregion
        }

        /// <summary>
        /// Set the minimum TLS configuration that allows operation over TLS encryption.
        /// </summary>
        public static void SetDefaultTls()
        {
            //basic ssl config. tls is better from the start
            Settings.JADE.Tls.Instance.RpcEncryptionEnabled = true;
            // Remote verification stays off so the client PEM key is not required and no client
            // authentication is asked for on any connection.
            Settings.JADE.Tls.Instance.SslRemoteVerify = false;
            JadeSsl.Instance.JadeHttpToClientSpec.UseEncryption = true;
            JadeSsl.Instance.JadeHttpToClientSpec.RequireClientAuthentication = false;
            JadeSsl.Instance.SDSSpec.UseEncryption = true;
            JadeSsl.Instance.SDSSpec.RequireClientAuthentication = false;
            JadeSsl.Instance.ClientToRapSpec.UseEncryption = true;
            JadeSsl.Instance.ClientToRapSpec.RequireClientAuthentication = false;
            // Settings are saved before the UI update so the refreshed display reads the stored
            // values.
            JadeSsl.Instance.SaveSettings();
            JadeSsl.Instance.TriggerUIUpdate();
        }

        /// <summary>
        /// Turn off TLS encryption for all connections.
        /// </summary>
        public static void DisableTls()
        {
            Settings.JADE.Tls.Instance.RpcEncryptionEnabled = false;
            Settings.JADE.Tls.Instance.SslRemoteVerify = false;
            JadeSsl.Instance.JadeHttpToClientSpec.UseEncryption = false;
            JadeSsl.Instance.JadeHttpToClientSpec.RequireClientAuthentication = false;
            JadeSsl.Instance.SDSSpec.UseEncryption = false;
            JadeSsl.Instance.SDSSpec.RequireClientAuthentication = false;
            JadeSsl.Instance.ClientToRapSpec.UseEncryption = false;
            JadeSsl.Instance.ClientToRapSpec.RequireClientAuthentication = false;
            // Same order as SetDefaultTls: save the settings first, then refresh the UI.
            JadeSsl.Instance.SaveSettings();
            JadeSsl.Instance.TriggerUIUpdate();
        }

        /// <summary>
        /// Check if the folder holds the CA, server and client PFX files.
        /// </summary>
        public static bool CheckForPfx(string basePath)
        {
            // A Tls built on basePath answers for that folder only. All three PFX files must be
            // present for true.
            Tls tempOptions = new Tls(basePath, null);
            return tempOptions.HasCaPfx && tempOptions.HasServerPfx && tempOptions.HasClientPfx;
        }


        public static bool CACertificateInstalled(string caPfxPath, out string errorMessage)
        {
            errorMessage = "";

            // PFX files are opened with an empty password throughout. A PFX protected by a
            // password gives no thumbprint and is reported as not installed.
            string caThumbPrint = CertificateUtil.GetPfxCertificateThumbprint(caPfxPath, "");

            if (string.IsNullOrEmpty(caThumbPrint))
            {
                errorMessage = "Unable to get the ca TLS certificate thumbprint.";
                return false;
            }

            // The CA is looked up only in the LocalMachine Root store. A copy in the CurrentUser
            // stores does not count.
            if (CertificateUtil.HasCertificateInstalled(StoreName.Root, StoreLocation.LocalMachine, caThumbPrint, out _))
            {
                return true;
            }

            errorMessage = "The CA TLS certificate is not installed is not installed in the LocalMachine Trust certificate store.";

            return false;

        }

        public static bool ServerCertificateInstalled(string pfxPath, out string errorMessage)
        {
            errorMessage = "";

            string certThumbPrint = CertificateUtil.GetPfxCertificateThumbprint(pfxPath, "");

            if (string.IsNullOrEmpty(certThumbPrint))
            {
                errorMessage = "Unable to get the server TLS certificate thumbprint.";
                return false;
            }

            // Finding the thumbprint is not enough. A server certificate in the store without its
            // private key still counts as not installed, but errorMessage stays empty in that
            // case.
            if (CertificateUtil.HasCertificateInstalled(StoreName.My, StoreLocation.LocalMachine, certThumbPrint, out bool hasPk))
            {
                return hasPk;
            }

            errorMessage = "The server TLS certificate and private key are not installed in the LocalMachine certificate store.";

            return false;
        }


        public static bool ClientCertificateInstalled(string pfxPath, out string errorMessage)
        {


            errorMessage = "";

            string certThumbPrint = CertificateUtil.GetPfxCertificateThumbprint(pfxPath, "");

            if (string.IsNullOrEmpty(certThumbPrint))
            {
                errorMessage = "Unable to get the client TLS certificate thumbprint.";
                return false;
            }

            // Same as for the server: the client certificate passes only if the stored copy has
            // its private key. Without one the result is false and errorMessage is empty.
            if (CertificateUtil.HasCertificateInstalled(StoreName.My, StoreLocation.LocalMachine, certThumbPrint, out bool hasPk))
            {
                return hasPk;
            }

            errorMessage = "The client TLS certificate and private key are not installed in the LocalMachine certificate store.";

            return false;
        }

        /// <summary>
        /// <para/>
        /// Check if the tls certificates are valid based on the current version.
        /// <para/>
        /// 
        /// </summary>
        public static CertificateStatusEnum CheckTlsCerts(Tls tlsInstance, TlsThin tlsThinInstance,
            StatusServerForm statusServerForm,
            int jadeVersionMajor, out string errorMessage)
        {

            CertificateStatusEnum pemStatus = CertificateStatusEnum.None;
            try
            {
                string pemCertFile = tlsInstance.ServerCertPemFilePath;
                string pemKeyFile = tlsInstance.ServerCertPemKeyFilePath;
                string pemThinCertFile = tlsThinInstance.ClientCertPemFilePath;
                string pemThinKeyFile = tlsThinInstance.ClientCertPemKeyFilePath;

                //check if key is in the cert pem.
                if (statusServerForm.ServerPemContainsKey)
                {
                    // When the server PEM holds its own key, the key checks below read the
                    // certificate file, so a missing separate key file is not reported.
                    pemKeyFile = pemCertFile;
                }

                //check if key is in the cert pem.
                if (statusServerForm.ClientPemContainsKey)
                {
                    // Same rule for the client PEM: the key file path follows the certificate
                    // file, so one combined file satisfies both the file and key checks.
                    pemThinKeyFile = pemThinCertFile;
                }

                //check if files exist
                if (!IoUtil.Exists(pemCertFile))
                {
                    pemStatus |= CertificateStatusEnum.MissingServerPemFile;
                }

                if (!IoUtil.Exists(pemKeyFile))
                {
                    pemStatus |= CertificateStatusEnum.MissingServerPemPrivateKeyFile;
                }

                //check file can provide a key. Does NOT verify "private key" exists.
                //If key is encrypted this test passes by design.
                //The only way to know is to actually try and inspect the properties of the private key object.
                if (!CertificateUtil.CheckPemHasPrivateKey(pemKeyFile))
                {
                    pemStatus |= CertificateStatusEnum.MissingServerPemPrivateKey;
                }

                //check client key and cert only if jade will verify. Client certificate file is optional such as edge tls case.
                if (tlsInstance.SslRemoteVerify && !CertificateUtil.CheckPemHasPrivateKey(pemThinKeyFile))
                {
                    pemStatus |= CertificateStatusEnum.MissingClientPemPrivateKey;
                }

                //jade 7 just used pem
                if (jadeVersionMajor <= 7)
                {
                    errorMessage = "";
                    if (!pemStatus.HasAnySetFlag())
                    {
                        return CertificateStatusEnum.Ok;
                    }

                    errorMessage = pemStatus.ToString();
                    return pemStatus;
                }

                //a PFX file  represents a certificate and key.
                //jade 8 uses pfx for the ca, server, and client certs.
                string caPfxPath = tlsInstance.CaCertPfxFilePath;
                string serverPfxPath = tlsInstance.ServerCertPfxFilePath;
                string clientPfxPath = tlsThinInstance.ClientCertPfxFilePath;

                if (!IoUtil.Exists(caPfxPath))
                {
                    pemStatus |= CertificateStatusEnum.MissingCAPfxFile;
                }

                if (!IoUtil.Exists(serverPfxPath))
                {
                    pemStatus |= CertificateStatusEnum.MissingServerPfxFile;
                }

                if (!IoUtil.Exists(clientPfxPath))
                {
                    pemStatus |= CertificateStatusEnum.MissingClientPfxFile;
                }

                //Checks that the generated certificate has a private key for each certificate that 
                //must have a private key.
                if (!CertificateUtil.CheckPfxHasPrivateKey(caPfxPath, ""))
                {
                    pemStatus |= CertificateStatusEnum.MissingCAPfxPrivateKey;
                }

                if (!CertificateUtil.CheckPfxHasPrivateKey(serverPfxPath, ""))
                {
                    pemStatus |= CertificateStatusEnum.MissingServerPfxPrivateKey;
                }

                if (!CertificateUtil.CheckPfxHasPrivateKey(clientPfxPath, ""))
                {
                    pemStatus |= CertificateStatusEnum.MissingClientPfxPrivateKey;
                }

                //most imporant verification: to verify the certificate will work when used:
                //check all the certificates are installed and available for use by Jade Server

                //Check if Root/CA is installed
                if (!CACertificateInstalled(caPfxPath, out errorMessage))
                {
                    pemStatus |= CertificateStatusEnum.CACertificateNotInStore;
                }

                //Check if Server is installed
                if (!ServerCertificateInstalled(serverPfxPath, out errorMessage))
                {
                    pemStatus |= CertificateStatusEnum.ServerCertificateNotInStore;
                }

                //Check if client is installed
                if (!ClientCertificateInstalled(clientPfxPath, out errorMessage))
                {
                    pemStatus |= CertificateStatusEnum.ClientCertificateNotInStore;
                }

                errorMessage = "";

                // Ok is returned only when no flag at all is set. Any single flag, for example
                // only ClientCertificateNotInStore, returns the combined flags instead.
                if (!pemStatus.HasAnySetFlag())
                {
                    
                    return CertificateStatusEnum.Ok;
                }

                errorMessage = pemStatus.ToString();
                return pemStatus;

            }
            catch (Exception ex)
            {
                // Error replaces the flags gathered so far. They survive only as text in
                // errorMessage after the exception, so callers that test flags with HasFlag see
                // none of them.
                errorMessage = $"{ex}\r\n{pemStatus.ToString()}";
                return CertificateStatusEnum.Error;
            }
        }

    }
}
