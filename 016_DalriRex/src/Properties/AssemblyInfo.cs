using System.Windows;

// Стили элементов, задающих DefaultStyleKey, лежат в Themes/Generic.xaml этой сборки
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
