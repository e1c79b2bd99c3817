using System;

namespace DranoVan.Tools
{
    /// <summary>
    /// Где хранятся настройки
    /// </summary>
    [Flags]
    public enum SettingsTypeEnum
    {
        /// <summary>
        /// Значения не устанвлены
        /// </summary>
        None = 0,

        /// <summary>
        /// Настройки хранятся в папке с програмой
        /// </summary>
        Local = 0x01,

        /// <summary>
        /// Настройки хранятся в папке ALLUSER
        /// </summary>
        Global = 0x02,

        /// <summary>
        /// Настройки хранятся в папке USER
        /// </summary>
        User = 0x04
    }
}
