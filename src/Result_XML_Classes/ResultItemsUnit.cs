/*
 * Acts as the container for ResultItem nodes and converts it to and from a resultItems XML element
 * that has no attributes of its own. The builder writes each attached ResultItem through its
 * BuildChainedXML. The parser creates a ResultItem for each resultItem element, lets
 * ResultItem.ParseXML read it from the shared reader, then attaches it with AddResultStructure.
 * ResultItem is the only accepted child type, and it may appear any number of times, including
 * none.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace DM2WebLib.Result_XML_Classes
{
	[Serializable]
	public class ResultItems : dmResultBase
	{
		protected override bool CreateXMLBuilder( out IXMLBuilder xmlbuilder )
		{
			xmlbuilder = new ResultItemsXMLBuilder();
			return( ( xmlbuilder == null ) ? false : true );
		}

		protected override bool CreateXMLParser( out IXMLParser xmlParser )
		{
			xmlParser = new ResultItemsXMLParser();
			return( true );
		}

		protected override bool ValidatePrivateData()
		{
			return( true );
		}
		
		/// <summary>
		/// Only an exact ResultItem type name is acceptable as a child; anything else is an error.
		/// </summary>
		protected override ValidationReturnTypes ValidateAgainstChildData( IdmResultSetBase resultStructure, bool modifyRequest )
		{   
			if( resultStructure.GetType().ToString() == typeof(ResultItem).ToString() )
				return ( ValidationReturnTypes.acceptable );
			return( ValidationReturnTypes.error );
		}

		/// <summary>
		/// Never reports ResultItem as already present. Other type names defer to the base class
		/// check.
		/// </summary>
		protected override bool CheckUniqueNodeAlreadyPresent(string typeName)
		{
			if( typeName == typeof(ResultItem).ToString() )
				return ( false );
			return( base.CheckUniqueNodeAlreadyPresent(typeName) );
		}

		protected override bool IsMultipleSubNodeType( string nodeTypeString )
		{
			if( nodeTypeString == typeof(ResultItem).ToString() )
				return ( true );
			return( false );
		}

		internal override bool IsOptionalSubNode(Type nodeType)
		{
			if( nodeType == typeof(ResultItem) )
				return ( true );
		    return( true );
		}
	}

	/// <summary>
	/// Summary description for ResultItems XML BUilder object.
	/// </summary>
	internal class ResultItemsXMLBuilder : dmResultBaseXMLBuilder
	{
		
		protected override bool CheckCorrectNodeType( IdmResultSetBase resultStructure )
		{
            return (resultStructure.GetType().ToString() == typeof(ResultItems).ToString()) ? true : false ;
		}

		protected override bool StartThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteStartElement( "resultItems" );
			return ( true );
		}

		protected override bool CloseThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteEndElement( );
			return ( true );
		}

		protected override bool PopulateThisNode( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   
			return ( true );
		}

		protected override bool PopulateSubNodes( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   
			ResultItems resultItems;
			
			resultItems = resultStructure as ResultItems;
			if( resultItems == null )
				return ( false );

			// A null list means no items were attached. That case is accepted and returns true
			// with no items written.
			IdmResultSetBase[] nodes = resultItems.GetNodeList( typeof(ResultItem).ToString() );
			if( nodes == null )
			{
				if( resultItems.IsOptionalSubNode( typeof( ResultItem ) ) )
					return( true );

				throw( new InvalidOperationException("Node information not right") );
			}

			else
			{
				foreach( IdmResultSetBase nodeInstance in nodes )
				{
					ResultItem nodeInst = nodeInstance as ResultItem;
					// The first item whose build returns false stops the loop and returns false,
					// with earlier items already written.
					if( ! nodeInst.BuildChainedXML( ref xmlw ) )
						return ( false );
				}
			}

			return ( true );
		}

	}

	/// <summary>
	/// Summary description for ResultItems XMl Parseobject.
	/// </summary>
	internal class ResultItemsXMLParser : dmResultBaseXMLParser
	{
		
		protected override bool CheckCorrectNodeType( XmlTextReader xmlr )
		{
			if( xmlr.Name.Equals("resultItems", StringComparison.OrdinalIgnoreCase ) )
				return( true );
			return( false );
		}

		protected override bool GetSubNodes( ref XmlTextReader xmlr, ref object objInstance )
		{
			ResultItems resultItems;

			resultItems = objInstance as ResultItems;
			if( resultItems == null )
				return( false );
			// Reads until the closing resultItems tag, ignoring other node names. A start tag of
			// that name inside the element is rejected, and reaching the end of input without the
			// closing tag throws.
			while( xmlr.Read() )
			{   
				switch( xmlr.Name )
				{
					case "resultItem":
						ResultItem resItem = new ResultItem();
						// A failed item parse aborts the whole collection, returning false before
						// the item is added.
						if( ! resItem.ParseXML( ref xmlr ) )
							return ( false );
						resultItems.AddResultStructure( resItem );
						break;

					case "resultItems":
						if( xmlr.NodeType == XmlNodeType.EndElement )
							return( true );
						throw( new ApplicationException("Wrong XML Format, No end tag <\\resultItems> found" ) );

					default:
						break;
				}
			}
			throw( new ApplicationException("Error Parsing Query XML; No end tag for resultItems is present" ) );
		}

		/// <summary>
		/// The resultItems element carries no data in attributes, so any attributes present are
		/// left unread.
		/// </summary>
		protected override bool GetAttributeValues( ref XmlTextReader xmlr, ref object objInstance )
		{   
			return( true );
		}
	}
}
