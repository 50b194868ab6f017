namespace AppDomain.Models {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class AppTitles {
        
        private System.Collections.Generic.List<AppTitle> _TitleItems;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TitleItem")]
        public System.Collections.Generic.List<AppTitle> TitleItems {
            get {
                return _TitleItems;
            }
            set {
                if ((_TitleItems != value)) {
                    _TitleItems = value;
                }
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class AppTitle {
        private int titleIdField;
        private string titletextField;

        /// <remarks/>
        public int TitleId {
            get {
                return this.titleIdField;
            }
            set {
                this.titleIdField = value;
            }
        }

        /// <remarks/>
        public string TitleText {
            get {
                return this.titletextField;
            }
            set {
                this.titletextField = value;
            }
        }
    }
}
