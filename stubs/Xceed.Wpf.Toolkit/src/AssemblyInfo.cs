// Stand-in for Xceed's WPF toolkit: tells WPF where the Generic.xaml theme lives.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
