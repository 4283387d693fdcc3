// Stand-in for the Facebook SDK's FB: signs in the account a run gives it (the network only for its picture).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        // The account the stand-in signs in; FB.Init reads it from facebook_account.json (see README) when that file exists.
        // With no Token the login ends without an access token.
        public class StandInAccount
        {
            public string Id;
            public string Name;
            public string Token;
            public string PictureUrl;
            public List<(string Id, string Name, string PictureUrl)> Friends = new List<(string Id, string Name, string PictureUrl)>();
        }

        public static StandInAccount Account;

        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public static bool IsInitialized;

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Always "0" in this stub, unlike the real FB.AppId, which gives the app id set up for the
        /// project.
        /// </summary>
        public static string AppId { get { return "0"; } }

        /// <summary>
        /// onHideUnity is never called here, while the real SDK calls it when its own dialogs hide
        /// or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            if (File.Exists("facebook_account.json"))
                Account = LoadAccount(File.ReadAllText("facebook_account.json"));
            IsInitialized = true;
            onInitComplete();
        }

        // App events go nowhere.
        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null)
        {
        }

        // Without an account the login is cancelled.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // permissions are ignored and no dialog appears, whereas the real SDK asks the user to
            // grant them.
            Result result = new Result();
            if (Account == null)
                result.Cancelled = true;
            else if (!string.IsNullOrEmpty(Account.Token))
                AccessToken.CurrentAccessToken = new AccessToken(Account.Token, Account.Id, default(DateTime));
            callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        // Answers "me?fields=...", "me/picture..." (the account's PictureUrl, downloaded) and "me/friends..." from the
        // signed-in account; an error when no one is signed in.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // method is ignored and the callback runs before API returns, blocking on the picture
            // download, whereas the real FB.API calls back asynchronously.
            Result result = new Result();
            string path = query.TrimStart('/');
            if (!IsLoggedIn)
            {
                result.Error = "not signed in";
            }
            else if (path.StartsWith("me?"))
            {
                result.RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "id", Account.Id }, { "name", Account.Name } });
            }
            else if (path.StartsWith("me/picture"))
            {
                try
                {
                    byte[] picture = s_client.GetByteArrayAsync(Account.PictureUrl).GetAwaiter().GetResult();
                    result.Texture = new Texture2D(1, 1);
                    result.Texture.LoadImage(picture);
                }
                catch (Exception e)
                {
                    result.Error = e.Message;
                }
            }
            else if (path.StartsWith("me/friends"))
            {
                List<object> data = new List<object>();
                foreach ((string Id, string Name, string PictureUrl) friend in Account.Friends)
                {
                    Dictionary<string, object> entry = new Dictionary<string, object> { { "id", friend.Id }, { "name", friend.Name } };
                    if (friend.PictureUrl != null)
                        entry["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", friend.PictureUrl } } } };
                    data.Add(entry);
                }
                result.RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "data", data } });
            }
            callback(result);
        }

        private static StandInAccount LoadAccount(string text)
        {
            JObject o = JObject.Parse(text);
            StandInAccount account = new StandInAccount
            {
                Id = (string)o["Id"],
                Name = (string)o["Name"],
                Token = (string)o["Token"],
                PictureUrl = (string)o["PictureUrl"]
            };
            if (o["Friends"] != null)
            {
                foreach (JToken friend in o["Friends"])
                    account.Friends.Add(((string)friend["Id"], (string)friend["Name"], (string)friend["PictureUrl"]));
            }
            return account;
        }

        private class Result : ILoginResult, IGraphResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public string RawResult { get; set; }
            public Texture2D Texture { get; set; }
        }
    }
}
