/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class jade_configApplicationWeb_config {
    private string connection_nameField;
    private string application_copiesField;
    private string session_timeoutField;
    private bool disable_messagesField;
    private string output_maximum_lengthField;
    private string log_file_nameField;
    private bool disable_loggingField;
    private bool prompt_on_shutdownField;
    private bool firewallField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string connection_name {
        get {
            return this.connection_nameField;
        }
        set {
            this.connection_nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "integer")]
    public string application_copies {
        get {
            return this.application_copiesField;
        }
        set {
            this.application_copiesField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "integer")]
    public string session_timeout {
        get {
            return this.session_timeoutField;
        }
        set {
            this.session_timeoutField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool disable_messages {
        get {
            return this.disable_messagesField;
        }
        set {
            this.disable_messagesField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "integer")]
    public string output_maximum_length {
        get {
            return this.output_maximum_lengthField;
        }
        set {
            this.output_maximum_lengthField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string log_file_name {
        get {
            return this.log_file_nameField;
        }
        set {
            this.log_file_nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool disable_logging {
        get {
            return this.disable_loggingField;
        }
        set {
            this.disable_loggingField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool prompt_on_shutdown {
        get {
            return this.prompt_on_shutdownField;
        }
        set {
            this.prompt_on_shutdownField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool firewall {
        get {
            return this.firewallField;
        }
        set {
            this.firewallField = value;
        }
    }
}
