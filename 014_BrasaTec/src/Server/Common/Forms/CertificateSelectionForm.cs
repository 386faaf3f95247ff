/*
 * Lets the user pick a certificate from the local machine's personal store, filtered by role: for
 * a server certificate only those with a private key that pass IsServerAuthCert, for a client
 * certificate only those with a private key that pass IsClientAuthCert. On load the filtered
 * certificates fill cbSelectCertificate, labelled by subject. Each change of that selection shows
 * the certificate's details and refills cbCertificateNames with its subject alternative names.
 * Select copies the chosen name and certificate into SelectedCertificateName and
 * SelectedCertificate and closes with OK; closing any other way leaves the DialogResult of Abort
 * set in the constructor. In client mode the name step is hidden, and the name comes from the
 * certificate's subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Icons;

namespace BrasaTec.Server.Common.Forms
{
    public partial class CertificateSelectionForm : Form
    {
        private readonly bool _silent;

        public bool AutoTls { get; private set; }
        public string SelectedCertificateName { get; private set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 SelectedCertificate { get; private set; }

        
        /// <summary>
        /// Holds every certificate read from the store, before filtering by role.
        /// </summary>
        private List<System.Security.Cryptography.X509Certificates.X509Certificate2> certificatesList;

        private bool _isServerCert = false;
        private bool _isClientCert = false;

        /// <summary>
        /// Only the thumbprint is tested on load; the name is stored but not read in this class.
        /// </summary>
        private string _selectedCertificateThumbprint;
        private string _selectedCertificateName;

        /// <summary>
        /// Holds the role-filtered certificates that are shown in cbSelectCertificate.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates;

        public CertificateSelectionForm(CertificateType certificateType, string selectedCertificateThumbprint, string selectedCertificateName)
        {
            this.InitializeComponent();

            this._isServerCert = ( certificateType == CertificateType.Server );
            this._isClientCert = ( certificateType == CertificateType.Client );
            this._selectedCertificateThumbprint = selectedCertificateThumbprint;
            this._selectedCertificateName = selectedCertificateName;

            // Hide controls if this is a client certificate setup
            if ( this._isClientCert )
            {
                this.lblStep2.Visible = false;
                this.lblName.Visible = false;
                this.cbCertificateNames.Visible = false;
                // Stretches the details box down to the bottom of the hidden names box: 323 + 21 -
                // 62 gives a height of 282 instead of 214.
                this.tbCertificateDetails.Height =
                    ( this.cbCertificateNames.Top + this.cbCertificateNames.Height ) - this.tbCertificateDetails.Top;
            }

            // Acts as the result for any close that does not go through btSelect_Click.
            this.DialogResult = DialogResult.Abort;
            IconUtil.Instance.SetIcon(this, BrasaTec.Common.Extension.ApplicationX.ExecutablePath);
        }

		private void CertificateSelectionForm_Load(object sender, EventArgs e)
		{
            this.cbCertificateNames.Items.Clear();

            // Get a list of all the certificates in the store
            this.certificatesList =
                CertificateUtil.GetAllStoreCertificates(
                    System.Security.Cryptography.X509Certificates.StoreName.My, 
                    System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);

            // If the type is neither Server nor Client, neither filter below runs, so this empty
            // collection leaves the list with no entries.
            this.certificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();

            // if this is a server cert filter 
            if ( this._isServerCert )
            {
                // Filter list to contain certificates that have a private key and are task "Server Authentication"
                this.certificates =
	                new System.Security.Cryptography.X509Certificates.X509Certificate2Collection(
		                certificatesList.Where((X509Certificate2) => X509Certificate2.HasPrivateKey && X509Certificate2.IsServerAuthCert()).ToArray());
            }

            // if this is a client cert filter 
            if (this._isClientCert)
            {
                // Filter list to contain certificates that have a private key and are task "Client Authentication"
                this.certificates =
	                new System.Security.Cryptography.X509Certificates.X509Certificate2Collection(
		                certificatesList.Where((X509Certificate2) =>
			                X509Certificate2.HasPrivateKey && X509Certificate2.IsClientAuthCert()).ToArray());
            }

            System.Security.Cryptography.X509Certificates.X509Certificate2Enumerator enumerator =
                                                certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = enumerator.Current;
                this.cbSelectCertificate.Items.Add(new ComboboxItem<System.Security.Cryptography.X509Certificates.X509Certificate2>()
                {
                    Text = certificate.Subject ?? "",
                    Value = certificate,
                });
            }
            // LoadCertificateNames changes nothing unless cbSelectCertificate already has a
            // selected item, and nothing in this method selects one.
            if (!String.IsNullOrEmpty(this._selectedCertificateThumbprint))
            {
                this.LoadCertificateNames();
            }
        }


        /// <summary>
        /// Appends toAdd only when SubjectAlternativeNamesContains reports that the list does not
        /// already hold it, so the list keeps no duplicates by that test.
        /// </summary>
        private void SubjectAlternativeNamesListAdd( ref List<GeneralName> SubjectAlternativeNamesList, GeneralName toAdd )
        {
            if( !SubjectAlternativeNamesList.SubjectAlternativeNamesContains( toAdd ) )
            {
                SubjectAlternativeNamesList.Add( toAdd );
            }
        }
        
        /// <summary>
        /// Server mode takes the name item from cbCertificateNames, which carries both the name and
        /// its certificate; client mode takes the certificate item from cbSelectCertificate. With
        /// no selection it returns and the dialog stays open.
        /// </summary>
        private void btSelect_Click( object sender, EventArgs e )
		{
            if( this._isServerCert )
            {
                var selectedComboboxItem =
                    ( ComboboxItem<System.Security.Cryptography.X509Certificates.X509Certificate2> ) this.cbCertificateNames.SelectedItem;
                if (selectedComboboxItem == null)
                {
                    return;
                }
                this.SelectedCertificateName = selectedComboboxItem.Text;
                this.SelectedCertificate = selectedComboboxItem.Value;
            }
            else if (this._isClientCert)
            {
                var selectedComboboxItem =
                    (ComboboxItem<System.Security.Cryptography.X509Certificates.X509Certificate2>)this.cbSelectCertificate.SelectedItem;
                if (selectedComboboxItem == null)
                {
                    return;
                }
                this.SelectedCertificate = selectedComboboxItem.Value;
                // Passing false reads the simple name from the subject rather than from the
                // issuer.
                this.SelectedCertificateName = this.SelectedCertificate?.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
            }
            // If the type was neither Server nor Client, this is still reached, with both selected
            // properties left null.
            this.DialogResult = DialogResult.OK;
            this.Close();
		}


        /// <summary>
        /// Load the Certificate names (Subject Alternative Name, SAN) into the cbCertificateNames combobox list
        /// </summary>
        private void LoadCertificateNames()
        {
            if (this.cbSelectCertificate.SelectedItem != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate =
                    ((ComboboxItem<System.Security.Cryptography.X509Certificates.X509Certificate2>)
                     this.cbSelectCertificate.SelectedItem).Value;

                // Passing true gives the verbose multi-line text for the read-only details box.
                this.tbCertificateDetails.Text = certificate.ToString(true);

                // If the conversion or the name lookup yields null, certNames is null and the
                // names box is left empty.
                List<string> certNames = (certificate.ToX509Certificate()?.GetSubjectAlternativeNamesX(true, false));
                
                // Cleared even when no names follow, so names from the previously selected
                // certificate never remain.
                this.cbCertificateNames.Items.Clear();

                // A lifted comparison: a null certNames gives false, the same as an empty list.
                if (certNames?.Count > 0)
                {
                    foreach (string name in certNames)
                    {
                        // Every name item carries the same certificate, so btSelect_Click gets
                        // both the name and the certificate from one item.
                        this.cbCertificateNames.Items.Add(new ComboboxItem<System.Security.Cryptography.X509Certificates.X509Certificate2>()
                        {
                            Text = name ?? "",
                            Value = certificate,
                        });
                    }
                }
            }
        }
        
        /// <summary>
        /// Load SAN values
        /// </summary>
        private void cbSelectCertificate_SelectedValueChanged( object sender, EventArgs e )
        {
            this.LoadCertificateNames();
        }
    }
}
