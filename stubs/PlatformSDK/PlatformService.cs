// Stand-in for the platform sign-in and billing SDK (the native plugin behind SDKManager).
// It signs in nobody and never completes a purchase; "exit" closes the application.
using System;

namespace PlatformSDK
{
    public static class PlatformService
    {
        /// <summary>Receives the SDK's answers: (callback name, argument text). Set by the game's bridge.</summary>
        public static Action<string, string> OnAnswer;

        /// <summary>Tests only: decides the answer to each request instead of the built-in rules (null = no answer).</summary>
        public static Func<string, object[], (string callback, string arg)?> AnswerOverride;

        public static void Send(string msg, params object[] args)
        {
            var answer = AnswerOverride != null ? AnswerOverride(msg, args) : DefaultAnswer(msg);
            if (answer.HasValue) OnAnswer?.Invoke(answer.Value.callback, answer.Value.arg);
        }

        // No account signs in: server login and server list fail. loginEx gets no answer (the
        // game's login_failed / login_cancle would send loginEx again), and purchases (buy,
        // buy_pro, buyTencent) get none either, so nothing is ever paid.
        static (string callback, string arg)? DefaultAnswer(string msg)
        {
            switch (msg)
            {
                case "exit": UnityEngine.Application.Quit(); return null;
                case "loginServer": return ("auth_failed", "");
                case "getServerList": return ("get_server_list_failed", "");
                default: return null;
            }
        }
    }
}
