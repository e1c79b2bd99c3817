using System.Windows;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls
{
	/// <summary>
	/// LoadingAnimation user control
	/// </summary>
	public partial class LoadingAnimation : UserControl
	{
		#region Properties

		/// <summary>
		/// Gets/sets the text under the animation
		/// </summary>
		public object Text
		{
			get { return GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		#endregion
		#region DependencyProperties

        /// <summary>
        /// Typed as object so the text can be any content; it shows "Loading" when nothing is set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(object), typeof(LoadingAnimation), new PropertyMetadata("Loading"));

		#endregion

		/// <summary>
		/// Creates a new instance of <see cref="LoadingAnimation"/>.
		/// </summary>
		public LoadingAnimation()
		{
			// Loads the XAML; the storyboard there starts on the Loaded event.
			InitializeComponent();
		}
	}
}
