/*
 * Gives one lazily created shared instance whose dictionary maps message keys to the text shown to
 * the user.
 */
using System.Collections.Generic;

namespace IECForm
{
    /// <summary>
    /// Тексты сообщений текущего языка по ключу.
    /// </summary>
    public class SelectCurrentLanguage
    {
        private static SelectCurrentLanguage instance;

        public static SelectCurrentLanguage Instance
        {
            get
            {
                if (instance == null)
                    instance = new SelectCurrentLanguage();
                return instance;
            }
        }

        /// <summary>
        /// Only two keys are filled in, so reading any other key through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, string> Lp = new Dictionary<string, string>
        {
            { "m_GetDataSetPacketErr", "Ошибка получения пакета для передачи GOOSE!" },
            { "m_Caution", "Внимание!" }
        };
    }
}
