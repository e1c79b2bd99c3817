using System.Windows;

namespace DranoVan.RetomConfig.Converters
{
    /// <summary>
    /// Used to create a binding proxy for access to DataContext in DataGrid Columns
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// As a Freezable resource it takes part in bindings, so elements outside the visual tree
        /// can read Data through StaticResource.
        /// </summary>
        public static readonly DependencyProperty DataProperty = 
           DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        public object Data {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Freezable needs this for cloning. The new proxy starts with Data unset.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
