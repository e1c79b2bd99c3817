/*
 * Relays changes of the inherited data property to a bindable command, so a view model can react
 * when the proxied items change without subscribing to the proxy itself.
 */
using System.Windows;
using System.Windows.Input;
using DranoVan.Windows.Base;

namespace DalriRex.AnalogOutput.Base
{
    public class ItemsDataProxy : BindingProxy
    {
        public ICommand ItemsChangedCommand
        {
            get { return (ICommand)GetValue(ItemsChangedCommandProperty); }
            set { SetValue(ItemsChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty ItemsChangedCommandProperty = DependencyProperty.Register("ItemsChangedCommand", typeof(ICommand), typeof(ItemsDataProxy));

        /// <summary>
        /// The base handling runs first; the command, if bound, then runs with the raw change
        /// arguments as its parameter.
        /// </summary>
        protected override void DataPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.DataPropertyChanged(e);

            if (ItemsChangedCommand != null)
                ItemsChangedCommand.Execute(e);
        }
    }
}
