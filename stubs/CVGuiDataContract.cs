// Stand-in for the CVGuiDataContract assembly: the generic reply (code and message) of a console request.
namespace CVGuiDataContract
{
    public class GenericResp
    {
        public int errorCode;
        public string errorMessage;
    }
}
