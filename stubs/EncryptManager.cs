// Stand-in for the string decoder: the hidden strings stay hidden, so decode hands back the string
// it is given and the scene uses the tokens as they stand.
namespace PriraDor
{
	public class EncryptManager
	{
		static readonly EncryptManager instance = new EncryptManager ();

		public static EncryptManager getInstance () { return instance; }

		public string decode (string text) { return text; }
	}
}
