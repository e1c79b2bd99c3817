using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    /// <summary>
    /// Реализует контейнер дескрипторов.
    /// </summary>
    [Export(typeof(Node))]
    public class DescriptorsContainer : SettingsContainer
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DescriptorsContainer"/> с идентификатором "Descriptors".
        /// </summary>
        public DescriptorsContainer() : this("Descriptors") { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DescriptorsContainer"/>
        /// для указанных идентификатора, описания, расширенного описания и флагов переключения и изменения содержания и наследуемого типа.
        /// </summary>
        /// <param name="id">Идентификатор контейнера, уникально представляющий данный формат и неизменяемый в процессе жизни контейнера.</param>
        /// <param name="description">Строка-описание контейнера, которая отображается в интерфейсе построителя.</param>
        /// <param name="descriptionExtended">Строка-описание контейнера, которая отображается в интерфейсе построителя при расширенном описании.</param>
        /// <param name="canSwitchContent">Значение, определяющее, может ли контейнер заменять и изменять содержание конструктора.</param>
        /// <param name="isEditableContent">Значение, определяющее, возможно ли заменять и изменять содержание для пользовательского режима. 
        /// true - содержимое контейнера доступно для редактирования в пользовательском режиме, false - содержимое контейнера копируется из инициализированного конструктором контейнера, null - содержимое контейнера дополняется из коллекции шаблонов в зависимости от профиля синхронизатора, который необходим контейнеру.</param>
        public DescriptorsContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = false, bool? isEditableContent = true)
            : base(id, description ?? BaseLocalization.Containers.Descriptors(), descriptionExtended, canSwitchContent, isEditableContent, new[] { typeof(StringUnit) }, false) { }
    }
}
