/*
 * Shows a dialog announcing a newer version, with captions and download links for an installer and
 * a portable package that Update fills in. The constructor checks out the machine settings and the
 * FormClosed handler checks them back in, so the two calls bracket the form's lifetime. Clicking
 * either link passes that label's text to OpenLink, which launches only absolute http or https
 * addresses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using TeachMe.Application.Configuration;

namespace TeachMe.Application.Forms
{
    public class NewVersionForm : PseudoModalForm
    {
        /// <summary>
        /// Shared application root; its MachineSettings stay checked out from construction until
        /// the form closes.
        /// </summary>
        private readonly Root _root;
        private System.ComponentModel.IContainer components;
        private LinkLabel hpSetup;
        private Label txSetup;
        private Label txPortable;
        private LinkLabel hpPortable;
        private Label label3;
        private Button bClose;

        public NewVersionForm(Root root) 
        {
            _root = root;
            _root.MachineSettings.CheckOut();

            InitializeComponent();

            // Called after InitializeComponent, so the form's size and controls from the resources
            // are in place when it is locked to the machine settings.
            WindowProportions.Lock(this, _root.MachineSettings);
        }

        public void Update(OnlineVersion onlineVersion)
        {
            // Each resource string is a format whose {0} receives the version value; the link
            // labels then show the raw download addresses, which the click handlers read back.
            txSetup.Text = String.Format(Properties.Resources.TeachMeInstaller, onlineVersion.Value);
            txPortable.Text = String.Format(Properties.Resources.TeachMePortable, onlineVersion.Value);

            hpSetup.Text = onlineVersion.Setup;
            hpPortable.Text = onlineVersion.Portable;
        }

        #region Event Handlers

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            _root.MachineSettings.CheckIn();
        }

        private void OnSetupLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenLink(hpSetup.Text);
        }

        private void OnPortableLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenLink(hpPortable.Text);
        }

        private static void OpenLink(string link)
        {
            Uri uri;
            // Anything that is not an absolute http or https URI, such as a relative path or a
            // file: address, is ignored without any message.
            if (Uri.TryCreate(link, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        #endregion Event Handlers

        #region Windows

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            
            // components stays null when no container component was registered, hence the check.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewVersionForm));
            this.bClose = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.hpPortable = new System.Windows.Forms.LinkLabel();
            this.txPortable = new System.Windows.Forms.Label();
            this.txSetup = new System.Windows.Forms.Label();
            this.hpSetup = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // bClose
            // 
            resources.ApplyResources(this.bClose, "bClose");
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bClose.Name = "bClose";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Name = "label3";
            // 
            // hpPortable
            // 
            resources.ApplyResources(this.hpPortable, "hpPortable");
            this.hpPortable.Name = "hpPortable";
            this.hpPortable.TabStop = true;
            this.hpPortable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnPortableLinkClicked);
            // 
            // txPortable
            // 
            resources.ApplyResources(this.txPortable, "txPortable");
            this.txPortable.Name = "txPortable";
            // 
            // txSetup
            // 
            resources.ApplyResources(this.txSetup, "txSetup");
            this.txSetup.Name = "txSetup";
            // 
            // hpSetup
            // 
            resources.ApplyResources(this.hpSetup, "hpSetup");
            this.hpSetup.Name = "hpSetup";
            this.hpSetup.TabStop = true;
            this.hpSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSetupLinkClicked);
            // 
            // NewVersionForm
            // 
            this.AcceptButton = this.bClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.hpPortable);
            this.Controls.Add(this.txPortable);
            this.Controls.Add(this.txSetup);
            this.Controls.Add(this.hpSetup);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersionForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion        
    }

}
