using System;
using System.ComponentModel;

namespace DM2WebLib
{
    /// <summary>
    /// Class that encapsulates all types, enums and constants used in evidence tracking via HELP content review
    /// </summary>
    public class EvidenceTracking
    {
        #region Enums

        /// <summary>
        /// Enum that captures all HELP Documents evidence tracking types
        /// </summary>
        public enum EvidenceType
        {
            /// <summary>
            /// Evidence type when a user links an evidence to an HelpDocument
            /// </summary>            
            [Description("LINK")]
            LINK_TO_HELP_DOCUMENT,

            /// <summary>
            /// Evidence type when a user unlinks evidence from an Help document
            /// </summary>
            [Description("UNLINK")]
            UNLINK_FROM_HELP_DOCUMENT,

            /// <summary>
            /// Evidence type when a user views an evidence in an HelpDocument in the context of a case 
            /// Eg: User launches the HELP record definition from the edit custom record dialog
            /// </summary>
            [Description("LAUNCH")]
            LAUNCH_HELP_DOCUMENT_WITH_EVIDENCE,

            /// <summary>
            /// Evidence type when a user views a generic evidence content
            /// Eg: User launches the HELP record definition from the navigation tree ()
            /// </summary>
            [Description("VIEW")]
            VIEW_HELP_DOCUMENT
        }

        #endregion

        #region Constants

        /// <summary>
        /// Constant that holds the global settings for the HELP content evidence tracking
        /// </summary>
        public const string EVIDENCE_TRACKING_SETTINGS = "EvidenceTracking";

        #endregion
    }
}
