/*
 * Empty message base type, with one subtype that carries a read-only client id set at
 * construction.
 */
namespace GNetworking
{
    public abstract class BaseMessage
    {

    }

    public class PlayerMessage : BaseMessage
    {
        public PlayerMessage(int clientId)
        {
            Client = clientId;
        }

        public int Client { get; private set; }
    }
}
