/*
 * Supplies the English text for each member of ILanguageResource as fixed strings read through
 * properties. Most entries are composite format templates with {0} and further placeholders. Each
 * template should keep the same number of placeholders as its counterpart in
 * RussianLanguageResource.
 */
using System;

namespace DranoVan.Windows.Resources.en_US
{
    class EnglishLanguageResource : ILanguageResource
    {
        #region Log Messages

        /// <summary>
        /// Takes one argument at {0}; the server messages below follow the same pattern.
        /// </summary>
        public string Loging_ConnectedToServerMessage
        {
            get { return "Connected to server: {0}."; }
        }

        public string Loging_CanNOT_ConnectedToServerMessage
        {
            get { return "Can not connect to server: {0}."; }
        }

        public string Loging_ConnectedToDefaultServerMessage
        {
            get { return "Debug Mode: Connected to defualt server: {0}."; }
        }

        public string Loging_CanNOT_ConnectedToDefaultServerMessage
        {
            get { return "Debug Mode: Can not connect to defualt server: {0}."; }
        }

        public string Loging_RetomTypeParse
        {
            get { return "Retom Type: {0}"; }
        }

        public string Loging_Error_RetomTypeParse
        {
            get { return "Can not parse retom type string: '{0}'."; }
        }

        public string Loging_RetomConnectionTypeParse
        {
            get { return "Retom connection type: {0}."; }
        }

        public string Loging_Error_RetomConnectionTypeParse
        {
            get { return "Can not parse retom connection type string: '{0}'."; }
        }

        /// <summary>
        /// This and the next three messages have no placeholder and are used verbatim.
        /// </summary>
        public string Loging_PipeServerOK
        {
            get { return "Logging pipe is changed."; }
        }

        public string Loging_StartApplication
        {
            get { return "Low level init complite: Start Application."; }
        }

        public string Loging_CloseApplication
        {
            get { return "Close Application."; }
        }

        public string Loging_ApplicationLoadComplite
        {
            get { return "Application Loading Completed."; }
        }

        /// <summary>
        /// {0} is the single placeholder in this and the next template.
        /// </summary>
        public string Loging_SetLanguage
        {
            get { return "Set '{0}' localization."; }
        }

        public string Loging_SetTemplate
        {
            get { return "Set template '{0}'."; }
        }

        #endregion //Log Messages

        #region Tools Strings

        #region Tools.TextBoxValid class

        public string TextBoxValid_Error_RangeError_Header
        {
            get { return "Ошибка диапазона."; }
        }

        /// <summary>
        /// Takes three arguments: {0} is the value, and {1} and {2} are the range bounds.
        /// Formatting with 12, 0 and 10 shows the value 12 against [0:10].
        /// </summary>
        public string TextBoxValid_Error_RangeError_Message
        {
            get { return "Значение {0} выходит за пределы диапазона: [{1}:{2}]."; }
        }

        #endregion //Tools.TextBoxValid class

        #endregion //Tools Strings
    }
}
