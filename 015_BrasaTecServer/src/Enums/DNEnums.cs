using System;

namespace BrasaTec.Server
{
    // The enums that the host passes into the DN* classes. Each mirrors the library enum it is
    // converted to, member for member with the same names and values, so a conversion by name or
    // by value gives the same member.

    /// <summary>LDAP search scope; the value is the LDAP scope number.</summary>
    public enum DNEnumActiveDirectoryScope
    {
        Base = 0,
        One = 1,
        Sub = 2
    }

    /// <summary>Mirrors ZXing.BarcodeFormat (matched by name).</summary>
    [Flags]
    public enum DNEnumBarcodeFormat
    {
        AZTEC = 1,
        CODABAR = 2,
        CODE_39 = 4,
        CODE_93 = 8,
        CODE_128 = 16,
        DATA_MATRIX = 32,
        EAN_8 = 64,
        EAN_13 = 128,
        ITF = 256,
        MAXICODE = 512,
        PDF_417 = 1024,
        QR_CODE = 2048,
        RSS_14 = 4096,
        RSS_EXPANDED = 8192,
        UPC_A = 16384,
        UPC_E = 32768,
        UPC_EAN_EXTENSION = 65536,
        MSI = 131072,
        PLESSEY = 262144,
        IMB = 524288,
        PHARMA_CODE = 1048576
    }

    /// <summary>
    /// How a server certificate is accepted. The FTP class names the modes Default and
    /// InternalValidation, the LDAP class DefaultAccept and VerifyServer: the same two modes.
    /// </summary>
    public enum DNEnumCertificateAcceptMode
    {
        None = 0,
        DefaultAccept = 1,
        Default = DefaultAccept,
        VerifyServer = 2,
        InternalValidation = VerifyServer,
        AcceptAny = 3
    }

    /// <summary>Mirrors System.Diagnostics.EventLogEntryType; All selects every type.</summary>
    [Flags]
    public enum DNEnumEventLogEntryType
    {
        Error = 1,
        Warning = 2,
        Information = 4,
        SuccessAudit = 8,
        FailureAudit = 16,
        All = Error | Warning | Information | SuccessAudit | FailureAudit
    }

    /// <summary>Mirrors FluentFTP.FtpDataConnectionType.</summary>
    public enum DNEnumFtpDataConnectionType
    {
        AutoActive = 0,
        AutoPassive = 1,
        PASV = 2,
        EPSV = 3,
        PORT = 4,
        EPRT = 5,
        PASVEX = 6,
        PassiveExtended = PASVEX,
        PASVUSE = 7,
        PassiveAllowUnroutable = PASVUSE
    }

    /// <summary>Mirrors FluentFTP.FtpEncryptionMode.</summary>
    public enum DNEnumFtpEncryptionMode
    {
        None = 0,
        Implicit = 1,
        Explicit = 2,
        Auto = 3
    }

    /// <summary>Mirrors FluentFTP.FtpHashAlgorithm.</summary>
    public enum DNEnumFtpHashAlgorithm
    {
        NONE = 0,
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 4,
        MD5 = 8,
        CRC = 16
    }

    /// <summary>Image file formats a barcode can be written as.</summary>
    public enum DNEnumImageFormat
    {
        DNEnumImageFormatBmp = 0,
        DNEnumImageFormatPNG = 1,
        DNEnumImageFormatJpeg = 2,
        DNEnumImageFormatGif = 3,
        DNEnumImageFormatTiff = 4
    }

    /// <summary>Mirrors MailKit.Security.SecureSocketOptions (matched by name).</summary>
    public enum DNEnumMailKitSecureSocketOptions
    {
        None = 0,
        Auto = 1,
        SslOnConnect = 2,
        StartTls = 3,
        StartTlsWhenAvailable = 4
    }

    /// <summary>Mirrors MailKit.Net.Smtp.SmtpCapabilities.</summary>
    [Flags]
    public enum DNEnumMailKitSmtpCapabilities
    {
        None = 0,
        Size = 1,
        Dsn = 2,
        EnhancedStatusCodes = 4,
        Authentication = 8,
        EightBitMime = 16,
        Pipelining = 32,
        BinaryMime = 64,
        Chunking = 128,
        StartTLS = 256,
        UTF8 = 512,
        RequireTLS = 1024
    }

    /// <summary>Mirrors OtpNet.OtpHashMode (matched by name).</summary>
    public enum DNEnumOTPHashMode
    {
        Sha1 = 0,
        Sha256 = 1,
        Sha512 = 2
    }

    /// <summary>Mirrors System.Net.Security.SslPolicyErrors.</summary>
    [Flags]
    public enum DNEnumSslPolicyErrors
    {
        None = 0,
        RemoteCertificateNotAvailable = 1,
        RemoteCertificateNameMismatch = 2,
        RemoteCertificateChainErrors = 4
    }

    /// <summary>Mirrors System.Security.Cryptography.X509Certificates.X509RevocationMode.</summary>
    public enum DNEnumX509RevocationMode
    {
        NoCheck = 0,
        Online = 1,
        Offline = 2
    }

    /// <summary>Mirrors System.Security.Cryptography.X509Certificates.X509VerificationFlags.</summary>
    [Flags]
    public enum DNEnumX509VerificationFlags
    {
        NoFlag = 0,
        IgnoreNotTimeValid = 1,
        IgnoreCtlNotTimeValid = 2,
        IgnoreNotTimeNested = 4,
        IgnoreInvalidBasicConstraints = 8,
        AllowUnknownCertificateAuthority = 16,
        IgnoreWrongUsage = 32,
        IgnoreInvalidName = 64,
        IgnoreInvalidPolicy = 128,
        IgnoreEndRevocationUnknown = 256,
        IgnoreCtlSignerRevocationUnknown = 512,
        IgnoreCertificateAuthorityRevocationUnknown = 1024,
        IgnoreRootRevocationUnknown = 2048,
        AllFlags = 4095
    }

    /// <summary>Mirrors System.Xml.Schema.XmlSchemaValidationFlags.</summary>
    [Flags]
    public enum DNEnumXmlSchemaValidationFlags
    {
        None = 0,
        ProcessInlineSchema = 1,
        ProcessSchemaLocation = 2,
        ReportValidationWarnings = 4,
        ProcessIdentityConstraints = 8,
        AllowXmlAttributes = 16
    }
}
