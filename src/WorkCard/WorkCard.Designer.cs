namespace WorkCard
{
    partial class WorkCard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkCard));
            this.timerCheckVer = new System.Windows.Forms.Timer(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.btnComOpen = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comNo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.soft_path = new System.Windows.Forms.TextBox();
            this.btn_select = new System.Windows.Forms.Button();
            this.soft_size = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btn_upgrade = new System.Windows.Forms.Button();
            this.up_status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // timerCheckVer
            // 
            this.timerCheckVer.Enabled = true;
            this.timerCheckVer.Interval = 3000;
            this.timerCheckVer.Tick += new System.EventHandler(this.timerCheckVer_Tick);
            // 
            // serialPort1
            // 
            this.serialPort1.BaudRate = 115200;
            this.serialPort1.ReadBufferSize = 1024;
            this.serialPort1.ReadTimeout = 20;
            this.serialPort1.WriteBufferSize = 1024;
            this.serialPort1.WriteTimeout = 50;
            this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // btnComOpen
            // 
            this.btnComOpen.BackColor = System.Drawing.Color.Transparent;
            this.btnComOpen.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnComOpen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.btnComOpen.Location = new System.Drawing.Point(125, 13);
            this.btnComOpen.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnComOpen.Name = "btnComOpen";
            this.btnComOpen.Size = new System.Drawing.Size(52, 25);
            this.btnComOpen.TabIndex = 58;
            this.btnComOpen.Text = "打开";
            this.btnComOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnComOpen.UseVisualStyleBackColor = false;
            this.btnComOpen.Click += new System.EventHandler(this.btnComOpen_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(14, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 14);
            this.label1.TabIndex = 57;
            this.label1.Text = "串口:";
            // 
            // comNo
            // 
            this.comNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comNo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.comNo.FormattingEnabled = true;
            this.comNo.Location = new System.Drawing.Point(54, 14);
            this.comNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comNo.Name = "comNo";
            this.comNo.Size = new System.Drawing.Size(67, 22);
            this.comNo.TabIndex = 56;
            this.comNo.DropDown += new System.EventHandler(this.comNo_DropDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(78, 172);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 14);
            this.label2.TabIndex = 59;
            this.label2.Text = "工卡程序:";
            // 
            // soft_path
            // 
            this.soft_path.Location = new System.Drawing.Point(144, 169);
            this.soft_path.Name = "soft_path";
            this.soft_path.Size = new System.Drawing.Size(402, 22);
            this.soft_path.TabIndex = 60;
            // 
            // btn_select
            // 
            this.btn_select.Location = new System.Drawing.Point(552, 169);
            this.btn_select.Name = "btn_select";
            this.btn_select.Size = new System.Drawing.Size(39, 23);
            this.btn_select.TabIndex = 61;
            this.btn_select.Text = "...";
            this.btn_select.UseVisualStyleBackColor = true;
            this.btn_select.Click += new System.EventHandler(this.btn_select_Click);
            // 
            // soft_size
            // 
            this.soft_size.Font = new System.Drawing.Font("Tahoma", 9F);
            this.soft_size.Location = new System.Drawing.Point(261, 147);
            this.soft_size.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.soft_size.Name = "soft_size";
            this.soft_size.Size = new System.Drawing.Size(175, 14);
            this.soft_size.TabIndex = 62;
            this.soft_size.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(144, 204);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(402, 23);
            this.progressBar.TabIndex = 63;
            // 
            // btn_upgrade
            // 
            this.btn_upgrade.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_upgrade.Location = new System.Drawing.Point(292, 251);
            this.btn_upgrade.Name = "btn_upgrade";
            this.btn_upgrade.Size = new System.Drawing.Size(107, 38);
            this.btn_upgrade.TabIndex = 64;
            this.btn_upgrade.Text = "升 级";
            this.btn_upgrade.UseVisualStyleBackColor = true;
            this.btn_upgrade.Click += new System.EventHandler(this.btn_upgrade_Click);
            // 
            // up_status
            // 
            this.up_status.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.up_status.Location = new System.Drawing.Point(255, 99);
            this.up_status.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.up_status.Name = "up_status";
            this.up_status.Size = new System.Drawing.Size(175, 31);
            this.up_status.TabIndex = 65;
            this.up_status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WorkCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.up_status);
            this.Controls.Add(this.btn_upgrade);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.soft_size);
            this.Controls.Add(this.btn_select);
            this.Controls.Add(this.soft_path);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnComOpen);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comNo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(700, 400);
            this.MinimumSize = new System.Drawing.Size(700, 400);
            this.Name = "WorkCard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WorkCard_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timerCheckVer;
        System.IO.Ports.SerialPort serialPort1;
        public System.Windows.Forms.Button btnComOpen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox soft_path;
        private System.Windows.Forms.Button btn_select;
        private System.Windows.Forms.Label soft_size;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btn_upgrade;
        private System.Windows.Forms.Label up_status;
    }
}
