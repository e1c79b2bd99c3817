using DranoVan.RetomConfig.ViewModel;

namespace DranoVan.RetomConfig.View
{
    /// <summary>
    /// Перечень команд программирования RETOMA
    /// </summary>
    public enum RetomConfigCommand
    {
        /// <summary>
        /// Установка параметров в массиве указанных параметров <see cref="RetomConfigViewModel.ConfigParametrs"/> и 
        /// полную замену содержимого свойства.
        /// Результат выполнения:
        ///     Параметр <see cref="CommandParameter"/> содержит свежую копию параметров записи <see cref="byte[]"/>.
        ///     Метод в асинхронном режиме
        /// </summary>
        ReplaceRetom
    }
}
