using System;
using System.Windows.Forms;

namespace Microsoft.DRARIRA.deployment
{
	static class Program
	{
		// The deployment list in its window, with the Import Computers wizard over it.
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "Deployment";
			Deployment_UserControl deployment_UserControl = new Deployment_UserControl();
			deployment_UserControl.Dock = DockStyle.Fill;
			form.Controls.Add(deployment_UserControl);
			Wizard_Form wizard_Form = new Wizard_Form(deployment_UserControl);
			form.Shown += delegate { wizard_Form.Show(form); };
			Application.Run(form);
		}
	}
}
