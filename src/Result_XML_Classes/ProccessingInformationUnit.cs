/*
 * Holds the processing summary of a search result (request id, keywords, hit counts, timing,
 * paging, hint and applied bucket names) and converts it to and from a proccessingInfo XML
 * element. The builder writes the scalar fields as attributes, then one appliedBuckets element per
 * bucket, then each attached Navigator through its own BuildChainedXML. The parser reverses this
 * on a shared reader. It reads attributes first, then appliedBuckets and navigator children in any
 * order until the closing proccessingInfo tag. Each navigator is parsed by Navigator.ParseXML and
 * attached through AddResultStructure. Navigator is the only child type accepted, and it may
 * repeat.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;


namespace DM2WebLib.Result_XML_Classes
{
	/// <summary>
	/// Summary description for ProccessingInformation.
	/// </summary>
	[Serializable]
	public class ProccessingInformation : dmResultBase
	{
		private string _queryId;
		private string _keywordstring;
		private ulong _totalHits;
		private ulong _samplingHits;
		/// <summary>
		/// Holds milliseconds despite its name. TimeTakeninMilliSeconds stores into it and
		/// TimeTakenInSeconds divides by 1000, so a stored 2500 reads back as 2.5.
		/// </summary>
		private ulong _timeTakenSeconds;
		private ulong _fromResultOffset;
		private ulong _pageSize;
		private string _searchHint;
        /// <summary>
        /// Created empty by the constructor and exposed without a setter, so callers and the parser
        /// all add to this same list.
        /// </summary>
        private List<string> _appliedBuckets;

		public string QueryId
		{
			get{ return( _queryId ); }
			set{ _queryId = value; }
		}
		
		public string KeyWordString
		{
			get{ return( _keywordstring ); }
			set{ _keywordstring = value; }
		}

		public ulong TotalHits
		{
			get{ return( _totalHits ); }
			set{ _totalHits = value; }
		}

		public double TimeTakenInSeconds
		{
			get{ return( ( (double)_timeTakenSeconds )/1000 ); }
		}

		public ulong TimeTakeninMilliSeconds
		{
			set{ _timeTakenSeconds =value; }
		}

		public ulong FromResultOffset
		{
			get{ return( _fromResultOffset ); }
			set{ _fromResultOffset = value; }
		}

		public ulong PageSize
		{
			get{ return( _pageSize ); }
			set{ _pageSize = value; }
		}

		public string SearchHint
		{
			get{ return( _searchHint ); }
			set{ _searchHint = value; }
		}

		public ulong SamplingHits
		{
			get{ return( _samplingHits ); }
			set{ _samplingHits = value; }
		}
		
        public List<string> AppliedBuckets
        {
            get { return _appliedBuckets; }
        }

		public ProccessingInformation() : base()
		{
			// QueryId starts as an empty string, which ValidatePrivateData rejects until a real id
			// is set.
			_queryId = "";
			_keywordstring = null;
			_totalHits = 0;
			_samplingHits = 0;
			_timeTakenSeconds = 0;
			_fromResultOffset = 0;
			_pageSize = 0;
			_searchHint = null;
        	_appliedBuckets = new List<string>();
		}

		protected override bool CreateXMLBuilder( out IXMLBuilder xmlbuilder )
		{
			xmlbuilder = new ProccessingInformationXMLBuilder();
			return( ( xmlbuilder == null ) ? false : true );
		}

		protected override bool CreateXMLParser( out IXMLParser xmlParser )
		{
			xmlParser = new ProccessingInformationXMLParser();
			return( true );
		}

		protected override bool ValidatePrivateData()
		{
			if( _queryId == null || _queryId.Length <= 0 )
				return( false );

			return( true );
		}
		
		/// <summary>
		/// Compares full type names ignoring case. Only Navigator children are acceptable; anything
		/// else is reported as an error.
		/// </summary>
		protected override ValidationReturnTypes ValidateAgainstChildData( IdmResultSetBase resultStructure, bool modifyRequest )
		{
			if( resultStructure.GetType().ToString().Equals( 
						typeof(Navigator).ToString(), StringComparison.InvariantCultureIgnoreCase ) )
				return ( ValidationReturnTypes.acceptable );
			return( ValidationReturnTypes.error );
		}

		/// <summary>
		/// Returns true for every type, so the builder never treats a missing child list as an
		/// error.
		/// </summary>
		internal override bool IsOptionalSubNode(Type nodeType)
		{
			if( nodeType.ToString().Equals( typeof(Navigator).ToString(), StringComparison.InvariantCultureIgnoreCase ) )
				return ( true );

			return( true );
		}

		/// <summary>
		/// Never reports Navigator as already present. Other type names defer to the base class
		/// check.
		/// </summary>
		protected override bool CheckUniqueNodeAlreadyPresent(string typeName)
		{
			if( typeName == typeof(Navigator).ToString() )
				return ( false );
			return( base.CheckUniqueNodeAlreadyPresent(typeName) );
		}
		/// <summary>
		/// Navigator is the only type declared as repeatable here.
		/// </summary>
		protected override bool IsMultipleSubNodeType( string nodeTypeString )
		{
			if( nodeTypeString == typeof(Navigator).ToString() )
				return ( true );
			return( false );
		}
	}

	/// <summary>
	/// Summary description for ProccessingInformation XML Builder object.
	/// </summary>
	internal class ProccessingInformationXMLBuilder : dmResultBaseXMLBuilder
	{
		
		protected override bool CheckCorrectNodeType( IdmResultSetBase resultStructure )
		{
			if( resultStructure.GetType().ToString() == typeof(ProccessingInformation).ToString() )
				return ( true );
			return ( false );
		}

		protected override bool StartThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteStartElement( "proccessingInfo" );
			return ( true );
		}

		protected override bool CloseThisNode( ref XmlTextWriter xmlw )
		{
			xmlw.WriteEndElement( );
			return ( true );
		}

		/// <summary>
		/// Timing is written in seconds via TimeTakenInSeconds; the parser reads timeTakenSeconds
		/// back into milliseconds.
		/// </summary>
		protected override bool PopulateThisNode( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   /*
			 * writes the mandatory attributes defined in the schema for ProccessingInfo, the attributes
			 */
			ProccessingInformation proccessingInfo;
			
			proccessingInfo = resultStructure as ProccessingInformation;
			if( proccessingInfo == null )
				return ( false );

			xmlw.WriteAttributeString( "searchRequestId", proccessingInfo.QueryId.ToString() );
			xmlw.WriteAttributeString( "keyWords", proccessingInfo.KeyWordString );
			xmlw.WriteAttributeString( "totalHits", proccessingInfo.TotalHits.ToString() );
			xmlw.WriteAttributeString( "sampledHits", proccessingInfo.SamplingHits.ToString() );
			xmlw.WriteAttributeString( "timeTakenSeconds", proccessingInfo.TimeTakenInSeconds.ToString() );
			xmlw.WriteAttributeString( "fromResultOffset", proccessingInfo.FromResultOffset.ToString() );
			xmlw.WriteAttributeString( "pageSize", proccessingInfo.PageSize.ToString() );
			xmlw.WriteAttributeString( "searchHint", proccessingInfo.SearchHint );
			return ( true );
		}

		protected override bool PopulateSubNodes( ref XmlTextWriter xmlw, IdmResultSetBase resultStructure )
		{   
			ProccessingInformation proccessingInfo;
			
			proccessingInfo = resultStructure as ProccessingInformation;
			if( proccessingInfo == null )
				return ( false );
			// Applied buckets are written before navigators, each as its own appliedBuckets
			// element with the name in val. For example, the list pdf, doc gives two elements.
			if( proccessingInfo.AppliedBuckets != null && proccessingInfo.AppliedBuckets.Count > 0 )
			{
				foreach( string bucket in proccessingInfo.AppliedBuckets)
				{
					xmlw.WriteStartElement("appliedBuckets");
					xmlw.WriteAttributeString("val", bucket);
					xmlw.WriteEndElement();
				}
			}
			
			// A null list means no navigator was attached. Since IsOptionalSubNode accepts
			// Navigator, that case returns true with nothing further written.
			IdmResultSetBase[] nodes = proccessingInfo.GetNodeList( typeof(Navigator).ToString() );
			if( nodes == null )
			{
				if( proccessingInfo.IsOptionalSubNode( typeof( Navigator ) ) )
					return( true );

				throw( new InvalidOperationException("Node information not right") );
			}

			else
			{
				// Entries that are not Navigator are skipped. A navigator whose BuildChainedXML
				// fails stops the build and returns false, with earlier output already written.
				foreach( IdmResultSetBase nodeInstance in nodes )
				{
					Navigator navInstance = nodeInstance as Navigator;
					if( navInstance == null )
						continue;
					else if( ! navInstance.BuildChainedXML( ref xmlw ) )
						return ( false );
				}
			}

			return ( true );
		}

	}

	/// <summary>
	/// Summary description for ProccessingInformation XML Parser .
	/// </summary>
	internal class ProccessingInformationXMLParser : dmResultBaseXMLParser
	{
		
		protected override bool CheckCorrectNodeType( XmlTextReader xmlr )
		{
			if( xmlr.Name.Equals("proccessingInfo", StringComparison.OrdinalIgnoreCase ) )
				return( true );
			return( false );
		}

		protected override bool GetSubNodes( ref XmlTextReader xmlr, ref object objInstance )
		{
			ProccessingInformation proccessingInfo;

			proccessingInfo = objInstance as ProccessingInformation;
			if( proccessingInfo == null )
				return( false );
			// Reads forward until the closing proccessingInfo tag. Nodes with other names,
			// including text and whitespace, are ignored.
			while( xmlr.Read() )
			{   
				switch( xmlr.Name )
				{
					case "appliedBuckets":
						// Takes the first attribute whatever its name, so the key need not be val.
						// An empty value, or a closing tag without attributes, adds nothing.
						if (xmlr.MoveToFirstAttribute())
						{
							if (xmlr.Value.Length > 0)
								proccessingInfo.AppliedBuckets.Add(xmlr.Value);
						}
						break;
					case "navigator":
						// The nested parser consumes the navigator element through its closing
						// tag, so the loop resumes after it. A false result aborts the whole
						// parse.
						Navigator navigatorInstance = new Navigator();
						if( ! navigatorInstance.ParseXML( ref xmlr ) )
							return ( false );
						proccessingInfo.AddResultStructure( navigatorInstance );
						break;

					// A start tag named proccessingInfo at this point would be a nested element
					// and is rejected.
					case "proccessingInfo":
						if( xmlr.NodeType == XmlNodeType.EndElement )
							return( true );
						throw( new ApplicationException("Wrong XML Format, No end tag <\\proccessingInfo> found" ) );

					default:
						break;
				}
			}
			throw( new ApplicationException("Error Parsing Query XML; No end tag for proccessingInfo is present" ) );
		}

		protected override bool GetAttributeValues( ref XmlTextReader xmlr, ref object objInstance )
		{
			ProccessingInformation proccessingInfo;
			ulong result;

			proccessingInfo = objInstance as ProccessingInformation;
			if( proccessingInfo == null )
				return( false );
			// Numeric attributes that are empty or fail to parse are skipped, leaving the
			// constructor's zero. String attributes are stored only when non-empty.
			while( xmlr.MoveToNextAttribute() )
			{
				switch( xmlr.Name )
				{
					case "searchRequestId":
						if( xmlr.Value.Length > 0 )
							proccessingInfo.QueryId = xmlr.Value;
						break;
					case "keyWords":
						if( xmlr.Value.Length > 0 )
							proccessingInfo.KeyWordString = xmlr.Value;
						break;
					case "totalHits":
						if( xmlr.Value.Length > 0 && ulong.TryParse( xmlr.Value, out result ) )
							proccessingInfo.TotalHits = result;
						break;
					case "fromResultOffset":
						if( xmlr.Value.Length > 0 && ulong.TryParse( xmlr.Value, out result ) )
							proccessingInfo.FromResultOffset = result;
						break;
					case "pageSize":
						if( xmlr.Value.Length > 0 && ulong.TryParse( xmlr.Value, out result ) )
							proccessingInfo.PageSize = result;
						break;
					case "searchHint":
						if( xmlr.Value.Length > 0 )
							proccessingInfo.SearchHint = xmlr.Value;
						break;
					// Converts seconds back to whole milliseconds with rounding: 2.5 becomes 2500,
					// and 0.0004 becomes 0.
					case "timeTakenSeconds":
						double seconds;
						if( xmlr.Value.Length > 0 && double.TryParse( xmlr.Value, out seconds ) )
							proccessingInfo.TimeTakeninMilliSeconds = (ulong)Math.Round( seconds * 1000 );
						break;
					case "sampledHits":
						if( xmlr.Value.Length > 0 && ulong.TryParse( xmlr.Value, out result ) )
							proccessingInfo.SamplingHits = result;
						break;
					default:
						break;
				}
			}
			return( true );
		}
	}
}
