// Stand-in for the game server's account of the player's currencies and items for the run: a request's cost is taken, its reply's gains are added, and the changes go to the client as its notifies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;
using NetClient;

namespace GameServer
{
    public class Account
    {
        /// <summary>
        /// The currencies by item type and the player's field that holds each; those without a
        /// field are kept in _other_currency_set.
        /// </summary>
        private static readonly Dictionary<string, string> s_currencies = new Dictionary<string, string>
        {
            { "Gold", "_gold" }, { "Diamond", "_diamond" }, { "Energy", "_energy" }, { "Vigour", "_vigour" },
            { "Crystal", "_crystal" }, { "Reputation", "_prestige" }, { "TowerCoin", "_tower_coin" }, { "MagicSpar", "_magic_spar" },
            { "CloudIron", "_cloud_iron" }, { "BossCoin", "_boss_coin" }, { "DuelistCoin", null }, { "GuildMedal", null },
        };

        private JsonObject j_data;
        private JsonObject j_player;
        // 游戏的表（只读），规则的 SQL 在其上执行
        private SqliteConnection c_tables;

        /// <summary>
        /// The account is the data file's player, kept for the run; the costs' rules are its
        /// "costs", run on the tables in the database file _tables, where equip_item(instance)
        /// gives an equipment's item, held(item) the player's count of an item and building_level(id)
        /// a building's level from _buildingLevel.
        /// </summary>
        public Account(JsonObject _data, string _tables, Func<long, long> _buildingLevel)
        {
            this.j_data = _data;
            this.j_player = _data["player"].AsObject();
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            this.c_tables = new SqliteConnection("Data Source=" + _tables + ";Mode=ReadOnly");
            this.c_tables.Open();
            this.c_tables.CreateFunction("equip_item", (long _inst) => this.Equip(_inst)?["_item_id"].GetValue<long>());
            this.c_tables.CreateFunction("held", (long _item) => this.Have(_item));
            this.c_tables.CreateFunction("building_level", _buildingLevel);
        }

        /// <summary>
        /// What _request costs, as rows of item id, quantity and, for an equipment, its instance:
        /// the goods' price for a purchase, else the rows of its rule's "pay" SQL (the request's
        /// fields are its parameters). Null when the player can't pay it.
        /// </summary>
        public List<long[]> Cost(string _request, JsonNode _body)
        {
            lock (this)
            {
                List<long[]> cost = new List<long[]>();
                JsonObject goods = _body != null && _body["_goods_id"] != null ? this.Goods(_body["_goods_id"].GetValue<long>()) : null;
                if (goods != null)
                {
                    // 阶梯价：第 n 次购买按价格表第 n 项，超出后按最后一项
                    JsonArray prices = goods["_price_list"].AsArray();
                    long price = 0;
                    for (int i = 0; i < _body["_times"].GetValue<int>(); i++)
                    {
                        price += prices[Math.Min(goods["_buy_times"].GetValue<int>() + i, prices.Count - 1)].GetValue<long>();
                    }
                    cost.Add(new long[] { goods["_currency_type"].GetValue<long>(), price, 0 });
                }
                else
                {
                    cost = this.Rows(_request, "pay", _body);
                }
                foreach (IGrouping<long, long[]> item in cost.GroupBy(_row => _row[0]))
                {
                    if (item.Sum(_row => _row[1]) > this.Have(item.Key) || item.Any(_row => _row[2] != 0 && this.Equip(_row[2]) == null))
                    {
                        return null;
                    }
                }
                return cost;
            }
        }

