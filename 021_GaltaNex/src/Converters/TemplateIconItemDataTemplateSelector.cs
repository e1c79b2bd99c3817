namespace GaltaNex.Converters
{
    #region

    using System;
    using System.Windows;
    using System.Windows.Controls;

    using DranoVan.Themes;
    using DranoVan.Windows;

    #endregion

    /// <summary>
    ///     The template item data template selector.
    /// </summary>
    internal class TemplateIconItemDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The select template.
        /// </summary>
        /// <param name="oitem">
        /// The oitem.
        /// </param>
        /// <param name="container">
        /// The container.
        /// </param>
        /// <returns>
        /// The <see cref="T:System.Windows.DataTemplate"/>.
        /// </returns>
        public override DataTemplate SelectTemplate(object oitem, DependencyObject container)
        {
            // Returns null when the container is not a FrameworkElement or the item is not a
            // TemplateListNode, so the selector falls back to the default template.
            var element = container as FrameworkElement;
            var item = oitem as TemplateListNode;
            if (element == null || item == null)
            {
                return null;
            }

            // The item's FullPath names a resource dictionary file; it may be relative or
            // absolute.
            var uri = new Uri(item.FullPath, UriKind.RelativeOrAbsolute);
            var resource = new SharedResourceDictionary { Source = uri };
            // The dictionary is merged into the element's resources, so each call adds another
            // merged dictionary.
            element.Resources.MergedDictionaries.Add(resource);
            // When the file has no ItemTemplateIcon entry, the shared DefaultItemTemplateIcon from
            // the main window is used instead.
            return resource["ItemTemplateIcon"] as DataTemplate ??
                   Application.Current.MainWindow.TryFindResource("DefaultItemTemplateIcon") as DataTemplate;
        }
    }
}
