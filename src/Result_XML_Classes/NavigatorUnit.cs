/*
 * Models a navigator result node, which has a display name, units, a branch id and a table of
 * named buckets with entry counts, and converts it to and from a navigator XML element. Navigator
 * hands out NavigatorXMLBuilder and NavigatorXMLParser through its factory overrides. The builder
 * writes three attributes followed by one bucket child per dictionary entry. The parser reads the
 * attributes back, then walks bucket elements until the closing navigator tag and feeds each one
 * into InsertNavigationElement, leaving a reader shared with an enclosing parser just past this
 * element.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;

namespace DM2WebLib.Result_XML_Classes
{
	/// <summary>
	/// Summary description for Navigator.
	/// </summary>
	[Serializable]
	public class Navigator : dmResultBase
	{
		private string _navigationBranchId;
		private string _displayName;
		private string _displayUnits;
		/// <summary>
		/// Maps bucket display name to entry count. Keys are unique, so bucket names within one
		/// navigator must be distinct.
		/// </summary>
		private Dictionary<string, ulong> _navigationElements;
		/// <summary>
		/// Set on its own; InsertNavigationElement does not update it, so it can differ from
		/// Buckets.Count.
		/// </summary>
		private ulong _numberOfNavigationElements;

		public Navigator() : base()
		{
			_navigationElements = new Dictionary<string, ulong>();
		}

		public string NavigationBranchId
		{
			get{ return( _navigationBranchId ); }
			set{ _navigationBranchId = value; }
		}

		public string DisplayName
		{
			get{ return( _displayName ); }
			set{ _displayName = value; }
		}

		public string DisplayUnits
		{
			get{ return( _displayUnits ); }
			set{ _displayUnits = value; }
		}

		public Dictionary<string, ulong> Buckets
		{
			get{ return( _navigationElements ); }
		}

		public ulong NumberOfBuckets
		{
			get{ return( _numberOfNavigationElements ); }
			set{ _numberOfNavigationElements = value; }
		}


		protected override bool CreateXMLBuilder( out IXMLBuilder xmlbuilder )
		{
			xmlbuilder = new NavigatorXMLBuilder();
			return( ( xmlbuilder == null ) ? false : true );
		}

		protected override bool CreateXMLParser( out IXMLParser xmlParser )
		{
			xmlParser = new NavigatorXMLParser();
			return( true );
		}


		/// <summary>
		/// A navigator is valid only with a non-empty display name and branch id. DisplayUnits may
		/// be null or empty.
		/// </summary>
		protected override bool ValidatePrivateData()
		{
			if( ( _displayName==null || _displayName.Length==0 ) || 
				( _navigationBranchId==null || _navigationBranchId.Length==0 ) )
				return( false );
			return( true );
		}
		
		/// <summary>
		/// Reports every child structure as an error, so no result node is accepted under a
		/// navigator.
		/// </summary>
		protected override ValidationReturnTypes ValidateAgainstChildData( IdmResultSetBase resultStructure, bool modifyRequest )
		{
			 return ( ValidationReturnTypes.error );
		}

		internal override bool IsOptionalSubNode(Type nodeType)
		{
			return( true );
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when the name is already present, so a repeated
		/// bucket name ends in an exception rather than a false return. A null or empty name
		/// returns false and adds nothing.
		/// </summary>
		public bool InsertNavigationElement( string elementDisplayName, ulong numberOfElements )
		{
			if( _navigationElements != null && elementDisplayName != null && elementDisplayName.Length > 0 )
			{
				_navigationElements.Add( elementDisplayName, numberOfElements );
				return ( true );
			}
			return ( false );
		}
	}

	/// <summary>
	/// summary description for Navigator XML Builder.
	/// </summary>
	public class NavigatorXMLBuilder : dmResultBaseXMLBuilder
	{
		
		protected override bool CheckCorrectNodeType( IdmResultSetBase resultStructure )
		{
			// Compares full type names, so only an exact Navigator matches, not a derived type.
			if( resultStructure.GetType().ToString() == typeof(Navigator).ToString() )
				return ( true );
			return ( false );
		}

		protected override bool StartThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteStartElement( "navigator" );
			return ( true );
		}

		protected override bool CloseThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteEndElement( );
			return ( true );
		}

		protected override bool PopulateThisNode( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   
			Navigator navInstance;
			
			navInstance = resultStructure as Navigator;
			if( navInstance == null )
				return ( false );

			xmlw.WriteAttributeString( "navDisplayName", navInstance.DisplayName );
			xmlw.WriteAttributeString( "displayUnits", navInstance.DisplayUnits );
			xmlw.WriteAttributeString( "navigationBranchId", navInstance.NavigationBranchId );
			return ( true );
		}

		protected override bool PopulateSubNodes( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   
			Navigator navInstance;
			
			navInstance = resultStructure as Navigator;
			if( navInstance == null )
				return ( false );
            if (navInstance.Buckets != null && navInstance.Buckets.Count > 0)
            {
                // Keys are copied into an array and each count is looked up by key. Each bucket
                // becomes a contentless bucket element carrying its name and count; for example,
                // an entry pdf with 12 gives bucketName=pdf and numberOfEntries=12.
                string[] bucketKeys = new String[navInstance.Buckets.Keys.Count];
                navInstance.Buckets.Keys.CopyTo(bucketKeys, 0);
                foreach (string bucketId in bucketKeys)
				{
                    xmlw.WriteStartElement("bucket");
                    ulong entryCount;
					if( navInstance.Buckets.TryGetValue( bucketId, out entryCount ) ) 
					{
                        xmlw.WriteAttributeString("bucketName", bucketId);
                        xmlw.WriteAttributeString("numberOfEntries", entryCount.ToString());
					}
					xmlw.WriteEndElement();
				}
			}
			return ( true );
		}
	}

	/// <summary>
	/// summary description for Navigator XML Parser.
	/// </summary>
	public class NavigatorXMLParser : dmResultBaseXMLParser
	{
		
		protected override bool CheckCorrectNodeType( XmlTextReader xmlr )
		{
			if( xmlr.Name.Equals("navigator", StringComparison.OrdinalIgnoreCase ) )
				return( true );
			return( false );
		}

		/// <summary>
		/// Walks the nodes after the navigator start tag, collecting bucket elements and stopping
		/// at the closing navigator tag. Any other node is ignored.
		/// </summary>
		protected override bool GetSubNodes( ref XmlTextReader xmlr, ref object objInstance )
		{
			Navigator navInstance;
			string bucketName="";
			ulong entryCount=0;
			bool parseFlag=true;

			navInstance = objInstance as Navigator;
			if( navInstance == null )
				return( false );

			while( xmlr.Read() )
			{
				switch( xmlr.Name )
				{
					case "bucket":
						// Values are reset for each bucket so that one bucket's name or count
						// never carries over into the next.
						bucketName = "";
						entryCount=0; 
						parseFlag=true;
						while( xmlr.MoveToNextAttribute() )
						{
							switch( xmlr.Name )
							{
								case "bucketName":
									bucketName =  xmlr.Value;
									break;
								// parseFlag turns false only when the count parses as ulong. A
								// missing or unparseable count, or a closing bucket tag with no
								// attributes, leaves it true, and that bucket is then skipped
								// without error.
								case "numberOfEntries":
									if( ( ulong.TryParse( xmlr.Value, out entryCount ) ) )
										parseFlag=false;
									break;
							}
						}

                        // When the count is valid, an empty or missing name makes the insert fail
                        // and raises an ApplicationException that names the navigator. A duplicate
                        // name throws from Dictionary.Add instead.
                        if (!parseFlag && !navInstance.InsertNavigationElement(bucketName, entryCount))
							throw( new ApplicationException(string.Format("Error inserting navigation bucket [{0}] into navigator [{1}]",
						                                                  bucketName, navInstance.DisplayName ) ) );
						break;
							
					case "navigator":
						if( xmlr.NodeType == XmlNodeType.EndElement )
							return ( true );
						else                                
							throw( new ApplicationException("Wrong XML Format, No end tag <\\navigator> found" ) );
				}
			}
			throw( new ApplicationException("Error Parsing Query XML; No end tag for navigator is present" ) );
		}

		protected override bool GetAttributeValues( ref XmlTextReader xmlr, ref object objInstance )
		{
			Navigator navInstance;

			navInstance = objInstance as Navigator;
			if( navInstance == null )
				return( false );
			// Attribute names are case-sensitive and values are stored as given, including empty
			// strings. Unknown attributes are ignored.
			while( xmlr.MoveToNextAttribute() )
			{
				switch( xmlr.Name )
				{
					case "navDisplayName":
						navInstance.DisplayName = xmlr.Value;
						break;
					case "displayUnits":
						navInstance.DisplayUnits = xmlr.Value;
						break;
					case "navigationBranchId":
						navInstance.NavigationBranchId = xmlr.Value;
						break;
				}
			}
			return( true );
		}
	}
}