        /// <summary>
        /// Takes _cost and hands out the reply's gains: the goods bought, or the rows of the rule's
        /// "gain" SQL (run before the cost is taken), become the reply's item (an item reply) or its
        /// first batch's items and equipment, else they are added as they are; then every item batch
        /// of the reply (and an item reply itself, its _reward / _rewards lists and its gold
        /// rewards) is added, new equipment getting instances and new heroes joining. A reply that
        /// is no entry of its own (null: the player's fields answer it) hands out nothing more. The
        /// notifies of the currencies and items that changed are returned.
        /// </summary>
        public List<KeyValuePair<InCodes, byte[]>> Settle(string _request, JsonNode _body, List<long[]> _cost, InCodes _reply, JsonObject _answer)
        {
            lock (this)
            {
                Dictionary<long, long> changed = new Dictionary<long, long>();
                JsonObject goods = _body != null && _body["_goods_id"] != null ? this.Goods(_body["_goods_id"].GetValue<long>()) : null;
                List<long[]> gains = goods != null
                    ? new List<long[]> { new long[] { goods["_item_id"].GetValue<long>(), goods["_quantity"].GetValue<long>() * _body["_times"].GetValue<long>() } }
                    : this.Rows(_request, "gain", _body);
                foreach (long[] row in _cost)
                {
                    this.Add(row[0], -row[1], row[2], changed);
                }
                if (goods != null)
                {
                    goods["_buy_times"] = goods["_buy_times"].GetValue<int>() + _body["_times"].GetValue<int>();
                    _answer["_result"] = new JsonObject { ["_item_set"] = new JsonArray(), ["_equip_set"] = new JsonArray(), ["_hero_set"] = new JsonArray() };
                }
                JsonObject first = _answer != null && _reply != InCodes.OtherItem2 ? Account.Batches(_answer).FirstOrDefault() : null;
                if (first != null && gains.Count > 0)
                {
                    // 装备按件放进装备列表，其余为道具
                    first["_item_set"] = new JsonArray(gains.Where(_row => this.Type(_row[0]) != "Equip").Select(_row => (JsonNode)new JsonObject { ["_item_id"] = _row[0], ["_quantity"] = _row[1] }).ToArray());
                    first["_equip_set"] = new JsonArray(gains.Where(_row => this.Type(_row[0]) == "Equip").SelectMany(_row => Enumerable.Repeat(_row[0], (int)_row[1])).Select(_item => (JsonNode)new JsonObject { ["_item_id"] = _item }).ToArray());
                }
                else if (_reply == InCodes.OtherItem2 && gains.Count > 0)
                {
                    _answer["_item_id"] = gains[0][0];
                    _answer["_quantity"] = gains[0][1];
                }
                else
                {
                    foreach (long[] row in gains)
                    {
                        this.Add(row[0], row[1], 0, changed);
                    }
                }
                if (_answer == null)
                {
                    return this.Notifies(changed);
                }
                List<JsonNode> gained = new List<JsonNode>();
                if (_reply == InCodes.OtherItem2)
                {
                    gained.Add(_answer);
                }
                foreach (JsonObject batch in Account.Batches(_answer))
                {
                    gained.AddRange((batch["_item_set"] as JsonArray) ?? new JsonArray());
                    foreach (JsonNode equip in (batch["_equip_set"] as JsonArray) ?? new JsonArray())
                    {
                        this.Add(equip["_item_id"].GetValue<long>(), 1, equip["_inst_id"] != null ? equip["_inst_id"].GetValue<long>() : 0, changed, equip.AsObject());
                    }
                    foreach (JsonNode hero in (batch["_hero_set"] as JsonArray) ?? new JsonArray())
                    {
                        JsonArray heroes = this.j_player["_hero_set"].AsArray();
                        if (!heroes.Any(_h => _h["_hero_id"].GetValue<int>() == hero["_hero_id"].GetValue<int>()))
                        {
                            heroes.Add(new JsonObject { ["_hero_id"] = hero["_hero_id"].DeepClone(), ["_level"] = hero["_level"]?.DeepClone(), ["_star"] = hero["_star"]?.DeepClone(), ["_exp"] = hero["_exp"]?.DeepClone(), ["_rank"] = 1, ["_breach_lv"] = 0, ["_runes"] = "", ["_skills_level"] = "1,1,1,1,1,1" });
                        }
                    }
                }
                foreach (JsonArray list in Account.Nodes(_answer).OfType<JsonObject>().SelectMany(_o => new[] { _o["_reward"], _o["_rewards"] }).OfType<JsonArray>())
                {
                    gained.AddRange(list.OfType<JsonObject>().Where(_item => _item["_item_id"] != null));
                }
                // 金币奖励（物品2），如抢夺所得
                gained.AddRange(Account.Nodes(_answer).OfType<JsonObject>().Where(_o => _o["_gold_reward"] != null).Select(_o => new JsonObject { ["_item_id"] = 2L, ["_quantity"] = _o["_gold_reward"].DeepClone() }));
                foreach (JsonNode item in gained)
                {
                    this.Add(item["_item_id"].GetValue<long>(), item["_quantity"].GetValue<long>(), 0, changed);
                }
                return this.Notifies(changed);
            }
        }

