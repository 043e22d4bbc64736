namespace DM2WebLib
{
    public struct dmSettingConstants
    {
        /// <summary>
        /// Setting name that holds the web server's client name.
        /// </summary>
        public const string WEB_SERVER_CLIENT_NAME = "CommClientName";
    }
    // These are the values that are returned by the SearchJobHandle::getOptions call.
    //
    // OPTIONS_INTRAOPERATOR_CONTAINS_ALL:- Searches all records in the CI XML node that contains all the keywords 
    // OPTIONS_INTRAOPERATOR_CONTAINS_ANY:- Searches all records in the CI XML node that contains any of the keywords.
    // OPTIONS_INTRAOPERATOR_DOES_NOT_CONTAIN:- Searches all records in the CI XML node that does not contain any of the keywords.
    // OPTIONS_INTRAOPERATOR_EXACT_PHRASE:- Searches the XML nodes for an exact phrase that has been specified.
    public struct TaggingConstants
    {
        /// <summary>
        /// A tag list uses ";" between entries and "/" between the user and the tag inside an
        /// entry.
        /// </summary>
        public const string TAG_SEPARATOR = ";";
        public const string TAG_USER_SEPARATOR = @"/";
       
       
        /// <summary>
        /// Position of each part in an entry split on TAG_USER_SEPARATOR: USER is index 0 and TAG
        /// is index 1.
        /// </summary>
        public enum USERTAGPOS
        {
            USER,
            TAG
        };
    }
    
    public enum VirtualServerInstanceType
    {
        /// <summary>
        /// Values are grouped in hundreds by platform family, so a new variant takes the next free
        /// number in its family's block.
        /// </summary>
        APP_VIRTSERV_UNKNOWN_INSTANCE_TYPE          = 0x0,

        ///// This block of instance types is reserved for ESX and its variants
        APP_VIRTSERV_ESX                            = 100,
        /// <summary>
        /// The range 100 to 199 holds ESX and its variants.
        /// </summary>
        APP_VIRTSERV_VIRTUAL_CENTER                 = 101,  // Including VMWare Fault Tolerant.
        APP_VIRTSERV_MS_VIRTUAL_SERVER              = 102,  // Including Hyper-V.
        APP_VIRTSERV_VCLOUD                         = 103,
        
        ///// This block of instance types is reserved for XenServer and its variants
        APP_VIRTSERV_XEN_SERVER                     = 201,
        /// <summary>
        /// The range 200 to 299 holds XenServer and its variants.
        /// </summary>
        APP_VIRTSERV_XEN_CENTER                     = 202,

        ///// This block of instance types is reserved for Amazon
        APP_VIRTSERV_AMAZON                         = 301,

        ///// This block of instance types is reserved for Azure
        APP_VIRTSERV_AZURE                          = 401,  // For Azure API v1
        /// <summary>
        /// Azure variants share the 400 block.
        /// </summary>
        APP_VIRTSERV_AZURE_V2                       = 402,  // For Azure API v2
        APP_VIRTSERV_AZURE_STACK                    = 403,  // For Azure Stack API
        /// <summary>
        /// RHEV starts its own block at 500.
        /// </summary>
        APP_VIRTSERV_RHEV                           = 501,  // For RHEV
        ///// This block of instance types is reserved for Nutanix
        APP_VIRTSERV_NUTANIX                        = 601,
        /// <summary>
        /// OracleVM and FusionCompute each take the first value of their own block.
        /// </summary>
        APP_VIRTSERV_ORACLEVM                       = 701,  // For OracleVM
        APP_VIRTSERV_FUSIONCOMPUTE                  = 801,  // For FusionCompute
        ///// This block of instance types is reserved for OpenStack. 
        APP_VIRTSERV_OPENSTACK                      = 901,
        ///// This block of instance types is reserved for Docker. 
        APP_VIRTSERV_DOCKER                         = 1001,
        ///// This block of instance types is reserved for Oracle Cloud Classic Infrastructure. 
        APP_VIRTSERV_ORACLE_CLOUD_CLASSIC           = 1101,
        ///// This block of instance types is reserved for Oracle Cloud Infrastructure. 
        APP_VIRTSERV_ORACLE_CLOUD_INFRASTRUCTURE    = 1102,
        ///// This block of instance types is reserved for SCVMM. 
        APP_VIRTSERV_SCVMM                          = 1201,
        ///// This block of instance types is reserved for GCP. 
        APP_VIRTSERV_GOOGLE_CLOUD                   = 1301,

        ///// This block of instance types is reserved for Alibaba. 
        APP_VIRTSERV_ALIBABA_CLOUD                  = 1401,

        ///// This block of instance types is reserved for K8S. 
        APP_VIRTSERV_KUBERNETES                     = 1501,
        /// <summary>
        /// OpenShift shares the Kubernetes block.
        /// </summary>
        APP_VIRTSERV_REDHAT_OPENSHIFT               = 1502,
    }
}
