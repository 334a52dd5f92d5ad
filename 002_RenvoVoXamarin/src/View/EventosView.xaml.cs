/*
 * Loads this view's layout from its XAML at runtime, then binds three named ContentView areas to
 * members so the rest of the class can reach them.
 */
namespace RenvoVo.Xamarin.View {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("View\\EventosView.xaml")]
    public partial class EventosView : global::Xamarin.Forms.ContentView {
        
        private void __InitComponentRuntime() {
            // This must run first, because the element names are registered while the XAML loads,
            // so the lookups below would find nothing before it.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EventosView));
            // Each lookup uses the element's name string and the ContentView type, so renaming or
            // retyping that element in the XAML must be matched here.
            ViewEventos = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "ViewEventos");
            EventoSelectedView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "EventoSelectedView");
            ActivityIndicatorView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "ActivityIndicatorView");
        }
    }
}
