/*
 * Holds small user records: a state id and phone, and a pair of broker ids.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class UserModel
    {
        public int StateId { get; set; }
        public string Phone { get; set; }
    }
    public class BrokerUserModel
    {
        public int BrokerId { get; set; }
        public int Orionbrokerid { get; set; }
    }
}
