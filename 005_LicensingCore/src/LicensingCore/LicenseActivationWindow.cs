/*
 * Form that reads a license key, passes the trimmed text to DALTATRO_EData.ProcessActivation and
 * shows the returned status under the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicensingCore
{
    public class LicenseActivationWindow : Form
    {
        string productName;

        private GroupBox groupBox1;
        private Label lbl_LicenseKey;
        private TextBox txt_LicenseKey;
        private Label lbl_Status;
        private Button btn_Activate;

        public LicenseActivationWindow(string productName, string mailID)
        {
            this.productName = productName;
            InitializeComponent();
            this.BackColor = Color.FromArgb(205, 224, 247);
            groupBox1.BackColor = Color.FromArgb(224, 236, 249);
        }

        private void btn_Activate_Click(object sender, EventArgs e)
        {
            DALTATROLicenseManager.ValidationStatus status;
            try
            {
                status = DALTATRO_EData.ProcessActivation(txt_LicenseKey.Text.Trim());
            }
            catch (Exception)
            {
                // Any exception from activation is reported as Invalid instead of escaping the
                // click handler.
                status = DALTATROLicenseManager.ValidationStatus.Invalid;
            }
            lbl_Status.Text = status.ToString();
            // Only Success sets DialogResult, which closes a modal form; other statuses leave it
            // open for another try.
            if (status == DALTATROLicenseManager.ValidationStatus.Success)
                this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_LicenseKey = new System.Windows.Forms.Label();
            this.txt_LicenseKey = new System.Windows.Forms.TextBox();
            this.lbl_Status = new System.Windows.Forms.Label();
            this.btn_Activate = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbl_LicenseKey);
            this.groupBox1.Controls.Add(this.txt_LicenseKey);
            this.groupBox1.Controls.Add(this.lbl_Status);
            this.groupBox1.Location = new System.Drawing.Point(2, 17);
            this.groupBox1.Size = new System.Drawing.Size(391, 184);
            this.groupBox1.Text = productName;
            // 
            // lbl_LicenseKey
            // 
            this.lbl_LicenseKey.AutoSize = true;
            this.lbl_LicenseKey.Location = new System.Drawing.Point(26, 30);
            this.lbl_LicenseKey.Text = "License Key";
            // 
            // txt_LicenseKey
            // 
            this.txt_LicenseKey.Location = new System.Drawing.Point(26, 54);
            this.txt_LicenseKey.Multiline = true;
            this.txt_LicenseKey.Size = new System.Drawing.Size(340, 90);
            this.txt_LicenseKey.TabIndex = 0;
            // 
            // lbl_Status
            // 
            this.lbl_Status.AutoSize = true;
            this.lbl_Status.Location = new System.Drawing.Point(26, 152);
            // 
            // btn_Activate
            // 
            this.btn_Activate.Location = new System.Drawing.Point(120, 214);
            this.btn_Activate.Size = new System.Drawing.Size(156, 41);
            this.btn_Activate.TabIndex = 1;
            this.btn_Activate.Text = "Activate";
            this.btn_Activate.UseVisualStyleBackColor = true;
            this.btn_Activate.Click += new System.EventHandler(this.btn_Activate_Click);
            // 
            // LicenseActivationWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 268);
            this.Controls.Add(this.btn_Activate);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License Activation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
