/*
 * ComboBox subclass that overrides its default style key, so WPF looks up a theme style keyed by
 * MultiComboBox rather than ComboBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace DalriRex.Base
{
	public class MultiComboBox : ComboBox
	{
		public MultiComboBox()
		{
		}

		static MultiComboBox()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
								(typeof(MultiComboBox), new FrameworkPropertyMetadata(typeof(MultiComboBox)));
		}
	}
}
