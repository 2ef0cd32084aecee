/*
 * The wizard's first page: a line of instructions, plus the handlers the wizard form calls when
 * this page is shown or its buttons are clicked. Next moves on to the directory tree page, reusing
 * the one the form already holds instead of building a new one.
 */
using System;
using System.Windows.Forms;

namespace Microsoft.DRARIRA.deployment
{
	public class WizardPage_ImportComputers_UserControl : System.Windows.Forms.UserControl, IWizardPage
	{
		private Label label_text;

		public WizardPage_ImportComputers_UserControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.label_text = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label_text
			// 
			this.label_text.Location = new System.Drawing.Point(0, 0);
			this.label_text.Name = "label_text";
			this.label_text.Size = new System.Drawing.Size(296, 60);
			this.label_text.TabIndex = 0;
			this.label_text.Text = "Click Next to choose the Active Directory container whose computers are added to the deployment list.";
			// 
			// WizardPage_ImportComputers_UserControl
			// 
			this.Controls.Add(this.label_text);
			this.Name = "WizardPage_ImportComputers_UserControl";
			this.Size = new System.Drawing.Size(296, 360);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs on each change_page to this page; Back is disabled since nothing comes before it.
		/// </summary>
		public void wizard_page_activated()
		{
			((Wizard_Form)this.ParentForm).label_title.Text = "Import Computers";
			((Wizard_Form)this.ParentForm).label_subtitle.Text = "From Active Directory";
			((Wizard_Form)this.ParentForm).button_back.Enabled = false;
			((Wizard_Form)this.ParentForm).button_next.Enabled = true;
			((Wizard_Form)this.ParentForm).button_next.Text = "Next >";
		}

		public void wizard_next_clicked()
		{
			Control c = ((Wizard_Form)this.ParentForm).get_page("WizardPage_AdTree_UserControl");
			if (c == null)
				c = new WizardPage_AdTree_UserControl();
			((Wizard_Form)this.ParentForm).change_page(c, "WizardPage_AdTree_UserControl");
		}

		/// <summary>
		/// Nothing to do: Back is disabled while this page is shown.
		/// </summary>
		public void wizard_back_clicked()
		{
		}
	}
}
