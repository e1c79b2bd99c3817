/*
 * Edits one GooseOut object in a modal dialog. The constructor keeps the object passed in plus a
 * second GooseOut built from it. SetControls copies fields into the controls, and GetValues writes
 * them back into the same object. OnOK and OnCancel compare the object with the second GooseOut
 * and choose the DialogResult; Retry, caught by OnFormClosing, keeps the dialog open. Three
 * "order" combos number the output positions of contact state, quality and UTC. Each Click handler
 * records the old position in m_nPredSeqComboPos before its SelectionChangeCommitted handler calls
 * ReSetSeqCombos to renumber the other two.
 */
using System;
using System.Windows.Forms;

namespace IECForm
{
    public partial class GooseOutForm : Form
    {
        /// <summary>
        /// Starts from a fresh GooseOut, editable, treated as new data, with all contact combos
        /// shown.
        /// </summary>
        public GooseOutForm()
            : this(new GooseOut(), true, true, false)
        {
        }

        private bool IsEmbedded = false;

        /// <summary>
        /// GooseCBVal is edited in place by GetValues. boEnable false locks the inputs. boNew lets
        /// OK report OK even when nothing changed. isEmbedded hides contact combos from the 17th
        /// on.
        /// </summary>
        public GooseOutForm(GooseOut GooseCBVal, bool boEnable = true, bool boNew = true, bool isEmbedded = false)
        {
            IsEmbedded = isEmbedded;

            m_boNewData = boNew;
            m_GooseCBVal = GooseCBVal;
            // Built before any control is filled. GetValues takes m_strLDevice from it, because
            // that field has no control, and OnOK/OnCancel compare against it.
            m_SaveGooseCBVal = new GooseOut(m_GooseCBVal);

            InitializeComponent();

            // Runs after InitializeComponent, since that sets the client size this 82-pixel
            // reduction starts from.
            if (IsEmbedded) this.Height -= 82;

            // Needs the controls created by InitializeComponent, and must run before controls are
            // disabled so the loaded values are shown.
            SetControls();

            if (!boEnable) EnableControls(false);
          
        }

        /// <summary>
        /// Appends " : (text)" to the caption and leaves it unchanged for an empty string.
        /// SetControls always passes text containing ':', e.g. "RET_0001:DataSet1", so its call
        /// always extends the caption.
        /// </summary>
        private void SetFormTitle(string addTitle)
        {
            if (addTitle.Length > 0)
            {
                this.Text = this.Text + " : (" + addTitle + ")";
            }
        }

