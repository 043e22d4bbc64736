/*
 * Reads a resultItem element back into a ResultItem, mirroring ResultItemXMLBuilder.
 * GetAttributeValues walks the element's attributes and copies recognised ones into properties,
 * converting numbers and Unix times; empty or unparsable values leave the property unchanged.
 * GetSubNodes then reads forward through the element, hands appSpecific, security and tags
 * children to their own ParseXML on the same reader and attaches each to the item. It stops at the
 * resultItem end tag and throws if input ends first or a nested resultItem start tag appears.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace DM2WebLib.Result_XML_Classes
{
    class ResultItemXMLParser : dmResultBaseXMLParser 
    {
        /// <summary>
        /// The element name test is case-insensitive, while the switches below match names
        /// case-sensitively.
        /// </summary>
        protected override bool CheckCorrectNodeType(XmlTextReader  xmlr)
        {
            if (xmlr.Name.Equals("resultItem", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }

            return true;
        }
        

        /// <summary>
        /// Returns false when the instance is not a ResultItem or a child fails to parse; otherwise
        /// returns true only on reaching the resultItem end element.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader  xmlr, ref object  objInstance)
        {
            ResultItem parentObject;

            parentObject = objInstance as ResultItem;

            if (parentObject == null)
            {
                return false;
            }

            while (xmlr.Read())
            {
                // The child parsers share this reader, so the position after each ParseXML call is
                // where this loop resumes.
                switch (xmlr.Name)
                {
                    case "appSpecific":
                        {
                            AppTypeSpecific appTypeSpecificXml = new AppTypeSpecific();

                            if (appTypeSpecificXml.ParseXML(ref xmlr) == true)
                            {
                                // Add the AppTypeSpecific Node to the Parent
                                parentObject.AddResultStructure(appTypeSpecificXml);
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case "security":
                        {
                            Security securityXml = new Security();

                            if (securityXml.ParseXML(ref xmlr) == false)
                            {
                                return false;
                            }

                            // Add the Security Node to the Parent
                            parentObject.AddResultStructure(securityXml);
                            continue;
                        }
                    case "tags":
                        {
                            Tags tagsXml = new Tags();

                            if (tagsXml.ParseXML(ref xmlr) == false)
                            {
                                return false;
                            }

                            // Add the Tag Node to the Parent
                            parentObject.AddResultStructure(tagsXml);
                            continue;
                        }
                    // A start element named resultItem inside a resultItem is treated as malformed
                    // input and throws.
                    case "resultItem":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            else
                            {
                                throw new System.ApplicationException("Wrong XML Format, No end tag <\\resultItem> found");
                            }
                        }
                    // Text, whitespace and unrecognised elements are skipped.
                    default:
                        {
                            continue;
                        }
                }
            }

            // Reached only when the reader runs out of input before the closing resultItem tag.
            throw new System.ApplicationException("Error Parsing Query XML; No end tag for resultItem is present");
            
            
        }

        /// <summary>
        /// Each recognised attribute is copied only when its value is non-empty; unrecognised names
        /// are ignored, and the method returns false only when the instance is not a ResultItem.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader  xmlr , ref object  objInstance)
        {
            ResultItem parentObject;

            parentObject = objInstance as ResultItem;

            if (parentObject == null)
            {
                return false;
            }

            // Inside this loop break only leaves the switch, so the loop goes on to the next
            // attribute just as continue does.
            while (xmlr.MoveToNextAttribute())
            {                
                switch (xmlr.Name)
                {
                    case  "filePath" : 
                    {
                        if (xmlr.Value.Length > 0)
                        {
                            parentObject.FilePath = xmlr.Value;
                        }
                        break;
                    }
                    case "appType":
                      {
                          int appType;

                          if (xmlr.Value.Length > 0)
                          {
                              // When TryParse fails, for example on "abc" or on "3000000000" which
                              // overflows int, the property keeps its previous value.
                              if (int.TryParse(xmlr.Value, out appType) == true)
                              {
                                  parentObject.AppType = appType;
                              }
                          }
                          break;
                      }

                    case "appId":
                        {
                            int appId;

                          if (xmlr.Value.Length > 0)
                          {
                              if (int.TryParse(xmlr.Value, out appId) == true)
                              {
                                  parentObject.AppId = appId;
                              }
                          }
                          break;
                      }
                    case "commcellNo":
                          {
                              int commcellNo;

                              if (xmlr.Value.Length > 0)
                              {
                                  if (int.TryParse(xmlr.Value, out commcellNo) == true)
                                  {
                                    parentObject.CommCellNo = commcellNo;
                                  }
                              }
                              break;
                          }
                    case "clientId":
                          {
                              int clientId;

                              if (xmlr.Value.Length > 0)
                              {
                                  if (int.TryParse(xmlr.Value, out clientId) == true)
                                  {
                                      parentObject.ClientId = clientId;
                                  }
                              }
                              break;
                          }
                    case "pushError" :
                          {
                              if (xmlr.Value.Length > 0)
                              {
                                  parentObject.PushError = xmlr.Value;
                              }
                              break;
                          }
                    // The sizeKB attribute is parsed as long and stored unchanged in SizeinBytes.
                    case "sizeKB":
                          {
                              long sizeinKB;
                              
                              if (xmlr.Value.Length > 0)
                              {
                                  if (long.TryParse(xmlr.Value, out  sizeinKB) == true)
                                  {
                                      parentObject.SizeinBytes = sizeinKB;
                                  }
                              }
                              break;
                          }

                    // The value is read as an unsigned Unix time; a "0" written by the builder for
                    // an unset date goes through UnixTimeToDateTime like any other value rather
                    // than being mapped back to DateTime.MinValue.
                    case "modifiedTime":
                          {
                              ulong modifiedTime;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out modifiedTime) == true)
                                  {
                                      parentObject.ModifiedTime = Utilities.UnixTimeToDateTime(modifiedTime);
                                  }
                              }
                              break;
                          }

                    case "jobId":
                          {
                              ulong jobId;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out  jobId) == true)
                                  {
                                      parentObject.JobId = jobId;
                                  }
                              }
                              break;
                          }

                    case "ciJobId":
                          {
                              if (xmlr.Value.Length > 0)
                              {
                                  // Unlike the other numeric attributes this uses Parse, so a
                                  // non-numeric or negative value throws instead of being skipped.
                                  parentObject.CIJobId = ulong.Parse(xmlr.Value);
                              }
                              break;
                          }

                    case "backupTime":
                          {
                              ulong backupTime;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out backupTime) == true)
                                  {
                                      parentObject.BackupTime = Utilities.UnixTimeToDateTime(backupTime);
                                  }
                              }
                              break;
                          }

                    case "aFileId":
                          {
                              ulong aFileId;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out aFileId) == true)
                                  {
                                      parentObject.AFileId = aFileId;
                                  }
                              }
                              break;
                          }

                    case "aFileOffset":
                          {
                              ulong aFileOffset;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out  aFileOffset) == true)
                                  {
                                      parentObject.AFileOffset = aFileOffset;
                                  }
                              }
                              break;
                          }

                    case "aFileLength":
                          {
                              ulong aFileLength;
                              if (xmlr.Value.Length > 0)
                              {
                                  if (ulong.TryParse(xmlr.Value, out aFileLength) == true)
                                  {
                                      parentObject.AFileLength = aFileLength;
                                  }
                              }
                              break;
                          }

                    case "dynTeaser":
                          {
                              if (xmlr.Value.Length > 0)
                              {
                                  parentObject.DynTeaser = xmlr.Value;
                              }
                              break;
                          }

                    case "rank":
                          {
                              double resultRank;
                              if (xmlr.Value.Length > 0)
                              {
                                  // double.TryParse uses the current culture, as does the
                                  // Rank.ToString() call in the builder.
                                  if (double.TryParse(xmlr.Value, out resultRank) == true)
                                  {
                                      parentObject.Rank = resultRank;
                                  }
                              }
                              break;
                          }

                    case "MIMEType":
                          {
                              if (xmlr.Value.Length > 0)
                              {
                                  parentObject.MIMEType = xmlr.Value;
                              }
                              break;
                          }

                    case "documentId":
                          {
                              if (xmlr.Value.Length > 0)
                              {
                                  parentObject.ContentId = xmlr.Value;
                              }
                              break;
                          }

                    case "viewsourceurl":
                         {
                            if (xmlr.Value.Length > 0)
                            {
                                parentObject.ViewSourceURL = xmlr.Value;
                            }
                            break;
                         }
                    // Attributes not listed above are skipped.
                    default :
                         {
                             continue;
                         }
                }
            }

          return true;
        }
    }
}
