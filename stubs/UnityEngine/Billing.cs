// Stand-in for the platform's store on the Java side: a payment the game asks for is not made, and the store answers with its message saying so; only a test's own call sets it to pay, and it then answers with the order paid.
namespace UnityEngine
{
    public static class Billing
    {
        // The receiver of the store's answers, as the game names it.
        const string Receiver = "ThirdPlatformAccess";

        /// <summary>Whether the store takes the payments asked for: never, unless a test sets it.</summary>
        public static bool pays;

        // processPlatformPay carries the game's payment message; the store answers it with the order
        // paid (SDKCALLBACK_PAY_ORDERID), or with its message (SDKCALLBACK_SHOW_GAME_MSG: the keys of
        // the game's texts for the title, "null" for none, the text and the OK and cancel labels,
        // then their callbacks, 0 doing nothing).
        internal static void Call(string _method, object[] _args)
        {
            if (_method != "processPlatformPay")
                return;
            string order = _args.Length > 0 ? _args[0] as string : null;
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver != null)
                receiver.SendMessage("onSDKCallBack", pays ? "5;_;_;" + order : "4;_;_;null;_;_;PaymentNotMade;_;_;Confirm;_;_;Cancel;_;_;0;_;_;0");
        }
    }
}
