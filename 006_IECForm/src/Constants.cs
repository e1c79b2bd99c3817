using System.Windows.Forms;
using System;
using System.Drawing;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using NetCommonClasses;
using System.Net.NetworkInformation;
using System.Net;
using System.Configuration;

namespace IECForm
{
    internal static class Constants
    {
        /// <summary>
        /// Application message ids are offset from WM_USER so they stay clear of the system message
        /// range.
        /// </summary>
        public const int WM_USER = 0x0400;                          //зарезервированный идентификатор сообщения для всех форм и контролов

        public const int WMD_ChangeOutCont = WM_USER + 2;           //новоый диапазон вх. контактов для каждого исх. контакта
        public const int WMD_SetParent = WM_USER + 172;             //Установка в качестве родителя для дочернего окон
        public const int WM_Closeform = WM_USER + 173;              //Закрытие формы
        public const int WM_ReadAllOutContacts = WM_USER + 175;     //считывание всех исходящих контактов
        public const int WMD_SetAllOutContacts = WM_USER + 176;     //установка всех исходящих контактов
        public const int WM_ChangeGOOSEInContacts = WM_USER + 178;     //изменились входящие контакты GOOSE
        public const int WM_ChangeGOOSEInActiveContacts = WM_USER + 179; //активірования входнh GOOSE контактів після зміни режіма (канал 3 і 4)
        public const int WM_ChangeStateRetom61850 = WM_USER + 180;     //изменилось состояние RETOM61850
        public const int WM_EndOutFile = WM_USER + 181;                 //конец файла отправки третьего банка
        public const int WM_StopOutFile = WM_USER + 182;                 //остановить отправку третьего банка
        public const int WM_ChangeExtGOOSEInContacts = WM_USER + 183;     //изменились внешние входящие контакты GOOSE

        public const int WM_ChangeTypeRetom61850 = WM_USER + 185;     //изменился тип устройства

        /// <summary>
        /// Device command codes. Most requests use 0xa with a low byte, and the reply uses 0xb with
        /// the same low byte, for example 0xa05 and 0xb05.
        /// </summary>
        public const ushort FindDevice = 0xb01;             //поиск устройства   
        public const ushort GetExistSend = 0xa03;
        public const ushort GetExistReceive = 0xb03;
        public const ushort GetReadySend = 0xa04;
        public const ushort СonfirmationGetReady = 0xb04;      //Подтверждения прихода ответа готовности
        public const ushort StartSend = 0xa05;
        public const ushort СonfirmationStart = 0xb05;
        public const ushort StopSend = 0xa06;
        public const ushort СonfirmationStop = 0xb06;   //Подтверждения прихода ответа стоп
        public const ushort ScanGOOSEandSV = 0xa07;
        public const ushort СonfirmationScanGOOSEandSV = 0xb07; //Подтверждения прихода ответа сканирования пакетов
        //Для входящих GOOSE
        public const ushort GooseInRuleSend = 0xa10;          //Послать настроек входящих сообщений GOOSE и обновление контактов
        public const ushort GooseInRuleReceive = 0xb10;       //ответ Послать настроек входящих сообщений GOOSE и обновление контактов
        /// <summary>
        /// Codes 0xb11, 0xb31, 0xb33 and 0xb34 are 0xb codes with no 0xa request of the same
        /// number; they are sent by the device itself.
        /// </summary>
        public const ushort InGooseExist = 0xb11;       //есть входящий Goose
        /// <summary>
        /// Outside the 0xa/0xb numbering, so it cannot collide with request or reply codes.
        /// </summary>
        public const ushort ActiveContTrip = 0xAAAA;       //активирован контакт Trip - от РЭТОМ 61850
        //для исходящих GOOSE
        public const ushort GooseOutRuleSend = 0xa20;           //Послать настроек исходящих сообщений GOOSE и обновление контактов
        public const ushort GooseOutRuleReceive = 0xb20;
        //Для вхоодящих SV
        public const ushort SVInRuleSend = 0xa30;     //Послать настроек данных для блока входящих SV 
        public const ushort SVInRuleReceive = 0xb30;  //Ответ на послание настроек данных для блока входящих SV
        public const ushort InSvData = 0xb31;    //входящие данные по SV
        public const ushort RegRuleSend = 0xa32;     //Послать настроек данных для блока регистрации входящих SV 
        public const ushort RegRuleReceive = 0xb32;     //Ответ на послание настроек данных для блока регистрации входящих SV
        public const ushort RegBegin = 0xb33;     //данные регистрации входящих SV 
        public const ushort RegEnd = 0xb34;     //завершить регистрации входящих SV 

