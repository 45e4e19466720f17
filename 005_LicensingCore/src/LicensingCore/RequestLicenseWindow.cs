/*
 * Read-only form that shows the product name, this machine's code and the address to send them to.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicensingCore
{
    public class RequestLicenseWindow : Form
    {
        string productName, mailID;

        private GroupBox groupBox1;
        private Label lbl_Product;
        private Label lbl_MachineCode;
        private Label lbl_MailID;
        private TextBox txt_Product;
        private TextBox txt_MachineCode;
        private TextBox txt_MailID;

        public RequestLicenseWindow(string productName, string mailID)
        {
            this.productName = productName;
            this.mailID = mailID;
            InitializeComponent();
            this.BackColor = Color.FromArgb(205, 224, 247);
            groupBox1.BackColor = Color.FromArgb(224, 236, 249);
        }

        /// <summary>
        /// Text boxes are filled on Load, after InitializeComponent has created them in the
        /// constructor.
        /// </summary>
        private void RequestLicenseWindow_Load(object sender, EventArgs e)
        {
            txt_Product.Text = productName;
            txt_MailID.Text = mailID;
            try
            {
                // If getting the machine code throws, "N/A" is shown instead and the form still
                // opens.
                txt_MachineCode.Text = DALTATRO_EData.GetDALTATROMachineCode();
            }
            catch (Exception)
            {
                txt_MachineCode.Text = "N/A";
            }
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_Product = new System.Windows.Forms.Label();
            this.lbl_MachineCode = new System.Windows.Forms.Label();
            this.lbl_MailID = new System.Windows.Forms.Label();
            this.txt_Product = new System.Windows.Forms.TextBox();
            this.txt_MachineCode = new System.Windows.Forms.TextBox();
            this.txt_MailID = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbl_Product);
            this.groupBox1.Controls.Add(this.lbl_MachineCode);
            this.groupBox1.Controls.Add(this.lbl_MailID);
            this.groupBox1.Controls.Add(this.txt_Product);
            this.groupBox1.Controls.Add(this.txt_MachineCode);
            this.groupBox1.Controls.Add(this.txt_MailID);
            this.groupBox1.Location = new System.Drawing.Point(2, 17);
            this.groupBox1.Size = new System.Drawing.Size(391, 214);
            this.groupBox1.Text = "Send these to request a license";
            // 
            // labels
            // 
            this.lbl_Product.AutoSize = true;
            this.lbl_Product.Location = new System.Drawing.Point(26, 44);
            this.lbl_Product.Text = "Product";
            this.lbl_MachineCode.AutoSize = true;
            this.lbl_MachineCode.Location = new System.Drawing.Point(26, 99);
            this.lbl_MachineCode.Text = "Machine Code";
            this.lbl_MailID.AutoSize = true;
            this.lbl_MailID.Location = new System.Drawing.Point(26, 154);
            this.lbl_MailID.Text = "Send To";
            // 
            // text boxes
            // 
            this.txt_Product.Location = new System.Drawing.Point(159, 44);
            this.txt_Product.ReadOnly = true;
            this.txt_Product.Size = new System.Drawing.Size(177, 25);
            this.txt_MachineCode.Location = new System.Drawing.Point(159, 99);
            this.txt_MachineCode.ReadOnly = true;
            this.txt_MachineCode.Size = new System.Drawing.Size(177, 25);
            this.txt_MailID.Location = new System.Drawing.Point(159, 154);
            this.txt_MailID.ReadOnly = true;
            this.txt_MailID.Size = new System.Drawing.Size(177, 25);
            // 
            // RequestLicenseWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 245);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Request License";
            this.Load += new System.EventHandler(this.RequestLicenseWindow_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
