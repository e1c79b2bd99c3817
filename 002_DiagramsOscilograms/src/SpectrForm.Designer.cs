using System.Windows.Forms;
using System.ComponentModel;

namespace DiagramsOscilograms
{
    partial class SpectrForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDown StartNum;
        private NumericUpDown EndNum;
        private NumericUpDown StepNum;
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
            this.label3 = new System.Windows.Forms.Label();
            this.StartNum = new System.Windows.Forms.NumericUpDown();
            this.EndNum = new System.Windows.Forms.NumericUpDown();
            this.StepNum = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.StartNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepNum)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Начальная частота, Гц";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 44);
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Конечная частота, Гц";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 74);
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Шаг, Гц";
            // 
            // StartNum
            // 
            this.StartNum.DecimalPlaces = 1;
            this.StartNum.Location = new System.Drawing.Point(140, 12);
            this.StartNum.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.StartNum.Name = "StartNum";
            this.StartNum.Size = new System.Drawing.Size(90, 20);
            // 
            // EndNum
            // 
            this.EndNum.DecimalPlaces = 1;
            this.EndNum.Location = new System.Drawing.Point(140, 42);
            this.EndNum.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.EndNum.Name = "EndNum";
            this.EndNum.Size = new System.Drawing.Size(90, 20);
            // 
            // StepNum
            // 
            this.StepNum.Location = new System.Drawing.Point(140, 72);
            this.StepNum.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.StepNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.StepNum.Name = "StepNum";
            this.StepNum.Size = new System.Drawing.Size(90, 20);
            this.StepNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(140, 104);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 25);
            this.button1.Text = "Применить";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // SpectrForm
            // 
            this.ClientSize = new System.Drawing.Size(244, 140);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.StartNum);
            this.Controls.Add(this.EndNum);
            this.Controls.Add(this.StepNum);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SpectrForm";
            this.Text = "Настройка спектра";
            ((System.ComponentModel.ISupportInitialize)(this.StartNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepNum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
