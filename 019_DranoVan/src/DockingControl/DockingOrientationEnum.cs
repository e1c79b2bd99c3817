namespace DranoVan.DockingControl
{
    /// <summary>
    /// Перечень областей разделения
    /// </summary>
    public enum DockingOrientationEnum
    {
        /// <summary>
        /// Верхняя
        /// </summary>
        Top = 2,

        /// <summary>
        /// Нижняя
        /// </summary>
        Bottom = 4,

        /// <summary>
        /// Левая
        /// </summary>
        Left = 1,

        /// <summary>
        /// Правая
        /// </summary>
        Right = 3,

        /// <summary>
        /// Центральная
        /// </summary>
        Center = 0,

        /// <summary>
        /// Оконная
        /// </summary>
        Window = 5
    }
}
