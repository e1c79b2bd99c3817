/*
 * Resolves an attribute's description text through the running WPF application's resources, so
 * descriptions shown from metadata can follow the current resource dictionaries.
 */
using System;
using System.Windows;

namespace DalriRex.Base
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly Type _resourcesType;
        private bool _isLocalized;

        public LocalizableDescriptionAttribute(string description, Type resourcesType)
            : base(description)
        {
            _resourcesType = resourcesType;
        }

        public override string Description
        {
            get
            {
                if (!_isLocalized)
                {
                    try
                    {
                        // The stored description is used as a resource key. Any failure (no
                        // current application, missing key, or a non-string resource) is
                        // swallowed, and the raw text is returned instead.
                        return (string) Application.Current.FindResource(DescriptionValue);
                    }
                    catch
                    {
                    }
                }

                return DescriptionValue;
            }
        }
    }
}
