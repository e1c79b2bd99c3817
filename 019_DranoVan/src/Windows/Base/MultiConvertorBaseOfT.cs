using System;

namespace DranoVan.Windows.Base
{
    /// <summary>
    /// Multi-value converter written inline in XAML: every use of the markup extension returns
    /// the one shared instance of T.
    /// </summary>
    public abstract class MultiConvertorBase<T> : MultiConvertorBase where T : class, new()
    {
        private static T _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new T());
        }
    }
}
