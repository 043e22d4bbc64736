using System;

namespace DM2WebLib
{
    public interface IXMLParser
    {
        /// <summary>
        /// The parsed result is returned through the ref argument, which the implementation may
        /// replace.
        /// </summary>
        bool ParseXML(String xmlString, ref object thisObjectInstance);
    }

    public interface IXMLBuilder
    {
        String BuildXML(IdmQueryBase queryStructure);
        String BuildXML(IdmResultSetBase resultStructure);
    }

    public interface IdmQueryBase
    {
        bool AddQueryStructure(IdmQueryBase queryStructure);

        bool ModifyQueryStructure(IdmQueryBase queryStructure);

        String BuildQueryXML();

        bool ParseXML(String xmlText);
    }

    public interface IdmResultSetBase
    {
        /// <summary>
        /// The return value reports whether the child was accepted, so callers must check it rather
        /// than assume the add succeeded.
        /// </summary>
        bool AddResultStructure(IdmResultSetBase resultStructure);

        /*
         * Build XML; Does not support streams
         */

        String BuildXML();

        /*
         * Get a particular sub node
         */

        IdmResultSetBase GetNode(String nodeTypeString);

        /*
         * Get a particular set of sub nodes
         */

        IdmResultSetBase[] GetNodeList(String nodeTypeString);
    }

    /// <summary>
    /// Any application download status should implement this interface.
    /// </summary>
    public interface IDownloadStatusChecker
    {
        /// <summary>
        /// Implementations report state through DownloadStatus, where Downloaded is 0.
        /// </summary>
        DownloadStatus CheckDownloadStatus();
    }
}
