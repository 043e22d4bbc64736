/*
 * Holds one search hit. It records the file location split into folder and name, owning
 * application and client identifiers, size, times, job and archive-file coordinates, teaser, rank,
 * MIME type, comments, tags and attribute flags. Setting FilePath derives FolderPath and FileName.
 * For application types matched by Utilities.isSharePointTypeIDA, the FilePath and FileName
 * getters read from the stored file name instead. Serialization goes through ResultItemXMLBuilder
 * and ResultItemXMLParser from the factory overrides, and validation accepts AppTypeSpecific,
 * Security and Tags as child nodes.
 */
using System;

using System.Xml.Schema;

namespace DM2WebLib.Result_XML_Classes
{
	/// <summary>
	/// Summary description for ResultItem.
	/// </summary>
	[Serializable]
	public class ResultItem : dmResultBase
	{
		private string _filePath;
		private string _folderPath;
		private string _fileName;
		private int _appType;
		private int _appId;
		private int _commcellNo;
		private int _clientId;
		private string _pushError;
		private double _sizeKB;
		private Int64 _sizeinBytes;
		private DateTime _modifiedTime;
		private ulong _jobId;
		private ulong _ciJobId;
		private DateTime _backupTime;
		private ulong _aFileId;
		private ulong _aFileOffset;
		private ulong _aFileLength;
		private string _dynTeaser;
		private double _rank;
		private string _mimeType;
		private string _viewSourceURL;
        private string _contentId;
        private string _resultItemId;
		private string _userComments;
		private int  _attribute;
		private int _itemAttribute;
        private string _tagListCommaSep;
        

		public string FilePath
		{
			get
			{
				// For that application type the stored file name is returned as the path instead
				// of _filePath.
				if( Utilities.isSharePointTypeIDA( _appType ) )
					return( _fileName );
				return( _filePath );
			}
			// Splits the path into folder and name. A null value throws here, since it is read
			// before any check; an empty value leaves folder and name empty.
			set
			{
				int lastOcc=0;

				// Setting the path overwrites both FolderPath and FileName on every branch, so
				// values assigned to them earlier are lost. Set those two after FilePath if they
				// must differ.
				_filePath = value;
				// Paths starting with / split at the last slash. For example, /a/b.txt gives
				// folder /a and name b.txt, and /x gives folder empty and name x.
				if( _filePath.Length > 0 && _filePath.ToCharArray()[0] == '/' )
				{
					lastOcc=_filePath.LastIndexOf('/');
					_folderPath = _filePath.Substring( 0, ( lastOcc==-1 ) ? 0 : lastOcc );
					_fileName = _filePath.Substring( ( lastOcc==-1 ) ? 0 : lastOcc+1 );
				}
				else
				{
                    int fileNameIndex = _filePath.LastIndexOf("HTTP://", _filePath.Length - 1, _filePath.Length, StringComparison.OrdinalIgnoreCase);
                    if (fileNameIndex < 0)
                    {
                        // Otherwise the path splits at the last backslash. For example,
                        // C:\dir\f.doc gives folder C:\dir and name f.doc. With no backslash the
                        // folder is empty and the name is the whole path.
                        lastOcc=_filePath.LastIndexOf('\\');
                        _folderPath = _filePath.Substring( 0, ( lastOcc==-1 ) ? 0 : lastOcc );
                        _fileName = _filePath.Substring( ( lastOcc==-1 ) ? 0 : lastOcc+1 );
                    }
                    else
                    {
                        _folderPath = "";
                        _fileName = _filePath.Substring(fileNameIndex);
                    }
				}
			}
		}

		public string FolderPath
		{
			get{ return( _folderPath ); }
			set{ _folderPath = value; }
		}

		public string FileName
		{
			get
			{
				// For that application type only the last segment is returned, split at the last
				// backslash or, failing that, at the last slash. For example, lib/sub/doc.docx
				// gives doc.docx.
				if( Utilities.isSharePointTypeIDA( _appType ) )
				{
					int lastOcc = _fileName.LastIndexOf('\\');
					if( lastOcc == -1 )
					{
						lastOcc = _fileName.LastIndexOf('/');
						if( lastOcc == -1 )
							return( _fileName );
						return( _fileName.Substring( lastOcc + 1 ) );
					}
					return( _fileName.Substring( lastOcc + 1 ) );
				}
				return( _fileName );
			}
			set
			{
				_fileName = value;
			}
		}

		public int AppType
		{
			get{ return( _appType ); }
			set{ _appType = value; }
		}

		public int AppId
		{
			get{ return( _appId ); }
			set{ _appId = value; }
		}

		public int CommCellNo
		{
			get{ return( _commcellNo ); }
			set{ _commcellNo = value; }
		}

		public int ClientId
		{
			get{ return( _clientId ); }
			set{ _clientId = value; }
		}

		public string PushError
		{
			get{ return( _pushError ); }
			set{ _pushError = value; }
		}
		
		public double SizeinKB
		{
			get{ return( _sizeKB ); }
			set{ _sizeKB = value; }
		}

