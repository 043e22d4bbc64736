// Stand-in for the ApiDataContract assembly: the generic reply (code and message) of an API request.
namespace ApiDataContract
{
    public class GenericResp
    {
        public int errorCode;
        public string errorMessage;
    }
}
