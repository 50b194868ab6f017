#pragma warning disable 1591

namespace BrideRen.Droid {
	
	
    /// <summary>
    ///  Clase utilitaria auto-generada por Xamarin.Android
    ///  La clase Resource sirve para pasar valores de recursos por referencia al tiempo
    ///  de ejecución de Android
    /// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
