/*
 * A WinForms dialog that shows the total days, remaining days and expiry date of a stored license
 * for one product, plus two data classes for license records. The constructor decodes the product
 * key to get the product name. On load, and again after the activation dialog closes,
 * ScrutinizeLicenseInfo reads an encoded JSON value from the current user's registry and fills the
 * read-only text boxes. The two buttons open modal dialogs that receive the same product name and
 * mail ID.
 */
using AssemblyLoading;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace LicensingCore
{
    public class LicenseInfoWindow : Form
    {
        /// <summary>
        /// This ProductName field hides the ProductName that Form inherits, so base.ProductName
        /// below means the inherited one.
        /// </summary>
        string ProductName, MailID;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label lbl_TotalDays;
        private Label lbl_RemainingDays;
        private Label lbl_ExpiryDate;
        private TextBox txt_ExpiryDate;
        private TextBox txt_Remainingdays;
        private TextBox txt_TotalDays;
        private Button btn_RequestLicense;
        private Button btn_Activate;

        public LicenseInfoWindow(string productKey, string mailID)
        {
            // Keeps only the text before the first UniqueSeperator in the decoded key. For
            // example, a decoded "X<sep>Y" gives "X". With no separator, the whole decoded string
            // is kept.
            string PName = DALTATRO_DData.GetDALTATROUnhashCode(productKey).Split(new string[] { DALTATRO_DData.UniqueSeperator }, StringSplitOptions.None)[0];
            this.ProductName = PName;
            MailID = mailID;
            InitializeComponent();
            // The colours are set after InitializeComponent because groupBox1 is null until it
            // runs.
            this.BackColor = Color.FromArgb(205, 224, 247);
            groupBox1.BackColor = Color.FromArgb(224, 236, 249);
        }

        private void btn_Activate_Click(object sender, EventArgs e)
        {
            LicenseActivationWindow laWindow = new LicenseActivationWindow(ProductName, MailID);
            laWindow.ShowDialog();
            // Re-reads the registry after the modal dialog closes, so a new activation shows at
            // once.
            ScrutinizeLicenseInfo();
        }

        private void LicenseInfoWindow_Load(object sender, EventArgs e)
        {
            ScrutinizeLicenseInfo();
        }

        /// <summary>
        /// Any exception is caught and ignored, so the boxes keep whatever text was set before the
        /// failure.
        /// </summary>
        public void ScrutinizeLicenseInfo()
        {
            try
            {
                // The value name is a hash of the seed, the decoded product name and the inherited
                // ProductName. A writer must use the same inputs for this lookup to find its
                // value.
                string reg_hash_code = DALTATRO_EData.GetDALTATROHashCode(DALTATRO_EData.LicenseSeed + ProductName + base.ProductName);

                Microsoft.Win32.RegistryKey regKeyApp = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StringDecryptor.GetString(64), true);
                if (regKeyApp == null)
                {
                    txt_TotalDays.Text = "N/A";
                    txt_Remainingdays.Text = "N/A";
                    txt_ExpiryDate.Text = "N/A";
                }
                else
                {
                    var regValue = regKeyApp.GetValue(reg_hash_code);
                    regKeyApp.Close();

                    // With no value, the method returns early and the boxes keep their current
                    // text, which is empty on first load.
                    if (regValue == null)
                        return;

                    LicenseModelData licenseModelData = JsonConvert.DeserializeObject<LicenseModelData>(DALTATRO_DData.GetDALTATROUnhashCode(regValue.ToString()));
                    System.DateTime expDate, gendate;
                    // If the stored product name differs, nothing is shown.
                    if (licenseModelData.ProductName == ProductName)
                    {
                        txt_TotalDays.Text = licenseModelData.TotalDays.ToString();
                        txt_ExpiryDate.Text = licenseModelData.ExpiryDateTime.ToString("d-MM-yyyy hh:mm:ss tt");

                        expDate = DALTATRO_EData.GetDateTime();
                        // A positive result means the current date is later than the expiry. Zero
                        // needs both DateTimes to have identical ticks.
                        int result = expDate.CompareTo(licenseModelData.ExpiryDateTime);
                        if (result > 0)
                            txt_Remainingdays.Text = "Expired";
                        else if (result == 0)
                            txt_Remainingdays.Text = "Expire on Today";
                        else if (result < 0)
                        {
                            // TimeSpan.Days counts whole days only. For example, 2 days and 23
                            // hours left shows "2".
                            gendate = licenseModelData.ExpiryDateTime;
                            // Get the time span between GIVEN == expdate
                            TimeSpan time_span = gendate.Subtract(expDate);

                            // Get the amount of time in days in the time span
                            txt_Remainingdays.Text = time_span.Days.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The dialog is modal, and the license info is not re-read after it closes.
        /// </summary>
        private void btn_RequestLicense_Click(object sender, EventArgs e)
        {
            RequestLicenseWindow rlWindow = new RequestLicenseWindow(ProductName, MailID);
            rlWindow.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the Load and button Click handlers, so it must run before the
        /// form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseInfoWindow));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txt_ExpiryDate = new System.Windows.Forms.TextBox();
            this.txt_Remainingdays = new System.Windows.Forms.TextBox();
            this.txt_TotalDays = new System.Windows.Forms.TextBox();
            this.lbl_ExpiryDate = new System.Windows.Forms.Label();
            this.lbl_RemainingDays = new System.Windows.Forms.Label();
            this.lbl_TotalDays = new System.Windows.Forms.Label();
            this.btn_RequestLicense = new System.Windows.Forms.Button();
            this.btn_Activate = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txt_ExpiryDate);
            this.groupBox1.Controls.Add(this.txt_Remainingdays);
            this.groupBox1.Controls.Add(this.txt_TotalDays);
            this.groupBox1.Controls.Add(this.lbl_ExpiryDate);
            this.groupBox1.Controls.Add(this.lbl_RemainingDays);
            this.groupBox1.Controls.Add(this.lbl_TotalDays);
            this.groupBox1.Font = new System.Drawing.Font(StringDecryptor.GetString(996), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.groupBox1.Location = new System.Drawing.Point(2, 17);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = StringDecryptor.GetString(956);
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(391, 214);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = StringDecryptor.GetString(1305);
            // 
            // txt_ExpiryDate
            // 
            this.txt_ExpiryDate.Location = new System.Drawing.Point(159, 154);
            this.txt_ExpiryDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_ExpiryDate.Name = StringDecryptor.GetString(1330);
            this.txt_ExpiryDate.ReadOnly = true;
            this.txt_ExpiryDate.Size = new System.Drawing.Size(177, 25);
            this.txt_ExpiryDate.TabIndex = 5;
            this.txt_ExpiryDate.TabStop = false;
            // 
            // txt_Remainingdays
            // 
            this.txt_Remainingdays.Location = new System.Drawing.Point(159, 99);
            this.txt_Remainingdays.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_Remainingdays.Name = StringDecryptor.GetString(1357);
            this.txt_Remainingdays.ReadOnly = true;
            this.txt_Remainingdays.Size = new System.Drawing.Size(177, 25);
            this.txt_Remainingdays.TabIndex = 4;
            this.txt_Remainingdays.TabStop = false;
            // 
            // txt_TotalDays
            // 
            this.txt_TotalDays.Location = new System.Drawing.Point(159, 44);
            this.txt_TotalDays.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_TotalDays.Name = StringDecryptor.GetString(1390);
            this.txt_TotalDays.ReadOnly = true;
            this.txt_TotalDays.Size = new System.Drawing.Size(177, 25);
            this.txt_TotalDays.TabIndex = 3;
            this.txt_TotalDays.TabStop = false;
            // 
            // lbl_ExpiryDate
            // 
            this.lbl_ExpiryDate.AutoSize = true;
            this.lbl_ExpiryDate.Location = new System.Drawing.Point(26, 154);
            this.lbl_ExpiryDate.Name = StringDecryptor.GetString(1415);
            this.lbl_ExpiryDate.Size = new System.Drawing.Size(74, 17);
            this.lbl_ExpiryDate.TabIndex = 2;
            this.lbl_ExpiryDate.Text = StringDecryptor.GetString(1442);
            // 
            // lbl_RemainingDays
            // 
            this.lbl_RemainingDays.AutoSize = true;
            this.lbl_RemainingDays.Location = new System.Drawing.Point(26, 99);
            this.lbl_RemainingDays.Name = StringDecryptor.GetString(1465);
            this.lbl_RemainingDays.Size = new System.Drawing.Size(101, 17);
            this.lbl_RemainingDays.TabIndex = 1;
            this.lbl_RemainingDays.Text = StringDecryptor.GetString(1498);
            // 
            // lbl_TotalDays
            // 
            this.lbl_TotalDays.AutoSize = true;
            this.lbl_TotalDays.Font = new System.Drawing.Font(StringDecryptor.GetString(996), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbl_TotalDays.Location = new System.Drawing.Point(26, 44);
            this.lbl_TotalDays.Name = StringDecryptor.GetString(1527);
            this.lbl_TotalDays.Size = new System.Drawing.Size(68, 17);
            this.lbl_TotalDays.TabIndex = 0;
            this.lbl_TotalDays.Text = StringDecryptor.GetString(1552);
            // 
            // btn_RequestLicense
            // 
            this.btn_RequestLicense.Font = new System.Drawing.Font(StringDecryptor.GetString(996), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btn_RequestLicense.Location = new System.Drawing.Point(40, 248);
            this.btn_RequestLicense.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_RequestLicense.Name = StringDecryptor.GetString(1573);
            this.btn_RequestLicense.Size = new System.Drawing.Size(136, 41);
            this.btn_RequestLicense.TabIndex = 1;
            this.btn_RequestLicense.Text = StringDecryptor.GetString(1608);
            this.btn_RequestLicense.UseVisualStyleBackColor = true;
            this.btn_RequestLicense.Click += new System.EventHandler(this.btn_RequestLicense_Click);
            // 
            // btn_Activate
            // 
            this.btn_Activate.Font = new System.Drawing.Font(StringDecryptor.GetString(996), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btn_Activate.Location = new System.Drawing.Point(205, 248);
            this.btn_Activate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_Activate.Name = StringDecryptor.GetString(1639);
            this.btn_Activate.Size = new System.Drawing.Size(156, 41);
            this.btn_Activate.TabIndex = 2;
            this.btn_Activate.Text = StringDecryptor.GetString(714);
            this.btn_Activate.UseVisualStyleBackColor = true;
            this.btn_Activate.Click += new System.EventHandler(this.btn_Activate_Click);
            // 
            // LicenseInfoWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 301);
            this.Controls.Add(this.btn_Activate);
            this.Controls.Add(this.btn_RequestLicense);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font(StringDecryptor.GetString(996), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = (System.Drawing.Icon)resources.GetObject(StringDecryptor.GetString(1172));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = StringDecryptor.GetString(1666);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringDecryptor.GetString(1701);
            this.Load += new System.EventHandler(this.LicenseInfoWindow_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// This is the shape of the decoded registry JSON. This file reads only ProductName, TotalDays
    /// and ExpiryDateTime.
    /// </summary>
    public class LicenseModelData
    {
        public string MacAddress { get; set; }
        public string LicenseName { get; set; }
        public string ProductName { get; set; }
        public string GeneratedDate { get; set; }
        public string TotalDays { get; set; }
        public string ActivatedDate { get; set; }
        public string ExpiryDate { get; set; }
        public DateTime GeneratedDateTime { get; set; }
        public DateTime ExpiryDateTime { get; set; }
        public DateTime LastAccessDate { get; set; }
    }

    /// <summary>
    /// Holds the MAC address, product key, product name and total days, all as strings.
    /// </summary>
    [Serializable]
    public class LicenseFileData
    {
        public string MacAddress { get; set; }
        public string ProductKey { get; set; }
        public string ProductName { get; set; }
        public string TotalDays { get; set; }
    }
}
