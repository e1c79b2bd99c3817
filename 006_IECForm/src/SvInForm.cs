/*
 * Edits one incoming sampled-value stream (SvIn) in a modal dialog. The constructor keeps a
 * reference to the caller's object and a copy taken before any edit. SetControls fills the
 * controls from the object, and GetValues writes the controls back into that same object. OK and
 * Cancel both call GetValues first: OK picks the dialog result by comparing with the copy, while
 * Cancel, also reached by the title-bar close through WndProc, asks whether to keep the changes
 * and on No restores the fields from the copy. Passing boEnable false disables the input controls
 * so the dialog only shows values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NetCommonClasses;

namespace IECForm
{
    /// <summary>
    /// Форма для настройки параметров входящего аналогового потока
    /// </summary>
    public partial class SvInForm : Form
    {
        /// <summary>
        /// Set when a new stream is being created, so OK returns OK even when nothing was changed.
        /// </summary>
        private bool m_boNewData;
        private SvIn m_svVal;
        /// <summary>
        /// Snapshot taken before any edit; it is the reference for change detection and the source
        /// for restoring fields when the user answers No.
        /// </summary>
        private SvIn m_saveSvVal;

        /// <summary>
        /// Initializes a new instance of the <see cref="SvInForm"/> class.
        /// </summary>
        /// <param name="svVal">Входящий аналоговый поток</param>
        /// <param name="boEnable">Активность формы</param>
        /// <param name="boNew">Если TRUE - создание цифрового потока</param>
        public SvInForm(SvIn svVal, Boolean boEnable = true, Boolean boNew = true)
        {
            m_boNewData = boNew;
            m_svVal = svVal;
            // The copy must be taken before SetControls and before any user edit, because
            // GetValues later overwrites m_svVal in place.
            m_saveSvVal = new SvIn(m_svVal);
            InitializeComponent();
            SetControls();
            // Runs after SetControls so the filled-in values stay visible while the inputs are
            // locked.
            if (!boEnable) EnableControls(false);
        }

        /// <summary>
        /// Дополнительные настройки для заголовка формы
        /// </summary>
        /// <param name="addTitle">The add title.</param>
        private void SetFormTitle(string addTitle)
        {
            // An empty id leaves the title unchanged; for example, id SV1 appends " : (SV1)" to
            // the designer title.
            if (addTitle.Length > 0) Text += " : (" + addTitle + ")";
        }

        /// <summary>
        /// Настраивает элементы формы на объект.
        /// </summary>
        private void SetControls()
        {
            // Any exception stops the remaining assignments silently, so later controls keep their
            // designer defaults; for example, a base-vector index outside 0..8 (the combo has nine
            // items) throws on SelectedIndex and is swallowed.
            try
            {
                SetFormTitle(m_svVal.m_strId);

                textBoxSvId.Text = m_svVal.m_strId;
                DstAddrControl.Text = m_svVal.m_strDstMac;

                numKI.Value = ValidateValue.GetNumUpDownCorVal(m_svVal.KI, numKI);
                numKU.Value = ValidateValue.GetNumUpDownCorVal(m_svVal.KU, numKU);
                comboBoxBaseVector.SelectedIndex = m_svVal.m_iBaseVector;
            }
            catch { }
        }

        /// <summary>
        /// Опрашивает элементы формы для нового объекта.
        /// </summary>
        private void GetValues()
        {
            // This writes straight into the caller's object; OnCancel puts the saved values back
            // when the edits are discarded.
            m_svVal.m_strId = textBoxSvId.Text;
            // Normalises the address to upper case with dashes, e.g. aa:bb:cc:dd:ee:ff becomes
            // AA-BB-CC-DD-EE-FF.
            m_svVal.m_strDstMac = DstAddrControl.Text.ToUpper().Replace(':', '-');
            m_svVal.KI = numKI.Value;
            m_svVal.KU = numKU.Value;
            // SelectedIndex is -1 when no item is selected and 8 for the last item; SvInPackets
            // sends any index above 7 as 0xFF.
            m_svVal.m_iBaseVector = comboBoxBaseVector.SelectedIndex;
        }

        /// <summary>
        /// Проверяет, является ли элемент редактируемым полем ввода.
        /// </summary>
        private static bool IsEditableControl(Type ctrlType)
        {
            // Uses exact type comparison, so subclasses of these controls do not match, and labels
            // and buttons are never disabled.
            return ctrlType == typeof(MACcontrol) || ctrlType == typeof(NumericUpDown) || ctrlType == typeof(ComboBox)
                || ctrlType == typeof(TextBox) || ctrlType == typeof(CheckBox);
        }

        /// <summary>
        /// Разрешает/запрещает элементы внутри таблицы.
        /// </summary>
        private void EnableInTableLayoutControls(TableLayoutPanel group, bool boEnable)
        {
            // Recurses into nested group boxes and tables, because nested controls are not in the
            // form's own Controls collection.
            foreach (Control ctrl in group.Controls)
            {
                Type ctrlType = ctrl.GetType();
                if (ctrlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                else if (ctrlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                else if (IsEditableControl(ctrlType)) ctrl.Enabled = boEnable;
            }
        }

        /// <summary>
        /// Разрешает/запрещает элементы внутри группы.
        /// </summary>
        private void EnableInGroupBoxControls(GroupBox group, bool boEnable)
        {
            foreach (Control ctrl in group.Controls)
            {
                Type ctrlType = ctrl.GetType();
                if (ctrlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                else if (ctrlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                else if (IsEditableControl(ctrlType)) ctrl.Enabled = boEnable;
            }
        }

        /// <summary>
        /// Разрешает/запрещает элементы формы.
        /// </summary>
        private void EnableControls(bool boEnable)
        {
            // Top-level pass: in this form the inputs sit inside tableLayoutPanel1 and are reached
            // through EnableInTableLayoutControls, while the OK and Cancel buttons stay enabled.
            foreach (Control ctrl in Controls)
            {
                Type ctrlType = ctrl.GetType();
                if (ctrlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                else if (ctrlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                else if (IsEditableControl(ctrlType)) ctrl.Enabled = boEnable;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A system close command runs the same save prompt as the Cancel button before the
            // default handling continues.
            if (m.Msg == Constants.WM_SYSCOMMAND && m.WParam.ToInt32() == Constants.SC_CLOSE) OnCancel(null, null);
            base.WndProc(ref m);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // OnCancel sets Retry when the user picks Cancel in the prompt; cancelling the close
            // keeps the dialog open for more editing.
            if (DialogResult == DialogResult.Retry) e.Cancel = true;
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // Reads the controls first so that the comparison below sees the current edits.
            GetValues();
            // When the edited object compares equal to the snapshot, no prompt is shown.
            if (m_svVal == m_saveSvVal) return;

            switch (MessageBox.Show("Вы хотите сохранить изменения?", "Внимание!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
            {
                // No puts back every field that GetValues overwrote and reports Cancel.
                case DialogResult.No:
                    m_svVal.m_strId = m_saveSvVal.m_strId;
                    m_svVal.m_strDstMac = m_saveSvVal.m_strDstMac;
                    m_svVal.KI = m_saveSvVal.KI;
                    m_svVal.KU = m_saveSvVal.KU;
                    m_svVal.m_iBaseVector = m_saveSvVal.m_iBaseVector;
                    DialogResult = DialogResult.Cancel;
                    OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, false));
                    break;
                case DialogResult.Cancel:
                    DialogResult = DialogResult.Retry;
                    OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, true));
                    break;
                // Yes keeps the edits that GetValues has already written and reports OK.
                default:
                    DialogResult = DialogResult.OK;
                    OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, false));
                    break;
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            GetValues();
            // For example, an unchanged existing stream gives Cancel, while an unchanged new one
            // (boNew true) still gives OK.
            DialogResult = (m_svVal != m_saveSvVal || m_boNewData) ? DialogResult.OK : DialogResult.Cancel;
            OnClosing(new CancelEventArgs(false));
        }
    }
}
