/*
 * Docking control that hosts an OSC_Form from its template and loads COMTRADE files into it on a
 * background worker. OnApplyTemplate finds the form, sizes it, and builds a worker that copies its
 * flags from a "backgroundWorker" template resource. LoadComtradeCommand is created on Loaded and
 * passes its parameter to the worker as the file name. The worker shows PART_WaitControl, imports
 * the file and hides the wait control when it completes. Without the resource no worker is built,
 * and the command does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DranoVan.DockingControl;
using DranoVan.Windows.Base;
using System.ComponentModel;
using System.Windows.Input;
using DiagramsOscilograms;

namespace RetOscilloscope.Controls
{
    public class OsilloscopeView : DockingControl
    {
        public static readonly DependencyProperty LoadComtradeCommandProperty =
            DependencyProperty.Register("LoadComtradeCommand", typeof(ICommand), typeof(OsilloscopeView), new PropertyMetadata(null));

        /// <summary>
        /// Null until OnApplyTemplate finds the form part, which is why SizeChanged and DoWork
        /// check it first.
        /// </summary>
        OSC_Form _oscill;
        BackgroundWorker _worker;

        static OsilloscopeView()
        {
            // Points the default style key at this type, so the theme style that supplies the
            // Part_OSC template is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OsilloscopeView),
                            new FrameworkPropertyMetadata(typeof(OsilloscopeView)));
        }

        public OsilloscopeView()
        {
            SizeChanged += OsilloscopeView_SizeChanged;
            Loaded += OsilloscopeView_Loaded;
        }

        void OsilloscopeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The command exists only after Loaded, and each Loaded event replaces it with a new
            // instance.
            LoadComtradeCommand = new RelayCommand
                                    (param => DoLoadComtradeCommand(param),
                                    param => CanLoadComtradeCommand);
        }

        [XmlSerializable]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ICommand LoadComtradeCommand
        {
            get { return (ICommand)GetValue(LoadComtradeCommandProperty); }
            set { SetValue(LoadComtradeCommandProperty, value); }
        }

        void OsilloscopeView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_oscill != null)
            {
                _oscill.CalcSize();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            if (Template == null)
            {
                return;
            }

            _oscill = Template.FindName("Part_OSC", this) as OSC_Form;

            if (_oscill == null)
            {
                return;
            }

            _oscill.SetHideFullGraphic(true);
            _oscill.CalcSize();

            // Reset here so that a template applied again without the resource does not keep the
            // worker built from an earlier template.
            _worker = null;
            if (Template.Resources.Contains("backgroundWorker"))
            {
                BackgroundWorker templateWorker = Template.Resources["backgroundWorker"] as BackgroundWorker;
                // A new worker is built rather than using the resource instance, and only the two
                // flags are copied. The handlers below attach to this fresh instance.
                _worker = templateWorker == null ? null : new BackgroundWorker
                {
                    WorkerReportsProgress = templateWorker.WorkerReportsProgress,
                    WorkerSupportsCancellation = templateWorker.WorkerSupportsCancellation
                };
            }

            if (_worker != null)
            {
                _worker.DoWork += (sender, e) =>
                {
                    // BackgroundWorker.ReportProgress throws InvalidOperationException unless
                    // WorkerReportsProgress was copied as true from the resource.
                    _worker.ReportProgress(0);

                    // DoWork runs off the UI thread, so the control is found and shown through the
                    // view's dispatcher; Invoke waits until it is visible before importing.
                    Dispatcher.Invoke(() =>
                    {
                        if (Template != null)
                        {
                            FrameworkElement waitControl = Template.FindName("PART_WaitControl", this) as FrameworkElement;

                            if (waitControl != null)
                            {
                                waitControl.Visibility = Visibility.Visible;
                            }
                        }
                    });

                    // A non-string or empty argument skips the import, but the wait control has
                    // already been shown.
                    string fileName = e.Argument as string;

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (_oscill != null)
                        {
                            // The import runs on the worker thread, not the UI thread.
                            _oscill.ImportComtrade(fileName, 1000);
                        }
                    }
                };

                // This handler runs on the thread that called RunWorkerAsync. Hiding the wait
                // control is queued through its dispatcher.
                _worker.RunWorkerCompleted += (sender, e) =>
                {
                    if (Template != null)
                    {
                        FrameworkElement waitControl = Template.FindName("PART_WaitControl", this) as FrameworkElement;

                        if (waitControl != null)
                        {
                            waitControl.Dispatcher.BeginInvoke(() =>
                            {
                                waitControl.Visibility = Visibility.Collapsed;
                            });
                        }
                    }
                };

            }
        }

        void DoLoadComtradeCommand(object param)
        {
            // While a load is running, the check on IsBusy ignores further commands instead of
            // letting RunWorkerAsync throw.
            if (_worker != null && !_worker.IsBusy)
            {
                _worker.RunWorkerAsync(param);
            }
        }

        /// <summary>
        /// Always true, so the command stays enabled, and DoLoadComtradeCommand decides whether a
        /// load starts.
        /// </summary>
        bool CanLoadComtradeCommand
        {
            get { return true; }
        }
    }
}
