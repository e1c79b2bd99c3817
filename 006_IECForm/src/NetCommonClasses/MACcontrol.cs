using System.Windows.Forms;

namespace NetCommonClasses
{
    /// <summary>
    /// Поле ввода MAC-адреса вида 01-0C-CD-01-00-01 (шесть байт в шестнадцатеричном виде).
    /// </summary>
    public class MACcontrol : MaskedTextBox
    {
        public MACcontrol()
        {
            this.Mask = ">AA-AA-AA-AA-AA-AA";
            this.TextMaskFormat = MaskFormat.IncludeLiterals;
        }
    }
}
