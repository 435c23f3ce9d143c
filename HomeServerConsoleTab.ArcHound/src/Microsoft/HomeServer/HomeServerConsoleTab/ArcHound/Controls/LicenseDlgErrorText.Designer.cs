namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls
{
    partial class LicenseDlgErrorText
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public string GenericTitle { get { return lblGenericTitle.Text; } }

        public string VerifyInstallationID { get { return lblVerifyInstallationID.Text; } }

        public string StillHavingProblem { get { return lblStillHavingProblem.Text; } }

        public string LicensePreviouslyIssued { get { return lblLicensePreviouslyIssued.Text; } }

        public string OrderInProcess { get { return lblOrderInProcess.Text; } }

        public string LicensesExceeded { get { return lblLicensesExceeded.Text; } }

        public string UnknownError { get { return lblUnknownError.Text; } }

        public string ProblemWithLicensingServer { get { return lblProblemWithLicensingServer.Text; } }

        public string SuccessfullyLicensed { get { return lblSuccessfullyLicensed.Text; } }

        public string ErrorInID { get { return lblErrorInID.Text; } }

        public string RequestNewLicense { get { return lblRequestNewLicense.Text; } }

        public string ApplyNewLicense { get { return lblApplyNewLicense.Text; } }
        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDlgErrorText));
            this.lblGenericTitle = new System.Windows.Forms.Label();
            this.lblVerifyInstallationID = new System.Windows.Forms.Label();
            this.lblStillHavingProblem = new System.Windows.Forms.Label();
            this.lblLicensePreviouslyIssued = new System.Windows.Forms.Label();
            this.lblOrderInProcess = new System.Windows.Forms.Label();
            this.lblLicensesExceeded = new System.Windows.Forms.Label();
            this.lblUnknownError = new System.Windows.Forms.Label();
            this.lblProblemWithLicensingServer = new System.Windows.Forms.Label();
            this.lblSuccessfullyLicensed = new System.Windows.Forms.Label();
            this.lblErrorInID = new System.Windows.Forms.Label();
            this.lblRequestNewLicense = new System.Windows.Forms.Label();
            this.lblApplyNewLicense = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblGenericTitle
            // 
            resources.ApplyResources(this.lblGenericTitle, "lblGenericTitle");
            this.lblGenericTitle.Name = "lblGenericTitle";
            // 
            // lblVerifyInstallationID
            // 
            resources.ApplyResources(this.lblVerifyInstallationID, "lblVerifyInstallationID");
            this.lblVerifyInstallationID.Name = "lblVerifyInstallationID";
            // 
            // lblStillHavingProblem
            // 
            resources.ApplyResources(this.lblStillHavingProblem, "lblStillHavingProblem");
            this.lblStillHavingProblem.Name = "lblStillHavingProblem";
            // 
            // lblLicensePreviouslyIssued
            // 
            resources.ApplyResources(this.lblLicensePreviouslyIssued, "lblLicensePreviouslyIssued");
            this.lblLicensePreviouslyIssued.Name = "lblLicensePreviouslyIssued";
            // 
            // lblOrderInProcess
            // 
            resources.ApplyResources(this.lblOrderInProcess, "lblOrderInProcess");
            this.lblOrderInProcess.Name = "lblOrderInProcess";
            // 
            // lblLicensesExceeded
            // 
            resources.ApplyResources(this.lblLicensesExceeded, "lblLicensesExceeded");
            this.lblLicensesExceeded.Name = "lblLicensesExceeded";
            // 
            // lblUnknownError
            // 
            resources.ApplyResources(this.lblUnknownError, "lblUnknownError");
            this.lblUnknownError.Name = "lblUnknownError";
            // 
            // lblProblemWithLicensingServer
            // 
            resources.ApplyResources(this.lblProblemWithLicensingServer, "lblProblemWithLicensingServer");
            this.lblProblemWithLicensingServer.Name = "lblProblemWithLicensingServer";
            // 
            // lblSuccessfullyLicensed
            // 
            resources.ApplyResources(this.lblSuccessfullyLicensed, "lblSuccessfullyLicensed");
            this.lblSuccessfullyLicensed.Name = "lblSuccessfullyLicensed";
            // 
            // lblErrorInID
            // 
            resources.ApplyResources(this.lblErrorInID, "lblErrorInID");
            this.lblErrorInID.Name = "lblErrorInID";
            // 
            // lblRequestNewLicense
            // 
            resources.ApplyResources(this.lblRequestNewLicense, "lblRequestNewLicense");
            this.lblRequestNewLicense.Name = "lblRequestNewLicense";
            // 
            // lblApplyNewLicense
            // 
            resources.ApplyResources(this.lblApplyNewLicense, "lblApplyNewLicense");
            this.lblApplyNewLicense.Name = "lblApplyNewLicense";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.label1.Name = "label1";
            // 
            // LicenseDlgErrorText
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblApplyNewLicense);
            this.Controls.Add(this.lblRequestNewLicense);
            this.Controls.Add(this.lblErrorInID);
            this.Controls.Add(this.lblSuccessfullyLicensed);
            this.Controls.Add(this.lblProblemWithLicensingServer);
            this.Controls.Add(this.lblUnknownError);
            this.Controls.Add(this.lblLicensesExceeded);
            this.Controls.Add(this.lblOrderInProcess);
            this.Controls.Add(this.lblLicensePreviouslyIssued);
            this.Controls.Add(this.lblStillHavingProblem);
            this.Controls.Add(this.lblVerifyInstallationID);
            this.Controls.Add(this.lblGenericTitle);
            this.Name = "LicenseDlgErrorText";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblGenericTitle;
        private System.Windows.Forms.Label lblVerifyInstallationID;
        private System.Windows.Forms.Label lblStillHavingProblem;
        private System.Windows.Forms.Label lblLicensePreviouslyIssued;
        private System.Windows.Forms.Label lblOrderInProcess;
        private System.Windows.Forms.Label lblLicensesExceeded;
        private System.Windows.Forms.Label lblUnknownError;
        private System.Windows.Forms.Label lblProblemWithLicensingServer;
        private System.Windows.Forms.Label lblSuccessfullyLicensed;
        private System.Windows.Forms.Label lblErrorInID;
        private System.Windows.Forms.Label lblRequestNewLicense;
        private System.Windows.Forms.Label lblApplyNewLicense;
        private System.Windows.Forms.Label label1;
    }
}
