/*
 * Offers attached properties that swap a merged resource dictionary by path and replace an
 * element's input bindings. It also provides ExtendButton, which clears a bound value and can
 * close its window on click.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public static class EnchancedAttach
    {
        /// <summary>
        ///  Attached свойство, предназначенное для загрузки коллекции ResourceDictionary
        /// </summary>
        public static readonly DependencyProperty AttachedDictionaryProperty = DependencyProperty.RegisterAttached("AttachedDictionary", typeof(string), typeof(EnchancedAttach), new FrameworkPropertyMetadata(null, (sender, e) =>
        {
            var element = sender as FrameworkElement;
            if (element == null) return;
            var dictionaries = element.Resources.MergedDictionaries;
            // The previous dictionary is found by comparing its Source text to the old path, so
            // the path has to be set through this property to be removed later.
            if (e.OldValue is string oldPath)
                dictionaries.Remove(dictionaries.FirstOrDefault(x => x.Source.OriginalString == oldPath));
            // new Uri(string) only accepts absolute URIs, so a relative path throws here.
            if (e.NewValue is string newPath)
                dictionaries.Add(new ResourceDictionary { Source = new Uri(newPath) });
        }));

        public static string GetAttachedDictionary(FrameworkElement element) => element.GetValue(AttachedDictionaryProperty) as string;
        public static void SetAttachedDictionary(FrameworkElement element, string dictionaryPath) => element.SetValue(AttachedDictionaryProperty, dictionaryPath);

        public static readonly DependencyProperty InputBindingsProperty = DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(EnchancedAttach), new FrameworkPropertyMetadata(null, (sender, e) =>
        {
            // Setting null or the element's own collection keeps the element's current bindings.
            if (!(sender is UIElement element) || e.NewValue == null || e.NewValue == element.InputBindings) return;
            // The binding objects from the given collection are moved into the element's own
            // collection. The callback only runs when the value changes, so setting the same
            // collection again does nothing.
            element.InputBindings.Clear();
            element.InputBindings.AddRange((InputBindingCollection)e.NewValue);
        }));

        /// <summary>
        /// Reads the element's own bindings when nothing was attached.
        /// </summary>
        public static InputBindingCollection GetInputBindings(UIElement element) => (InputBindingCollection)element.GetValue(InputBindingsProperty) ?? element.InputBindings;
        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings) => element.SetValue(InputBindingsProperty, inputBindings);
    }

    public class ExtendButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IsWindowClosedProperty = DependencyProperty.Register("IsWindowClosed", typeof(bool), typeof(ExtendButton));

        protected override void OnClick()
        {
            base.OnClick();
            // Runs after the Click handlers and Command. With a TwoWay binding this writes null
            // back to the source, while a OneWay binding is replaced by the local null.
            ClearTarget = null;
            // Closes the hosting window, if any, after the click has been fully processed.
            if (IsWindowClosed)
                System.Windows.Window.GetWindow(this)?.Close();
        }

        public bool IsWindowClosed { get => (bool)GetValue(IsWindowClosedProperty); set => SetValue(IsWindowClosedProperty, value); }

        public static readonly DependencyProperty ClearTargetProperty = DependencyProperty.Register("ClearTarget", typeof(object), typeof(ExtendButton));
        public object ClearTarget { get => GetValue(ClearTargetProperty); set => SetValue(ClearTargetProperty, value); }
    }
}
