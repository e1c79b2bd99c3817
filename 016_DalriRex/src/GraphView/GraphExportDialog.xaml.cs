/*
 * Shows a graphView1 control inside a window. The sizing constructor hides the control's toolbar
 * and status bar and fixes the content area to the given size. Chart data assigned to Items goes
 * straight to graphView1, and WriteGraphToFile and getGraph forward to that same control, so the
 * window adds no rendering logic of its own.
 */
using DalriRex.GraphView;
using QuaneDor;
using DranoVan.Windows;
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Markup;

using winForms = System.Windows.Forms;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Логика взаимодействия для GraphExportDialog.xaml
    /// </summary>
    public partial class GraphExportDialog : RetWindow
    {
        String filename;

        /// <summary>
        /// Only loads the markup, so the toolbar, status bar and content size stay as the XAML
        /// defines them.
        /// </summary>
        public GraphExportDialog() {
            InitializeComponent();
        }

        public GraphExportDialog(Double _widthComponent, Double _heightComponent) : base()
        {
            this.InitializeComponent();
            // With WidthAndHeight the window sizes itself to its content, so the Width and Height
            // set on content below decide the window's final size.
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                        
            graphView1.Toolbar = Visibility.Collapsed;
            graphView1.Statusbar = Visibility.Collapsed;

            content.Width = _widthComponent;
            content.Height = _heightComponent;
        }

        /// <summary>
        /// Write-only; each assignment is passed on to graphView1 and nothing is kept in this
        /// class.
        /// </summary>
        public ChartBaseInterface Items
        {
            set
            {
                graphView1.Items = value;
            }
        }

        public string Filename
        {
            get
            {
                return filename;
            }

            set
            {
                filename = value;
            }
        }

        public void WriteGraphToFile(string imagename)
        {
            graphView1.WriteGraphToFile(imagename);
        }

        public RenderTargetBitmap getGraph() {
            return graphView1.getGraph();
        }
        public GraphView GraphView{
            get{
                return graphView1;
            }
        }

        /// <summary>
        /// Like the parameterless constructor, this one only loads the markup.
        /// </summary>
        public GraphExportDialog(GraphView _parent)
        {
            InitializeComponent();
        }

        private void CaldeVik_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
