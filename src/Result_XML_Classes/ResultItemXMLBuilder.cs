/*
 * Writes a ResultItem as a resultItem XML element for the result XML builder chain.
 * CheckCorrectNodeType accepts only an exact ResultItem, StartThisNode and CloseThisNode open and
 * close the element, PopulateThisNode writes the item's fields as attributes, and PopulateSubNodes
 * asks the tags, app-specific and security child nodes to write themselves in that order. Unset
 * dates are written as 0, long teasers are cut to 1024 characters, and text fields pass through
 * Utilities.ConvertToValidXML before being written raw. ResultItemXMLParser reads the same
 * attribute names back.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    class ResultItemXMLBuilder : dmResultBaseXMLBuilder 
    {
        /// <summary>
        /// The comparison uses full type names, so a subclass of ResultItem is not accepted.
        /// </summary>
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            if (resultStructure.GetType().ToString() == typeof(ResultItem).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement( "resultItem");
            return true;
        }

        protected override bool CloseThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Returns false when the structure is not a ResultItem; otherwise every attribute listed
        /// here is written, with empty or zero values where data is absent, so the element always
        /// has the same set of attributes.
        /// </summary>
        protected override bool PopulateThisNode(ref System.Xml.XmlTextWriter xmlw , IdmResultSetBase resultStructure)
        {
            ResultItem parentInformation;

            parentInformation = resultStructure as ResultItem;

            if (parentInformation == null)
            {
                return false;
            }

            // WriteRaw bypasses the writer's escaping, so the attribute holds exactly what
            // ConvertToValidXML returns for filePath, fileName, folderPath and dynTeaser.
            xmlw.WriteStartAttribute("filePath");
            xmlw.WriteRaw(Utilities.ConvertToValidXML(parentInformation.FilePath));
            xmlw.WriteEndAttribute();

            xmlw.WriteStartAttribute("fileName");
            xmlw.WriteRaw(Utilities.ConvertToValidXML(parentInformation.FileName));
            xmlw.WriteEndAttribute();

            xmlw.WriteStartAttribute("folderPath");
            xmlw.WriteRaw(Utilities.ConvertToValidXML(parentInformation.FolderPath));
            xmlw.WriteEndAttribute();

            xmlw.WriteAttributeString("appType", parentInformation.AppType.ToString());
            xmlw.WriteAttributeString("appId", parentInformation.AppId.ToString());
            xmlw.WriteAttributeString("commcellNo", parentInformation.CommCellNo.ToString());
            xmlw.WriteAttributeString("clientId", parentInformation.ClientId.ToString());
            xmlw.WriteAttributeString("pushError", parentInformation.PushError);
            // The value written under sizeKB is the SizeinBytes property as stored; the parser
            // maps sizeKB back into the same property.
            xmlw.WriteAttributeString("sizeKB", parentInformation.SizeinBytes.ToString());
            xmlw.WriteAttributeString("documentId", parentInformation.ContentId);

            // A null MIME type is written as an empty attribute instead of omitting it.
            if (parentInformation.MIMEType != null)
            {
                xmlw.WriteAttributeString("MIMEType", parentInformation.MIMEType);
            }
            else
            {
                xmlw.WriteAttributeString("MIMEType", "");
            }

            // DateTime.MinValue marks an unset time and is written as "0"; any other value becomes
            // its Unix time from Utilities.DateTimeToUnixTime.
            if (parentInformation.ModifiedTime != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("modifiedTime", Utilities.DateTimeToUnixTime(parentInformation.ModifiedTime).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("modifiedTime", ((int)0).ToString());
            }

            xmlw.WriteAttributeString("jobId", parentInformation.JobId.ToString());
            xmlw.WriteAttributeString("ciJobId", parentInformation.CIJobId.ToString());

            if (parentInformation.BackupTime != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("backupTime", Utilities.DateTimeToUnixTime(parentInformation.BackupTime).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("backupTime", ((int)0).ToString());
            }

            xmlw.WriteAttributeString("aFileId", parentInformation.AFileId.ToString());
            xmlw.WriteAttributeString("aFileOffset", parentInformation.AFileOffset.ToString());
            xmlw.WriteAttributeString("aFileLength", parentInformation.AFileLength.ToString());
            xmlw.WriteStartAttribute("dynTeaser");

            // If the teaser is too long then we'll have issues with the web service stack, limit to 1024 chars
            if (parentInformation.DynTeaser != null && parentInformation.DynTeaser.Length > 1024)
            {
                // A teaser of 1500 characters is written as its first 1024 characters; one of 1024
                // or fewer, or null, goes through unchanged.
                xmlw.WriteRaw(Utilities.ConvertToValidXML(parentInformation.DynTeaser.Substring(0, 1024)));
            }
            else
            {
                xmlw.WriteRaw(Utilities.ConvertToValidXML(parentInformation.DynTeaser));
            }

            xmlw.WriteEndAttribute();

            xmlw.WriteAttributeString("rank", parentInformation.Rank.ToString());

            // Both null and empty URLs produce an empty viewsourceurl attribute.
            if (!string.IsNullOrEmpty(parentInformation.ViewSourceURL))
            {
                xmlw.WriteAttributeString("viewsourceurl", parentInformation.ViewSourceURL);
            }
            else
            {
                xmlw.WriteAttributeString("viewsourceurl", String.Empty);                
            }            

            return true;
        }

        /// <summary>
        /// Each child is looked up by its type name; a missing child throws
        /// InvalidOperationException unless ResultItem.IsOptionalSubNode marks it optional, and a
        /// child whose BuildChainedXML fails makes this method return false with the element left
        /// partly written.
        /// </summary>
        protected override bool PopulateSubNodes(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {
            ResultItem resultItem;
            
            resultItem = resultStructure as ResultItem;

            if (resultItem == null)
            {
                return false;
            }

            Tags tagsXml;
            AppTypeSpecific  appTypeSpecificXml;
            Security securityXml;

            
            // GetNode is keyed by the full type name string, so the lookup matches the key used
            // when the node was added.
            tagsXml = resultItem.GetNode(typeof(Tags).ToString()) as Tags;
             
            if (tagsXml == null)
            {
                if (resultItem.IsOptionalSubNode(typeof(Tags)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                if (tagsXml.BuildChainedXML(ref xmlw) == false)
                {
                    return false;
                }
            }

            appTypeSpecificXml = resultItem.GetNode(typeof(AppTypeSpecific).ToString()) as AppTypeSpecific;

            if (appTypeSpecificXml == null)
            {
                if (resultItem.IsOptionalSubNode(typeof(AppTypeSpecific)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                if (appTypeSpecificXml.BuildChainedXML(ref xmlw) == false)
                {
                    return false;
                }
            }


            securityXml = resultItem.GetNode(typeof(Security).ToString()) as Security;

            if (securityXml == null)
            {
                if (resultItem.IsOptionalSubNode(typeof(Security)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                if (securityXml.BuildChainedXML(ref xmlw) == false)
                {
                    return false;
                }
            }
            
            
            return true;
        }

    }
}
