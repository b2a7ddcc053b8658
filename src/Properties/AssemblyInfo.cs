using System.Windows;

// Default styles of the controls that override DefaultStyleKey are in this assembly's
// Themes/Generic.xaml; there are no per-system-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