        private void SetControls()
        {
            try
            {
                SetFormTitle(m_GooseCBVal.m_strIEDname + ":" + m_GooseCBVal.m_strDatSetName);

                textBoxIEDName.Text = m_GooseCBVal.m_strIEDname;
                DestAddrControl.Text = m_GooseCBVal.m_strMacAdress;
                // A NumericUpDown throws when Value lies outside Minimum..Maximum, so each stored
                // number is first passed through ValidateValue.GetNumUpDownCorVal with its target
                // control.
                UpDownAppId.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_usAppId, UpDownAppId);
                UpDownVLANId.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_usVLanId, UpDownVLANId);
                UpDownVLANPr.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_byVLanPriority, UpDownVLANPr);
                textBoxDataSetName.Text = m_GooseCBVal.m_strDatSetName;
                textBoxGoCBName.Text = m_GooseCBVal.m_strCBName;
                textBoxGoId.Text = m_GooseCBVal.m_strGooseId;
                // The stored int is used directly as the list index: 0 is "FALSE", 1 is "TRUE". A
                // value outside 0..1 throws and lands in the catch below.
                comboBoxTest.SelectedIndex = m_GooseCBVal.m_iTest;
                UpDownCofRev.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_uiConfRev, UpDownCofRev);
                UpDownQuality.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_usQuality, UpDownQuality);
                comboBoxNdsCom.SelectedIndex = m_GooseCBVal.m_iNdsCom;
                // Index 0 of the contact-state combo is position 1. In the quality and UTC combos
                // index 0 is "x" (not sent), so their index equals the position number.
                comboBoxContSeq.SelectedIndex = m_GooseCBVal.m_iStValPos;
                comboBoxQualitySeq.SelectedIndex = m_GooseCBVal.m_iQualityPos;
                comboBoxUTCSeq.SelectedIndex = m_GooseCBVal.m_iUTCPos;
                checkBoxAsStructure.Checked = Convert.ToBoolean(m_GooseCBVal.m_iEnableStructures);
                UpDownMinTime.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_usMinTime, UpDownMinTime);
                UpDownMaxTime.Value = ValidateValue.GetNumUpDownCorVal(m_GooseCBVal.m_usMaxTime, UpDownMaxTime);
                // The order combos' selections must already be set here, because ReFillSeqCombos
                // and EnabledSeqComboCount read them to rebuild the lists.
                FillContactControls();
                ReFillSeqCombos(EnabledSeqComboCount);
                // The quality value can be edited only while quality has an output position.
                UpDownQuality.Enabled = comboBoxQualitySeq.SelectedIndex > 0;
            }
            catch
            {
                // An exception stops the copy at the failing field, so the controls after it keep
                // their designer defaults.
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void GetValues()
        {
            m_GooseCBVal.m_strIEDname = textBoxIEDName.Text;
            // Normalises the text, e.g. "01:0c:cd:01:00:01" is stored as "01-0C-CD-01-00-01".
            m_GooseCBVal.m_strMacAdress = DestAddrControl.Text.ToUpper().Replace(':', '-');
            // The casts cannot overflow because each control's Maximum fits its target type:
            // 16383, 4095, 7, 65535, 8191 and 5000.
            m_GooseCBVal.m_usAppId = (ushort)UpDownAppId.Value;
            m_GooseCBVal.m_usVLanId = (ushort)UpDownVLANId.Value;
            m_GooseCBVal.m_byVLanPriority = (byte)UpDownVLANPr.Value;
            m_GooseCBVal.m_strLDevice = m_SaveGooseCBVal.m_strLDevice;
            m_GooseCBVal.m_strDatSetName = textBoxDataSetName.Text;
            m_GooseCBVal.m_strCBName = textBoxGoCBName.Text;
            m_GooseCBVal.m_strGooseId = textBoxGoId.Text;
            m_GooseCBVal.m_iTest = comboBoxTest.SelectedIndex;
            m_GooseCBVal.m_uiConfRev = (uint)UpDownCofRev.Value;
            m_GooseCBVal.m_usQuality = (ushort)UpDownQuality.Value;
            m_GooseCBVal.m_iNdsCom = comboBoxNdsCom.SelectedIndex;
            m_GooseCBVal.m_iStValPos = comboBoxContSeq.SelectedIndex;
            m_GooseCBVal.m_iQualityPos = comboBoxQualitySeq.SelectedIndex;
            m_GooseCBVal.m_iUTCPos = comboBoxUTCSeq.SelectedIndex;
            m_GooseCBVal.m_iEnableStructures = Convert.ToInt32(checkBoxAsStructure.Checked);
            m_GooseCBVal.m_usMinTime = (ushort)UpDownMinTime.Value;
            m_GooseCBVal.m_usMaxTime = (ushort)UpDownMaxTime.Value;

            // Reads every contact combo, including those hidden in embedded mode. Those keep the
            // types loaded from the object.
            for (int i = 0; i < Constants.MaxOutContControlNum; i++)
            {
                // Find with searchAllChildren false looks only at direct children of
                // tableLayoutContTypes. A missing name makes [0] throw.
                ComboBox cb = (ComboBox)tableLayoutContTypes.Controls.Find("comboBoxCont" + (i + 1), false)[0];
                m_GooseCBVal.m_arrContType[i] = (byte)cb.SelectedIndex;
            }
        }

        private void FillContactControls()
        {
            try
            {
                // The list index is the stored type code: 0 "x", 1 Boolean, 2 Double.
                string[] contTypes = { "x", "Boolean", "Double"};

                for (int i = 0; i < Constants.MaxOutContControlNum; i++)
                {
                    ComboBox cb = (ComboBox)tableLayoutContTypes.Controls.Find("comboBoxCont" + (i + 1), false)[0];
                    // Clearing first keeps a repeated call from duplicating the three entries.
                    if (cb.Items.Count > 0) cb.Items.Clear();
                    cb.Items.AddRange(contTypes);
                    cb.SelectedIndex = m_GooseCBVal.m_arrContType[i];
                    // Index 16 is the 17th combo, so embedded mode hides that one and every later
                    // combo, including the two front-panel inputs, together with their labels.
                    if (IsEmbedded && i >= 16)
                    {
                        cb.Visible = false;
                        Label lbCont = (Label)tableLayoutContTypes.Controls.Find(String.Format("labelCont{0}", (i + 1)), false)[0];
                        if (lbCont != null) lbCont.Visible = false;
                    }
                }

                // This local has the same name as the designer field and finds the same combo,
                // which gets the same three types but no initial selection.
                ComboBox comboBoxContAll = (ComboBox)tableLayoutContTypes.Controls.Find("comboBoxContAll", false)[0];
                if (comboBoxContAll.Items.Count > 0) comboBoxContAll.Items.Clear();
                comboBoxContAll.Items.AddRange(contTypes);
            }
            catch
            {
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets every visible contact combo to one type index. Hidden combos in embedded mode keep
        /// their own values.
        /// </summary>
        private void SetAllContacTypes(int type)
        {
            try
            {
                for (int i = 0; i < (IsEmbedded ? 16 : Constants.MaxOutContControlNum); i++)
                {
                    ComboBox cb = (ComboBox)tableLayoutContTypes.Controls.Find("comboBoxCont" + (i + 1), false)[0];
                    cb.SelectedIndex = type;
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Counts the output positions in use: contact state always, plus quality and UTC when not
        /// "x". Quality at 2 and UTC "x" give 2.
        /// </summary>
        private int EnabledSeqComboCount
        {
            get
            {
                int nCont = 1;
                if (comboBoxQualitySeq.SelectedIndex > 0) nCont++;
                if (comboBoxUTCSeq.SelectedIndex > 0) nCont++;
                return nCont;
            }
        }

        /// <summary>
        /// Rebuilds the lists for nStrNum used positions. Contact gets 1..n. Quality and UTC get
        /// "x", 1..n, plus n+1 while they are "x", so switching one on can append it after the last
        /// slot. With n=2 and quality "x", quality lists x,1,2,3.
        /// </summary>
        private void ReFillSeqCombos(int nStrNum)
        {
            int nContSel = comboBoxContSeq.SelectedIndex;
            int nQualitySel = comboBoxQualitySeq.SelectedIndex;
            int nUTCSel = comboBoxUTCSeq.SelectedIndex;

            comboBoxContSeq.Items.Clear();
            comboBoxQualitySeq.Items.Clear();
            comboBoxUTCSeq.Items.Clear();

            comboBoxQualitySeq.Items.Add("x");
            comboBoxUTCSeq.Items.Add("x");

            for (int i = 1; i <= nStrNum; i++)
            {
                comboBoxContSeq.Items.Add(i);
                comboBoxQualitySeq.Items.Add(i);
                comboBoxUTCSeq.Items.Add(i);
            }

            if (nQualitySel == 0) comboBoxQualitySeq.Items.Add(nStrNum + 1);
            if (nUTCSel == 0) comboBoxUTCSeq.Items.Add(nStrNum + 1);

            // Earlier selections are restored and clamped to the last item when a list has become
            // shorter.
            comboBoxContSeq.SelectedIndex = nContSel > comboBoxContSeq.Items.Count - 1 ? comboBoxContSeq.Items.Count - 1 : nContSel;
            comboBoxQualitySeq.SelectedIndex = nQualitySel > comboBoxQualitySeq.Items.Count - 1 ? comboBoxQualitySeq.Items.Count - 1 : nQualitySel;
            comboBoxUTCSeq.SelectedIndex = nUTCSel > comboBoxUTCSeq.Items.Count - 1 ? comboBoxUTCSeq.Items.Count - 1 : nUTCSel;
        }

        /// <summary>
        /// nNumLastChange names the combo the user changed: 0 contact, 1 quality, 2 UTC. All three
        /// selections become position numbers, contact shifted to 1-based, so they compare with
        /// m_nPredSeqComboPos.
        /// </summary>
        private void ReSetSeqCombos(int nNumLastChange)
        {
            int nContSel = comboBoxContSeq.SelectedIndex + 1;
            int nQualitySel = comboBoxQualitySeq.SelectedIndex;
            int nUTCSel = comboBoxUTCSeq.SelectedIndex;

            // The lists are rebuilt first because switching quality or UTC on or off changes how
            // many positions exist.
            ReFillSeqCombos(EnabledSeqComboCount);

            switch (nNumLastChange)
            {
                case 0:
                    // A contact moved onto a slot held by quality or UTC swaps with it. Contact 1
                    // and quality 2, with contact changed to 2, give quality 1.
                    if (nContSel == nQualitySel) nQualitySel = m_nPredSeqComboPos;
                    if (nContSel == nUTCSel) nUTCSel = m_nPredSeqComboPos;
                    break; ;
                case 1:
                    // Quality was set to a slot. If contact held it, contact takes quality's
                    // former slot. If quality was "x" before, contact moves one later: contact 1,
                    // quality x→1 gives contact 2.
                    if (nQualitySel > 0)
                    {
                        if (nQualitySel == nContSel)
                        {
                            if (m_nPredSeqComboPos == 0) nContSel = nContSel + 1; else nContSel = m_nPredSeqComboPos;
                        }
                        // A UTC displaced by quality takes quality's old slot, or the last
                        // position when quality was just switched on.
                        if (nQualitySel == nUTCSel) nUTCSel = (m_nPredSeqComboPos == 0) ? EnabledSeqComboCount : m_nPredSeqComboPos;
                    }
                    else
                    {
                        // Quality was switched off. Positions after it shift up by one to close the
                        // gap, unless quality sat in the last slot (3), where nothing follows it.
                        if (m_nPredSeqComboPos == 3) break;
                        // Only positions after the freed slot move, so none turns into "x".
                        nContSel = (nContSel > m_nPredSeqComboPos) ? (nContSel - 1) : nContSel;
                        nUTCSel = (nUTCSel > m_nPredSeqComboPos) ? (nUTCSel - 1) : nUTCSel;
                    }
                    break;
                // Mirror of the quality case with the roles of quality and UTC exchanged.
                case 2:
                    if (nUTCSel > 0)
                    {
                        if (nUTCSel == nContSel)
                        {
                            if (m_nPredSeqComboPos == 0) nContSel = nContSel + 1; else nContSel = m_nPredSeqComboPos;
                        }
                        if (nUTCSel == nQualitySel) nQualitySel = (m_nPredSeqComboPos == 0) ? EnabledSeqComboCount : m_nPredSeqComboPos;
                    }
                    else
                    {
                        // Switching UTC off from slot 3 frees the last slot, so nothing needs to
                        // shift.
                        if (m_nPredSeqComboPos == 3) break;
                        nContSel = (nContSel > m_nPredSeqComboPos) ? (nContSel - 1) : nContSel;
                        nQualitySel = (nQualitySel > m_nPredSeqComboPos) ? (nQualitySel - 1) : nQualitySel;
                    }
                    break;
            }

            // Contact goes back to a zero-based index, while quality and UTC indexes equal their
            // positions.
            comboBoxContSeq.SelectedIndex = nContSel - 1;
            comboBoxQualitySeq.SelectedIndex = nQualitySel;
            comboBoxUTCSeq.SelectedIndex = nUTCSel;
            // If quality and UTC still share a slot, UTC moves one item later, or stays on the
            // last item when it is already there.
            if (nQualitySel > 0 && nUTCSel > 0 && nQualitySel == nUTCSel) comboBoxUTCSeq.SelectedIndex = comboBoxUTCSeq.SelectedIndex <
                comboBoxUTCSeq.Items.Count - 1 ? ++comboBoxUTCSeq.SelectedIndex : comboBoxUTCSeq.Items.Count - 1;
        }

        /// <summary>
        /// Recurses into nested panels and group boxes and toggles only the exact listed input
        /// types. Labels and buttons stay enabled, so Cancel works on a read-only form.
        /// </summary>
        private void EnableInTableLayoutControls(TableLayoutPanel group, bool boEnable)
        {
            Type controlType;

            foreach (Control ctrl in group.Controls)
            {
                controlType = ctrl.GetType();

                if (controlType == typeof(GroupBox) || (controlType == typeof(TableLayoutPanel)))
                {
                    if (controlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                    if (controlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                }
                else
                {
                    if ((controlType == typeof(NetCommonClasses.MACcontrol)) ||
                        (controlType == typeof(NumericUpDown)) ||
                        (controlType == typeof(ComboBox)) ||
                        (controlType == typeof(TextBox)) ||
                        (controlType == typeof(CheckBox))
                       )
                    {
                        ctrl.Enabled = boEnable;
                    }
                }

            }

        }

        /// <summary>
        /// Same rule as EnableInTableLayoutControls, applied to a GroupBox's children.
        /// </summary>
        private void EnableInGroupBoxControls(GroupBox group, bool boEnable)
        {
            Type controlType;

            foreach (Control ctrl in group.Controls)
            {
                controlType = ctrl.GetType();

                if (controlType == typeof(GroupBox) || (controlType == typeof(TableLayoutPanel)))
                {
                    if (controlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                    if (controlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                }
                else
                {
                    if ((controlType == typeof(NetCommonClasses.MACcontrol)) ||
                        (controlType == typeof(NumericUpDown)) ||
                        (controlType == typeof(ComboBox)) ||
                        (controlType == typeof(TextBox)) ||
                        (controlType == typeof(CheckBox))
                       )
                    {
                        ctrl.Enabled = boEnable;
                    }
                }

            }

        }

        /// <summary>
        /// Starts the recursive walk at the form's top-level controls.
        /// </summary>
        private void EnableControls(bool boEnable)
        {
            Type controlType;

            foreach (Control ctrl in this.Controls)
            {
                controlType = ctrl.GetType();

                if (controlType == typeof(GroupBox) || (controlType == typeof(TableLayoutPanel)))
                {
                    if (controlType == typeof(GroupBox)) EnableInGroupBoxControls((GroupBox)ctrl, boEnable);
                    if (controlType == typeof(TableLayoutPanel)) EnableInTableLayoutControls((TableLayoutPanel)ctrl, boEnable);
                }
                else
                {
                    if ((controlType == typeof(NetCommonClasses.MACcontrol)) ||
                        (controlType == typeof(NumericUpDown)) ||
                        (controlType == typeof(ComboBox)) ||
                        (controlType == typeof(TextBox)) ||
                        (controlType == typeof(CheckBox))
                       )
                    {
                        ctrl.Enabled = boEnable;
                    }
                }
                    
            }

        }
        
        /// <summary>
        /// A title-bar close (SC_CLOSE) first goes through OnCancel so the save prompt appears. A
        /// Retry result set there is then blocked by OnFormClosing when the base close runs.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Constants.WM_SYSCOMMAND)
            { if (m.WParam.ToInt32() == Constants.SC_CLOSE) OnCancel(null, null);}
            
            base.WndProc(ref m);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Retry means the user wants to keep editing, so the real close raised by the
            // framework is cancelled.
            if (this.DialogResult == DialogResult.Retry) e.Cancel = true;  
        }

        /// <summary>
        /// GetValues writes into the caller's object before asking, so it holds the edits even
        /// after "No". Callers must rely on DialogResult. The Cancel button carries
        /// DialogResult.Cancel from the designer, so the early return still closes with Cancel.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            GetValues();
            if (!m_GooseCBVal.IsSelectAnyContact) return;
            if (m_SaveGooseCBVal != m_GooseCBVal)
            {
                switch (MessageBox.Show("Вы хотите сохранить изменения?",
                                       "Внимание!",
                                       MessageBoxButtons.YesNoCancel,
                                       MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        this.DialogResult = DialogResult.OK;
                        OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, false));
                        break;
                    case DialogResult.No:
                        this.DialogResult = DialogResult.Cancel;
                        OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, false));
                        break;
                    case DialogResult.Cancel:
                        // Retry keeps the dialog open through OnFormClosing.
                        this.DialogResult = DialogResult.Retry;
                        OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, true));
                        break;
                    default:
                        this.DialogResult = DialogResult.OK;
                        OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, false));
                        break;
                }
            }
            
        }

        /// <summary>
        /// The OK button has no designer DialogResult. Setting this.DialogResult on the modal form
        /// starts the close, and Retry makes OnFormClosing stop it.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            GetValues();
            // An unchanged, non-new object closes with Cancel, so the caller sees that nothing was
            // edited.
            if (m_SaveGooseCBVal != m_GooseCBVal || m_boNewData)
            {
                if (!m_GooseCBVal.IsSelectAnyContact)
                {
                    MessageBox.Show("В GOOSE-сообщении должен быть\nвыбран хотя бы один контакт!",
                                    "Внимание!",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.Retry;
                    OnFormClosing(this, new FormClosingEventArgs(CloseReason.UserClosing, true));
                    return;
                }
                
                this.DialogResult = DialogResult.OK;
            }
            else 
                this.DialogResult = DialogResult.Cancel;
            
            this.OnClosing(new System.ComponentModel.CancelEventArgs(false));
        }

        private void OnAllContactsIndexChanged(object sender, EventArgs e)
        {
            SetAllContacTypes(comboBoxContAll.SelectedIndex);
        }

        /// <summary>
        /// Stored 1-based to match the position numbers of the quality and UTC combos.
        /// </summary>
        private void comboBoxContSeqClick(object sender, EventArgs e)
        {
            m_nPredSeqComboPos = comboBoxContSeq.SelectedIndex + 1;
        }

        private void comboBoxContSeqChanged(object sender, EventArgs e)
        {
            // Choosing the same position again changes nothing, so no renumbering is needed.
            if (m_nPredSeqComboPos == (comboBoxContSeq.SelectedIndex + 1)) return;
            ReSetSeqCombos(0);
        }

        private void comboBoxQualitySeqClick(object sender, EventArgs e)
        {
            // Quality's index already equals its position, with 0 meaning "x".
            m_nPredSeqComboPos = comboBoxQualitySeq.SelectedIndex;
        }

        private void comboBoxQualitySeqChanged(object sender, EventArgs e)
        {
            if (m_nPredSeqComboPos == comboBoxQualitySeq.SelectedIndex) return;
            ReSetSeqCombos(1);
            // Runs after ReSetSeqCombos so the value box follows the final quality selection.
            UpDownQuality.Enabled = comboBoxQualitySeq.SelectedIndex > 0;
        }

        private void comboBoxUTCSeqClick(object sender, EventArgs e)
        {
            // Records UTC's position before the drop-down choice.
            m_nPredSeqComboPos = comboBoxUTCSeq.SelectedIndex;
        }

        private void comboBoxUTCSeqChanged(object sender, EventArgs e)
        {
            if (m_nPredSeqComboPos == comboBoxUTCSeq.SelectedIndex) return;
            ReSetSeqCombos(2);
        }
    }
}
