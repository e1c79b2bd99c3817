using RetBase.Programms;
using System.ComponentModel.Composition;

namespace RetAuxDC.View
{
    /// <summary>
    /// Содержит описание плагина приложения (обязательный класс)
    /// </summary>
    [ExportMetadata("PluginVersion", "0.4.0")]//Версия плагина
    [ExportMetadata("ProgrammUID", 1000000)]//Уникальный идентификатор конфигурации плагина
    [ExportMetadata("ProgrammType", ApplicationPluginConstants.ProgrammType.TESTAPP)]//Тип плагина (должен быть TESTAPP)
    [ExportMetadata("ProgrammWeight", 99)]//Вес плагина (учитывается при сортировке в каталоге плагинов)
    [Export(typeof(IApplicationPlugin))]//Должен быть так
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class Plugin : DranoVan.Windows.ShellPlugin {
    }
}
