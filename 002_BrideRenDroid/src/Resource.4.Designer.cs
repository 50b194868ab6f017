namespace BrideRen.Droid {
    
    
    /// <summary>Apunta a los recursos de la aplicación. No está destinado a ser modificado.</summary>
    public partial class Resource {
        
        public partial class Style {
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
