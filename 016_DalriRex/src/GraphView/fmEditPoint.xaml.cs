/*
 * A modal WPF dialog for editing a point's two coordinates. Each static GetNumber overload builds
 * a fresh window, sets its range fields, and pre-fills the text boxes from the given point. It
 * then blocks in ShowDialog. The OK handler validates both fields and sets DialogResult to true
 * only when they pass. The overload then re-parses the text into a new PointEx, or returns null on
 * cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DranoVan;
using DranoVan.Windows;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Логика взаимодействия для fmEditPoint.xaml
    /// </summary>
    public partial class fmEditPoint : Window
    {
        /// <summary>
        /// These are inclusive bounds, checked only in Cartesian mode. Only the first GetNumber
        /// overload sets them.
        /// </summary>
        private double minX;
        private double maxX;

        private double minY;
        private double maxY;

        private bool isGradus;

        /// <summary>
        /// isPolar picks the validation branch. maxPolar is the only polar bound actually checked.
        /// </summary>
        private bool isPolar;
        private double maxPolar;

        public fmEditPoint()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the OK button handler. Any parse or range failure shows a message and returns,
        /// so the dialog stays open. Reaching the end closes ShowDialog with true.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            double val;
            // In polar mode the first field is checked against maxPolar; the second only needs to be a number.
            if (isPolar)
            {
                if (double.TryParse(nameValueX.Text.Trim(), out val))
                {
                    // Only the upper limit is compared. With maxPolar 10, "12.5" is rejected,
                    // while "-3" passes.
                    if (val > maxPolar)
                    {
                        MessageBox.Show("Введенное число выходит за границы диапазона [0; " + String.Format("{0:#################0.###################}", maxPolar) + "]");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Введенный текст должен быть числом");
                    return;
                }

                if (!double.TryParse(nameValueY.Text.Trim(), out val))
                {
                    MessageBox.Show("Введенный текст должен быть числом");
                    return;
                }
            }
            else
            {
                if (double.TryParse(nameValueX.Text.Trim(), out val))
                {
                    // The bounds are inclusive: with minX 0 and maxX 5, "5" is accepted and "5.01"
                    // is rejected. The format pattern drops trailing zeros, so a bound of 2.50 is
                    // shown as "2.5".
                    if (val < minX || val > maxX)
                    {
                        MessageBox.Show("Введенное число выходит за границы диапазона [" + String.Format("{0:#################0.###################}", minX) + "; " + String.Format("{0:#################0.###################}", maxX) + "]");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Введенный текст должен быть числом");
                    return;
                }

                if (double.TryParse(nameValueY.Text.Trim(), out val))
                {
                    if (val < minY || val > maxY)
                    {
                        MessageBox.Show("Введенное число выходит за границы диапазона [" + String.Format("{0:#################0.###################}", minY) + "; " + String.Format("{0:#################0.###################}", maxY) + "]");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Введенный текст должен быть числом");
                    return;
                }
            }
            this.DialogResult = true;
        }

        public static PointEx GetNumber(double minX, double maxX, double minY, double maxY, string textX, string textY, PointEx val)
        {
            fmEditPoint f = new fmEditPoint();
            f.minX = minX;
            f.maxX = maxX;
            f.minY = minY;
            f.maxY = maxY;            

            f.nameValueX.Text = val.X.ToString();
            f.nameValueY.Text = val.Y.ToString();

            // An empty or whitespace-only caption falls back to "X" or "Y".
            f.textX.Content = (textX.Trim() == "") ? "X" : textX;
            f.textY.Content = (textY.Trim() == "") ? ("Y") : textY;

            var b = f.ShowDialog();
            if (b == true)
            {
                return new PointEx(Convert.ToDouble(f.nameValueX.Text), Convert.ToDouble(f.nameValueY.Text));
            }
            return null;
        }

        /// <summary>
        /// Polar overload: the range fields stay 0. If isPolar is passed as false, the Cartesian
        /// check therefore accepts only 0 in each field. Captions are used exactly as given.
        /// </summary>
        public static PointEx GetNumber(double maxPolar, bool isPolar, string textX, string textY, PointEx val)
        {
            fmEditPoint f = new fmEditPoint();
            f.maxPolar = maxPolar;
            f.isPolar = isPolar;

            f.nameValueX.Text = val.X.ToString();
            f.nameValueY.Text = val.Y.ToString();

            f.textX.Content = textX;
            f.textY.Content = (textY);

            var b = f.ShowDialog();
            if (b == true)
            {
                return new PointEx(Convert.ToDouble(f.nameValueX.Text), Convert.ToDouble(f.nameValueY.Text));
            }
            return null;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
