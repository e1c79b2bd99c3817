using System;

namespace DranoVan.ToolBar.Base
{
    #region MainThreadStatus

    /// <summary>
    /// Each menu has a distinct bit, so several menus can be shown or hidden together as one mask.
    /// </summary>
    [Flags]
    public enum MainToolBarMenuItemsEnum
    {
        /// <summary>
        /// Меню 'File'
        /// </summary>
        File = 0x01,

        /// <summary>
        /// Меню 'Test'
        /// </summary>
        Test = 0x02,

        /// <summary>
        /// Меню 'Tools'
        /// </summary>
        Tools = 0x04,

        /// <summary>
        /// Меню 'Options'
        /// </summary>
        Options = 0x08,

        /// <summary>
        /// Меню 'Help'
        /// </summary>
        Help = 0x10
    }

    /// <summary>
    /// These values are sequential codes rather than single bits. New is 0 and SaveAs (3) equals
    /// Open | Save (1 | 2), so compare items with == instead of HasFlag.
    /// </summary>
    [Flags]
    public enum MenuFileItemsEnum
    {
        /// <summary>
        /// Кнопка 'New'
        /// </summary>
        New = 0x0,

        /// <summary>
        /// Кнопка 'Open'
        /// </summary>
        Open = 0x01,

        /// <summary>
        /// Кнопка 'Save'
        /// </summary>
        Save = 0x02,

        /// <summary>
        /// Кнопка 'Save As...'
        /// </summary>
        SaveAs = 0x03,

        /// <summary>
        /// Кнопка 'Print'
        /// </summary>
        Print = 0x04,

        /// <summary>
        /// Кнопка 'Exit'
        /// </summary>
        Exit = 0x05
    }

    #endregion
}
