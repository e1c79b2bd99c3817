namespace DranoVan.Windows
{
    /// <summary>
    /// Стороны стыковки
    /// </summary>
    public enum RetDock
    {
        /// <summary>
        /// Центр экрана
        /// </summary>
        Center,

        /// <summary>
        /// Левый  экрана
        /// </summary>
        Left,

        /// <summary>
        /// Верх экрана
        /// </summary>
        Top,

        /// <summary>
        /// Правый экрана
        /// </summary>
        Right,

        /// <summary>
        /// Низ экрана
        /// </summary>
        Bottom,

        /// <summary>
        /// Окно
        /// </summary>
        Window
    }
}
