using System.Net;

namespace Rain.Login
{
    /// <summary>
    /// The web client the login form downloads its help pictures with.
    /// </summary>
    public class RainWebClient : WebClient
    {
    }
}
