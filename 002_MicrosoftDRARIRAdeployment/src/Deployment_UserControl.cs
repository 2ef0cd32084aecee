using System;
using System.Windows.Forms;

namespace Microsoft.DRARIRA.deployment
{
	// The deployment list: the computers handed to it.
	public class Deployment_UserControl : System.Windows.Forms.UserControl
	{
		public ListBox listBox_clients;

		public Deployment_UserControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.listBox_clients = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// listBox_clients
			// 
			this.listBox_clients.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox_clients.Name = "listBox_clients";
			this.listBox_clients.TabIndex = 0;
			// 
			// Deployment_UserControl
			// 
			this.Controls.Add(this.listBox_clients);
			this.Name = "Deployment_UserControl";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);

		}
		#endregion

		// Called from the pool thread that scans the directory, so it hops to the UI thread first.
		public void HandleClientListChange(object sender, ClientEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler<ClientEventArgs>(HandleClientListChange), new object[] {sender, e});
				return;
			}
			listBox_clients.Items.Add(e.client.name);
		}
	}
}
