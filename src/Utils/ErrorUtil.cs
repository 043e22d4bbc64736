/*
 * Builds error objects for two message contracts and for an API response. They are built from an
 * exception, from an explicit code and format string, or from a generic response. buildError joins
 * the message, stack trace and inner message under code 1. GetDM2ErrorObject translates one
 * response code, and GetApiGenericResp also logs what it builds.
 */
using System;
using System.Data.SqlClient;
using DM2ContentIndexingDataContract;
using DM2ContentIndexingMsg;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Class to hold the core definition of build errors.
    /// </summary>
    public class ErrorUtil
    {
        public static DM2ContentIndexingMsg.Error buildError(Exception exception)
        {
            string errLogMessage = string.Empty;
            string innerExceptionMessage = string.Empty;
            if (exception != null)
            {
                // A null exception still gives an error with code 1 and an empty message.
                errLogMessage = string.Format("Excpetion: [{0}]. Stack Trace: [{1}].", exception.Message,
                    exception.StackTrace);

                if (exception.InnerException != null)
                {
                    // Only the first inner exception's message is added, without its stack trace.
                    innerExceptionMessage = string.Format("Inner Excpetion: [{0}].",
                        exception.InnerException.Message);
                }
            }

            DM2ContentIndexingMsg.Error error = new DM2ContentIndexingMsg.Error() { errLogMessage = errLogMessage };
            if (innerExceptionMessage != string.Empty)
            {
                error.errLogMessage += innerExceptionMessage;
            }
            error.errorCode = 1;
            return error;
        }

        public static DM2ContentIndexingMsg.Error buildSimpleUnknownError(Exception ex)
        {
            // SqlException maps to 1005 and every other exception type maps to 1003, with the same
            // case-list wording either way.
            return buildSimpleError(
                ex is SqlException ? 1005 : 1003,
                "Unexpected error fetching case list [{0}]", ex.Message);

        }

        public static DM2ContentIndexingMsg.Error buildSimpleError(int errCode, string message, params object[] args)
        {
            // The message is a composite format string, so a placeholder with no matching argument
            // throws FormatException.
            return new DM2ContentIndexingMsg.Error() { errorCode = errCode, errLogMessage = String.Format(message, args) };
        }

        public static DM2ContentIndexingDataContract.Error GetDM2ErrorObject(CVGuiDataContract.GenericResp genericResp)
        {
            DM2ContentIndexingDataContract.Error err = new DM2ContentIndexingDataContract.Error();
            if (genericResp == null)
            {
                return err;
            }

            // Only code 7 is translated, to 4508; no other code from the response is copied over.
            err.errLogMessage = genericResp.errorMessage;

            //Error Code conversion specific to DM2
            if (genericResp.errorCode == 7)
            {
                err.errorCode = 4508;
            }
            return err;
        }

        public static ApiDataContract.GenericResp GetApiGenericResp(string function, int errorCode, string message, params object[] args)
        {
            ApiDataContract.GenericResp errResp = new ApiDataContract.GenericResp();
            errResp.errorCode = errorCode;
            errResp.errorMessage = string.Format(message, args);
            // Every response built here is also written to the log at Error level.
            LogUtil.getLogger().Error(function, "Error code [{0}], Message [{1}]", new object[] { errorCode, errResp.errorMessage });
            return errResp;
        }
    }
}
