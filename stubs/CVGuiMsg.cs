// Stand-in for the CVGuiMsg message assembly: the generic response a request handler fills.
namespace CVGuiMsg
{
    public class GenericResp
    {
    }
}
