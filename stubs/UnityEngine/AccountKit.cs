// Stand-in for the publisher's account kit on the Java side: the activity's sign-in calls open its sign-in form; the account typed into it is signed in, and the kit answers through UnitySendMessage. It lists its user center's pages to the game with each sign-in, and opens the one the game asks for.
using System;
using System.Text;

namespace UnityEngine
{
    public static class AccountKit
    {
        // The receiver of the kit's answers, as the game names it.
        const string Receiver = "ThirdPlatformAccess";
        // SDKCALLBACK_LOGIN and the separator of the kit's messages.
        const string LoginAnswer = "2;_;_;";

        // SDKCALLBACK_USERCENTER_LIST, and the user center's pages.
        const string UserCenterAnswer = "6;_;_;";
        static readonly string[] s_userCenter = { "Account", "Support" };

        /// <summary>Whether the kit's sign-in form is open and waits for an account.</summary>
        public static bool formOpen { get; private set; }

        /// <summary>The user center's page the kit shows, -1 for none.</summary>
        public static int pageOpen { get; private set; } = -1;

        /// <summary>
        /// The player types _account into the open form and signs in: an empty account is refused
        /// (state 1001), any other is signed in (state 1000) with an id and token of its own.
        /// </summary>
        public static void SignIn(string _account)
        {
            if (!formOpen)
                throw new InvalidOperationException("the account kit's sign-in form is not open");
            formOpen = false;
            Answer(_account);
        }

        // processSDKLogin carries the account the game's own form took ("1;_;_;account;_;_;password",
        // "2;_;_;guest"); without one, and for processSDKReLogin, the kit opens its form.
        internal static void Call(string _method, object[] _args)
        {
            if (_method == "processSDKUserCenterForIndex")
                pageOpen = (int)_args[0];
            if (_method != "processSDKLogin" && _method != "processSDKReLogin")
                return;
            string given = _method == "processSDKLogin" && _args.Length > 0 ? _args[0] as string : null;
            string[] fields = string.IsNullOrEmpty(given) ? new string[0] : given.Split(new[] { ";_;_;" }, StringSplitOptions.None);
            if (fields.Length > 1)
            {
                Answer(fields[1]);
                return;
            }
            formOpen = true;
        }

        // The activity's answers: the number of the user center's pages.
        internal static ReturnType Ask<ReturnType>(string _method)
        {
            if (_method == "getSDKUserCenterAmount")
                return (ReturnType)(object)s_userCenter.Length;
            return default(ReturnType);
        }

        static void Answer(string _account)
        {
            bool ok = !string.IsNullOrEmpty(_account);
            int id = ok ? (int)(Fnv(_account) & 0x3FFFFFFF) + 1 : 0;
            string json = string.Format("{{\"state\":{0},\"msg\":\"{1}\",\"id\":{2},\"token\":\"{3}\",\"player_info\":\"{4}\"}}",
                ok ? 1000 : 1001, ok ? string.Empty : "empty account", id, ok ? "token" + id : string.Empty, Escape(_account ?? string.Empty));
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver != null)
            {
                receiver.SendMessage("onSDKCallBack", LoginAnswer + json);
                if (ok)
                    receiver.SendMessage("onSDKCallBack", UserCenterAnswer + string.Join(";_;_;", s_userCenter));
            }
        }

        static uint Fnv(string _text)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(_text))
                hash = (hash ^ b) * 16777619;
            return hash;
        }

        static string Escape(string _text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in _text)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
