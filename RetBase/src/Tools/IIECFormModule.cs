namespace RetBase.Tools
{
    /// <summary>
    /// Модуль формы IEC 61850 (экспортируется через MEF)
    /// </summary>
    public interface IIECFormModule
    {
        void ShowDialog(string param);
    }
}
