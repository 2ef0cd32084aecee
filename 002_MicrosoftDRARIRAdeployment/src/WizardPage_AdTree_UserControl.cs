using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Threading;

namespace Microsoft.DRARIRA.deployment
{
	public class WizardPage_AdTree_UserControl : System.Windows.Forms.UserControl, IWizardPage
	{
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;

		public TreeView treeView;
		ActiveDirectory activeDirectory;
		
		// Manage what org units (ou) that we dont want to expand in the tree. For example there is no need to expand the Computers containers because we dont want to import computers directly inside this container, and we cannot add a GPO to a CN container. 
		private System.Collections.ArrayList alExceptions = new System.Collections.ArrayList(2);

		private delegate void DrawClientCallback(Client client);
		
		public WizardPage_AdTree_UserControl()

		{
			InitializeComponent();

			alExceptions.Add("OU=Domain Controllers");
			alExceptions.Add("CN=Computers");
			alExceptions.Add("OU=Computers");

		}

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage_AdTree_UserControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.treeView = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "Computer.ico");
			// 
			// treeView
			// 
			this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.treeView.HideSelection = false;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList1;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = 1;
			this.treeView.Size = new System.Drawing.Size(296, 360);
			this.treeView.TabIndex = 0;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
			// 
			// WizardPage_AdTree_UserControl
			// 
			this.Controls.Add(this.treeView);
			this.Name = "WizardPage_AdTree_UserControl";
			this.Size = new System.Drawing.Size(296, 360);
			this.Load += new System.EventHandler(this.WizardPage_AdTree_UserControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		// This wrapper function checks to see whether or not the win control has been created yet. If not we wait until it's created then we call DrawClient
		private void CallDrawClient(Client client)
		{
			// scanOneLevel runs on a pool thread, so this handler is usually reached off the UI
			// thread and must hop back before touching the tree. Invoke blocks until DrawClient
			// finishes; while the control is disposing, the update is dropped.
			if(this.treeView.InvokeRequired)
			{
				DrawClientCallback d = new DrawClientCallback(DrawClient);
				if (this.Disposing == false)
				{
					this.Invoke(d, new object[]{client});
				}
				return;
			}
		    DrawClient(client);
		}

		//interface implementation
		public void HandleClientChange(object sender, ClientEventArgs e)

		{
			this.CallDrawClient(e.client);
		}
		
		// Event handler entry point. Scans the first level of OU's to find the tree parent node (must be the computers OU) and passes that on to ScanOneLevel.
		private void WizardPage_AdTree_UserControl_Load(object sender, EventArgs e)

		{
			// Add a node that will be used to represent the client activity, a progress indicator. New Computers get added to child nodes of this node.
			TreeNode tnode = this.treeView.Nodes.Add("Scanning...");
			// Placeholder root with id 0 and an empty name. Its ui_object is the "Scanning..."
			// node, so the scan result is drawn back onto that node.
			Client client = new Client(0, "");
			client.ui_object = tnode;

			activeDirectory = new ActiveDirectory(new EventHandler<ClientEventArgs>(this.HandleClientChange));
			
			// Query the AD, only scan the first level, no child nodes, that will occur when user expands the node. 
			ThreadPool.QueueUserWorkItem(new WaitCallback(activeDirectory.scanOneLevel), client);
		}

		//Draw the returned fully populated Client object graph, since we followed our strategy of direct UI injection 
		private void DrawClient(Client parentClient)

		{
			try
			{

				// ui_object must already be a TreeNode; every Client is given one before it is
				// queued for scanning.
				TreeNode treeNode = (TreeNode)parentClient.ui_object;

				// If there are issues finding this node, show the error text and raise the error
				if (parentClient.exception != null)
				{
					treeNode.Text = parentClient.exception.Message;
					// Rethrown so the catch below logs it and shows it. No children are added for
					// a failed scan.
					throw parentClient.exception;
				}

				TreeNode ChildTreeNode;
				// children must be non-null here; a null list throws into the catch below.
				foreach (Client childClient in parentClient.children)
				{
					// Creates the new node
					ChildTreeNode = new TreeNode();
					AttachClientToNode(childClient, ChildTreeNode);
					treeNode.Nodes.Add(ChildTreeNode);
				}

				// Only the root replaces its "Scanning..." text with its own name. Expanding it
				// fires AfterExpand, which starts the next level of scans.
				if (treeNode == this.treeView.Nodes[0])
				{
					// Draw the root node info, as in what path we're on.
					AttachClientToNode(parentClient, treeNode);
					treeNode.Expand();
				}

			}
			catch (Exception e)
			{
				Logger.Log(e);
				MessageBox.Show(e.ToString());
			}
		}


		// Attach a client to a node in the tree
		private void AttachClientToNode(Client client, TreeNode treeNode)

		// Draws one client entity to any treenode
		{
			treeNode.Text = client.name;
			treeNode.Tag = client;
			// Later scan results for this child find their node through this link.
			client.ui_object = treeNode;

			client.imageIndex = SetImageIndex(client.type);
			treeNode.ImageIndex = client.imageIndex;
			treeNode.SelectedImageIndex = client.imageIndex;
		}

		private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
			//Expand Existing AD nodes, so we have a full view of existing resources

		{
			foreach (TreeNode tnode in e.Node.Nodes)
			{
				// Loads one level ahead so child nodes show expand arrows. Each container is queried
				// once: its children list, set here, marks the scan as queued.
				if (((Client)tnode.Tag).children == null && !alExceptions.Contains(((Client)tnode.Tag).type + "=" + tnode.Text))
				{
					((Client)tnode.Tag).children = new ArrayList();
					// Query AD for Child OU and Computer account objects, to draw on tree.
					ThreadPool.QueueUserWorkItem(new WaitCallback(activeDirectory.scanOneLevel), tnode.Tag);
				}

				// Select the Computers OU for the user, as this is the location they want to import their computers into.
				if (this.treeView.SelectedNode == null && tnode.Text=="Computers" && tnode.ImageIndex==(int)Client.statuses.error)
				{
					this.treeView.SelectedNode = tnode;
				}

			}
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
			// Enables the Next or OK button on the wizard depending on whether we've selected a computers container.
		{
			// The root has no Tag until its scan is drawn. A node whose scan failed turns Next off.
			if (this.treeView.SelectedNode.Tag != null && ((Client)this.treeView.SelectedNode.Tag).exception==null)
			{
				((Wizard_Form)this.ParentForm).button_next.Enabled =true;
			}
			else
			{
				((Wizard_Form)this.ParentForm).button_next.Enabled =false;
			}
		}

		private int SetImageIndex(string objectType)
		{
			// Maps the naming prefix to an image slot. For example, "CN" gives 1, "OU" gives 2,
			// "DC" gives 3 (Computer.ico), and anything else gives 0.
			int retVal = (int)Client.statuses.searching;
			switch (objectType)
			{
				case "CN":
					retVal = (int)Client.statuses.error;
					break;
				case "OU":
					retVal = (int)Client.statuses.ok;
					break;
				case "DC":
					retVal = 3;
					break;
			}
			return retVal;
		}

		
		public void wizard_page_activated()
		{
			((Wizard_Form)this.ParentForm).label_title.Text = "Import Computers";
			((Wizard_Form)this.ParentForm).label_subtitle.Text = "";
			((Wizard_Form)this.ParentForm).button_back.Enabled = true;
			((Wizard_Form)this.ParentForm).button_next.Enabled = this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag != null && ((Client)this.treeView.SelectedNode.Tag).exception == null;
			((Wizard_Form)this.ParentForm).button_next.Text = "Finish";
		}
		
		public void wizard_next_clicked()
		{
			activeDirectory = new ActiveDirectory(new EventHandler<ClientEventArgs>(((Wizard_Form)this.ParentForm).deployment_UserControl.HandleClientListChange));
			// SelectedNode must be set, which the Finish button's enabling ensures. The scan keeps
			// running on the pool thread after the wizard closes.
			ThreadPool.QueueUserWorkItem(new WaitCallback(activeDirectory.scanRecursive), this.treeView.SelectedNode.Tag);
			((Wizard_Form)this.ParentForm).close();
		}
		
		public void wizard_back_clicked()
		{
			// Reuses the page the wizard still holds, so its state survives; it is created only if
			// none is found.
			Control c = ((Wizard_Form)this.ParentForm).get_page("WizardPage_ImportComputers_UserControl");
			if (c == null)
				c = new WizardPage_ImportComputers_UserControl();
			((Wizard_Form)this.ParentForm).change_page(c, "WizardPage_ImportComputers_UserControl");
		}
	}
}
