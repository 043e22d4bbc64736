/*
 * Writes a CommonFieldsAdminComp query as a "cFieldsAdminComp" element and reads it back. The
 * builder writes the scalar settings as attributes: the browse window as Unix times, the list
 * operators and the owner flags. It then writes child elements: one adCredentialList per stored
 * domain credential, an optional searchClients subtree, and one ownerList or ownerGroupList
 * element per value. The parser mirrors this: GetAttributeValues fills the scalar settings from
 * the element's attributes, and GetSubNodes reads the children until the closing cFieldsAdminComp
 * tag. It hands searchClients to SearchClients.ParseXML and rebuilds credentials through
 * InsertDomainCredentials.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DM2WebLib.Query_XML_Classes;

namespace DM2WebLib.Query_XML_Classes
{
    class CFieldsAdminCompXMLBuilder : dmQueryBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {

            // Matches only the exact runtime type CommonFieldsAdminComp.
            if (queryStructure.GetType().ToString() == typeof(CommonFieldsAdminComp).ToString())
            {
                return true;
            }
            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("cFieldsAdminComp");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            CommonFieldsAdminComp query = queryStructure as CommonFieldsAdminComp;
            if (query == null)
            {
                return false;
            }
            // Both ends of the browse window are written unconditionally as Unix times.
            // GetAttributeValues parses them back with ulong.TryParse and converts them with
            // Utilities.UnixTimeToDateTime.
            xmlw.WriteAttributeString("browseFromTime", Utilities.DateTimeToUnixTime(query.BrowseFromTime).ToString());
            xmlw.WriteAttributeString("browseToTime", Utilities.DateTimeToUnixTime(query.BrowseToTime).ToString());
            // An operator is written only when its matching list has at least one value, and the
            // enum is written as its integer value.
            if (query.OwnerList != null && query.OwnerList.Count > 0)
            {
                xmlw.WriteAttributeString("ownerListIntraOperator", ((int)query.OwnerListIntraOperator).ToString());
            }
            if (query.OwnerGroupList != null && query.OwnerGroupList.Count > 0)
            {
                xmlw.WriteAttributeString("ownerGroupListIntraOperator", ((int)query.OwnerGroupListIntraOperator).ToString());
                // The breakdown flag goes with the group list. When the group list is null or
                // empty, neither this flag nor the group operator is written, and the parser then
                // leaves OwnerGroupBreakdown unchanged.
                if (query.OwnerGroupBreakdown == true)
                {
                    xmlw.WriteAttributeString("ownerGroupBreakDown", "1");
                }
                else
                {
                    xmlw.WriteAttributeString("ownerGroupBreakDown", "0");
                }
            }
            //default is false
            if (query.SearchEmailOwners == true)
            {
                xmlw.WriteAttributeString("searchEmailOwners", "1");
            }
            else
            { 
                 xmlw.WriteAttributeString("searchEmailOwners", "0");
            }
            if (query.SearchFileOwners == true)
            {
                xmlw.WriteAttributeString("searchFileOwners", "1");
            }
            else
            {
                xmlw.WriteAttributeString("searchFileOwners", "0");
            }
            return true;
        }

        /// <summary>
        /// Child elements are written in a fixed order: credentials, then searchClients, then owner
        /// values, then owner group values.
        /// </summary>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            CommonFieldsAdminComp query = queryStructure as CommonFieldsAdminComp;
            if (query == null)
            {
                return false;
            }
            // Each credential map entry becomes one adCredentialList element. The map key and the
            // stored user name are joined with a backslash, so key "dom1" with user "svc" gives
            // "dom1\svc". That whole string is what the parser later passes to
            // InsertDomainCredentials as the user name.
            foreach (KeyValuePair<string, Credentials> e in query.CredentialMap)
            {
                xmlw.WriteStartElement("adCredentialList");
                xmlw.WriteAttributeString("adServerName", e.Value._adServerName);
                xmlw.WriteAttributeString("adServiceUserName", e.Key + "\\" + e.Value._adServiceUserName);
                xmlw.WriteAttributeString("adServicePassword", e.Value._adServicePassword);
                // bool.ToString writes "True" or "False". The parser first tries to read an
                // integer and then falls back to bool.Parse, so it reads this form as well as a
                // number.
                xmlw.WriteAttributeString("flags", e.Value._useSecureLDAP.ToString());
                xmlw.WriteEndElement();
            }
            // SearchClients is found by its type-name key. Whether its absence throws depends on
            // CommonFieldsAdminComp.IsOptionalSubNode, and a failed child build throws
            // ApplicationException.
            SearchClients searchSubNode = query.GetNode(typeof(SearchClients).ToString()) as SearchClients;
            if (searchSubNode == null)
            {
                if (query.IsOptionalSubNode(typeof(SearchClients)) == false)
                {
                    throw (new InvalidOperationException("Node information not right"));
                }
            }
            else
            {
                if (searchSubNode.BuildChainedXML(ref xmlw) == false)
                {
                    throw (new ApplicationException("Unable to build XML for child nodes"));
                }
            }
            // Each owner gets its own element with the value in a val attribute, so owners "a" and
            // "b" give two ownerList elements.
            if (query.OwnerList != null && query.OwnerList.Count > 0)
            {
                foreach (string e in query.OwnerList)
                {
                    xmlw.WriteStartElement("ownerList");
                    xmlw.WriteAttributeString("val", e);
                    xmlw.WriteEndElement();
                }
            }
            if (query.OwnerGroupList != null && query.OwnerGroupList.Count > 0)
            {
                foreach (string e in query.OwnerGroupList)
                {
                    xmlw.WriteStartElement("ownerGroupList");
                    xmlw.WriteAttributeString("val", e);
                    xmlw.WriteEndElement();
                }

            }

            return true;
        }
    }
    class CFieldsAdminCompXMLParser : dmQueryBaseXMLParser
    {

        /// <summary>
        /// The element name is matched without regard to case.
        /// </summary>
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            if (xmlr.Name.Equals("cFieldsAdminComp", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }
            return true;
 
        }

        /// <summary>
        /// Reads forward until the closing cFieldsAdminComp tag, which returns true. An opening tag
        /// of the same name inside the element returns false, and so does a searchClients subtree
        /// that fails to parse. Unknown elements are passed over, and running out of input returns
        /// true.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            CommonFieldsAdminComp query = objInstance as CommonFieldsAdminComp;
            if (query == null)
            {
                return false;
            }
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "cFieldsAdminComp":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                        {
                            return true;
                        }
                        return false;
                    case "ownerList":
                        // The first attribute is taken as the value whatever its name, so the
                        // "val" name written by the builder is not checked. Empty values are
                        // dropped.
                        if (xmlr.MoveToFirstAttribute() == true && xmlr.Value.Length > 0)
                        {
                            query.OwnerList.Add(xmlr.Value);
                        }
                        break;
                    case "ownerGroupList":
                        if (xmlr.MoveToFirstAttribute() == true && xmlr.Value.Length > 0)
                        {
                            query.OwnerGroupList.Add(xmlr.Value);
                        }
                        break;
                    case "searchClients":
                        SearchClients searchClientsSubNode = new SearchClients();
                        if (searchClientsSubNode.ParseXML(ref xmlr) == true)
                        {
                            query.AddQueryStructure(searchClientsSubNode);
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // Attributes may come in any order and are collected into locals first. A
                    // credential is inserted only if the user name, password and server name are
                    // all non-empty, so an element that lacks any of them adds nothing. flags is
                    // optional and defaults to false.
                    case "adCredentialList":
                        string serviceUserName = "";
                        string servicePassword = "";
                        string serverName = "";
                        bool adLdapSecureFlag = false;
                        while (xmlr.MoveToNextAttribute())
                        {
                            switch (xmlr.Name)
                            {
                                case "adServiceUserName":
                                    serviceUserName = xmlr.Value;
                                    break;
                                case "adServicePassword":
                                    servicePassword = xmlr.Value;
                                    break;
                                case "adServerName":
                                    serverName = xmlr.Value;
                                    break;
                                case "flags":
                                    // A number above zero means secure LDAP, and zero or a
                                    // negative number means not secure. A value that is not a
                                    // number goes to bool.Parse, which accepts "True" or "False"
                                    // in any case and throws FormatException for anything else.
                                    int adSecureConfig = -1;
                                    if (int.TryParse(xmlr.Value,out adSecureConfig) == true)
                                    {
                                        if (adSecureConfig > 0)
                                        {
                                            adLdapSecureFlag = true;
                                        }
                                    }
                                    else
                                    {
                                        adLdapSecureFlag = bool.Parse(xmlr.Value);
                                    }
                                    break;
                            }
                        }
                        if (serviceUserName.Length > 0 && servicePassword.Length > 0 && serverName.Length > 0)
                        {
                            query.InsertDomainCredentials(serviceUserName, servicePassword, serverName, adLdapSecureFlag);
                            serviceUserName = "";
                            servicePassword = "";
                            serverName = "";
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            CommonFieldsAdminComp query = objInstance as CommonFieldsAdminComp;
            if (query == null)
            {
                return false;
            }
            // Attributes are read by name in any order. Missing, empty or unparsable values leave
            // the existing property unchanged.
            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    case "browseFromTime":
                        if (xmlr.Value.Length > 0)
                        {
                            ulong browseTime = 0;
                            // Values that do not parse as an unsigned integer, such as "-5" or
                            // "abc", are ignored.
                            if (ulong.TryParse(xmlr.Value, out browseTime) == true)
                            {
                                query.BrowseFromTime = Utilities.UnixTimeToDateTime(browseTime);
                            }
                        }
                        break;
                    case "browseToTime":
                        if (xmlr.Value.Length > 0)
                        {
                            ulong browseTime = 0;
                            if (ulong.TryParse(xmlr.Value, out browseTime) == true)
                            {
                                query.BrowseToTime = Utilities.UnixTimeToDateTime(browseTime);
                            }
                        }
                        break;
                    case "ownerListIntraOperator":
                        int value = 0;
                        // Any integer is cast to IntraFieldRelationOperator, including one with no
                        // named member, because C# does not range-check enum casts.
                        if (int.TryParse(xmlr.Value, out value) == true)
                        {
                            query.OwnerListIntraOperator = (IntraFieldRelationOperator)value;
                        }
                        break;
                    case "ownerGroupListIntraOperator":
                        value = 0;
                        if (int.TryParse(xmlr.Value, out value) == true)
                        {
                            query.OwnerGroupListIntraOperator = (IntraFieldRelationOperator)value;
                        }
                        break;
                    case "ownerGroupBreakDown":
                        // Only the exact strings "1" and "0" change the flag, so "true" or "yes"
                        // leaves it as it was. The same rule applies to the two owner-search flags
                        // below.
                        if (xmlr.Value.Equals("1", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.OwnerGroupBreakdown = true;
                        }
                        else if (xmlr.Value.Equals("0", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.OwnerGroupBreakdown = false;
                        }
                        break;
                    case "searchFileOwners":
                        if (xmlr.Value.Equals("1", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.SearchFileOwners = true;
                        }
                        else if (xmlr.Value.Equals("0", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.SearchFileOwners = false;
                        }
                        break;
                    case "searchEmailOwners":
                        if (xmlr.Value.Equals("1", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.SearchEmailOwners = true;
                        }
                        else if (xmlr.Value.Equals("0", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            query.SearchEmailOwners = false;
                        }
                        break;
                }
            }
            return true;

        }
    }
}
