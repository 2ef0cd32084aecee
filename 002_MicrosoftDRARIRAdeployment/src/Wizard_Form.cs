/*
 * A wizard window that shows one page at a time in a panel under a title and subtitle, with shared
 * Back and Next buttons. Each page is a Control implementing IWizardPage; change_page stores it by
 * name, swaps it into the panel and lets it set the labels and buttons, and the buttons forward
 * clicks to the current page. Pages reach the public labels, buttons and deployment list through
 * ParentForm.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.DRARIRA.deployment
{
	public class Wizard_Form : System.Windows.Forms.Form
	{
		public Label label_title;
		public Label label_subtitle;
		public Button button_back;
		public Button button_next;
		private Panel panel_page;

		public Deployment_UserControl deployment_UserControl;

		// The pages the wizard holds, by name; the shown one takes the Back and Next clicks.
		private Hashtable pages = new Hashtable();
		private IWizardPage current_page;

		public Wizard_Form(Deployment_UserControl _deployment_UserControl)
		{
			InitializeComponent();

			deployment_UserControl = _deployment_UserControl;
			change_page(new WizardPage_ImportComputers_UserControl(), "WizardPage_ImportComputers_UserControl");
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label_title = new System.Windows.Forms.Label();
			this.label_subtitle = new System.Windows.Forms.Label();
			this.panel_page = new System.Windows.Forms.Panel();
			this.button_back = new System.Windows.Forms.Button();
			this.button_next = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_title
			// 
			this.label_title.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.label_title.Location = new System.Drawing.Point(8, 8);
			this.label_title.Name = "label_title";
			this.label_title.Size = new System.Drawing.Size(296, 20);
			this.label_title.TabIndex = 0;
			// 
			// label_subtitle
			// 
			this.label_subtitle.Location = new System.Drawing.Point(8, 28);
			this.label_subtitle.Name = "label_subtitle";
			this.label_subtitle.Size = new System.Drawing.Size(296, 20);
			this.label_subtitle.TabIndex = 1;
			// 
			// panel_page
			// 
			this.panel_page.Location = new System.Drawing.Point(8, 52);
			this.panel_page.Name = "panel_page";
			this.panel_page.Size = new System.Drawing.Size(296, 360);
			this.panel_page.TabIndex = 2;
			// 
			// button_back
			// 
			this.button_back.Location = new System.Drawing.Point(148, 420);
			this.button_back.Name = "button_back";
			this.button_back.Size = new System.Drawing.Size(75, 23);
			this.button_back.TabIndex = 3;
			this.button_back.Text = "< Back";
			this.button_back.Click += new System.EventHandler(this.button_back_Click);
			// 
			// button_next
			// 
			this.button_next.Location = new System.Drawing.Point(229, 420);
			this.button_next.Name = "button_next";
			this.button_next.Size = new System.Drawing.Size(75, 23);
			this.button_next.TabIndex = 4;
			this.button_next.Text = "Next >";
			this.button_next.Click += new System.EventHandler(this.button_next_Click);
			// 
			// Wizard_Form
			// 
			this.ClientSize = new System.Drawing.Size(312, 452);
			this.Controls.Add(this.label_title);
			this.Controls.Add(this.label_subtitle);
			this.Controls.Add(this.panel_page);
			this.Controls.Add(this.button_back);
			this.Controls.Add(this.button_next);
			this.Name = "Wizard_Form";
			this.Text = "Import Computers";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns null for a name never passed to change_page; callers then create the page.
		/// </summary>
		public Control get_page(string name)
		{
			return (Control)pages[name];
		}

		/// <summary>
		/// Clearing the panel detaches the old page without disposing it, so get_page can return it
		/// later. The cast throws if the page is not an IWizardPage.
		/// </summary>
		public void change_page(Control page, string name)
		{
			pages[name] = page;
			panel_page.Controls.Clear();
			panel_page.Controls.Add(page);
			current_page = (IWizardPage)page;
			current_page.wizard_page_activated();
		}

		// Hides rather than disposes: level scans still running draw into the pages when they end.
		public void close()
		{
			this.Hide();
		}

		private void button_back_Click(object sender, EventArgs e)
		{
			current_page.wizard_back_clicked();
		}

		private void button_next_Click(object sender, EventArgs e)
		{
			current_page.wizard_next_clicked();
		}
	}
}
