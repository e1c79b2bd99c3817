/*
 * A WPF headered content control that decides its own Width and Height during arrange, depending
 * on whether it is fixed in place or being moved. Its constructor subscribes to
 * DesignerMoveThumb's MoveStarted and MoveCompleted events. Those handlers snapshot the current
 * size and toggle the _Moving flag that ArrangeOverride reads. The selection and position
 * dependency properties have no change callbacks, so this class only stores them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls.Designer
{
    public class DesignerItem : HeaderedContentControl
    {
        #region Member Variables

        /// <summary>
        /// True between MoveStarted and MoveCompleted; while true, ArrangeOverride compares the
        /// arrange slot with _DefaultSize instead of adopting the slot size.
        /// </summary>
        private bool _Moving;
        /// <summary>
        /// Width and Height captured when a move starts; either may be NaN if no explicit size was
        /// set.
        /// </summary>
        private Size _DefaultSize;

        #endregion

        #region Public Static Readonly Fields

        public static readonly DependencyProperty IsFixedPositionProperty = DependencyProperty.Register(nameof(IsFixedPosition), typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsHierarchySelectedProperty = DependencyProperty.Register(nameof(IsHierarchySelected), typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// The default empty array is one instance shared by every DesignerItem that has not set
        /// its own value.
        /// </summary>
        public static readonly DependencyProperty HierarchySelectionProperty = DependencyProperty.Register(nameof(HierarchySelection), typeof(DesignerItem[]), typeof(DesignerItem), new FrameworkPropertyMetadata(new DesignerItem[0]));
        public static readonly DependencyProperty HierarchySelectionTypeProperty = DependencyProperty.Register(nameof(HierarchySelectionType), typeof(Type), typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(object)));
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(nameof(Left), typeof(double), typeof(DesignerItem), new FrameworkPropertyMetadata(double.NaN));
        public static readonly DependencyProperty TopProperty = DependencyProperty.Register(nameof(Top), typeof(double), typeof(DesignerItem), new FrameworkPropertyMetadata(double.NaN));

        #endregion

        #region Construct

        static DesignerItem()
        {
            // Makes the theme look up a style keyed by the DesignerItem type instead of using
            // HeaderedContentControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        public DesignerItem()
        {
            DesignerMoveThumb.MoveStarted += new EventHandler(DesignerMoveThumb_MoveStarted);
            DesignerMoveThumb.MoveCompleted += new EventHandler(DesignerMoveThumb_MoveCompleted);
        }

        #endregion

        #region Public Properties

        public bool IsFixedPosition
        {
            get { return (bool)GetValue(IsFixedPositionProperty); }
            set { SetValue(IsFixedPositionProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsHierarchySelected
        {
            get { return (bool)GetValue(IsHierarchySelectedProperty); }
            set { SetValue(IsHierarchySelectedProperty, value); }
        }

        public DesignerItem[] HierarchySelection
        {
            get { return (DesignerItem[])GetValue(HierarchySelectionProperty); }
            set { SetValue(HierarchySelectionProperty, value); }
        }

        public Type HierarchySelectionType
        {
            get { return (Type)GetValue(HierarchySelectionTypeProperty); }
            set { SetValue(HierarchySelectionTypeProperty, value); }
        }

        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        #endregion

        #region Protected Methods

        protected override Size MeasureOverride(Size arrangeBounds)
        {
            // The incoming constraint is ignored, so the desired size is the content's natural
            // size however small the parent's slot is.
            return base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (IsFixedPosition)
            {
                // A fixed item clears any explicit size and sizes to its content.
                Width = double.NaN;
                Height = double.NaN;
            }
            else
            {
                // Outside a move the item takes the full slot size. During a move it keeps its
                // snapshot size unless the slot grows past it, and then it returns to automatic
                // sizing. With a snapshot width of 100, a slot of 150 gives NaN and a slot of 80
                // gives 100. If the snapshot is NaN the comparison is false and NaN is kept.
                Width = !_Moving ? arrangeBounds.Width : arrangeBounds.Width > _DefaultSize.Width ? double.NaN : _DefaultSize.Width;
                Height = !_Moving ? arrangeBounds.Height : arrangeBounds.Height > _DefaultSize.Height ? double.NaN : _DefaultSize.Height;
            }
            return base.ArrangeOverride(arrangeBounds);
        }

        #endregion

        #region Event Handlers

        private void DesignerMoveThumb_MoveStarted(object sender, EventArgs e)
        {
            // The snapshot is taken before _Moving is set, so any arrange during the move already
            // has a size to compare with.
            _DefaultSize = new Size(Width, Height);

            _Moving = true;
        }

        private void DesignerMoveThumb_MoveCompleted(object sender, EventArgs e)
        {
            _Moving = false;

            // Forces another arrange so that, with _Moving now false, Width and Height go back to
            // the slot size.
            InvalidateArrange();
        }

        #endregion
    }
}
