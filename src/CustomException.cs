/*
 * Exception type that carries a numeric error code alongside the message passed to the base
 * exception.
 */
namespace DM2WebLib
{
    using System;

    public class CustomException : System.Exception
    {
        public int ErrorCode { get; set; }

        public CustomException(int errorCode, string errorMsg) : base(errorMsg)
        {
            ErrorCode = errorCode;
        }
    }
}
