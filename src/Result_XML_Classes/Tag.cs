/*
 * Result node holding one tag as a TagID and UserID pair; it has no validation of its own and
 * accepts no children.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
   [Serializable]
   public class Tag : dmResultBase 
   {
       private string _tagID;
       private string _userID;


       public string TagID
       {
           get { return _tagID; }
           set { _tagID = value; }
       }

       public string UserID
       {
           get { return _userID; }
           set { _userID = value; }
       }


     
       protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            TagXMLBuilder tagBuilder;

            tagBuilder = new TagXMLBuilder();

            xmlbuilder = tagBuilder;

            if (xmlbuilder != null)
            {
                return true;
            }


            // Can never come to this place
            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            TagXMLParser tagParser;

            tagParser = new TagXMLParser();
            xmlParser = tagParser;

            return true;
        }


        protected override bool ValidatePrivateData()
        {
            return true;
        }

        /// <summary>
        /// Every child type is rejected, so a Tag is always a leaf.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, bool modifyRequest)
        {
            return ValidationReturnTypes.error;
        }

        internal override bool IsOptionalSubNode(Type nodeType)
        {
            return true;
        }
    }
}
