/*
 * Defines the shared data types for deployment. Client holds one computer's deployment state, and
 * its status setter keeps imageIndex equal to the status ordinal. ClientSorter orders clients by
 * name, ClientEventArgs carries a changed client through events, and the interfaces describe
 * change publishers, subscribers and wizard pages.
 */
using System;
using System.Collections;

namespace Microsoft.DRARIRA.deployment
{
	public enum WorkItemStatus
	{
		Completed,
		Queued,
		Executing,
		Aborted
	}

	public class WorkItem
	{
	}

	public class Client
	//Hold Information (Deployment Progress) about each computer returned from ActiveDirectory
	//The members are used extensively throughout the whole project. 
	{
		public string name = "";
		public string type = "";
		public string path = "";
		public statuses status_type {
	        get
	        {
				return _status_type;
	        }
	        set
	        {
				_status_type = value;
				// The image index follows the enum ordinal, so setting ok stores 2 and the icon
				// stays in step with the status.
				imageIndex = (int)_status_type;
			}
		}
		public string current_antivirus="";
		public string current_antivirus_name="";
		public string current_antivirus_location="";
		public string current_antivirus_uninstall_command="";
		public string status="";
		public string message="";
		public string details="";
		public object ui_object;
		public System.Collections.ArrayList children;
		public string ip = "";
		public WorkItem workItem;
		public Exception exception;
		public bool is_32Bit = false;
		/// <summary>
		/// The declaration order fixes the ordinals 0, 1 and 2 that the status_type setter copies
		/// into imageIndex.
		/// </summary>
		public enum statuses
		{
			searching,
			error,
			ok
		}
		private statuses _status_type;
		public bool ignore;
		public int id;
		public object tree_parent;
		public int imageIndex;

		public Client(int _id, string _name)
		{
			name = _name;
			id = _id;
		}
	}


	internal class ClientSorter : IComparer
	{
		public int Compare(Object pFirstObject, Object pObjectToCompare)
		{
			// Both arguments are cast to Client, so any other object in the list throws
			// InvalidCastException, and String.Compare sorts a null name before any string.
			return (String.Compare(((Client)pFirstObject).name, ((Client)pObjectToCompare).name));
		}

	}

	public class ClientEventArgs : EventArgs
	{
		public Client client ;
		public ClientEventArgs(Client _client)
		{
			client = _client;
		}
	}

	interface IClientsPublisher
	{
		event EventHandler<ClientEventArgs> OnClientChange;

		void ClientChanged (ClientEventArgs e);
	}

	interface IClientsSubscriber
	{
		void HandleClientChange (object sender, ClientEventArgs e);
	}

	interface IWizardPage
	{
		void wizard_page_activated();
		
		void wizard_next_clicked();
		
		void wizard_back_clicked();
	}
}
