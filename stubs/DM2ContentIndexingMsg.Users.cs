// Stand-in for the DM2ContentIndexingMsg message assembly's event-user description: the mail
// address and display name the directory lookups fill in.
namespace DM2ContentIndexingMsg
{
    public class CvEventUser
    {
        public string smtpAddress;
        public string displayName;
    }
}
