/*
 * Asks the user for a starting contact number. The combo box offers MaxContNum consecutive numbers
 * beginning at StartContNum, and typed text is checked as it changes. On OK the parsed value is
 * written back to StartContNum, for the caller to read after the dialog closes with
 * DialogResult.OK. Cancel leaves StartContNum at the value passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NetCommonClasses;

namespace IECForm
{
    public class ContStartForm : Form
    {
        private ComboBox comboBoxStartContNum;
        private Button buttonOK;
        private Button buttonCancel;

        int startContNum;                       //Номер контакта
        int maxContNum;                         //Максимальное количество контактов
        
        /// <summary>
        /// With the default values the list runs from 9 to 72.
        /// </summary>
        public ContStartForm() : this(9, 64) { }

        private System.ComponentModel.IContainer components = null;

        public ContStartForm(int startNum, int maxNum)
        {
            // Both values must be set before FillComboBox, which reads them to build the list.
            this.StartContNum = startNum;
            this.MaxContNum = maxNum;
            this.InitializeComponent();

            FillComboBox();
        }

        public int StartContNum { get => startContNum; set => startContNum = value; }
        public int MaxContNum { get => maxContNum; set => maxContNum = value; }

        private void FillComboBox()
        {
            for (int i = 0; i < MaxContNum; i++)
            {
                this.comboBoxStartContNum.Items.Add(i + StartContNum);
            }
            // Selecting the first item sets the text to StartContNum, which also runs
            // OnTextChanged.
            this.comboBoxStartContNum.SelectedIndex = 0;
        }

        private void OnOK(object sender, EventArgs e)
        {
            try
            {
                StartContNum = int.Parse(this.comboBoxStartContNum.Text);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch (Exception)
            {
                // Text that cannot be parsed, including text cleared by OnTextChanged, keeps the
                // dialog open.
            }
        }

        private void OnCancel(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            uint numTemp;
            // Text that is not a number, is negative, or is above MaxContNum is cleared, so OnOK
            // cannot parse it.
            if (!uint.TryParse(this.comboBoxStartContNum.Text, out numTemp) || numTemp > MaxContNum)
                this.comboBoxStartContNum.Text = "";
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContStartForm));
            this.comboBoxStartContNum = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxStartContNum
            // 
            this.comboBoxStartContNum.FormattingEnabled = true;
            this.comboBoxStartContNum.Location = new System.Drawing.Point(94, 8);
            this.comboBoxStartContNum.Name = "comboBoxStartContNum";
            this.comboBoxStartContNum.Size = new System.Drawing.Size(77, 21);
            this.comboBoxStartContNum.TabIndex = 0;
            this.comboBoxStartContNum.TextChanged += OnTextChanged;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(54, 39);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += OnOK;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(135, 39);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += OnCancel;
            // 
            // ContStartForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(264, 74);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxStartContNum);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContStartForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Выберите начальный номер контакта";
            this.ResumeLayout(false);

        }
    }


}
