/*
 * Shows a modal dialog that asks for a number within a range. GetNumber sets the bounds and the
 * starting text, then shows the window. It returns the entered value only after the OK handler has
 * checked it, and null otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DalriRex.GraphView
{
  /// <summary>
  /// Данный фал содержит исходный код реализующий класс окна редактирования 
  /// числовых данных.
  /// Приложения к свойствам элемента.
  /// </summary>
  public partial class fmInputData : Window
  {
    double min;
    double max;

    public fmInputData()
    {
      InitializeComponent();
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
      double x;

      // Text that does not parse keeps the dialog open and shows a message.
      if (Double.TryParse(nameValue.Text.Trim(), out x))
      {
        // Both bounds are inclusive: with min 0 and max 10, 10 is accepted and 10.5 is rejected.
        if (x < min || x > max)
          MessageBox.Show("Введенное число выходит за границы диапазона [" + min.ToString("#################0.###################") + "; " +
                           max.ToString("#################0.###################") + "]");
        else
          this.DialogResult = true;
      }
      else
        MessageBox.Show("Введенный текст должен быть числом");
    }

    public static double? GetNumber(double min, double max, double val)
    {
      fmInputData fm = new fmInputData();
      // Bounds must be set before ShowDialog, because the OK handler reads them.
      fm.min = min;
      fm.max = max;
      fm.nameValue.Text = val.ToString();
      bool? res = fm.ShowDialog();
      if (res ?? false )
        return Convert.ToDouble(fm.nameValue.Text);
      return null;
    }

    private void Button_Click_2(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult closes the window, so ShowDialog returns false.
      this.DialogResult = false;
    }
  }
}
