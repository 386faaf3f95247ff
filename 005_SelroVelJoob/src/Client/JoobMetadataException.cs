/*
 * Metadata errors carry string details about a class, property, dictionary or key alongside the
 * message. JoobMetadataExceptionInfo gathers those details so the public constructor can copy them
 * in one call, with Message becoming the exception text. The details travel through serialization
 * as named entries: GetObjectData writes them after the base data, and the protected constructor
 * reads them back under the same names.
 */
namespace SelroVel.Joob.Client;

using System;
using System.Runtime.Serialization;
using System.Security;

/// <summary>
/// Plain value bag the caller fills before constructing the exception; every member is a string, so
/// values such as Length or Scale arrive as text rather than numbers.
/// </summary>
public struct JoobMetadataExceptionInfo {
    public string Message { get; set; }
    public string ClassName { get; set; }
    public string AllowDuplicates { get; set; }
    public string PropertyName { get; set; }
    public string Length { get; set; }
    public string Precision { get; set; }
    public string Scale { get; set; }
    public string DictionaryName { get; set; }
    public string KeyName { get; set; }
    public string CaseInsensitive { get; set; }
    public string Descending { get; set; }
    public string SortOrder { get; set; }
    public string KeyPath { get; set; }
    public string ErrorType { get; set; }
}

[Serializable()]
public class JoobMetadataException : JoobException {

    // Metadata exception properties.
    public string ClassName { get; internal set; }

    public string AllowDuplicates { get; internal set; }

    public string PropertyName { get; internal set; }

    public string Length { get; internal set; }

    public string Precision { get; internal set; }

    public string Scale { get; internal set; }

    public string DictionaryName { get; internal set; }

    public string KeyName { get; internal set; }

    public string CaseInsensitive { get; internal set; }

    public string Descending { get; internal set; }

    public string SortOrder { get; internal set; }

    public string KeyPath { get; internal set; }

    public string ErrorType { get; internal set; }

    public JoobMetadataException() {
    }

    public JoobMetadataException(string message) : base(message) {}

    public JoobMetadataException(String message, Exception inner) : base(message, inner) {
    }

    /// <summary>
    /// Reads each entry by the name GetObjectData writes it under; GetValue returns object, hence
    /// the cast, and throws SerializationException if a name is absent, so both methods must keep
    /// their names in step.
    /// </summary>
    protected JoobMetadataException(SerializationInfo info, StreamingContext context) : base(info, context) {
        this.ClassName = (String)info.GetValue("ClassName", typeof(String));
        this.AllowDuplicates = (String)info.GetValue("AllowDuplicates", typeof(String));
        this.PropertyName = (String)info.GetValue("PropertyName", typeof(String));
        this.Length = (String)info.GetValue("Length", typeof(String));
        this.Precision = (String)info.GetValue("Precision", typeof(String));
        this.Scale = (String)info.GetValue("Scale", typeof(String));
        this.DictionaryName = (String)info.GetValue("DictionaryName", typeof(String));
        this.KeyName = (String)info.GetValue("KeyName", typeof(String));
        this.Descending = (String)info.GetValue("Descending", typeof(String));
        this.SortOrder = (String)info.GetValue("SortOrder", typeof(String));
        this.KeyPath = (String)info.GetValue("KeyPath", typeof(String));
        this.ErrorType = (String)info.GetValue("ErrorType", typeof(String));
    }

    /// <summary>
    /// Calls the base first so the message and inner exception are stored, then adds each detail as
    /// a string entry; renaming a key here without the same change in the serialization constructor
    /// breaks deserialization.
    /// </summary>
    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        base.GetObjectData(info, context);

        if (info == null) {
            throw new ArgumentNullException("info");
        }
        info.AddValue("ClassName", ClassName);
        info.AddValue("AllowDuplicates", AllowDuplicates);
        info.AddValue("PropertyName", PropertyName);
        info.AddValue("Length", Length);
        info.AddValue("Precision", Precision);
        info.AddValue("Scale", Scale);
        info.AddValue("DictionaryName", DictionaryName);
        info.AddValue("Descending", Descending);
        info.AddValue("KeyName", KeyName);
        info.AddValue("SortOrder", SortOrder);
        info.AddValue("KeyPath", KeyPath);
        info.AddValue("ErrorType", ErrorType);
    }

    /// <summary>
    /// Copies each field of the struct, passing Message to the base as the exception text; fields
    /// the caller never set stay null, since a default struct holds null strings.
    /// </summary>
    public JoobMetadataException(JoobMetadataExceptionInfo info) : base(info.Message) {
        this.ClassName = info.ClassName;
        this.AllowDuplicates = info.AllowDuplicates;
        this.PropertyName = info.PropertyName;
        this.Length = info.Length;
        this.Precision = info.Precision;
        this.Scale = info.Scale;
        this.DictionaryName = info.DictionaryName;
        this.KeyName = info.KeyName;
        this.CaseInsensitive = info.CaseInsensitive;
        this.Descending = info.Descending;
        this.SortOrder = info.SortOrder;
        this.KeyPath = info.KeyPath;
        this.ErrorType = info.ErrorType;
    }
}
