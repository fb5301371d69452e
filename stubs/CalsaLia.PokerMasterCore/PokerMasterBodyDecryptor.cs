// Stand-in for the body decryptor of the PokerMaster capture library (CalsaLia.PokerMasterCore).
// The app's encryption is not to be had; the replayed packets this stand-in receives carry their
// bodies as plain UTF-8 text.
using System.Text;

namespace CalsaLia.PokerMasterCore.Services
{
    public class PokerMasterBodyDecryptor
    {
        public string Decrypt(byte[] body)
        {
            return Encoding.UTF8.GetString(body);
        }
    }
}
