namespace DiagramsOscilograms
{
    partial class f_MainForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public OSC_Form OSC;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.OSC = new DiagramsOscilograms.OSC_Form();
            this.SuspendLayout();
            // 
            // OSC
            // 
            this.OSC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OSC.Location = new System.Drawing.Point(0, 0);
            this.OSC.Name = "OSC";
            this.OSC.TabIndex = 0;
            // 
            // f_MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.OSC);
            this.Name = "f_MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Осциллограммы";
            this.Load += new System.EventHandler(this.f_MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.f_MainForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
