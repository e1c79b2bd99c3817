using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace DranoVan.Windows.Base
{
    /// <summary>
    ///     This class allows delegates to be registered for change notification of
    ///     a property of a DependencyObject through a one-way data-binding, while
    ///     keeping only a weak reference to the source.
    /// </summary>
    public sealed class WeakPropertyChangeNotifier : DependencyObject, IDisposable
    {
        #region Constructors

        /// <summary>
        ///     Constructs a WeakPropertyChangeNotifier that is listening for changes
        ///     to the property at the provided path string, relative to the provided source.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path))
        {
        }

        /// <summary>
        ///     Constructs a WeakPropertyChangeNotifier that is listening for changes
        ///     to the provided dependency property of the provided source.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property))
        {
        }

        /// <summary>
        ///     Constructs a WeakPropertyChangeNotifier that is listening for changes
        ///     to the property at the provided path, relative to the provided source.
        /// </summary>
        public WeakPropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
        {
            // The binding below needs a live source, so a null source is rejected before any
            // binding is made.
            if (propertySource == null)
            {
                throw new ArgumentNullException("propertySource");
            }
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // Keep only a weak reference to the source so that this object
            // does not cause the source to be rooted.
            _propertySource = new WeakReference(propertySource);

            // Create the binding and apply it to the target property.
            Binding bindValue = new Binding();
            // One-way means changes flow only from the source into Value; setting Value never
            // writes back to the source.
            bindValue.Path = property;
            bindValue.Mode = BindingMode.OneWay;
            bindValue.Source = propertySource;
            // Binding Value to the source is what drives OnPropertyChanged: every change of the
            // source property becomes a change of Value.
            BindingOperations.SetBinding(this, ValueProperty, bindValue);
        }
        #endregion

        #region Public Properties

        /// <summary>
        ///     Object of which to listen for changes.  Null if the source weak reference
        ///     has been released.
        /// </summary>
        public DependencyObject PropertySource
        {
            get
            {
                // Return null if the source has been released.
                if (!_propertySource.IsAlive)
                {
                    return null;
                }

                // We do this as a defensive measure to ensure that the target is really still there.
                try
                {
                    // If the target was collected or is not a DependencyObject, this yields null.
                    return _propertySource.Target as DependencyObject;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///     Invoked when the value of the target property changes.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for ValueProperty of this sealed type, so d is
            // always a WeakPropertyChangeNotifier.
            var notifier = (WeakPropertyChangeNotifier)d;
            // With no subscribers the delegate field is null.
            if (notifier._propertyChangedHandlers != null)
            {
                // The sender is the notifier, not the source, and no old or new value is passed;
                // handlers read Value to get the current value.
                notifier._propertyChangedHandlers(notifier, EventArgs.Empty);
            }
        }
        #endregion

        #region Wrapper Properties

        ///<summary>
        ///     Returns/sets the value of the Value property
        ///</summary>
        [Bindable(true), Category("Behavior"), Description("Returns/sets the value of the property")]
        public object Value
        {
            get
            {
                return GetValue(ValueProperty);
            }
            set
            {
                // A local value set here replaces the one-way binding, so the notifier stops
                // following the source.
                SetValue(ValueProperty, value);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Handlers go into a private field so the static change callback can reach them through
        /// the instance.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add { _propertyChangedHandlers += value; }
            remove { _propertyChangedHandlers -= value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        ///     Removes the binding to the value property.
        /// </summary>
        public void Dispose()
        {
            // Clearing the binding returns Value to its default of null, which can raise
            // ValueChanged one more time. Subscribed handlers are not removed.
            BindingOperations.ClearBinding(this, ValueProperty);
        }
        #endregion

        #region Public Fields

        /// <summary>
        ///     Property to use as the source value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                    DependencyProperty.Register("Value", typeof(object), typeof(WeakPropertyChangeNotifier),
                    new FrameworkPropertyMetadata(null,
                    new PropertyChangedCallback(OnPropertyChanged)));
        #endregion

        #region Data

        // Reference to the target object on which the WeakPropertyChangeNotifier
        // is listening for changes.
        private readonly WeakReference _propertySource;

        // Delegate that is invoked when the WeakPropertyChangeNotifier detects
        // a change to the target property.
        private EventHandler _propertyChangedHandlers;
        #endregion
    }
}
