/*
 * Shows a dialog view model modally, preferring a Window built by ViewFactory for the view model's
 * type and otherwise letting the view model show itself; both paths return the nullable ShowDialog
 * result.
 */
#region

using System;
using System.Windows;
using Ralvevel.Frameworks.Relay.ComponentModel;

#endregion

#nullable disable
namespace Ralvevel.Frameworks.Relay.Xaml.Windows
{
  public static class WindowService
  {
    public static bool? Show(IDialog viewModel)
    {
      if (ViewFactory.CanCreateView(viewModel.GetType()))
      {
        Window view = (Window) ViewFactory.CreateView(viewModel);
        if (view == null)
          throw new InvalidOperationException("View is not a Window.");
        return view.ShowDialog();
      }
      return viewModel.ShowDialog();
    }
  }
}
