/*
 * Edits a packet filter in a dialog. The FilterValue setter copies a FilterStruct into the text
 * boxes and the three-state Test check box. The OK handler parses the controls back into a new
 * FilterStruct and closes the dialog. A parse error shows a message and keeps both the stored
 * value and the dialog.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace GooseView
{
    public partial class FilterForm : Form
    {
        /// <summary>
        /// Поля фильтра; null или пустая строка - поле не проверяется
        /// </summary>
        public struct FilterStruct
        {
            public PhysicalAddress Source;
            public PhysicalAddress Destination;
            public UInt16? APPID;
            public string GoCBRef;
            public string datSet;
            public string GoID;
            public bool? Test;
        }

        /// <summary>
        /// Strings start empty, not null, so FilterValue read before any OK click has every field
        /// unchecked.
        /// </summary>
        FilterStruct _filtervalue = new FilterStruct { GoCBRef = "", datSet = "", GoID = "" };

        public FilterStruct FilterValue
        {
            get { return _filtervalue; }
            set
            {
                _filtervalue = value;
                SourceTextBox.Text = value.Source == null ? "" : value.Source.ToString();
                DestinationTextBox.Text = value.Destination == null ? "" : value.Destination.ToString();
                APPIDTextBox.Text = value.APPID == null ? "" : value.APPID.ToString();
                GoCBRefTextBox.Text = value.GoCBRef;
                datSetTextBox.Text = value.datSet;
                GoIDTextBox.Text = value.GoID;
                // Indeterminate stands for a null Test, so the flag is ignored; Checked and
                // Unchecked map to true and false.
                TestCheckBox.CheckState = value.Test == null ? CheckState.Indeterminate : (value.Test == true ? CheckState.Checked : CheckState.Unchecked);
            }
        }

        public FilterForm()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The struct is stored only after every parse succeeds, so a failed OK keeps the
                // previous value. Colons become dashes and letters upper case, so
                // aa:bb:cc:dd:ee:ff is parsed as AA-BB-CC-DD-EE-FF. APPID is decimal, and a value
                // outside 0..65535 throws.
                _filtervalue = new FilterStruct
                {
                    Source = SourceTextBox.Text.Trim().Length == 0 ? null : PhysicalAddress.Parse(SourceTextBox.Text.Trim().ToUpper().Replace(':', '-')),
                    Destination = DestinationTextBox.Text.Trim().Length == 0 ? null : PhysicalAddress.Parse(DestinationTextBox.Text.Trim().ToUpper().Replace(':', '-')),
                    APPID = APPIDTextBox.Text.Trim().Length == 0 ? null : UInt16.Parse(APPIDTextBox.Text.Trim()),
                    GoCBRef = GoCBRefTextBox.Text,
                    datSet = datSetTextBox.Text,
                    GoID = GoIDTextBox.Text,
                    Test = TestCheckBox.CheckState == CheckState.Indeterminate ? null : TestCheckBox.Checked
                };
                // The catch path never reaches this, so the dialog stays open for correction.
                DialogResult = DialogResult.OK;
            }
            catch (Exception err)
            {
                MessageBox.Show("Filter: " + err.Message);
            }
        }
    }
}