		public Int64 SizeinBytes
		{
			get{ return( _sizeinBytes ); }
			set
			{
				_sizeinBytes = value;
                // Integer division truncates before the conversion, so the KB value is always
                // whole: 1500 bytes gives 1, and 1023 gives 0. Setting SizeinKB directly does not
                // change SizeinBytes.
                Int64 temp= _sizeinBytes/1024;
				_sizeKB =double.Parse(temp.ToString(), System.Globalization.NumberStyles.Number); 
			}
		}

		public DateTime ModifiedTime
		{
			get{ return( _modifiedTime ); }
			set{ _modifiedTime = value; }
		}

		public ulong JobId
		{
			get{ return( _jobId ); }
			set{ _jobId = value; }
		}

		public ulong CIJobId
		{
			get{ return( _ciJobId ); }
			set{ _ciJobId = value; }
		}

		public DateTime BackupTime
		{
			get{ return( _backupTime ); }
			set{ _backupTime = value; }
		}

		public ulong AFileId
		{
			get{ return( _aFileId ); }
			set{ _aFileId = value; }
		}

		public ulong AFileOffset
		{
			get{ return( _aFileOffset ); }
			set{ _aFileOffset = value; }
		}

		public ulong AFileLength
		{
			get{ return( _aFileLength ); }
			set{ _aFileLength = value; }
		}

		public string DynTeaser
		{
			// Never returns null; an unset teaser reads as an empty string.
			get{ if( _dynTeaser != null ) { return( _dynTeaser ); } return( string.Empty ); }
			set{ _dynTeaser = value; }
		}

		public double Rank
		{
			get{ return( _rank ); }
			set{ _rank = value; }
		}

		public string MIMEType
		{
			get{ return( _mimeType ); }
			set{ _mimeType = value; }
		}

		public string ViewSourceURL
		{
			get{ return( _viewSourceURL ); }
			set{ _viewSourceURL = value; }
		}
        
		public string ResultItemID
		{
			get{ return( _resultItemId ); }
			set{ _resultItemId = value; }
		}

		public string Comments
		{
			get{ return( _userComments ); }
			set{ _userComments = value; }
        }

        public string ListOfTagsCommaSeparated
        {
            get { return _tagListCommaSep; }
            set { _tagListCommaSep = value; }
		}

        public int Attribute
		{
            get { return (_attribute); }
            set { _attribute = value; }

		}

		public int ItemAttribute
		{
			get{ return( _itemAttribute ); }
			set{ _itemAttribute = value; }

		}

		public string ContentId
		{
			get{ return( _contentId ); }
			set{ _contentId = value; }

		}

		public ResultItem() : base()
		{
			// The path starts null, so ValidatePrivateData fails for non-email items until
			// FilePath is set.
			_filePath = null;
			_appType = 0;
			_appId = 0;
			_commcellNo = 0;
			_clientId = 0;
			_pushError = "";
			_sizeKB = 0;
			_jobId = 0;
			_ciJobId = 0;
			_aFileId = 0;
			_aFileOffset = 0;
			_aFileLength = 0;
			_dynTeaser = null;
			_rank = 0;
			_resultItemId = string.Empty;
			_userComments = string.Empty;
			_attribute = 0;
			_itemAttribute = 0;
			_viewSourceURL = string.Empty;
			_contentId = string.Empty;
            _tagListCommaSep = string.Empty;
		}

		protected override bool CreateXMLBuilder( out IXMLBuilder xmlbuilder )
		{
			xmlbuilder = new ResultItemXMLBuilder();
			return( ( xmlbuilder == null ) ? false : true );
		}

		protected override bool CreateXMLParser( out IXMLParser xmlParser )
		{
			xmlParser = new ResultItemXMLParser();
			return( true );
		}

		protected override bool ValidatePrivateData()
		{
			// Email application types pass even without a path. As a side effect of validating, a
			// null path is replaced here by an empty string.
			if( Utilities.isEmailTypeIDA( _appType ) )
			{
				if (_filePath == null)
					_filePath = string.Empty;
				return ( true );
			}
			if( _filePath == null )
				return( false );
		
			return( true );
		}
		
		protected override ValidationReturnTypes ValidateAgainstChildData( IdmResultSetBase resultStructure, bool modifyRequest )
		{   
			string nodeTypeName;
			
			nodeTypeName = resultStructure.GetType().ToString();

			// Matches full type names exactly. These three are the only child types accepted.
			if( nodeTypeName == typeof(AppTypeSpecific).ToString() )
				return ( ValidationReturnTypes.acceptable );
			if( nodeTypeName == typeof(Security).ToString() )
				return ( ValidationReturnTypes.acceptable );
			if( nodeTypeName == typeof(Tags).ToString() )
				return ( ValidationReturnTypes.acceptable );
			return( ValidationReturnTypes.error );
		}

		/// <summary>
		/// Returns true for any type, so no child node is required.
		/// </summary>
		internal override bool IsOptionalSubNode(Type nodeType)
		{
			if( nodeType.ToString().Equals( typeof(AppTypeSpecific).ToString(), StringComparison.InvariantCultureIgnoreCase ) )
				return ( true );
			else if( nodeType.ToString().Equals( typeof(Security).ToString(), StringComparison.InvariantCultureIgnoreCase ) )
				return ( true );
		    return( true );
		}
	}
}
