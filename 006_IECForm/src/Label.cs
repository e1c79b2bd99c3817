/*
 * Two WinForms controls that stretch to fill their layout cell and keep their enabled background
 * in colSave. They switch to a fixed gray while disabled and restore colSave when enabled again.
 * CheckBox1 is drawn as a flat button whose text is "X" while checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IECForm
{
    /// <summary>
    /// Label с заданием цвета при enabled = false
    /// </summary>
    public class Label1 : Label
    {
        /// <summary>
        /// Background restored when the label is enabled again; changing it takes effect at the
        /// next EnabledChanged.
        /// </summary>
        public Color colSave;

        Color cstDisabledColor = Color.Gray;

        /// <summary>
        /// Конструктор Label
        /// </summary>
        /// <param name="bcCol">Цвет заднего фона</param>
        /// <param name="text">Текст</param>
        public Label1(Color bcCol, string text = "")
        {
            this.Anchor = (((AnchorStyles.Top
              | AnchorStyles.Bottom)
              | AnchorStyles.Left)
              | AnchorStyles.Right);
            this.AutoSize = true;
            this.Margin = new Padding(0);
            this.TextAlign = ContentAlignment.MiddleCenter;
            this.Text = text;
            this.BackColor = bcCol;
            colSave = bcCol;
            this.EnabledChanged += new EventHandler(OnEnabledChanged);
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            Label btn = (Label)sender;
            btn.BackColor = btn.Enabled ? colSave : cstDisabledColor;
        }
    }


    /// <summary>
    /// CheckBox с заданием цвета при enabled = false
    /// </summary>
    public class CheckBox1 : CheckBox
    {
        public Color colSave;

        Color cstDisabledColor = Color.DarkGray;

        public CheckBox1()
        {
            this.Anchor = (((AnchorStyles.Top
              | AnchorStyles.Bottom)
              | AnchorStyles.Left)
              | AnchorStyles.Right);
            this.Appearance = Appearance.Button;
            this.BackColor = SystemColors.Desktop;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            // Setting CheckedBackColor to the same colour as BackColor makes checked and unchecked
            // boxes look alike, so only the X text shows the state.
            this.FlatAppearance.CheckedBackColor = SystemColors.Desktop;
            this.ForeColor = SystemColors.ControlText;
            this.Margin = new Padding(0);
            this.TextAlign = ContentAlignment.MiddleCenter;

            this.CheckedChanged += OnCheckedChanged;
            this.EnabledChanged += new EventHandler(OnEnabledChanged);

            // Saved after BackColor is set, so enabling the box again restores the Desktop colour.
            colSave = this.BackColor;

            //для устранения мерцания на выбранных CheckBoxes
            this.DoubleBuffered = true;
        }

        public CheckBox1(Color bcColor) : this()
        {
            // The parameterless constructor runs first, so colSave must be overwritten here;
            // otherwise enabling the box again would fall back to the Desktop colour.
            FlatAppearance.CheckedBackColor = BackColor = bcColor;
            colSave = bcColor;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            ((CheckBox)sender).Text = ((CheckBox)sender).Checked ? "X" : "";
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            CheckBox btn = (CheckBox)sender;
            // Unlike Label1, this also overrides CheckedBackColor, so a checked box turns gray as
            // well when disabled.
            btn.FlatAppearance.CheckedBackColor = btn.BackColor = btn.Enabled ? colSave : cstDisabledColor;
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            CheckBox btn = (CheckBox)sender;
            btn.BackColor = ControlPaint.Dark(colSave, 10);
        }

        
    }

}
