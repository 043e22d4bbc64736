/*
 * Carries webserver maintenance notifications from the code that raises them to any subscribers,
 * through three static events on one static class. A caller invokes the matching On method with
 * raw values; that method builds the argument object, fills its fields, and invokes the event only
 * when at least one handler is attached. Each On method logs and swallows any exception a handler
 * throws, so raising an event never fails the caller.
 */
using System;

namespace DM2WebLib
{
    #region Callback Arg classes

    public class PseudoClientCreatedEventArgs
    {
        public int userId;
    }

    public class DataSourceDeletedEventArgs
    {
        public int datasourceId;
    }

    /// <summary>
    /// Fields are copied one to one from the OnDataSourceCreated parameters; the two type fields
    /// use the content indexing message enums.
    /// </summary>
    public class DataSourceCreatedEventArgs
    {
        public int cloudId;
        public DM2ContentIndexingMsg.CloudSourceType sourceType;
        public DM2ContentIndexingMsg.CloudSubSourceType subSourceType;
    }

    #endregion

    #region Interface for event handlers

    /// <summary>
    /// Event handlers for Webserver maintenance events
    /// </summary>
    public static class WebserverEventHandlers
    {
        #region Event delegates
        public delegate void PseudoClientCreatedEventHandler(PseudoClientCreatedEventArgs args);
        public delegate void DataSourceCreatedEventHandler(DataSourceCreatedEventArgs args);
        public delegate void DataSourceDeletedEventHandler(DataSourceDeletedEventArgs args);

        #endregion

        #region Event Variables
        /// <summary>
        /// Static, so every subscriber in the process hears every raise, and a handler stays
        /// attached until it is removed with -=.
        /// </summary>
        public static event PseudoClientCreatedEventHandler PseudoClientCreated;
        public static event DataSourceCreatedEventHandler DataSourceCreated;
        public static event DataSourceDeletedEventHandler DataSourceDeleted;
        #endregion

        #region Public methods to fire events

        public static void OnPseudoClientCreated(int userId)
        {
            try
            {
                // With no subscriber the event field is null; the check skips building the
                // argument object and keeps the invocation from throwing a null reference.
                if (PseudoClientCreated != null)
                {
                    PseudoClientCreatedEventArgs args = new PseudoClientCreatedEventArgs();
                    args.userId = userId;
                    // Handlers run synchronously on the caller's thread, in subscription order; if
                    // one throws, the rest of the invocation list is not called and the exception
                    // ends up in the catch below.
                    PseudoClientCreated(args);
                }
            }
            catch (Exception ex)
            {
                DM2WebLib.Utils.LogUtil.getLogger().logException("WebServerEventHandlers:OnPseudoClientCreated", ex);
            }
        }

        public static void OnDataSourceDeleted(int datasourceId)
        {
            try
            {
                if (DataSourceDeleted != null)
                {
                    DataSourceDeletedEventArgs args = new DataSourceDeletedEventArgs();
                    args.datasourceId = datasourceId;
                    DataSourceDeleted(args);
                }
            }
            catch (Exception ex)
            {
                DM2WebLib.Utils.LogUtil.getLogger().logException("WebServerEventHandlers:OnDataSourceDeleted", ex);
            }
        }

        public static void OnDataSourceCreated(int cloudId, DM2ContentIndexingMsg.CloudSourceType sourceType,
                                                            DM2ContentIndexingMsg.CloudSubSourceType subSourceType)
        {
            try
            {
                if (DataSourceCreated != null)
                {
                    DataSourceCreatedEventArgs args = new DataSourceCreatedEventArgs();
                    args.cloudId = cloudId;
                    args.sourceType = sourceType;
                    args.subSourceType = subSourceType;
                    DataSourceCreated(args);
                }
            }
            catch (Exception ex)
            {
                DM2WebLib.Utils.LogUtil.getLogger().logException("WebServerEventHandlers:OnDataSourceCollectionCreated", ex);
            }
        }
        #endregion
    }

    #endregion
}
