// Stand-in for the game's account server (DataAction.serverurl, "http://...:10160/api/v1").
// It answers the requests the client sends at /api/v1: stamp (GET), register, login and verify
// (POST JSON), with the fields and "ec" codes that RegisteredAction, LogInAction and RealNameAction
// read. Every answer carries an HTTP Date header. It listens on 127.0.0.1 only.
//
// Usage: GameServer [port] [data folder]
//   port         default 10160
//   data folder  default the setting GAME_SERVER_DATA, else the working folder;
//                the accounts are kept there in accounts.json.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Account
    {
        public string Pd { get; set; }

        // 0 is a normal account; other values pick AccountManager.defaultDatas entries.
        public int Type { get; set; }

        // "" until verified, then "yyyy-MM-dd".
        public string Birthday { get; set; } = "";
    }

    public static class Program
    {
        private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };

        private static Dictionary<string, Account> accounts;
        private static string accountsFile;

        public static int Main(string[] args)
        {
            int port = 10160;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("usage: GameServer [port] [data folder]");
                return 1;
            }

            string folder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Directory.GetCurrentDirectory();
            }
            Directory.CreateDirectory(folder);
            accountsFile = Path.Combine(Path.GetFullPath(folder), "accounts.json");

            try
            {
                accounts = LoadAccounts();
            }
            catch (JsonException e)
            {
                Console.Error.WriteLine($"cannot read {accountsFile}: {e.Message}");
                return 1;
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"game server stand-in on http://127.0.0.1:{port}/api/v1, accounts in {accountsFile}");

            // One request at a time: the client itself never sends two at once.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"request failed: {e.Message}");
                    context.Response.Abort();
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            int status = 200;
            string answer;

            if (path != "/api/v1")
            {
                status = 404;
                answer = "";
            }
            else if (request.HttpMethod == "GET")
            {
                // The client reads only the Date header of the stamp answer.
                answer = Reply(request.QueryString["action"] == "stamp" ? 0 : 1);
            }
            else if (request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                answer = Answer(body);
            }
            else
            {
                status = 405;
                answer = "";
            }

            Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {status} {answer}");
            Send(context.Response, status, answer);
        }

        private static void Send(HttpListenerResponse response, int status, string answer)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            response.StatusCode = status;
            response.Headers["Date"] = DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture);
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static string Answer(string body)
        {
            JsonElement root;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(body))
                {
                    root = document.RootElement.Clone();
                }
            }
            catch (JsonException)
            {
                return Reply(1);
            }
            if (root.ValueKind != JsonValueKind.Object)
            {
                return Reply(1);
            }

            switch (Field(root, "action"))
            {
                case "register":
                    return Register();
                case "login":
                    return Login(root);
                case "verify":
                    return Verify(root);
                default:
                    return Reply(1);
            }
        }

        // {"action":"register"} -> {"ec":0,"account","pd"} (RegisteredAction.cs).
        private static string Register()
        {
            int number = 100001 + accounts.Count;
            while (accounts.ContainsKey(number.ToString(CultureInfo.InvariantCulture)))
            {
                number++;
            }
            string id = number.ToString(CultureInfo.InvariantCulture);
            string password = RandomNumberGenerator.GetString("abcdefghjkmnpqrstuvwxyz23456789", 8);

            accounts[id] = new Account { Pd = password, Type = 0, Birthday = "" };
            SaveAccounts();

            return Reply(0, ("account", id), ("pd", password));
        }

        // {"action":"login","account","pd","version","platform","channel"} (LogInAction.cs).
        // ec: 0 ok, 1 bad parameters, -1 no such account, -2 wrong password.
        private static string Login(JsonElement root)
        {
            string id = Field(root, "account");
            string password = Field(root, "pd");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(password)
                || Field(root, "version") == null || Field(root, "platform") == null || Field(root, "channel") == null)
            {
                return Reply(1);
            }

            Account account;
            if (!accounts.TryGetValue(id, out account))
            {
                return Reply(-1);
            }
            if (account.Pd != password)
            {
                return Reply(-2);
            }

            return Reply(0, ("type", account.Type), ("birthday", account.Birthday ?? ""), ("downloadurl", ""));
        }

        // {"action":"verify","account","cardno","name"} (RealNameAction.cs).
        // ec: 0 ok with "birthday", -1 already verified, -3 no such account (shown as a network error),
        // 1 a field missing and 2 a malformed ID number or empty name (both shown as "do not match").
        private static string Verify(JsonElement root)
        {
            string id = Field(root, "account");
            string cardNumber = Field(root, "cardno");
            string name = Field(root, "name");
            if (id == null || cardNumber == null || name == null)
            {
                return Reply(1);
            }

            Account account;
            if (!accounts.TryGetValue(id, out account))
            {
                return Reply(-3);
            }
            if (!string.IsNullOrEmpty(account.Birthday))
            {
                return Reply(-1);
            }

            string birthday = BirthdayFromIdNumber(cardNumber.Trim());
            if (birthday == null || name.Trim().Length == 0)
            {
                return Reply(2);
            }

            // Only the birthday is kept, not the ID number or the name.
            account.Birthday = birthday;
            SaveAccounts();
            return Reply(0, ("birthday", birthday));
        }

        // An ID number is 17 digits and a final digit or X; digits 7-14 are the birth date yyyyMMdd.
        // Returns "yyyy-MM-dd", or null when the number is malformed or the date impossible.
        private static string BirthdayFromIdNumber(string number)
        {
            if (number.Length != 18)
            {
                return null;
            }
            for (int i = 0; i < 17; i++)
            {
                if (!char.IsAsciiDigit(number[i]))
                {
                    return null;
                }
            }
            char last = number[17];
            if (!char.IsAsciiDigit(last) && last != 'X' && last != 'x')
            {
                return null;
            }

            DateTime date;
            if (!DateTime.TryParseExact(number.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out date))
            {
                return null;
            }
            if (date.Year < 1900 || date > DateTime.Today)
            {
                return null;
            }
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // A field as text (strings as they are, numbers as written); null when missing or null.
        private static string Field(JsonElement root, string name)
        {
            JsonElement value;
            if (!root.TryGetProperty(name, out value))
            {
                return null;
            }
            switch (value.ValueKind)
            {
                case JsonValueKind.String:
                    return value.GetString();
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return value.GetRawText();
                default:
                    return null;
            }
        }

        private static string Reply(int ec, params (string Name, object Value)[] fields)
        {
            Dictionary<string, object> answer = new Dictionary<string, object> { ["ec"] = ec };
            foreach ((string name, object value) in fields)
            {
                answer[name] = value;
            }
            return JsonSerializer.Serialize(answer);
        }

        private static Dictionary<string, Account> LoadAccounts()
        {
            if (!File.Exists(accountsFile))
            {
                return new Dictionary<string, Account>();
            }
            Dictionary<string, Account> loaded =
                JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(accountsFile), FileOptions);
            return loaded ?? new Dictionary<string, Account>();
        }

        private static void SaveAccounts()
        {
            string temporary = accountsFile + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(accounts, FileOptions));
            File.Move(temporary, accountsFile, true);
        }
    }
}
