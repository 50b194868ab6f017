namespace AppDomain.Models {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class AppRegistration {
        
        private System.Collections.Generic.List<RegItem> _registrationItems;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RegItem")]
        public System.Collections.Generic.List<RegItem> RegistrationItems {
            get {
                return _registrationItems;
            }
            set {
                if ((_registrationItems != value)) {
                    _registrationItems = value;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class RegItem {
        
        private int pageNoField;
        
        private int itemIdField;
        
        private int isRequiredField;
        
        private int validateField;
        
        /// <remarks/>
        public int PageNo {
            get {
                return this.pageNoField;
            }
            set {
                this.pageNoField = value;
            }
        }
        
        /// <remarks/>
        public int ItemID {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }
        
        /// <remarks/>
        public int IsRequired {
            get {
                return this.isRequiredField;
            }
            set {
                this.isRequiredField = value;
            }
        }
        
        /// <remarks/>
        public int Validate {
            get {
                return this.validateField;
            }
            set {
                this.validateField = value;
            }
        }
    }
}
