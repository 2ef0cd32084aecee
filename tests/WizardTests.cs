/*
 * Shows the wizard in-process and clicks its buttons, pumping the message loop while pool-thread
 * scans post back, then checks tree nodes, the deployment list and the log. The tests expect a
 * domain named example holding Computers, Domain Controllers and a Sales OU, with East, SALES-PC1
 * and SALES-PC2 under Sales and EAST-PC1 under East.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DRARIRA.deployment;
using Xunit;

// Drives the real wizard under Xvfb against the directory stand-in (stubs/ldap/start.sh).
public class WizardTests
{
	/// <summary>
	/// Polls up to 2000 times at 10 ms, about 20 seconds, pumping messages each time so Invoke
	/// calls from scan threads can run; the final assert fails if done never became true.
	/// </summary>
	static void Wait(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	static string[] Texts(TreeNodeCollection nodes)
	{
		return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
	}

	static TreeView Browse(Wizard_Form wizard)
	{
		wizard.Show();
		// Next on the first page creates the tree page, whose root reads Scanning... until the
		// first scan reports.
		wizard.button_next.PerformClick();
		TreeView tree = ((WizardPage_AdTree_UserControl)wizard.get_page("WizardPage_AdTree_UserControl")).treeView;
		Assert.Equal("Scanning...", tree.Nodes[0].Text);
		return tree;
	}

	[Fact]
	public void Browse_shows_the_domain_one_level_ahead_and_preselects_Computers()
	{
		Wizard_Form wizard = new Wizard_Form(new Deployment_UserControl());
		TreeView tree = Browse(wizard);
		Wait(() => tree.SelectedNode != null);
		TreeNode root = tree.Nodes[0];
		Assert.Equal("example", root.Text);
		Assert.Equal(new[] {"Computers", "Domain Controllers", "Sales"}, Texts(root.Nodes));
		Assert.Equal(new[] {1, 2, 2}, root.Nodes.Cast<TreeNode>().Select(n => n.ImageIndex));
		Assert.Same(root.Nodes[0], tree.SelectedNode);
		Assert.True(wizard.button_next.Enabled);
		TreeNode sales = root.Nodes[2];
		// Sales fills before it is expanded, so the tree scans one level ahead of what is shown.
		Wait(() => sales.Nodes.Count == 3);
		Assert.Equal(new[] {"East", "SALES-PC1", "SALES-PC2"}, Texts(sales.Nodes));
		sales.Expand();
		Wait(() => sales.Nodes[0].Nodes.Count == 1);
		Assert.Equal("EAST-PC1", sales.Nodes[0].Nodes[0].Text);
		Assert.Empty(root.Nodes[0].Nodes);
		Assert.Empty(root.Nodes[1].Nodes);
		wizard.Dispose();
	}

	[Fact]
	public void Finish_imports_every_computer_below_the_selected_container()
	{
		Deployment_UserControl list = new Deployment_UserControl();
		// Creating the handle lets InvokeRequired route HandleClientListChange to this thread.
		list.CreateControl();
		Wizard_Form wizard = new Wizard_Form(list);
		TreeView tree = Browse(wizard);
		Wait(() => tree.SelectedNode != null);
		tree.SelectedNode = tree.Nodes[0].Nodes[2];
		wizard.button_next.PerformClick();
		Wait(() => list.listBox_clients.Items.Count >= 3);
		// A pause and one more pump let any duplicate computer arrive and fail the exact
		// comparison.
		Thread.Sleep(500);
		Application.DoEvents();
		// Sorted first, since the search returns computers in no fixed order.
		Assert.Equal(new[] {"EAST-PC1", "SALES-PC1", "SALES-PC2"}, list.listBox_clients.Items.Cast<string>().OrderBy(s => s));
		Assert.False(wizard.Visible);
	}

	[Fact]
	public void Back_shows_the_Import_Computers_page_the_wizard_holds()
	{
		Wizard_Form wizard = new Wizard_Form(new Deployment_UserControl());
		Control first = wizard.get_page("WizardPage_ImportComputers_UserControl");
		TreeView tree = Browse(wizard);
		wizard.button_back.PerformClick();
		Assert.NotNull(first.Parent);
		// The tree page has been detached from the panel, while the first page is back in it.
		Assert.Null(tree.Parent.Parent);
		Assert.Equal("Import Computers", wizard.label_title.Text);
		Assert.False(wizard.button_back.Enabled);
		wizard.Dispose();
	}

	[Fact]
	public void Unreachable_directory_shows_and_logs_the_error()
	{
		string log = Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Log.txt");
		File.Delete(log);
		int boxes = 0;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			// Message boxes block until closed, so a timer finds them by type name, counts and
			// closes them.
			foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
			{
				boxes++;
				box.Close();
			}
		};
		timer.Start();
		// Port 1 is expected to make the connection fail; finally clears it so later tests reach
		// the directory.
		AppDomain.CurrentDomain.SetData("System.DirectoryServices.DefaultLdapPort", "1");
		try
		{
			Wizard_Form wizard = new Wizard_Form(new Deployment_UserControl());
			TreeView tree = Browse(wizard);
			Wait(() => boxes > 0);
			Assert.Equal("Connect Error", tree.Nodes[0].Text);
			Assert.Contains("Connect Error", File.ReadAllText(log));
			tree.SelectedNode = tree.Nodes[0];
			// Selecting the error node must leave Next disabled.
			Assert.False(wizard.button_next.Enabled);
			wizard.Dispose();
		}
		finally
		{
			AppDomain.CurrentDomain.SetData("System.DirectoryServices.DefaultLdapPort", null);
			timer.Dispose();
		}
	}
}
