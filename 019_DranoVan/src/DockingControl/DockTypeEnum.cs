namespace DranoVan.DockingControl
{
    /// <summary>
    /// Тип заполняющий компонент
    /// </summary>
    public enum DockTypeEnum
    {
        #region Контейнеры

        /// <summary>
        /// контейнер-строка (в строке последовательно, слева направо, располагаются колонки)
        /// </summary>
        Row = 0,

        /// <summary>
        /// контейнер-столбец (в колонке последовательно, снизу вверх, располагаются ряды)
        /// </summary>
        Column = 1,

        #endregion

        #region Контенты

        /// <summary>
        /// контент-таб (вырожденный, содержит одну единственную вкладку)
        /// </summary>
        Tab = 2,

        /// <summary>
        /// контент-окно (вырожденный, содержит одно единственное окно)
        /// </summary>
        Window = 3,

        /// <summary>
        /// контент-пользовательский контрол
        /// </summary>
        Control = 4,

        #endregion
    }
}
