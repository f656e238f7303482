/*
 * Shows a borderless, topmost modal alert that reports a violation count. Show passes the work to
 * the active form's UI thread through Invoke, or runs it directly when no form is active.
 * ShowDialogSync builds the form, puts the count into the label, shows the form modally and
 * disposes it, and the link closes it with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrivacyGuard.Common.Forms
{
    public class CleanupAlertForm : System.Windows.Forms.Form
    {
        public delegate void ShowDialogSyncDelegate( int violations );

        private System.Windows.Forms.Label lbViolations;
        private System.Windows.Forms.LinkLabel lnkHideAlertDialog;
        private System.ComponentModel.Container components = null;

        public CleanupAlertForm()
        {
            InitializeComponent();
        }

        /// <summary> Clean up any resources being used.</summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CleanupAlertForm));
            this.lbViolations = new System.Windows.Forms.Label();
            this.lnkHideAlertDialog = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // lbViolations
            this.lbViolations.BackColor = System.Drawing.Color.Transparent;
            this.lbViolations.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lbViolations.ForeColor = System.Drawing.Color.Red;
            this.lbViolations.Location = new System.Drawing.Point(28, 96);
            this.lbViolations.Name = "쁿녲멽띸뉽ꥺ뵂\uA87Bꁿꅢꩭ镾鹡险镪蹱";
            this.lbViolations.Size = new System.Drawing.Size(344, 64);
            this.lbViolations.TabIndex = 0;
            this.lbViolations.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // lnkHideAlertDialog
            this.lnkHideAlertDialog.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkHideAlertDialog.BackColor = System.Drawing.Color.Transparent;
            this.lnkHideAlertDialog.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lnkHideAlertDialog.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkHideAlertDialog.LinkColor = System.Drawing.Color.White;
            this.lnkHideAlertDialog.Location = new System.Drawing.Point(142, 256);
            this.lnkHideAlertDialog.Name = "" + (Char)(55811) + (Char)(38975) + (Char)(53236) + (Char)(59475);
            this.lnkHideAlertDialog.Size = new System.Drawing.Size(116, 24);
            this.lnkHideAlertDialog.TabIndex = 3;
            this.lnkHideAlertDialog.TabStop = true;
            this.lnkHideAlertDialog.Text = "" + (Char)(20123) + (Char)(45617) + (Char)(56204) + (Char)(51735) + (Char)(8437) + (Char)(25727) + (Char)(56758) + (Char)(22591) + (Char)(50633) + (Char)(49940) + (Char)(55830) + (Char)(47313) + (Char)(46456);
            this.lnkHideAlertDialog.VisitedLinkColor = System.Drawing.Color.White;
            this.lnkHideAlertDialog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHideAlertDialog_LinkClicked);
            // CleanupAlertForm
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 16);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(394, 300);
            this.ControlBox = false;
            this.Controls.Add(this.lnkHideAlertDialog);
            this.Controls.Add(this.lbViolations);
            this.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "" + (Char)(27517);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion

        public int Violations
        {
            set
            {
                // The number fills the placeholder of the format string, and the property can only
                // be set.
                this.lbViolations.Text = String.Format ("" + (Char)(51818) + (Char)(45272) + (Char)(49989) + (Char)(8438) + (Char)(26598) + (Char)(34031) + (Char)(17709), value);
            }
        }

        public static void Show( int violations )
        {
			System.Windows.Forms.Form parentWindow = Form.ActiveForm;

            if( parentWindow == null )
            {
                ShowDialogSync( violations );
                return;
            }
            // Invoke runs ShowDialogSync on the thread that owns the active form and blocks the
            // caller until the dialog closes.
            parentWindow.Invoke( new ShowDialogSyncDelegate( ShowDialogSync ), new object[] { violations } );
        }

        public static void ShowDialogSync( int violations )
        {
			// A form shown with ShowDialog is only hidden when it closes, so this using block is
			// what disposes it.
			using (CleanupAlertForm alertForm = new CleanupAlertForm())
			{
				alertForm.Violations = violations;
				alertForm.ShowDialog();
			}
        }

        #region Event handlers

        private void lnkHideAlertDialog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
			this.DialogResult = DialogResult.OK;
            Close ();
        }

        #endregion
    }
}
