using System.Windows.Forms;
using System.ComponentModel;

namespace DiagramsOscilograms
{
    partial class f_ComtradeRange
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private NumericUpDown StartNum;
        private NumericUpDown EndNum;
        private Button button1;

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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.StartNum = new System.Windows.Forms.NumericUpDown();
            this.EndNum = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.StartNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndNum)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "Начало";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 44);
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Конец";
            // 
            // StartNum
            // 
            this.StartNum.DecimalPlaces = 4;
            this.StartNum.Location = new System.Drawing.Point(120, 12);
            this.StartNum.Name = "StartNum";
            this.StartNum.Size = new System.Drawing.Size(110, 20);
            // 
            // EndNum
            // 
            this.EndNum.DecimalPlaces = 4;
            this.EndNum.Location = new System.Drawing.Point(120, 42);
            this.EndNum.Name = "EndNum";
            this.EndNum.Size = new System.Drawing.Size(110, 20);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(120, 74);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(110, 25);
            this.button1.Text = "Экспорт";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // f_ComtradeRange
            // 
            this.ClientSize = new System.Drawing.Size(244, 110);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.StartNum);
            this.Controls.Add(this.EndNum);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "f_ComtradeRange";
            this.Text = "Экспорт в COMTRADE";
            ((System.ComponentModel.ISupportInitialize)(this.StartNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndNum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
