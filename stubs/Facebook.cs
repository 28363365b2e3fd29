// Stand-in for the Facebook SDK for Unity: not Facebook's code; a small in-memory replacement
// written from this project's callers. Callbacks arrive on the next engine frame (Stubs.Host.Later).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IPayResult : IResult { }

    internal sealed class Result : IGraphResult, ILoginResult, IShareResult, IPayResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public sealed class FB
    {
        public static string AppId { get { return Graph.AppId; } }
        public static bool IsLoggedIn { get; internal set; }

        // make runs when the answer is delivered.
        static void Send<T>(FacebookDelegate<T> callback, Func<Result> make) where T : IResult
        {
            if (callback != null)
            {
                Host.Later(() => callback((T)(object)make()));
            }
        }

        /// <summary>
        /// Sets up nothing and keeps no initialized state: it only calls onInitComplete on the next
        /// frame, whereas the SDK initializes itself before calling back.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null)
            {
                Host.Later(() => onInitComplete());
            }
        }

        /// <summary>
        /// Ignores the permissions and logs in at once with no dialog, always succeeding with the
        /// seeded user id; the SDK asks the player and can come back cancelled or with an error.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = true;
            var r = Graph.Ok(new JsonObject { ["user_id"] = Graph.UserId });
            Send(callback, () => r);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Only the part before '?' is matched, so query fields such as fields or limit are
            // ignored, and only the paths Graph.Answer knows are served; any other path gives an
            // "Unknown path" error.
            string path = (query ?? "").Split('?')[0];
            var now = method == HttpMethod.POST ? Graph.Answer(path, method, formData) : null;
            Send(callback, () => now ?? Graph.Answer(path, method, formData));
        }

        /// <summary>
        /// Ignores every argument and shows no dialog: the post succeeds unless CancelNextShare was
        /// called, unlike the SDK's share dialog, which the player fills in.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            var r = Graph.Share();
            Send(callback, () => r);
        }

        public sealed class Canvas
        {
            /// <summary>
            /// No payment dialog is shown, here and in PayWithProductId: a payment is cancelled
            /// with a user-cancel error unless PayNext was called before it, and action, quantity
            /// limits, request id, price point and test currency are ignored.
            /// </summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                var r = Graph.Pay(product, quantity);
                Send(callback, () => r);
            }

            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                var r = Graph.Pay(productId, quantity);
                Send(callback, () => r);
            }
        }
    }

    // The in-memory graph: the host seeds it, tests read it.
    public static class Graph
    {
        public class Purchase
        {
            public string ProductId;
            public string Token;
            public bool Consumed;
        }

        public static string AppId { get; set; }
        public static readonly List<Purchase> Purchases = new List<Purchase>();
        internal static string UserId;
        static string userName;
        static readonly List<string[]> friends = new List<string[]>();
        static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        static readonly List<JsonObject> products = new List<JsonObject>();
        static bool cancelNextShare, payNext, failPictures;
        static int payCount, shareCount;

        static Graph() { Reset(); }

        internal static void Reset()
        {
            FB.IsLoggedIn = false;
            AppId = "1000000000";
            SetUser("100", "Player");
            friends.Clear();
            scores.Clear();
            products.Clear();
            Purchases.Clear();
            cancelNextShare = payNext = failPictures = false;
            payCount = shareCount = 0;
        }

        public static void SetUser(string id, string name) { UserId = id; userName = name; }
        public static void CancelNextShare() { cancelNextShare = true; }
        public static void FailPictures() { failPictures = true; }
        // TEST ONLY: the next Pay or PayWithProductId completes; every other pay is cancelled.
        public static void PayNext() { payNext = true; }

        public static void AddFriend(string id, string name, int score)
        {
            friends.Add(new[] { id, name });
            scores[id] = score;
        }

        public static void AddProduct(string productId, string title, string description, string price, int priceAmountCents)
        {
            products.Add(new JsonObject { ["product_id"] = productId, ["title"] = title, ["description"] = description,
                ["price"] = price, ["price_amount_cents"] = priceAmountCents });
        }

        public static int ScoreOf(string id)
        {
            int score;
            return scores.TryGetValue(id, out score) ? score : 0;
        }

        internal static Result Ok(JsonNode json) { return new Result { RawResult = json.ToJsonString() }; }
        static Result Fail(string error) { return new Result { Error = error, RawResult = "{}" }; }

        static Result Data(IEnumerable<JsonNode> items)
        {
            return Ok(new JsonObject { ["data"] = new JsonArray(items.ToArray()) });
        }

        internal static Result Answer(string path, HttpMethod method, IDictionary<string, string> form)
        {
            bool get = method == HttpMethod.GET, post = method == HttpMethod.POST;
            string[] parts = path.Trim('/').Split('/');
            bool two = parts.Length == 2;
            if (get && path == "/me")
            {
                return Ok(new JsonObject { ["id"] = UserId, ["name"] = userName });
            }
            if (get && path == "/app/scores")
            {
                var people = new List<string[]> { new[] { UserId, userName } };
                people.AddRange(friends);
                return Data(people.Where(p => scores.ContainsKey(p[0])).OrderByDescending(p => scores[p[0]])
                    .Select(p => new JsonObject { ["score"] = scores[p[0]], ["user"] = new JsonObject { ["name"] = p[1], ["id"] = p[0] } }));
            }
            if (post && path == "/me/scores")
            {
                scores[UserId] = int.Parse(form["score"]);
                return Ok(new JsonObject { ["success"] = true });
            }
            if (get && two && parts[1] == "picture")
            {
                if (failPictures)
                {
                    return Fail("Picture unavailable");
                }
                // A new 128 by 128 texture is returned for every profile picture, not the user's
                // actual image.
                return new Result { RawResult = "", Texture = new Texture2D(128, 128) };
            }
            if (get && path == "/" + AppId + "/products")
            {
                return Data(products.Select(p => p.DeepClone()));
            }
            if (get && path == "/app/purchases")
            {
                return Data(Enumerable.Reverse(Purchases).Select(p => new JsonObject
                    { ["product_id"] = p.ProductId, ["purchase_token"] = p.Token, ["consumed"] = p.Consumed }));
            }
            if (post && two && parts[1] == "consume")
            {
                var found = Purchases.FirstOrDefault(p => p.Token == parts[0]);
                if (found == null)
                {
                    return Fail("Unknown purchase token: " + parts[0]);
                }
                found.Consumed = true;
                return Ok(new JsonObject { ["success"] = true });
            }
            return Fail("Unknown path: " + path);
        }

        internal static Result Share()
        {
            if (cancelNextShare)
            {
                cancelNextShare = false;
                return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            }
            shareCount++;
            return Ok(new JsonObject { ["postId"] = UserId + "_" + shareCount });
        }

        internal static Result Pay(string productId, int quantity)
        {
            if (!payNext)
            {
                return new Result { Cancelled = true, RawResult = "{\"error_code\":1383010,\"error_message\":\"User canceled the order.\"}" };
            }
            payNext = false;
            payCount++;
            var bought = new Purchase { ProductId = productId, Token = "token" + payCount };
            Purchases.Add(bought);
            var response = new JsonObject { ["status"] = "completed", ["purchase_token"] = bought.Token,
                ["product_id"] = productId, ["quantity"] = quantity };
            return Ok(new JsonObject { ["callback_id"] = payCount.ToString(), ["response"] = response });
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        void OnGUI() { GetGui(); }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected bool Button(string label) { return GUILayout.Button(label); }

        protected void HandleResult(IResult result)
        {
            if (result.Cancelled)
            {
                Debug.Log("Cancelled Response: " + result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Error Response: " + result.Error);
            }
            else
            {
                Debug.Log("Success Response: " + result.RawResult);
            }
        }
    }
}
