/*
 * Maps an AppTypeAdvanced query node to and from an "appTypeSpecific" XML element. The element has
 * no attributes of its own and holds at most one EMailsAdvanced ("eMail") child and one
 * FilesAdvanced ("files") child. AppTypeAdvanced supplies the validation rules and the factory
 * overrides that pair it with the builder and parser defined below. The builder writes the start
 * tag, asks each child that is present to emit its own XML (email before files) and then closes
 * the tag. The parser reads forward with the shared reader, hands each child element to a new
 * child object to parse, adds that child to the query and stops at the closing appTypeSpecific
 * tag.
 */
using System;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    public class AppTypeAdvanced : dmQueryBase
    {
        /// <summary>
        /// A newly constructed object is never null, so this factory always returns true with a
        /// fresh AppTypeAdvancedXMLBuilder.
        /// </summary>
        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new AppTypeAdvancedXMLBuilder();
            if (xmlbuilder != null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// As with the builder factory, the new parser object is not null, so this returns true.
        /// </summary>
        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new AppTypeAdvancedXMLParser();
            if (xmlParser != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Types are compared by the full name of the runtime type, so only these exact classes
        /// match, and a class derived from EMailsAdvanced would fall through to ignored. A nested
        /// AppTypeAdvanced is an error, the two known children are acceptable, and anything else is
        /// ignored.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            /* We do not have any child structure of our own, and our child object
             * shall perform the validation */
            if (queryStructure.GetType().ToString() == typeof(AppTypeAdvanced).ToString())
            {
                return ValidationReturnTypes.error;

            }
            else if (queryStructure.GetType().ToString() == typeof(EMailsAdvanced).ToString())
            {
                return ValidationReturnTypes.acceptable;

            }
            else if (queryStructure.GetType().ToString() == typeof(FilesAdvanced).ToString())
            {
                return ValidationReturnTypes.acceptable;

            }
            /* We simply ignore what is being given to us and add at the parent level*/
            return ValidationReturnTypes.ignored;
        }

        /// <summary>
        /// _nodeCollection is inherited from the base class. An element with neither an eMail child
        /// nor a files child therefore fails validation, even though the builder treats both
        /// children as optional.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            // The child level subnode did not exist at this level
           if (this._nodeCollection.Count <= 0)
           {
               return false;
           }
            return true;
        }

        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            /* Currently nothing implmented to support multiple nody types a tthis level
             * all children and their structures are self descriptive and not multiple
             * node types*/
            return false;
        }

        /// <summary>
        /// Both known children are optional, which is what lets PopulateSubNodes skip a missing one
        /// instead of throwing. Any other type, including one this class does not know, is reported
        /// as not optional.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            if (nodeType.ToString() == typeof(FilesAdvanced).ToString())
            {
                return true;
            }
            else if(nodeType.ToString() == typeof(EMailsAdvanced).ToString())
            {
                return true;
            }
            /* for all other elements we do not hold any valid objects and is not aware 
             * of their existance and their nature*/
            return false;
        }
    }
    class AppTypeAdvancedXMLBuilder : dmQueryBaseXMLBuilder
    {
        /// <summary>
        /// Accepts only an exact AppTypeAdvanced, compared by runtime type name, so subclasses are
        /// rejected.
        /// </summary>
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {

            if (queryStructure.GetType().ToString() == typeof(AppTypeAdvanced).ToString())
            {
                return true;
            }
            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("appTypeSpecific");
            return true;

        }


        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            /* The information is well encoded as attributes in the child nodes*/
            return true;
        }

        /// <summary>
        /// Children are looked up by their type-name key and written in a fixed order, eMail then
        /// files. A missing child is skipped when it is optional and raises
        /// InvalidOperationException otherwise. A child whose BuildChainedXML reports failure
        /// raises ApplicationException instead of making this method return false.
        /// </summary>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            AppTypeAdvanced query = queryStructure as AppTypeAdvanced;
            if (query == null)
            {
                return false;
            }
            EMailsAdvanced appTypeEmail = query.GetNode(typeof(EMailsAdvanced).ToString()) as EMailsAdvanced;
            if (appTypeEmail == null)
            {
                if (query.IsOptionalSubNode(typeof(EMailsAdvanced)) == false)
                {
                    throw (new InvalidOperationException("Mandatory SubNode is not present"));
                }
            }
            else
            {
                if (appTypeEmail.BuildChainedXML(ref xmlw) == false)
                {
                    throw (new ApplicationException("Building EmailSubnode failed"));
                }
            }
            FilesAdvanced appTypeFiles = query.GetNode(typeof(FilesAdvanced).ToString()) as FilesAdvanced;
            if (appTypeFiles == null)
            {
                if (query.IsOptionalSubNode(typeof(FilesAdvanced)) == false)
                {
                    throw (new InvalidOperationException("Mandatory SubNode is not present"));
                }
            }
            else
            {
                if (appTypeFiles.BuildChainedXML(ref xmlw) == false)
                {
                    throw (new ApplicationException("Building FilesSubnode failed"));
                }
            }

            return true;

        }
    }
    class AppTypeAdvancedXMLParser : dmQueryBaseXMLParser
    {

        /// <summary>
        /// The element name is matched without regard to case, so "AppTypeSpecific" is accepted as
        /// well.
        /// </summary>
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            if (xmlr.Name.Equals("appTypeSpecific", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }
            return true;
 
        }

        /// <summary>
        /// Each known child element is parsed by its own class with the same reader, and any parse
        /// or add failure throws ApplicationException. Reaching the closing appTypeSpecific tag
        /// ends the method with true, while an opening appTypeSpecific tag inside the element
        /// returns false. Other element names are passed over, and running out of input also
        /// returns true.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            AppTypeAdvanced query = objInstance as AppTypeAdvanced;
            if (query == null)
            {
                return false;
            }
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "eMail":
                        EMailsAdvanced emailSubnode = new EMailsAdvanced();
                        if (emailSubnode.ParseXML(ref xmlr))
                        {
                            if (query.AddQueryStructure(emailSubnode) == false)
                            {
                                throw (new ApplicationException("Error adding the Query EMail Node in to the parent"));
                            }
                        }
                        else
                        {
                            throw (new ApplicationException("Error paring the Query EMail Node"));
                        }
                        break;
                    case "files":
                        FilesAdvanced filesSubnode = new FilesAdvanced();
                        if (filesSubnode.ParseXML(ref xmlr))
                        {
                            if (query.AddQueryStructure(filesSubnode) == false)
                            {
                                throw (new ApplicationException("Error adding the Query Files Node in to the parent"));
                            }
                        }
                        else
                        {
                            throw (new ApplicationException("Error paring the Query Files Node"));
                        }
                        break;
                    case "appTypeSpecific":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                }
            }
            return true;
        }
        /// <summary>
        /// The element carries no attributes of its own, so there is nothing to read here.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            return true;

        }
    }
}