        //обновление контактов
        public const ushort SVOutRuleSend = 0xa40;          //Послать настроек точек исходящих сообщений SV и обновление контактов
        public const ushort SVOutRuleReceive = 0xb40;       //ответ Послать настроек точек исходящих сообщений SV и обновление контактов

        public const ushort SVThreeBankRuleSend = 0xa41;   //Послать настроек и инициировать третий банк
        public const ushort SVThreeBankRuleReceive = 0xb41;   //Ответ на от месного блока - принято
        public const ushort SVFileRuleSend = 0xa42;   //Послать настройки третьего банка из файла
        public const ushort SVFileRuleReceive = 0xb42;   //Ответ на от месного блока - принято
        public const ushort SVFileStop = 0xa43;     //Прервать передачу файла
        public const ushort SVFileStopReceive = 0xb43;   //Ответ о прверывнии передачи файла

        /// <summary>
        /// These replies do not mirror their requests (0xa44 gives 0xb48) because 0xb44 to 0xb47
        /// are already used for trip, bank end and file markers.
        /// </summary>
        public const ushort SequenceStartRuleSend = 0xa44;   //Послать настройки старта секвенций для локального блока SV данных
        public const ushort SequenceStartRuleReceive = 0xb48;   //Ответ на от месного блока - принято
        public const ushort SequenceStopRuleSend = 0xa45;   //Остановить секвенцию для локального блока SV данных
        public const ushort SequenceStopRuleReceive = 0xb49;   //Ответ на от месного блока - принято
        public const ushort SequenceSwitchBankRuleSend = 0xa46;   //Переключить банк для локального блока SV данных
        public const ushort SequenceSwitchBankRuleReceive = 0xb4A;   //Ответ на от месного блока - принято
        public const ushort SequenceEventsReceive = 0xb4B;   //События секвенций для локального блока SV данных


        /// <summary>
        /// Uses 0xb44 even though 0xa44 is a sequence start request; codes must be read together
        /// with their direction.
        /// </summary>
        public const ushort SVOutContTrip = 0xb44;   //Контакт trip для исходящих SV
        public const ushort SVOutBankEnd = 0xb45;   //Окончания банка для отправки SV пакетов
        public const ushort FileBankBegin = 0xb46;   //идентификация начала файла для передачи третьего банка из файла      
        public const ushort FileBankEnd = 0xb47;   //идентификация конца файла для передачи третьего банка из файла

        //Наименования команд для READ_SETTING
        public const ushort NapetechChangeEthernetModeSend = 0xa50;          //Послать режим работы Ethernet Napetech
        public const ushort NapetechChangeEthernetModeReceive = 0xb50;       //ответ = Послать режим работы Ethernet Napetech

        public const ushort RegNapetechRuleSend = 0xa51;     //Послать настроек данных для блока регистрации Napetech 
        public const ushort RegNapetechRuleReceive = 0xb51;     //Ответ на послание настроек данных для блока Napetech 
        public const ushort RegNapetechEnd = 0xb52;     //завершить регистрации входящих Napetech 

        public const ushort OutFromNapetechRuleSend = 0xa53;     //Послать настроек данных для блока исходящих Napetech 
        public const ushort OutFromNapetechRuleReceive = 0xb53;     //Ответ на послание настроек данных для блока исходящих Napetech 

        //Редирект контактов
        public const ushort ContactRedirects = 0xa60;     //Послать настроек данных для раздела Contact_Cadiag 
        public const ushort OutContMask = 0xa61;     //Послать настроек данных для раздела Out_Cont_Mask 
        public const ushort InContChange = 0xb61;     //Запрос на измменение статуса входного контакта

        public const string In = "Входящие ";            //префикс входных
        public const string Out = "Исходящие ";          //префикс выходных
        public const string Reg = "Регистрируемые ";     //префикс регистрации SV
        public const string GOOSE = "GOOSE ";            //постфикс Goose
        public const string SV = "SV ";                  //постфикс SV 

        public const string Enabled = "разрешены";       //Enabled
        public const string Disabled = "не разрешены";   //Не разрешены

        public const string ExtInCont = "Внеш.вх.";     //Префикс внешних входных контактов

        public const string CIDTemplateXMLFile = "CIDTemplate.xml";             //шаблон CID-файла

        public const string AcssociatedToolTip = "Устройство привязано к данному компьютеру";
        public const string NotAcssociatedToolTip = "Устройство не привязано к данному компьютеру";
        public const string NotConnectToolTip = "Отсутствует соединение с устройством";

        /// <summary>
        /// Unsigned reserve length; its unit is not fixed here.
        /// </summary>
        public const UInt32 ReserveLenght = 100;

