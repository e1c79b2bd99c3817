using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    /// <summary>
    /// Реализует контейнер настроек.
    /// </summary>
    [Export(typeof(Node))]
    public class SettingsContainer : UnitContainer
    {
        /// <summary>
        /// Kept only as a property value; this container does not read it itself.
        /// </summary>
        private bool _IsAlwaysSwitchable;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SettingsContainer"/> с идентификатором "Settings".
        /// </summary>
        public SettingsContainer() : this("Settings") { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SettingsContainer"/>
        /// для указанных идентификатора, описания, расширенного описания и флагов переключения и изменения содержания и наследуемого типа.
        /// </summary>
        /// <param name="id">Идентификатор контейнера, уникально представляющий данный формат и неизменяемый в процессе жизни контейнера.</param>
        /// <param name="description">Строка-описание контейнера, которая отображается в интерфейсе построителя.</param>
        /// <param name="descriptionExtended">Строка-описание контейнера, которая отображается в интерфейсе построителя при расширенном описании.</param>
        /// <param name="canSwitchContent">Значение, определяющее, может ли контейнер заменять и изменять содержание конструктора.</param>
        /// <param name="isEditableContent">Значение, определяющее, возможно ли заменять и изменять содержание для пользовательского режима. 
        /// true - содержимое контейнера доступно для редактирования в пользовательском режиме, false - содержимое контейнера копируется из инициализированного конструктором контейнера, null - содержимое контейнера дополняется из коллекции шаблонов в зависимости от профиля синхронизатора, который необходим контейнеру.</param>
        /// <param name="nodesType">Базовый тип, которое присваивается коллекции <see cref="Node.NodesType"/> и ограничивает типы коллекции <see cref="Node.Content"/> наследуемыми узлами <see cref="Unit"/>. 
        /// null - инициализируется как тип <see cref="Unit"/>.</param>
        /// <param name="isAlwaysSwitchable">Значение, определяющее, что настройка всегда подлежит сопоставлению на случай, если не реализована общая потребность привязки сопоставления.</param>
        public SettingsContainer(string id,
            LocalString description = null,
            LocalString descriptionExtended = null,
            bool canSwitchContent = false,
            bool? isEditableContent = false,
            Type[] nodesType = null,
            bool isAlwaysSwitchable = false
            ) : base(id, description ?? BaseLocalization.Containers.Settings(), descriptionExtended, canSwitchContent, isEditableContent, nodesType)
        {
            // Set directly so that no change notification fires during construction.
            _IsAlwaysSwitchable = isAlwaysSwitchable;
        }

        /// <summary>
        /// Получает или устанавливает значение, определяющее, что настройка всегда подлежит сопоставлению на случай, если не реализована общая потребность привязки сопоставления.
        /// </summary>
        public bool IsAlwaysSwitchable { get => _IsAlwaysSwitchable; set => SetProperty(nameof(IsAlwaysSwitchable), value, ref _IsAlwaysSwitchable); }
    }
}
