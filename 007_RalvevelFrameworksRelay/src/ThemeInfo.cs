using System.Windows;

// Default styles of the library's controls (DesignerItem, DesignerCanvas) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
