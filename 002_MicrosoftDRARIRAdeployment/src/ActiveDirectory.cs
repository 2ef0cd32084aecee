using System;
using System.Collections;
using System.DirectoryServices;

namespace Microsoft.DRARIRA.deployment
{
	// Scans Active Directory on a pool thread and publishes each result to its subscriber.
	public class ActiveDirectory : IClientsPublisher
	{
		public event EventHandler<ClientEventArgs> OnClientChange;

		public ActiveDirectory(EventHandler<ClientEventArgs> handler)
		{
			OnClientChange += handler;
		}

		public void ClientChanged(ClientEventArgs e)
		{
			if (OnClientChange != null)
			{
				OnClientChange(this, e);
			}
		}

		// The root placeholder has an empty path: it binds the domain without a server name.
		private DirectoryEntry bind(Client client)
		{
			return client.path == "" ? new DirectoryEntry() : new DirectoryEntry(client.path);
		}

		// An entry named "ou=Sales" gives the name "Sales" and the type "OU".
		private void describe(Client client, DirectoryEntry entry)
		{
			string[] rdn = entry.Name.Split(new char[] {'='}, 2);
			client.type = rdn[0].ToUpper();
			client.name = rdn[1];
			client.path = entry.Path;
		}

		// Fills the client's children with the OUs, containers and computers one level below it.
		public void scanOneLevel(object state)
		{
			Client client = (Client)state;
			client.children = new ArrayList();
			try
			{
				DirectoryEntry entry = bind(client);
				if (client.path == "")
				{
					describe(client, entry);
				}
				foreach (DirectoryEntry child in entry.Children)
				{
					if (child.SchemaClassName == "organizationalUnit" || child.SchemaClassName == "container" || child.SchemaClassName == "computer")
					{
						Client childClient = new Client(client.children.Count + 1, "");
						describe(childClient, child);
						client.children.Add(childClient);
					}
				}
				client.children.Sort(new ClientSorter());
			}
			catch (Exception e)
			{
				client.exception = e;
			}
			ClientChanged(new ClientEventArgs(client));
		}

		// Publishes each computer found at any depth below the client.
		public void scanRecursive(object state)
		{
			try
			{
				DirectorySearcher searcher = new DirectorySearcher(bind((Client)state), "(objectClass=computer)");
				searcher.SearchScope = SearchScope.Subtree;
				int id = 0;
				foreach (SearchResult result in searcher.FindAll())
				{
					Client computer = new Client(++id, "");
					describe(computer, result.GetDirectoryEntry());
					ClientChanged(new ClientEventArgs(computer));
				}
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}
	}
}
