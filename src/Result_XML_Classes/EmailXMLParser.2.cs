/*
 * Fills an EMail result object from an eMail element of a result XML stream, as one of the
 * per-node parsers built on dmResultBaseXMLParser. CheckCorrectNodeType accepts the element name
 * in any letter case. GetAttributeValues copies the element's attributes onto the object, and
 * GetSubNodes then moves the shared reader past the closing tag so the caller resumes after the
 * element.
 */
using System;
using System.Xml;

namespace DM2WebLib.Result_XML_Classes
{
	/// <summary>
	/// Summary description for EmailXMLParser.
	/// </summary>
	internal class EMailXMLParser : dmResultBaseXMLParser
	{          
		protected override bool CheckCorrectNodeType( XmlTextReader xmlr )
		{
			if( xmlr.Name.Equals( "eMail", StringComparison.OrdinalIgnoreCase ) )
				return ( true );
			return ( false );
		}

		/// <summary>
		/// Reads forward from the current position and ignores every node not named eMail, so the
		/// closing eMail tag is the only way to succeed. Returns false without reading when the
		/// instance is not an EMail.
		/// </summary>
		protected override bool GetSubNodes( ref XmlTextReader xmlr, ref object objInstance )
		{
			EMail emailInstance;
			if( ! ( objInstance is EMail ) )
				return ( false );

			emailInstance = ( EMail )objInstance;
			while( xmlr.Read() )
			{
				switch( xmlr.Name )
				{
					// A start tag named eMail at this point means a nested eMail element, which is
					// rejected. Running out of input instead falls through to the exception after
					// the loop.
					case "eMail":
						if( xmlr.NodeType == XmlNodeType.EndElement )
							return ( true );
						else                                
							throw( new ApplicationException("Wrong XML Format, No end tag <\\eMail> found" ) );
				}
			}
			throw( new ApplicationException("Error Parsing Query XML; No end tag for eMail is present" ) );
		}

		protected override bool GetAttributeValues( ref XmlTextReader xmlr, ref object objInstance )
		{
			EMail emailInstance;
			ulong msSinceEpoch;
			int flgs;

			if( ! ( objInstance is EMail ) )
				return ( false );
			emailInstance = ( EMail )objInstance;
			// Attribute names are matched case-sensitively and unknown ones are skipped. An empty
			// value leaves the property at whatever it held before.
			while( xmlr.MoveToNextAttribute() )
			{
				switch( xmlr.Name )
				{
					case "mailBox":
						if( xmlr.Value.Length > 0 )
							emailInstance.MailBox = xmlr.Value;
						break;
					case "subject":
						if( xmlr.Value.Length > 0 )
							emailInstance.Subject = xmlr.Value;
						break;
					// The value must parse as an unsigned integer, so text such as -5 or 12.3 is
					// skipped silently. A parsed number is converted by
					// Utilities.UnixTimeToDateTime.
					case "recieveTime":
						if( xmlr.Value.Length > 0 && ulong.TryParse( xmlr.Value, out msSinceEpoch ) )
							emailInstance.RecieveTime = Utilities.UnixTimeToDateTime( msSinceEpoch );
						break;
					case "links":
						if( xmlr.Value.Length > 0 )
							emailInstance.Links = xmlr.Value;
						break;
					case "linkOwners":
						if( xmlr.Value.Length > 0 )
							emailInstance.LinkOwners = xmlr.Value;
						break;
					case "attachedTo":
						if( xmlr.Value.Length > 0 )
							emailInstance.AttachedTo = xmlr.Value;
						break;
					case "attachments":
						if( xmlr.Value.Length > 0 )
							emailInstance.Attachments = xmlr.Value;
						break;
					case "to":
						if( xmlr.Value.Length > 0 )
							emailInstance.To = xmlr.Value;
						break;
					case "from":
						if( xmlr.Value.Length > 0 )
							emailInstance.From = xmlr.Value;
						break;
                	case "cc":
						if( xmlr.Value.Length > 0 )
							emailInstance.CC = xmlr.Value;
						break;
					case "bcc":
						if( xmlr.Value.Length > 0 )
							emailInstance.BCC = xmlr.Value;
						break;
			        case "smtpto":
						if( xmlr.Value.Length > 0 )
							emailInstance.SMTPTo = xmlr.Value;
						break;
					case "smtpfrom":
						if( xmlr.Value.Length > 0 )
							emailInstance.SMTPFrom = xmlr.Value;
						break;
                	case "smtpcc":
						if( xmlr.Value.Length > 0 )
							emailInstance.SMTPCC = xmlr.Value;
						break;
					case "smtpbcc":
						if( xmlr.Value.Length > 0 )
							emailInstance.SMTPBCC = xmlr.Value;
						break;
					case "attachmentName":
						if( xmlr.Value.Length > 0 )
							emailInstance.AttachmentName = xmlr.Value;
						break;
                	// A value that does not parse as int, including one beyond int range, leaves
                	// MessageFlags unchanged.
                	case "messageFlags":
						if( xmlr.Value.Length > 0 && ( int.TryParse( xmlr.Value, out flgs ) ) )
							emailInstance.MessageFlags = flgs;
						break;
				}
			}
			return ( true );
		}


	}
}
