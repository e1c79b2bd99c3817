/*
 * Attached properties that apply a CharacterCasing to the text a TextBlock shows. Setting
 * CharacterCasing to Upper or Lower checks how Text is filled. A Binding or MultiBinding on Text
 * is copied onto the Data property, and Data's change callback converts each new value and writes
 * it into Text. Plain text is instead converted in place and watched through Text's value-changed
 * notification, with Loaded and Unloaded attaching and detaching that watch. One static
 * CaseConverter is shared by every TextBlock, and its Case is reset from that TextBlock's own
 * attached value before each conversion.
 */
using DranoVan.Windows.Base;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Data;

namespace DranoVan.Windows.Controls.Primitives
{
    public class TextBlockCharacterCasing
    {
        /// <summary>
        /// Changing this value runs OnSetCharacterCasingCallback, which ignores Normal, so only
        /// Upper and Lower take effect.
        /// </summary>
        public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.RegisterAttached("CharacterCasing", typeof(CharacterCasing), typeof(TextBlockCharacterCasing), new PropertyMetadata(new PropertyChangedCallback(OnSetCharacterCasingCallback)));
        public static readonly DependencyProperty DataProperty = DependencyProperty.RegisterAttached("Data", typeof(string), typeof(TextBlockCharacterCasing), new PropertyMetadata(new PropertyChangedCallback(OnSetDataCallback)));
        /// <summary>
        /// Created the first time either callback needs it and reused after that; because it is
        /// shared, Case must be set just before each Convert call.
        /// </summary>
        private static CaseConverter _converter = null;

        public static CharacterCasing GetCharacterCasing(DependencyObject obj)
        {
            return (CharacterCasing)obj.GetValue(CharacterCasingProperty);
        }

        public static void SetCharacterCasing(DependencyObject obj, CharacterCasing value)
        {
            obj.SetValue(CharacterCasingProperty, value);
        }

        public static string GetData(DependencyObject obj)
        {
            return (string)obj.GetValue(DataProperty);
        }

        public static void SetData(DependencyObject obj, string value)
        {
            obj.SetValue(DataProperty, value);
        }

        /// <summary>
        /// Elements other than TextBlock are ignored. A Binding on Text is checked before a
        /// MultiBinding, and only when Text has neither is the static-text path with event handlers
        /// used.
        /// </summary>
        private static void OnSetCharacterCasingCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            TextBlock tb = dependencyObject as TextBlock;
            if (tb == null) return;
            if (e.NewValue is CharacterCasing)
            {
                CharacterCasing t = (CharacterCasing)e.NewValue;
                if (t == CharacterCasing.Normal) return;
                BindingExpression bindingExpression = BindingOperations.GetBindingExpression(tb, TextBlock.TextProperty);
                MultiBindingExpression multiBindingExpression = BindingOperations.GetMultiBindingExpression(tb, TextBlock.TextProperty);
                if (bindingExpression != null)
                {
                    // The new binding reads the same source and path and keeps any converter and
                    // its parameter, so Data receives the value Text would have shown, and the
                    // casing is applied on top of that converter's output.
                    Binding binding = new Binding();
                    binding.Path = bindingExpression.ParentBinding.Path;
                    if (bindingExpression.ParentBinding.RelativeSource != null)
                        binding.RelativeSource = bindingExpression.ParentBinding.RelativeSource;
                    if (bindingExpression.ParentBinding.Source != null)
                        binding.Source = bindingExpression.ParentBinding.Source;
                    if (bindingExpression.ParentBinding.Converter != null)
                        binding.Converter = bindingExpression.ParentBinding.Converter;
                    if (bindingExpression.ParentBinding.ConverterParameter != null)
                        binding.ConverterParameter = bindingExpression.ParentBinding.ConverterParameter;
                    tb.SetBinding(DataProperty, binding);
                }
                else if (multiBindingExpression != null)
                {
                    MultiBinding multiBinding = new MultiBinding();
                    if (multiBindingExpression.ParentMultiBinding.Converter != null)
                        multiBinding.Converter = multiBindingExpression.ParentMultiBinding.Converter;
                    if (multiBindingExpression.ParentMultiBinding.ConverterParameter != null)
                        multiBinding.ConverterParameter = multiBindingExpression.ParentMultiBinding.ConverterParameter;
                    // The child bindings are added unchanged to the new MultiBinding, so both read
                    // the same sources.
                    foreach (BindingBase childBinding in multiBindingExpression.ParentMultiBinding.Bindings)
                        multiBinding.Bindings.Add(childBinding);
                    tb.SetBinding(DataProperty, multiBinding);
                }
                else
                {
                    if (_converter == null)
                        _converter = new CaseConverter() { Case = GetCharacterCasing(tb) };
                    else
                        _converter.Case = GetCharacterCasing(tb);
                    // OnLoaded applies the casing now and attaches the handler that reapplies it
                    // after every later change of Text. The handler is detached while the
                    // TextBlock is unloaded and attached again when it loads.
                    OnLoaded(tb, null);
                    // Removing before adding keeps one subscription per event even when
                    // CharacterCasing is set more than once on the same TextBlock.
                    tb.Loaded -= OnLoaded;
                    tb.Loaded += OnLoaded;
                    tb.Unloaded -= OnUnloaded;
                    tb.Unloaded += OnUnloaded;
                }
            }
        }

        private static void OnTextChanged(object sender, EventArgs e)
        {
            // The lock stops another caller from changing the shared converter's Case between the
            // assignment and the Convert call below.
            lock (_converter)
            {
                TextBlock textBlock = sender as TextBlock;
                if (textBlock != null)
                {
                    _converter.Case = GetCharacterCasing(textBlock);
                    // No parameter is passed, so the Case just read from this TextBlock decides
                    // the result; for example, Lower turns "Hello" into "hello".
                    string converted = (string)_converter.Convert(textBlock.Text, typeof(string), null, CultureInfo.CurrentCulture);
                    // Text that already equals its converted form is left as is, so text that is
                    // already converted is not rewritten.
                    if (converted != textBlock.Text)
                        new TextRange(textBlock.ContentStart, textBlock.ContentEnd).Text = converted;
                }
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to value changes of Text on this TextBlock only, then converts once so
            // that text already present is cased at once.
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
            descriptor.RemoveValueChanged(sender, OnTextChanged);
            descriptor.AddValueChanged(sender, OnTextChanged);
            OnTextChanged(sender, EventArgs.Empty);
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // While the TextBlock is unloaded its Text changes are not handled; OnLoaded
            // subscribes again and reconverts.
            DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock)).RemoveValueChanged(sender, OnTextChanged);
        }

        private static void OnSetDataCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = dependencyObject as TextBlock;
            if (textBlock == null) return;
            if (_converter == null)
                _converter = new CaseConverter() { Case = GetCharacterCasing(textBlock) };
            else
                _converter.Case = GetCharacterCasing(textBlock);
            // Any new value that is not a string, including null when Data is cleared, produces an
            // empty Text.
            textBlock.Text = (string)_converter.Convert(e.NewValue, typeof(string), null, CultureInfo.CurrentCulture);
        }
    }
}
