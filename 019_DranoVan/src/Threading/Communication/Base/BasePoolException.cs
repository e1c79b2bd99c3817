using System;
using DranoVan.Threading.Communication.Resources;
using RetBase.Threading;

namespace DranoVan.Threading.Communication.Base
{
    /// <summary>
    /// A command sent over the BasePool was refused by the other side with one of the
    /// framework's own codes (above 4096).
    /// </summary>
    public class BasePoolException : PoolException
    {
        public enum BasePoolErrorCodes
        {
            /// <summary>
            /// The settings may be changed only by the master program.
            /// </summary>
            SettingsNotAllowed = 4097
        }

        public BasePoolException(Enum commandEnum, int resultCode)
            : base(commandEnum, resultCode)
        {
        }

        public override string Message
        {
            get
            {
                if (ResultCode == (int)BasePoolErrorCodes.SettingsNotAllowed)
                    return LanguageResource.GetResource().SetRetomConfigCommand_IsNotMaster;
                return base.Message;
            }
        }

        /// <summary>
        /// Caption of the message box that reports the error.
        /// </summary>
        public string ExceptionTitle
        {
            get { return LanguageResource.GetResource().SetRetomConfigCommand_ErrorTitle; }
        }
    }
}
