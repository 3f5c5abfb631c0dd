// Stand-in for the game's account server (c=user): sign-in, register, guest, SMS code, answered as TorrerioSDK reads them.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    /// <summary>
    /// Accounts (seeded from player.json "accounts", registered ones kept while the server runs) and
    /// the tokens handed out. Every reply is plain JSON with Err_No 100 (OK) or 101 and Err_Msg.
    /// Passwords arrive as the MD5 of the text. All accounts play the one player.
    /// </summary>
    public class Accounts
    {
        private const int OK = 100;
        private const int FAILED = 101;
        private static readonly Regex AccountForm = new Regex(@"^[A-Za-z0-9_.@\-]{4,32}$");
        private static readonly Regex PasswordForm = new Regex(@"^[0-9a-f]{32}$");

        private class Account
        {
            public string Name;
            public string PasswordMd5;
            public string Uid;
        }

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly string smsCode;
        private int nextUid = 10001;
        private int guests;

        public Accounts(Player player)
        {
            JsonObject seed = player.Seed;
            smsCode = (string)seed["sms_code"];
            foreach (JsonNode row in seed["accounts"].AsArray())
            {
                Add((string)row["account"], Server.Md5((string)row["password"]));
            }
        }

        private Account Add(string name, string passwordMd5)
        {
            Account account = new Account { Name = name, PasswordMd5 = passwordMd5, Uid = (nextUid++).ToString() };
            accounts[name] = account;
            return account;
        }

        /// <summary>
        /// The account a token handed out by this server belongs to, or null.
        /// </summary>
        public string AccountOfToken(string token)
        {
            Account account;
            return token != null && tokens.TryGetValue(token, out account) ? account.Name : null;
        }

        public Response Answer(string action, Call call)
        {
            switch (action)
            {
                case "login": return Login(call);
                case "reg": return Register(call);
                case "guest": return SignedIn(Add("guest" + (++guests), string.Empty));
                case "mobileVerfiy": return SendCode(call);
            }
            return Failed("unknown action " + action);
        }

        private Response Login(Call call)
        {
            string name = call.Field("user_account");
            string password = call.Field("user_passwd");
            string malformed = CheckForm(name, password);
            if (malformed != null)
            {
                return Failed(malformed);
            }
            Account account;
            if (!accounts.TryGetValue(name, out account) || account.PasswordMd5 != password)
            {
                return Failed("wrong account or password");
            }
            return SignedIn(account);
        }

        private Response Register(Call call)
        {
            string name = call.Field("user_account");
            string password = call.Field("user_passwd");
            string malformed = CheckForm(name, password);
            if (malformed != null)
            {
                return Failed(malformed);
            }
            if (call.Field("verfiy_code") != smsCode)
            {
                return Failed("wrong verification code");
            }
            if (accounts.ContainsKey(name))
            {
                return Failed("account already registered");
            }
            return SignedIn(Add(name, password));
        }

        /// <summary>
        /// The stand-in "sends" the SMS code of its settings (player.json "sms_code").
        /// </summary>
        private Response SendCode(Call call)
        {
            string name = call.Field("mobile_num");
            if (name == null || !AccountForm.IsMatch(name))
            {
                return Failed("malformed account");
            }
            Console.WriteLine("verification code for " + name + ": " + smsCode);
            return Ok(new JsonObject());
        }

        private static string CheckForm(string name, string passwordMd5)
        {
            if (name == null || !AccountForm.IsMatch(name))
            {
                return "malformed account";
            }
            if (passwordMd5 == null || !PasswordForm.IsMatch(passwordMd5))
            {
                return "malformed password";
            }
            return null;
        }

        private Response SignedIn(Account account)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            return Ok(new JsonObject
            {
                ["token"] = token,
                ["uid"] = account.Uid,
            });
        }

        private static Response Ok(JsonObject reply)
        {
            reply["Err_No"] = OK;
            return Response.Text(Server.ToJson(reply));
        }

        private static Response Failed(string message)
        {
            return Response.Text(Server.ToJson(new JsonObject { ["Err_No"] = FAILED, ["Err_Msg"] = message }));
        }
    }
}
