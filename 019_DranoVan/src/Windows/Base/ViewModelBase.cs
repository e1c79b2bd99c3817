using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Reflection;
using System.Threading.Tasks;
using RetBase.NotifyPropertyChanged;

namespace DranoVan.Windows.Base
{
    /// <summary>
    /// A UI-friendly implementation of INotifyPropertyChanged to be inherited.
    /// </summary>
    [Magic] 
    public abstract class ViewModelBase : Freezable, INotifyPropertyChanged, IDisposable
    {
        #region Thread invoke
        /// <summary>
        /// Thread that ran the constructor. CheckAccess compares against it, so an instance built
        /// on a worker thread treats that worker as its own thread.
        /// </summary>
        private Thread _createThread;
        protected TaskFactory _uiFactory = null;

        #endregion

        #region Parent

        public virtual object Parent
        {
            get { return _parent; }
            set {
                if (_parent != value)
                {
                    _parent = value;
                    RaisePropertyChanged("Parent");
                }
            
            }
        }

        /// <summary>
        /// Attached property. Setting it on an element copies the new value into Parent, which
        /// raises "Parent". The change callback ignores a target that is not a ViewModelBase.
        /// </summary>
        public static readonly DependencyProperty ParentProperty = DependencyProperty.RegisterAttached("Parent",typeof(object),typeof(ViewModelBase), new UIPropertyMetadata(false,OnParent));
        object _parent;
        static void OnParent(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var _this = sender as ViewModelBase;
            if (_this != null)
                _this.Parent = e.NewValue; 
        }
        #endregion
        #region Constructors

        protected ViewModelBase()
        {
            _createThread = Thread.CurrentThread;

            
            // The UI task factory exists only when the constructing thread has a synchronization
            // context, such as a WPF dispatcher thread. Without one, Invoke from any other thread
            // throws.
            var context = SynchronizationContext.Current;
            if (context != null)
            {
                TaskScheduler UIScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                _uiFactory = new TaskFactory(UIScheduler);
            }
            
            // The setter is private and this is its only assignment, so VerifyPropertyName always
            // throws in DEBUG builds rather than calling Debug.Fail.
            ThrowOnInvalidPropertyName = true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ViewModelBase()
        {
            // The finalizer passes false, so overrides must not touch other managed objects on
            // that path.
            this.Dispose(false);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns whether an exception is thrown, or if a Debug.Fail() is used
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is true.
        /// </summary>
        protected bool ThrowOnInvalidPropertyName { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This 
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (this.GetType().GetProperties().Count(p => p.Name == propertyName) == 0)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
                else
                    Debug.Fail(msg);
            }
        }
         
        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Child classes can override this method to perform 
        /// clean-up logic, such as removing event handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion
        /// <summary>
        /// Always false.
        /// </summary>
        public bool DesignMode
        {
            get { return false;}
        }

        /// <summary>
        /// True inside a designer (RetBase.Tools.DesignMode).
        /// </summary>
        public bool IsInDesignMode
        {
            get { return RetBase.Tools.DesignMode.IsInDesignMode; }
        }

        public bool CheckAccess
        {
            get
            {
                if (_createThread != Thread.CurrentThread)
                    {
                        return false;
                    }

                 return true;
             }
        }

        /// <summary>
        /// Runs the action synchronously. On the creating thread it runs inline. From any other
        /// thread it is queued on the UI scheduler and the caller waits until it has run.
        /// </summary>
        public void Invoke(Action action)
        {
            
            if (CheckAccess)
            {
                action();
                return;
            }
            else
            {
                var comlete = new ManualResetEvent(false);
                Exception error = null;
                if (_uiFactory != null)
                {
                    _uiFactory.StartNew(() =>
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            comlete.Set(); 
                        }
                    });
                }
                else
                {
                    throw new NotImplementedException("Поток без UI контекста");
                }
                // Blocks the calling thread until the queued action has set the event.
                comlete.WaitOne();
                if (error != null)
                    throw new TargetInvocationException(error);
            }
        
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private string _lastPropertyChanged;

        /// <summary>
        /// Последнее измененое свойство, но не все
        /// </summary>
        public string LastPropertyChanged { get {return _lastPropertyChanged;} }


        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        public virtual void RaisePropertyChanged(string propertyName = "")
        {
            // Handlers run on the calling thread; nothing is marshalled to the UI thread here.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            // Recorded after the handlers run, so during notification LastPropertyChanged still
            // holds the previous name.
            _lastPropertyChanged = propertyName;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Raise() { }
        #endregion
        #region Freezable 
        /// <summary>
        /// Freezable requires this override. Returning null means Freezable cloning gets no new
        /// instance of this type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return null;
        }
        #endregion
    }
}
