using System;

namespace RetBase.NotifyPropertyChanged
{
    /// <summary>
    /// Метка класса, свойства которого сообщают об изменениях (сеттеры сами вызывают RaisePropertyChanged)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true)]
    public class MagicAttribute : Attribute
    {
    }

    /// <summary>
    /// Метка класса или свойства, исключённого из автоматических уведомлений
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class NoMagicAttribute : Attribute
    {
    }
}
