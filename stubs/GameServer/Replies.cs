// Stand-in for the game server's answers: the reply the client takes as success, its fields from one player's data.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;
using NetClient;

namespace GameServer
{
    public class Replies
    {
        /// <summary>
        /// Requests whose handler takes another reply than &lt;Name&gt;Ok or OpOk.
        /// </summary>
        private static readonly Dictionary<OutCodes, InCodes> s_otherReplies = new Dictionary<OutCodes, InCodes>
        {
            { OutCodes.BindClient, InCodes.PlayerRoleList },
            { OutCodes.CreatePlayerRole, InCodes.PlayerRoleBriefInfo },
            { OutCodes.GetMyPlayerInfo, InCodes.MyPlayerInfo },
            { OutCodes.UseItem, InCodes.GainItemBatch },
            { OutCodes.HeroCompose, InCodes.GainItemBatch },
            { OutCodes.ObtainMailItemAndDelete, InCodes.GainItemBatch },
            { OutCodes.RequireGuideRewards, InCodes.GainItemBatch },
            { OutCodes.VipBuyGift, InCodes.GainItemBatch },
            { OutCodes.SellItem, InCodes.OtherItem2 },
            { OutCodes.BuyExpBook, InCodes.OtherItem2 },
            { OutCodes.ArenaFightResult3, InCodes.ArenaFightResultWin3 },
            { OutCodes.ActivityQuery, InCodes.ActivityQueryResult },
            { OutCodes.FriendApplyAdd, InCodes.FriendOpReturn },
            { OutCodes.FriendMangerAdd, InCodes.FriendOpReturn },
            { OutCodes.FriendDelete, InCodes.FriendOpReturn },
        };

        private int i_port;
        private JsonObject j_data;

        public Replies(int _port, string _data)
        {
            this.i_port = _port;
            this.j_data = JsonNode.Parse(_data).AsObject();
        }

        public static InCodes ReplyCode(OutCodes _request)
        {
            InCodes reply;
            if (Replies.s_otherReplies.TryGetValue(_request, out reply))
            {
                return reply;
            }
            string name = _request.ToString();
            string stem = name.TrimEnd("0123456789".ToCharArray());
            foreach (string candidate in new string[] { name + "Ok", stem + "Ok" + name.Substring(stem.Length), stem + "Ok" })
            {
                if (Enum.TryParse(candidate, out reply))
                {
                    return reply;
                }
            }
            return InCodes.OpOk;
        }

        /// <summary>
        /// The reply body is the data file's entry for that reply if it has one, else every field
        /// of the player; the client reads the fields its message has. The login reply points the
        /// client back at this server.
        /// </summary>
        public byte[] Answer(OutCodes _request, byte[] _body, out InCodes _reply)
        {
            _reply = Replies.ReplyCode(_request);
            JsonNode own = this.j_data["replies"] != null ? this.j_data["replies"][_reply.ToString()] : null;
            JsonObject reply = (own ?? this.j_data["player"]).DeepClone().AsObject();
            if (_reply == InCodes.AccLoginOk)
            {
                JsonNode request = _body.Length > 0 ? JsonNode.Parse(_body) : null;
                reply["_lok"] = new JsonObject
                {
                    ["_ip"] = "127.0.0.1",
                    ["_port"] = this.i_port,
                    ["_login_str"] = request != null && request["_acc_name"] != null ? request["_acc_name"].GetValue<string>() : string.Empty,
                };
            }
            else if (_reply == InCodes.GetServerTimeOk)
            {
                DateTime now = DateTime.Now;
                reply["_year"] = now.Year;
                reply["_month"] = now.Month;
                reply["_day"] = now.Day;
                reply["_hour"] = now.Hour;
                reply["_minute"] = now.Minute;
                reply["_second"] = now.Second;
            }
            return Encoding.UTF8.GetBytes(reply.ToJsonString());
        }

        /// <summary>
        /// The web answers by request type: 101 client version, 201 asset version, 301 server
        /// list, 302 one server's address, 501 notice; anything else is acknowledged.
        /// </summary>
        public string Web(string _form)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in _form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int split = pair.IndexOf('=');
                form[Uri.UnescapeDataString(split < 0 ? pair : pair.Substring(0, split))] = split < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(split + 1));
            }
            string type;
            form.TryGetValue("type", out type);
            JsonObject server = new JsonObject { ["id"] = "1", ["ip"] = "127.0.0.1", ["po"] = this.i_port.ToString() };
            switch (type)
            {
                case "101":
                    return new JsonObject { ["status"] = "true", ["newestVersion"] = form.GetValueOrDefault("clientVersion", string.Empty), ["forceUpdate"] = "false", ["updateUrl"] = string.Empty }.ToJsonString();
                case "201":
                    return new JsonObject { ["status"] = "false" }.ToJsonString();
                case "301":
                    JsonObject state = new JsonObject { ["id"] = "1", ["so"] = 1, ["na"] = this.j_data["serverName"].GetValue<string>(), ["lo"] = 2 };
                    return new JsonObject { ["recommendIDList"] = new JsonArray(server), ["recentIDList"] = new JsonArray(), ["serverList"] = new JsonArray(state) }.ToJsonString();
                case "302":
                    return server.ToJsonString();
                case "501":
                    JsonNode notice = this.j_data["notice"];
                    return notice == null ? "[]" : "[" + notice.ToJsonString() + "]";
                default:
                    return "{}";
            }
        }
    }
}
