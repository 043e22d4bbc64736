/*
 * Container node holding any number of Tag children and nothing else. Validation accepts Tag
 * children only, Tag is marked as optional and as a type that may repeat, and
 * AddTagNodeFromUserTagString builds a Tag from a "user/tag" string and adds it. TagsXMLBuilder
 * and TagsXMLParser handle its XML form.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    [Serializable]
    public class Tags : dmResultBase
    {
        protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            TagsXMLBuilder tagsBuilder;

            tagsBuilder = new TagsXMLBuilder();

            xmlbuilder = tagsBuilder;

            if (xmlbuilder != null)
            {
                return true;
            }


            // Can never come to this place
            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            TagsXMLParser tagParser;

            tagParser = new TagsXMLParser();
            xmlParser = tagParser;

            return true;
        }

 
        protected override bool ValidatePrivateData()
        {
            return true;
        }

        /// <summary>
        /// Children are matched by full type name, so only an exact Tag is acceptable.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, bool modifyRequest)
        {
            string typename;


            typename = resultStructure.GetType().ToString();

            if (typename == typeof(Tag).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            else
            {
                return ValidationReturnTypes.error;
            }
        }

        /// <summary>
        /// Tag children are optional, so an empty Tags node is valid; any other type reports not
        /// optional.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            if (nodeType == typeof(Tag))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tag is the only type reported as able to appear more than once.
        /// </summary>
        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
             // Individual Tags can be multiple sub-nodes
             if (nodeTypeString == typeof(Tag).ToString())
             {
                return true;
             }
            
            return false;
        }
        
        /// <summary>
        /// Returns false for Tag so a second Tag is not treated as a duplicate unique node; any
        /// other type name returns true.
        /// </summary>
        protected override bool CheckUniqueNodeAlreadyPresent(string typeName)
        {
            if (typeof(Tag).ToString() == typeName.ToString())
            {
                // Individual Tags can be multiple sub-nodes 
                return false;
            }
            else
            {
                return true;
            }

        }

        
        /// <summary>
        /// Returns true only when a Tag was created and passed to AddResultStructure; the result of
        /// AddResultStructure itself is not checked.
        /// </summary>
        public bool AddTagNodeFromUserTagString(string usertagpair)
        {
            string[] tagPairArray;

            bool returnValue;

            returnValue = false;

            // Empty pieces are dropped, so "/u1/t7/" splits the same as "u1/t7"; a null argument
            // throws.
            tagPairArray = usertagpair.Split("/".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );

            // "u1/t7" gives UserID "u1" and TagID "t7"; "u1" or "a/b/c" gives one or three pieces,
            // nothing is added and false is returned.
            if (tagPairArray.Length == 2)
            {
                Tag Item = new Tag();
               
                Item.UserID = tagPairArray[0];
                Item.TagID = tagPairArray[1];

                AddResultStructure(Item);
                
                returnValue = true;
            }

            return returnValue;
        }
     }
}
