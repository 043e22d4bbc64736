/*
 * Holds end-user and admin search subclient lists and admin VM clients.
 */
using System.Collections.Generic;

namespace DM2WebLib.CustomGen
{
	public class SearchSubClientInfo
	{
		public List<string> EndUserSearchSubClients;
		public List<string> AdminSearchSubClients;
        public List<string> AdminSearchVmClients;
	}
}
