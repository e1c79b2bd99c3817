using System;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// Представляет контейнер для объектов типа <see cref="Unit"/>.
    /// </summary>
    public abstract class UnitContainer : UnitableSwitchableContainer
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UnitContainer"/> с возможностью хранения объектов, наследующих тпи <see cref="Unit"/>.
        /// </summary>
        public UnitContainer() : this(null) { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UnitContainer"/> 
        /// для указанных идентификатора, описания, расширенного описания и флагов переключения и изменения содержания и наследуемого типа.
        /// </summary>
        /// <param name="id">Идентификатор контейнера, уникально представляющий данный формат и неизменяемый в процессе жизни контейнера.</param>
        /// <param name="description">Строка-описание контейнера, которая отображается в интерфейсе построителя.</param>
        /// <param name="descriptionExtended">Строка-описание контейнера, которая отображается в интерфейсе построителя при расширенном описании.</param>
        /// <param name="canSwitchContent">Значение, определяющее, может ли контейнер заменять и изменять содержание конструктора.</param>
        /// <param name="isEditableContent">Значение, определяющее, возможно ли заменять и изменять содержание для пользовательского режима. 
        /// true - содержимое контейнера доступно для редактирования в пользовательском режиме, false - содержимое контейнера копируется из инициализированного конструктором контейнера, null - содержимое контейнера дополняется из коллекции шаблонов в зависимости от профиля синхронизатора, который необходим контейнеру.</param>
        /// <param name="nodesType">Базовый тип, которое присваивается коллекции <see cref="Node.NodesType"/> и ограничивает типы коллекции <see cref="Node.Content"/> наследуемыми узлами <see cref="Unit"/>. 
        /// null - инициализируется как тип <see cref="Unit"/>с <see cref="UnitInformation.NoSubUnits"/> == true.</param>
        public UnitContainer(
            string id,
            LocalString description = null,
            LocalString descriptionExtended = null,
            bool canSwitchContent = false,
            bool? isEditableContent = false,
            Type[] nodesType = null
            ) : base(id, description, descriptionExtended, canSwitchContent, isEditableContent, false, nodesType) { }

        #region Методы переопределения

        /// <summary>
        /// Получает базовый тип, представленный в этом объекте, такой как прообраз всех дочерних узлов текущего.
        /// </summary>
        /// <returns>Тип элементов, представленный в этой текущей коллекции.</returns>
        protected override Type GetNodesBaseType() => typeof(IUnit);

        #endregion
    }
}
