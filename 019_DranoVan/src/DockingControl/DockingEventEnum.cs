namespace DranoVan.DockingControl
{
    /// <summary>
    /// Перечень линий разделения
    /// </summary>
    public enum DockingEventEnum
    {
        /// <summary>
        /// Верхняя
        /// </summary>
        Top = DockingOrientationEnum.Top,

        /// <summary>
        /// Нижняя
        /// </summary>
        Bottom = DockingOrientationEnum.Bottom,

        /// <summary>
        /// Левая
        /// </summary>
        Left = DockingOrientationEnum.Left,

        /// <summary>
        /// Правая
        /// </summary>
        Right = DockingOrientationEnum.Right,

        /// <summary>
        /// Центральная
        /// </summary>
        Center = DockingOrientationEnum.Center,

        /// <summary>
        /// Оконная
        /// </summary>
        Window = DockingOrientationEnum.Window
    }
}