        /// <summary>
        /// The rows of a rule's SQL: item id, quantity and the instance of an equipment (0 for
        /// others); rows without an item or with no quantity are left out.
        /// </summary>
        private List<long[]> Rows(string _request, string _part, JsonNode _body)
        {
            List<long[]> rows = new List<long[]>();
            // 规则的名字是它所管的请求，以空格分隔
            JsonNode rule = this.j_data["costs"].AsObject().FirstOrDefault(_r => _r.Key.Split(' ').Contains(_request)).Value?[_part];
            if (rule == null)
            {
                return rows;
            }
            using (SqliteCommand command = this.c_tables.CreateCommand())
            {
                command.CommandText = rule.GetValue<string>();
                foreach (KeyValuePair<string, JsonNode> field in (_body as JsonObject) ?? new JsonObject())
                {
                    object value = field.Value == null ? DBNull.Value : field.Value.GetValueKind() switch
                    {
                        System.Text.Json.JsonValueKind.Number => long.TryParse(field.Value.ToJsonString(), out long _integer) ? _integer : double.Parse(field.Value.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture),
                        System.Text.Json.JsonValueKind.String => field.Value.GetValue<string>(),
                        System.Text.Json.JsonValueKind.True => 1,
                        System.Text.Json.JsonValueKind.False => 0,
                        _ => field.Value.ToJsonString(),
                    };
                    command.Parameters.AddWithValue("@" + field.Key, value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0) && !reader.IsDBNull(1) && reader.GetInt64(1) > 0)
                        {
                            rows.Add(new long[] { reader.GetInt64(0), reader.GetInt64(1), reader.FieldCount > 2 && !reader.IsDBNull(2) ? reader.GetInt64(2) : 0 });
                        }
                    }
                }
            }
            return rows;
        }

        // 物品类型（表中没有的物品按普通道具记）
        private string Type(long _item)
        {
            using (SqliteCommand command = this.c_tables.CreateCommand())
            {
                command.CommandText = "select ItemType from RefUniformItem where ItemID = @id";
                command.Parameters.AddWithValue("@id", _item);
                return command.ExecuteScalar() as string ?? string.Empty;
            }
        }

        private long Have(long _item)
        {
            string type = this.Type(_item);
            if (Account.s_currencies.ContainsKey(type))
            {
                JsonNode value = Account.s_currencies[type] != null ? this.j_player[Account.s_currencies[type]] : this.Entry("_other_currency_set", "_id", _item)?["_quantity"];
                return value != null ? value.GetValue<long>() : 0;
            }
            if (type == "Equip")
            {
                return this.List("_equip_set").Count(_e => _e["_item_id"].GetValue<long>() == _item);
            }
            JsonNode count = this.Entry("_other_item_set", "_item_id", _item)?["_quantity"];
            return count != null ? count.GetValue<long>() : 0;
        }

        /// <summary>
        /// Adds _count (a negative one takes) of an item; an equipment is added as the instance
        /// _equip (one with a new instance id if it has none) or taken as the instance _inst, else as
        /// the first ones of that item. The new count of each currency and item is noted in _changed.
        /// </summary>
        private void Add(long _item, long _count, long _inst, Dictionary<long, long> _changed, JsonObject _equip = null)
        {
            string type = this.Type(_item);
            JsonArray equips = this.List("_equip_set");
            if (type == "Equip" && _count < 0)
            {
                for (long i = 0; i < -_count; i++)
                {
                    equips.Remove(_inst != 0 ? this.Equip(_inst) : equips.First(_e => _e["_item_id"].GetValue<long>() == _item));
                }
            }
            else if (type == "Equip" && (_inst == 0 || this.Equip(_inst) == null))
            {
                for (long i = 0; i < _count; i++)
                {
                    long id = _inst != 0 ? _inst : equips.Concat(this.j_player["_hero_set"].AsArray().SelectMany(_h => ((_h["_equips"] as JsonArray) ?? new JsonArray()).Select(_s => _s["_equip"])))
                        .Select(_e => _e["_inst_id"].GetValue<long>()).DefaultIfEmpty(0).Max() + 1;
                    if (_equip != null)
                    {
                        _equip["_inst_id"] = id;
                    }
                    equips.Add(new JsonObject { ["_inst_id"] = id, ["_item_id"] = _item, ["_level"] = 0, ["_star"] = 0, ["_star_phase"] = 0, ["_refine_lv"] = 0, ["_refine_exp"] = 0, ["_exp"] = 0, ["_break_lv"] = 0 });
                }
            }
            else if (type != "Equip")
            {
                long count = Math.Max(0, this.Have(_item) + _count);
                if (Account.s_currencies.ContainsKey(type) && Account.s_currencies[type] != null)
                {
                    this.j_player[Account.s_currencies[type]] = count;
                }
                else
                {
                    string list = Account.s_currencies.ContainsKey(type) ? "_other_currency_set" : "_other_item_set";
                    string key = Account.s_currencies.ContainsKey(type) ? "_id" : "_item_id";
                    JsonNode entry = this.Entry(list, key, _item);
                    if (entry == null)
                    {
                        entry = new JsonObject { [key] = _item };
                        this.List(list).Add(entry);
                    }
                    entry["_quantity"] = count;
                }
                _changed[_item] = count;
            }
        }

        /// <summary>
        /// A currency's new value goes in its own notify (Update&lt;type&gt;Notify, or
        /// UpdateOtherCurrency), the items' new counts together in UpdateOtherItemNotify.
        /// </summary>
        private List<KeyValuePair<InCodes, byte[]>> Notifies(Dictionary<long, long> _changed)
        {
            List<KeyValuePair<InCodes, byte[]>> notifies = new List<KeyValuePair<InCodes, byte[]>>();
            JsonArray items = new JsonArray();
            foreach (KeyValuePair<long, long> change in _changed)
            {
                string type = this.Type(change.Key);
                InCodes code;
                if (!Account.s_currencies.ContainsKey(type))
                {
                    items.Add(new JsonObject { ["_item_id"] = change.Key, ["_quantity"] = change.Value });
                }
                else if (Enum.TryParse("Update" + type + "Notify", out code))
                {
                    notifies.Add(new KeyValuePair<InCodes, byte[]>(code, Encoding.UTF8.GetBytes(new JsonObject { ["_value"] = change.Value }.ToJsonString())));
                }
                else
                {
                    notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.UpdateOtherCurrency, Encoding.UTF8.GetBytes(new JsonObject { ["_other_currency_id"] = change.Key, ["_quantity"] = change.Value }.ToJsonString())));
                }
            }
            if (items.Count > 0)
            {
                notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.UpdateOtherItemNotify, Encoding.UTF8.GetBytes(new JsonObject { ["_item_set"] = items }.ToJsonString())));
            }
            return notifies;
        }

        // 物品批次：带 _item_set / _equip_set / _hero_set 的对象
        private static IEnumerable<JsonObject> Batches(JsonNode _node)
        {
            return Account.Nodes(_node).OfType<JsonObject>().Where(_o => _o.ContainsKey("_item_set") || _o.ContainsKey("_equip_set") || _o.ContainsKey("_hero_set"));
        }

        internal static IEnumerable<JsonNode> Nodes(JsonNode _node)
        {
            if (_node == null)
            {
                yield break;
            }
            yield return _node;
            IEnumerable<JsonNode> children = _node is JsonObject ? _node.AsObject().Select(_p => _p.Value) : _node is JsonArray ? _node.AsArray() : Enumerable.Empty<JsonNode>();
            foreach (JsonNode child in children.ToList())
            {
                foreach (JsonNode node in Account.Nodes(child))
                {
                    yield return node;
                }
            }
        }

        // 出售过的商品：数据文件中某个 _goods 列表里的那一件
        private JsonObject Goods(long _id)
        {
            return Account.Nodes(this.j_data).OfType<JsonObject>().Where(_o => _o["_goods"] is JsonArray).SelectMany(_o => _o["_goods"].AsArray())
                .OfType<JsonObject>().FirstOrDefault(_g => _g["_id"].GetValue<long>() == _id);
        }

        /// <summary>
        /// The player's equipment of instance _inst, in the bag or worn by a hero; null if none.
        /// </summary>
        public JsonObject Equip(long _inst)
        {
            return this.List("_equip_set").Concat(this.j_player["_hero_set"].AsArray().SelectMany(_h => ((_h["_equips"] as JsonArray) ?? new JsonArray()).Select(_s => _s["_equip"])))
                .OfType<JsonObject>().FirstOrDefault(_e => _e["_inst_id"].GetValue<long>() == _inst);
        }

        private JsonNode Entry(string _list, string _key, long _id)
        {
            return this.List(_list).FirstOrDefault(_e => _e[_key].GetValue<long>() == _id);
        }

        private JsonArray List(string _name)
        {
            if (this.j_player[_name] == null)
            {
                this.j_player[_name] = new JsonArray();
            }
            return this.j_player[_name].AsArray();
        }
    }
}
