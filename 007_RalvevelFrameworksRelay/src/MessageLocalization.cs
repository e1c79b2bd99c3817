/*
 * Supplies user-facing message texts as English and Russian string pairs, grouped into nested
 * static classes by the part of the program that shows them. Each method returns what
 * LocalString.Create builds from the pair, with the English text first and the Russian second.
 * Several texts contain a {0} placeholder that the caller must fill, for example with a file path
 * or a list of faulty elements. The other texts are plain status lines or questions with no
 * placeholder.
 */
namespace Ralvevel.Frameworks.Relay
{
#pragma warning disable 1591
    public static class MessageLocalization
    {
        public static class ItemHelper
        {
            /// <summary>
            /// The {0} slot follows a blank line and takes the caller's list of elements with
            /// errors. The text is phrased as a Continue question, so the caller expects a yes or
            /// no answer.
            /// </summary>
            public static LocalString InvalidItems() { return LocalString.Create("The structure contains invalid data. Continue?\n\nElements with errors:\n{0}"
                                                                                 , "Структура содержит некорректные данные. Продолжить?\n\nЭлементы с ошибками:\n{0}"); }
        }

        public static class ItemFormulaBox
        {
            /// <summary>
            /// {0} takes the formula error text, set off by line breaks and followed by a Continue
            /// question.
            /// </summary>
            public static LocalString FormulaErrorContinue() { return LocalString.Create("Error calculation link:\n{0}\n\nContinue?"
                                                                                         , "Ошибка вычисления формулы:\n{0}\n\nПродолжить?"); }

            /// <summary>
            /// Warns that binding mode will be switched off when no formula is given, then asks
            /// whether to continue.
            /// </summary>
            public static LocalString FormulaEmptyContinue() { return LocalString.Create("The formula is missing. Binding mode will be disabled.\n{0}\n\nContinue?"
                                                                                         , "Формула отсутствует. Режим привязки будет отключен.\n\nПродолжить?"); }
        }

        public static class WindowControl
        {
            /// <summary>
            /// A short status line with no placeholder.
            /// </summary>
            public static LocalString PrepareData() { return LocalString.Create("Prepare data.", "Подготовка данных."); }
        }

        public static class FileManager
        {
            /// <summary>
            /// The three State texts are status lines for creating, opening and importing an
            /// archive, and none of them takes a placeholder.
            /// </summary>
            public static LocalString StateNew() { return LocalString.Create("New archive creation.", "Создание нового архива."); }

            public static LocalString StateOpen() { return LocalString.Create("Open archive.", "Открытие архива."); }

            public static LocalString StateImport() { return LocalString.Create("Import data from archive.", "Импорт данных из архива."); }

            /// <summary>
            /// Asks whether to restore data from a backup archive that was found. {0} takes the
            /// backup's path.
            /// </summary>
            public static LocalString FileBackupExist() { return LocalString.Create("Found the backup archive. Perhaps the program was terminated incorrectly. Restore data from a backup?\n\nPath:\n{0}"
                                                                                    , "Обнаружена резервная копия архива. Возможно выполнение программы было прервано некорректно. Восстановить данные из резервной копии?\n\nПуть:\n{0}"); }

            /// <summary>
            /// {0} takes the path of the file that could not be accessed.
            /// </summary>
            public static LocalString FileAccessError() { return LocalString.Create("Error accessing file.\n\nPath:\n{0}"
                                                                                    , "Ошибка доступа к файлу.\n\nПуть:\n{0}"); }

            public static LocalString FileDataIncorrect() { return LocalString.Create("This file contains invalid data.\n\nPath:\n{0}"
                                                                                      , "Файл содержит некорректные данные.\n\nПуть:\n{0}"); }

            public static LocalString FileDataRepaired() { return LocalString.Create("Data converted. Prior to the inspection, check the correctness of the settings.\n\nPath:\n{0}"
                                                                                     , "Данные преобразованы. Перед проведением проверок проверьте корректность уставок.\n\nПуть:\n{0}"); }

            /// <summary>
            /// Asks permission before trying to recover data that failed to parse. FileDataRepaired
            /// above is the message for data that has been converted.
            /// </summary>
            public static LocalString FileDataRepair() { return LocalString.Create("Failed to parse the data. Try to recover the data?\n\nPath:\n{0}"
                                                                                   , "Не удалось выполнить разбор данных. Попытаться восстановить данные?\n\nПуть:\n{0}"); }

            /// <summary>
            /// Here {0} sits inside the sentence rather than after a line break.
            /// </summary>
            public static LocalString Save() { return LocalString.Create("Save changes to the file {0} ?", "Сохранить изменения в файле {0} ?"); }

            /// <summary>
            /// Takes no placeholder. It warns that the current data will be overwritten without a
            /// way to restore it.
            /// </summary>
            public static LocalString Import() { return LocalString.Create("Current data will be overwritten beyond recovery - continue ?", "Текущие данные будут перезаписаны без возможности восстановления - продолжить ?"); }
        }
    }
#pragma warning restore 1591
}
