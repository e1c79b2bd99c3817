/*
 * Supplies an identifier that is generated on first access and then stays fixed for the object's
 * lifetime; nothing outside can assign it.
 */
using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Класс содержит свойство - GUID
    /// </summary>
    public class BaseNodeGUID
    {
        private Guid _guid = Guid.Empty;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid GUID
        {
            get
            {
                if (_guid == Guid.Empty)
                {
                    _guid = Guid.NewGuid();

                }
                return _guid;
            }
        }
    }
}
