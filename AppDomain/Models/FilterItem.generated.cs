namespace AppDomain.Models {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class FilterItem {
        
        private int seqNoField;
        
        private string filterTextField;
        
        private int filterPointsField;
        
        /// <remarks/>
        public int SeqNo {
            get {
                return this.seqNoField;
            }
            set {
                this.seqNoField = value;
            }
        }
        
        /// <remarks/>
        public string FilterText {
            get {
                return this.filterTextField;
            }
            set {
                this.filterTextField = value;
            }
        }
        
        /// <remarks/>
        public int FilterPoints {
            get {
                return this.filterPointsField;
            }
            set {
                this.filterPointsField = value;
            }
        }
    }
}
