/*
 * Extension methods on the CertificateStatusEnum flags. One tests whether any known flag is set,
 * and the other two turn the set flags into readable messages. ToString joins the lines from
 * ToList with the environment newline, so both give messages in the same fixed order: CA, then
 * Server, then Client, then the store flags. Ok and Error are reported only when includeGeneral is
 * true.
 */
using System;
using System.Collections.Generic;
using BrasaTec.Common.Extension;

namespace BrasaTec.Server.Common
{
    public static class Extensions
    {
        
        /// <summary>
        /// Returns true as soon as one of the listed flags is present in the value; the || chain
        /// stops at the first match. For example, MissingServerPemFile |
        /// ClientCertificateNotInStore returns true at the MissingServerPemFile test. A value whose
        /// set bits match none of the listed members returns false.
        /// </summary>
        public static bool HasAnySetFlag(this CertificateStatusEnum certificateStatusEnum)
        {
            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.Ok) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.Error) ||
                
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPfxFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPfxPrivateKey) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPemFile) ||

                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPfxFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPfxPrivateKey) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKeyFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKey) ||
                
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPfxFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPfxPrivateKey) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKeyFile) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKey) ||
                
                certificateStatusEnum.HasFlag(CertificateStatusEnum.CACertificateNotInStore) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.ServerCertificateNotInStore) ||
                certificateStatusEnum.HasFlag(CertificateStatusEnum.ClientCertificateNotInStore))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An argument-less call such as status.ToString() binds to the enum's own instance method,
        /// because instance methods win over extensions. This method is reached only when
        /// includeGeneral is passed or it is called as Extensions.ToString. For example,
        /// MissingCAPemFile | ServerCertificateNotInStore gives two lines joined by a newline.
        /// </summary>
        public static string ToString(this CertificateStatusEnum certificateStatusEnum,bool includeGeneral = false)
        {
            List<string> list = certificateStatusEnum.ToList(includeGeneral);
            return string.Join(Environment.NewLine, list);
        }
        
        /// <summary>
        /// Builds one message for each matching flag, in a fixed order. A status with none of these
        /// flags gives an empty list, never null.
        /// </summary>
        public static List<string> ToList(this CertificateStatusEnum certificateStatusEnum, bool includeGeneral = false)
        {
            List<string> list = new List<string>();
            
            if (includeGeneral)
            {
                // Ok is tested with HasFlag, so it is reported whenever its bits are present, even
                // alongside other flags.
                if (certificateStatusEnum.HasFlag(CertificateStatusEnum.Ok))
                {
                    list.Add("All Ok");
                }

                // Error uses equality, so its line appears only when Error is the whole status;
                // the checks below use HasFlag, so each set flag yields its own line.
                if (certificateStatusEnum == CertificateStatusEnum.Error)
                {
                    list.Add("Error");
                }
            }
            

            // CA messages come first. Server and Client follow, each in the order pfx file, pfx
            // key, pem file, then their two pem private-key checks.
            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPfxFile))
            {
                list.Add("Missing the required CA pfx file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPfxPrivateKey))
            {
                list.Add("Missing the CA private key");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingCAPemFile))
            {
                list.Add("Missing the required CA pem file");
            }


            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPfxFile))
            {
                list.Add("Missing the required Server pfx file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPfxPrivateKey))
            {
                list.Add("Missing the Server private key");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemFile))
            {
                list.Add("Missing the required Server pem file");
            }

            // The pem private-key file check and the key check are separate flags, so both lines
            // can appear together.
            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKeyFile))
            {
                list.Add("Missing the Server pem private key file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKey))
            {
                list.Add("Missing the Server pem private key");
            }


            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPfxFile))
            {
                list.Add("Missing the required Client pfx file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPfxPrivateKey))
            {
                list.Add("Missing the Client private key");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemFile))
            {
                list.Add("Missing the required Client pem file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKeyFile))
            {
                list.Add("Missing the Client pem private key file");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKey))
            {
                list.Add("Missing the Client pem private key");
            }

            // The three store flags come last, after all file and key messages.
            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.CACertificateNotInStore))
            {
                list.Add("CA certificate is not installed in the Certificate Store");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.ServerCertificateNotInStore))
            {
                list.Add("Server certificate is not installed in the Certificate Store");
            }

            if (certificateStatusEnum.HasFlag(CertificateStatusEnum.ClientCertificateNotInStore))
            {
                list.Add("Client certificate is not installed in the Certificate Store");
            }


            return list;
        }


    }
}