        /// <summary>
        /// Standard Win32 message and show-window values. These are static fields rather than
        /// const, so they can be reassigned at run time.
        /// </summary>
        public static uint WM_COMMAND = 0x111;
        public static uint WM_SYSCOMMAND = 0x112;
        public static uint WM_HSCROLL = 0x0114;
        public static uint WM_VSCROLL = 0x0115;

        public static uint SC_CLOSE = 0xF060;
        public static int SW_HIDE = 0;
        public static int SW_SHOWNORMAL = 1;
        public static int SW_SHOW = 5;

        /// <summary>
        /// Like the limits below, this is a mutable static field, not a const.
        /// </summary>
        public static byte MaxNetworInterfaceNums = 9;              //Кол-во возможных сетевых интерфейсов
        public static char Spliter = ';';                           //Разделитель в файле с контактами
        public static char InterfaceSpliter = '|';                  //Разделитель в операторе закрытия сетевого интерфейса
        public static int cstMaxError = 5;                          //Кол-во ошбок в месяц для триггера ошибки связи   
        public static int SVChanNum = 8;                            //Максимальное кол-во каналов в одом файле *.cfg одного банка в одном направлении
        /// <summary>
        /// Contact counts fit in a byte, so 0xFF below can never be a real contact number.
        /// </summary>
        public static int MaxInContNum = 64;                        //Максимальное кол-во входных контактов 
        public static int MaxExtInContNum = 2;                      //Максимальное кол-во входных внешних контактов 
        public static int MaxOutContNum = 48;                       //Максимальное кол-во выходных контактов
        public static int MaxOutContControlNum = 34;                //Максимальное кол-во выходных контактов с контролем
        public static int cstMaxSelectedOutContNum = 4;            //максимально кол-во отображаемых для данного входного исходящих контактов, дополнительные выбираются в кастомземайзере

        public static byte MaxEmbInGOOSENum = 2;
        public static byte MaxEmbOutGOOSENum = 2;
        public static byte MaxEmbInContactsNum = 16;
        public static byte MaxEmbOutContactsNum = 16;

        public static int MaxInGOOSENum = 128;                       //Максимальное кол-во входящих GOOSE
        public static int MaxOutGOOSENum = 128;                      //Максимальное кол-во исходящих GOOSE
        public static int MaxInSVNum = 4;                           //Максимальное кол-во входящих SV
        public static int MaxOutSVRate80Num = 8;                    //количество исходящих SV потоков на скорости 80 с/п
        public static int MaxOutSVRate256Num = 4;                    //количество исходящих SV потоков на скорости 256 с/п
        public static int MaxRegSVNum = 4;                           //Максимальное кол-во регистрируемых каналов SV

        /// <summary>
        /// Discovery uses a port separate from the data port 50010 and the link-check port 50020.
        /// </summary>
        public static int Ret61950FindPort = 50000;               //Порт для поиска устройства RETOM61850 и инициации соединения TCP
        public static int Ret61950Port = 50010;               //Публичный порт RETOM 61850 для всех реторных коммуникаций

        public static int TestConnectExistPort = 50020;             //Порт для проверки состояния связи в локальной сети с RETOM61850

        /// <summary>
        /// Адрес рассылки поиска устройства и адрес устройства - настройки программы (appSettings FindAddress и
        /// DeviceAddress в IECForm.exe.config, читаются и тогда, когда форму открывает другая программа).
        /// Пустой DeviceAddress - адрес устройства из конфигурации или из ответа на поиск.
        /// </summary>
        public static IPAddress FindAddress = IPAddress.Parse(GetSetting("FindAddress", IPAddress.Broadcast.ToString()));
        public static string DeviceAddress = GetSetting("DeviceAddress", string.Empty);

        static string GetSetting(string key, string defValue)
        {
            try
            {
                KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(typeof(Constants).Assembly.Location).AppSettings.Settings[key];
                return setting != null ? setting.Value : defValue;
            }
            catch { return defValue; }
        }

        /// <summary>
        /// A sentinel for "not assigned"; it must stay above every contact limit.
        /// </summary>
        public static byte UnsetContactNum = 0xFF; //Заначение - контакт не назначен

        public static Color EnabledSignalColor = Color.FromArgb(51, 153, 152);     //dark greens
        public static Color DisabledSignalColor = SystemColors.ControlDark;        //silver

        public static Color Associated = SystemColors.Control;              //изменяеться в зависимости от состояния связи, показывает привязано ли данное устройство к данному компьютеру
        public static Color NotAssociated = Color.Coral;                    //изменяеться в зависимости от состояния связи, показывает привязано ли данное устройство к данному компьютеру
        public static Color NotConnect = Color.Red;                         //изменяеться в зависимости от состояния связи, соединение отсутствует
    }

}
