// Stand-in for the game server's answers: the reply the client takes as success, its fields from one player's data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;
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
            { OutCodes.GuildStartTBCD, InCodes.MsgRemainTm },
        };

        private int i_port;
        private JsonObject j_data;
        // 有角色的账号及其角色名：数据文件的账号拥有其玩家，其余账号创建角色后才有
        private Dictionary<string, string> d_roles = new Dictionary<string, string>();
        // 各账号存下的新手指引进度，登录时随玩家信息发回
        private Dictionary<string, JsonNode> d_guides = new Dictionary<string, JsonNode>();
        // 各账号已展示过的成就，查询成就时发回
        private Dictionary<string, string> d_shownAchievements = new Dictionary<string, string>();
        private Random r_names = new Random();
        // 建筑等级：数据文件的建筑信息给出，解锁为1级，开始升级即记为下一级（升级完成后的等级）
        private Dictionary<int, int> d_buildings = new Dictionary<int, int>();
        // 战斗服：战斗中各英雄（实例id）的血量与阵营，准备好时由其进场数据给出
        private Dictionary<int, int> d_fightHp = new Dictionary<int, int>();
        private Dictionary<int, int> d_fightCamp = new Dictionary<int, int>();
        private Dictionary<int, JsonObject> d_fightPos = new Dictionary<int, JsonObject>();
        // 正在打的战斗：数据文件 fights 中开始它的请求那一项
        private JsonNode j_fight;
        // 爬塔开打的层
        private int i_towerFloor;
        // 玩家本次运行的货币与道具
        private Account a_account;
        // 游戏的表（数据库文件），队伍升级查它
        private string s_tables;
        // 数据文件 guildless 中的账号不在公会里，创建公会后在它里面（为会长）：账号及其公会
        private Dictionary<string, JsonObject> d_guilds = new Dictionary<string, JsonObject>();
        // 各账号申请加入的公会（申请列表的一项）
        private Dictionary<string, JsonArray> d_joinRequests = new Dictionary<string, JsonArray>();
        // 各建筑开始升级的时间，立即完成按剩下的时间收钻石
        private Dictionary<int, DateTime> d_upgradeStarts = new Dictionary<int, DateTime>();

        public Replies(int _port, string _data, string _tables)
        {
            this.i_port = _port;
            this.s_tables = _tables;
            this.j_data = JsonNode.Parse(_data).AsObject();
            this.a_account = new Account(this.j_data, _tables, _building =>
            {
                lock (this.d_buildings)
                {
                    return this.d_buildings.GetValueOrDefault((int)_building);
                }
            });
            foreach (JsonNode account in this.j_data["accounts"].AsArray())
            {
                this.d_roles[account.GetValue<string>()] = this.j_data["player"]["_name"].GetValue<string>();
                this.d_guides[account.GetValue<string>()] = this.j_data["player"]["_guide"] ?? new JsonArray();
            }
            foreach (JsonNode account in this.j_data["guildless"].AsArray())
            {
                this.d_guilds[account.GetValue<string>()] = null;
            }
            // 玩家的指引进度归数据文件的账号，新角色从头开始
            this.j_data["player"].AsObject().Remove("_guide");
            // 格式：1.10,1,...;24,1,...（点号后为各建筑，每组的前两项为ID和等级）
            string buildings = this.j_data["player"]["_bldgs_info"].GetValue<string>();
            foreach (string one in buildings.Substring(buildings.IndexOf('.') + 1).Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = one.Split(',');
                this.d_buildings[int.Parse(fields[0])] = int.Parse(fields[1]);
            }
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
        /// client back at this server, its login string naming the account (the one the sign-in
        /// named in _extra, else _acc_name); binding with it makes _account the connection's
        /// account. An account without a role gets an empty role list until it creates one. The guide
        /// progress an account saves comes back with its player info (the data file's accounts start
        /// with the player's, new roles with none), the achievements it has shown
        /// with its achievements. A building's unlock and upgrades are counted from the data file's
        /// levels, and finishing an upgrade at once answers the level it reaches. An account the data
        /// file lists as guildless is in no guild until it creates one, and then in that one, as its
        /// leader. A request the player can't pay for is refused (OpNg); else its cost is taken, its
        /// reply's gains are added to the player's account and the notifies of the changes go in
        /// _changes. A lost stage is acknowledged (OpOk) without rewards.
        /// </summary>
        public byte[] Answer(OutCodes _request, byte[] _body, ref string _account, out InCodes _reply, List<KeyValuePair<InCodes, byte[]>> _changes)
        {
            _reply = Replies.ReplyCode(_request);
            if (_request == OutCodes.GetFightResult && this.j_fight != null)
            {
                _reply = Enum.Parse<InCodes>(this.j_fight["result"].GetValue<string>());
            }
            JsonNode request = _body.Length > 0 ? JsonNode.Parse(_body) : null;
            if (_request == OutCodes.CustomPassResult2 && request != null && !request["_win"].GetValue<bool>())
            {
                _reply = InCodes.OpOk;
            }
            List<long[]> cost = this.Keep(_request, request) ? this.a_account.Cost(_request.ToString(), request) : null;
            if (cost == null)
            {
                _reply = InCodes.OpNg;
                return Encoding.UTF8.GetBytes("{}");
            }
            JsonNode own = this.j_data["replies"] != null ? this.j_data["replies"][_reply.ToString()] : null;
            JsonObject reply = (own ?? this.j_data["player"]).DeepClone().AsObject();
            string role;
            lock (this.d_roles)
            {
                this.d_roles.TryGetValue(_account ?? string.Empty, out role);
            }
            if (_reply == InCodes.AccLoginOk)
            {
                string account = Replies.Field(request, "_extra");
                reply["_lok"] = new JsonObject
                {
                    ["_ip"] = "127.0.0.1",
                    ["_port"] = this.i_port,
                    ["_login_str"] = account != string.Empty ? account : Replies.Field(request, "_acc_name"),
                };
            }
            else if (_reply == InCodes.PlayerRoleList)
            {
                _account = Replies.Field(request, "_login_str");
                lock (this.d_roles)
                {
                    if (!this.d_roles.ContainsKey(_account))
                    {
                        reply["_roles"] = new JsonArray();
                    }
                }
            }
            else if (_reply == InCodes.AllocPlayerRoleNameOk)
            {
                JsonArray names = this.j_data["roleNames"].AsArray();
                reply["_name"] = names[this.r_names.Next(names.Count)].GetValue<string>() + this.r_names.Next(1000, 10000);
            }
            else if (_reply == InCodes.PlayerRoleBriefInfo && _account != null)
            {
                lock (this.d_roles)
                {
                    this.d_roles[_account] = Replies.Field(request, "_name");
                }
            }
            else if (_reply == InCodes.MyPlayerInfo && role != null)
            {
                reply["_name"] = role;
                lock (this.d_guides)
                {
                    if (this.d_guides.ContainsKey(_account))
                    {
                        reply["_guide"] = this.d_guides[_account].DeepClone();
                    }
                }
            }
            else if (_request == OutCodes.SetGuideData && _account != null && request != null)
            {
                lock (this.d_guides)
                {
                    this.d_guides[_account] = request["_guide"].DeepClone();
                }
            }
            else if (_request == OutCodes.TaskQueryStoreAchievementShow && _account != null)
            {
                lock (this.d_shownAchievements)
                {
                    this.d_shownAchievements[_account] = Replies.Field(request, "_show_info");
                }
            }
            else if (_reply == InCodes.TaskQueryAchievementOk && _account != null)
            {
                lock (this.d_shownAchievements)
                {
                    if (this.d_shownAchievements.ContainsKey(_account))
                    {
                        reply["_show_info"] = this.d_shownAchievements[_account];
                    }
                }
            }
            else if (_reply == InCodes.CustomPassResult2Ok && request != null && !request["_win"].GetValue<bool>())
            {
                // 关卡失败：只确认收到
                _reply = InCodes.OpOk;
            }
            else if (_reply == InCodes.CustomPassResult2Ok && request != null)
            {
                // 通关结算：星级是客户端报来的
                reply["_star"] = request["_star"].DeepClone();
            }
            else if (_request == OutCodes.BldgActivate || _reply == InCodes.BldgUpgradeOk || _reply == InCodes.BldgUpgradeQuickenOk)
            {
                int building = int.Parse(request["_bldg_id"].ToString());
                lock (this.d_buildings)
                {
                    int level;
                    this.d_buildings.TryGetValue(building, out level);
                    if (_request == OutCodes.BldgActivate)
                    {
                        this.d_buildings[building] = 1;
                    }
                    else if (_reply == InCodes.BldgUpgradeOk)
                    {
                        this.d_buildings[building] = level + 1;
                        lock (this.d_upgradeStarts)
                        {
                            this.d_upgradeStarts[building] = DateTime.Now;
                        }
                    }
                    else
                    {
                        // 立即完成：答复升级后的等级
                        reply["_level"] = level;
                    }
                }
            }
            else if (_request == OutCodes.UgcSetDefenderForm && request != null)
            {
                // 存下的防守阵型随玩家信息发回
                this.j_data["player"]["_ugc_defender_form"] = request["_defender_form"].DeepClone();
            }
            else if (_reply == InCodes.UgcQueryUpgradeTrapOk || _reply == InCodes.UgcQueryUpgradeMobCardOk)
            {
                JsonNode item = this.UgcItem(_request, request);
                item["_level"] = item["_level"].GetValue<int>() + 1;
            }
            else if (_reply == InCodes.ArenaSweepMatchOk && request != null)
            {
                // 扫荡：请求几次答几场，每场是数据文件的那一场
                JsonArray rounds = new JsonArray();
                for (int i = 0; i < int.Parse(request["_times"].ToString()); i++)
                {
                    rounds.Add(reply["_round"].DeepClone());
                }
                reply.Remove("_round");
                reply["_result"] = rounds;
            }
            else if (_reply == InCodes.CustomPassSweepOk && request != null)
            {
                // 关卡扫荡：请求几次答几场，每场是数据文件的那一场
                JsonArray rounds = new JsonArray();
                for (int i = 0; i < request["_times"].GetValue<int>(); i++)
                {
                    rounds.Add(reply["_rewards"][0].DeepClone());
                }
                reply["_rewards"] = rounds;
            }
            else if (_reply == InCodes.ArenaFightResultWin3)
            {
                // 竞技场胜利：之后查询对手时报新的排名
                this.j_data["replies"]["ArenaMatchListOk2"]["_rank"] = reply["_new_rank"].DeepClone();
            }
            else if (_request == OutCodes.TowerBeginFight)
            {
                this.i_towerFloor = request["_tower_id"].GetValue<int>();
            }
            else if (_reply == InCodes.TowerFightWinOk2)
            {
                reply["_stars"] = request["_stars"].DeepClone();
                this.TowerWon(request["_stars"].GetValue<int>());
            }
            else if (_reply == InCodes.FSBindClient2Ok && this.j_fight != null)
            {
                reply = this.j_fight["bind"].DeepClone().AsObject();
            }
            else if (_reply == InCodes.FSSetReady2Ok && this.j_fight != null)
            {
                reply = this.j_fight["ready"].DeepClone().AsObject();
                this.Ready(reply);
            }
            else if (_reply == InCodes.FSSkillHitOk)
            {
                reply["_hit_results"] = this.Hit(request);
            }
            else if ((_reply == InCodes.GuildQueryMyGuildInfoOk || _reply == InCodes.GuildCreateOk) && _account != null && this.d_guilds.ContainsKey(_account))
            {
                lock (this.d_guilds)
                {
                    if (_reply == InCodes.GuildCreateOk)
                    {
                        JsonObject player = this.j_data["player"].AsObject();
                        JsonObject self = new JsonObject { ["_player_id"] = player["_player_id"].DeepClone(), ["_name"] = role, ["_job"] = 1, ["_level"] = player["_level"].DeepClone(), ["_icon"] = 1, ["_power"] = 0, ["_logout_ts"] = 0 };
                        this.d_guilds[_account] = new JsonObject { ["_guild_id"] = reply["_guild_id"].DeepClone(), ["_name"] = request["_name"].DeepClone(), ["_icon"] = request["_icon"].DeepClone(), ["_level"] = 1, ["_notice"] = string.Empty,
                            ["_leader_name"] = string.Empty, ["_vice_leader_name"] = string.Empty, ["_elite_name"] = string.Empty, ["_normal_name"] = string.Empty, ["_members"] = new JsonArray(self) };
                    }
                    else if (this.d_guilds[_account] == null)
                    {
                        // 不在公会里
                        _reply = InCodes.OpNg2;
                        reply = new JsonObject { ["_err_code"] = 1 };
                    }
                    else
                    {
                        reply = this.d_guilds[_account].DeepClone().AsObject();
                    }
                }
            }
            else if (_request == OutCodes.AlterName && _reply == InCodes.OpOk)
            {
                this.GlobalCount(6)["_count"] = request["_count"].GetValue<long>() + 1;
            }
            else if (_reply == InCodes.HeroSkillLevelUpOk)
            {
                // 技能升一级，答复六个技能的新等级
                JsonNode hero = this.Hero(request);
                string[] levels = hero["_skills_level"].GetValue<string>().Split(',');
                levels[request["skill_idx"].GetValue<int>() - 1] = (request["_level"].GetValue<long>() + 1).ToString();
                hero["_skills_level"] = string.Join(",", levels);
                reply["_skills_level"] = string.Join(",", levels);
            }
            else if (_reply == InCodes.EquipUpgradeOk)
            {
                JsonObject equip = this.a_account.Equip(request["_inst_id"].GetValue<long>());
                equip["_level"] = request["_level"].GetValue<long>() + request["_times"].GetValue<long>();
                reply["_new_level"] = equip["_level"].DeepClone();
            }
            else if (_reply == InCodes.EquipAddStarOk)
            {
                // 升星：表中当前星、阶之后的那一级
                JsonObject equip = this.a_account.Equip(request["_inst_id"].GetValue<long>());
                long[] next = this.Row("select StarLvl, PhaseID from RefEquipUpgrade where ID > @0 * 10 + @1 order by ID limit 1", long.Parse(equip["_star"].ToString()), long.Parse(equip["_star_phase"].ToString()));
                if (next != null)
                {
                    equip["_star"] = next[0];
                    equip["_star_phase"] = next[1];
                    reply["_star"] = next[0];
                    reply["_star_phase"] = next[1];
                }
            }
            else if (_reply == InCodes.TaskQueryAchievementScoreRewardsOk2)
            {
                // 领的是已领积分之上的下一个宝箱
                long[] chest = this.Row("select achievementPoint from RefAchievementPointReward where achievementPoint > @0 order by 1 limit 1", request["_got_score"].GetValue<long>());
                if (chest != null)
                {
                    this.j_data["player"]["_got_score"] = chest[0];
                    reply["_got_score"] = chest[0];
                }
            }
            else if ((_request == OutCodes.GuildRequestJoin || _request == OutCodes.GuildCancelJoinRequest || _reply == InCodes.GuildQueryMyJoinRequestListOk) && _account != null)
            {
                // 申请加入的公会记下（数据文件中那个公会的信息），取消即去掉，查询申请列表时发回
                lock (this.d_joinRequests)
                {
                    if (!this.d_joinRequests.ContainsKey(_account))
                    {
                        this.d_joinRequests[_account] = new JsonArray();
                    }
                    JsonArray asked = this.d_joinRequests[_account];
                    JsonObject guild = Account.Nodes(this.j_data["replies"]).OfType<JsonObject>().FirstOrDefault(_g => _g["_max_members"] != null && _g["_id"]?.GetValue<int>() == request["_guild_id"]?.GetValue<int>());
                    if (_request == OutCodes.GuildRequestJoin && guild != null)
                    {
                        JsonObject join = guild.DeepClone().AsObject();
                        join["_guild_id"] = join["_id"].DeepClone();
                        asked.Add(join);
                    }
                    else if (_request == OutCodes.GuildCancelJoinRequest)
                    {
                        asked.Where(_j => _j["_guild_id"].GetValue<int>() == request["_guild_id"].GetValue<int>()).ToList().ForEach(_j => asked.Remove(_j));
                    }
                    reply["_request_list"] = asked.DeepClone();
                }
            }
            else if (_reply == InCodes.QueryShopInfoOk && request != null && request["_shop_id"].GetValue<int>() == 4)
            {
                // 便捷购买商店（4号）的货架即玩家数据的货架
                reply["_racks"] = this.j_data["player"]["_racks"].DeepClone();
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
            _changes.AddRange(this.a_account.Settle(_request.ToString(), request, cost, _reply, own != null ? reply : null));
            if (_reply == InCodes.CustomPassResult2Ok || _reply == InCodes.CustomPassSweepOk)
            {
                // 通关、扫荡的队伍经验：先于答复通知，升级的话连同升级通知
                _changes.AddRange(this.TeamExp(_reply == InCodes.CustomPassSweepOk ? reply["_rewards"].AsArray().Select(_r => _r["_item_set"]) : new[] { reply["_bosses_reward"]?["_item_set"] }));
            }
            return Encoding.UTF8.GetBytes(reply.ToJsonString());
        }

        /// <summary>
        /// The team experience (item 4) of a won stage's bosses' reward, as the settlement shows it,
        /// or of a sweep's runs, _itemSets, goes to the player's team: each level's experience
        /// (RefPlayerExp) filled raises the team a level. The notifies: a level-up's (before the
        /// level's own, which the client compares with), then the team's level and experience.
        /// </summary>
        private List<KeyValuePair<InCodes, byte[]>> TeamExp(IEnumerable<JsonNode> _itemSets)
        {
            List<KeyValuePair<InCodes, byte[]>> notifies = new List<KeyValuePair<InCodes, byte[]>>();
            long gained = _itemSets.OfType<JsonArray>().SelectMany(_items => _items).Where(_i => _i["_item_id"].GetValue<int>() == 4).Sum(_i => _i["_quantity"].GetValue<long>());
            if (gained <= 0)
            {
                return notifies;
            }
            JsonObject player = this.j_data["player"].AsObject();
            int level = player["_level"].GetValue<int>();
            long exp = player["_exp"].GetValue<long>() + gained;
            bool up = false;
            using (SqliteConnection tables = new SqliteConnection("Data Source=" + this.s_tables + ";Mode=ReadOnly"))
            {
                tables.Open();
                while (true)
                {
                    SqliteCommand command = tables.CreateCommand();
                    command.CommandText = "select PlayerExp from RefPlayerExp where Level = @level and exists (select 1 from RefPlayerExp where Level = @level + 1)";
                    command.Parameters.AddWithValue("@level", level);
                    object need = command.ExecuteScalar();
                    if (need == null || exp < Convert.ToInt64(need))
                    {
                        break;
                    }
                    exp -= Convert.ToInt64(need);
                    level++;
                    up = true;
                }
            }
            player["_level"] = level;
            player["_exp"] = exp;
            if (up)
            {
                JsonObject reward = new JsonObject { ["_hero_set"] = new JsonArray(), ["_equip_set"] = new JsonArray(), ["_item_set"] = new JsonArray() };
                notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.UpdateTeamLevelUpRewardNotify, Encoding.UTF8.GetBytes(new JsonObject { ["_level"] = level, ["_reaward"] = reward }.ToJsonString())));
            }
            notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.UpdateTeamLevelNotify, Encoding.UTF8.GetBytes(new JsonObject { ["_level"] = level, ["_exp"] = exp }.ToJsonString())));
            return notifies;
        }

        /// <summary>
        /// The notifies a request answered with _reply brings about: the start of a fight of the
        /// data file's fights (a boss raid, a duel) sends the player to the fight server, which is
        /// this server too, with that fight's binding, ready heroes and result; in the fight a player's move
        /// sets the fight's own heroes walking to him, and once a hit fells the last of them the
        /// fight is won.
        /// </summary>
        public List<KeyValuePair<InCodes, byte[]>> Notifies(OutCodes _request, byte[] _body, InCodes _reply)
        {
            List<KeyValuePair<InCodes, byte[]>> notifies = new List<KeyValuePair<InCodes, byte[]>>();
            JsonNode request = _body.Length > 0 ? JsonNode.Parse(_body) : null;
            if (_request == OutCodes.FSMove)
            {
                // 战斗服的怪追着移动的玩家走
                foreach (KeyValuePair<int, int> camp in this.d_fightCamp.Where(_c => _c.Value != 1 && this.d_fightHp[_c.Key] > 0))
                {
                    JsonObject along = new JsonObject
                    {
                        ["_hero_inst_id"] = camp.Key,
                        ["_poss"] = new JsonArray(this.d_fightPos[camp.Key].DeepClone(), new JsonObject { ["_x"] = request["_x"].DeepClone(), ["_z"] = request["_z"].DeepClone() }),
                        ["_speed"] = 2,
                        ["_stop_r"] = 1,
                    };
                    notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.FSMoveAlongNotify, Encoding.UTF8.GetBytes(along.ToJsonString())));
                    this.d_fightPos[camp.Key] = along["_poss"][1].DeepClone().AsObject();
                }
            }
            else if (_request == OutCodes.FSSkillHit && this.d_fightHp.Count > 0 && !this.d_fightCamp.Any(_c => _c.Value != 1 && this.d_fightHp[_c.Key] > 0))
            {
                // 敌方全倒，战斗胜利
                this.d_fightHp.Clear();
                notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.FSFinishFightNotify, Encoding.UTF8.GetBytes(new JsonObject { ["_win"] = true }.ToJsonString())));
            }
            else if (_request == OutCodes.BossSummon && _reply == InCodes.OpOk)
            {
                // 召唤的魔王按它的进度等级来入侵，限时一小时
                JsonNode progress = this.j_data["replies"]["BossQueryBossProgressOk"]["_progress_set"].AsArray().First(_p => _p["_boss_id"].GetValue<int>() == request["_boss_id"].GetValue<int>());
                JsonObject trigger = new JsonObject { ["_boss_id"] = request["_boss_id"].DeepClone(), ["_level"] = progress["_boss_level"].DeepClone(), ["_seconds_left"] = 3600 };
                notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.BossTriggerNotify, Encoding.UTF8.GetBytes(trigger.ToJsonString())));
            }
            if (this.j_data["fights"][_request.ToString()] != null && _reply == InCodes.OpOk)
            {
                this.j_fight = this.j_data["fights"][_request.ToString()];
                JsonObject field = new JsonObject
                {
                    ["_fight_id"] = 1,
                    ["_fight_server_addr"] = "127.0.0.1",
                    ["_fight_server_port"] = this.i_port,
                    ["_player_id"] = 1,
                    ["_token"] = "fight",
                };
                notifies.Add(new KeyValuePair<InCodes, byte[]>(InCodes.EnterBattleFieldNotify, Encoding.UTF8.GetBytes(field.ToJsonString())));
            }
            return notifies;
        }

        /// <summary>
        /// The tower's floor fought is won with _stars: the progress the tower's query answers
        /// holds them for this run, and as the best if they beat it.
        /// </summary>
        private void TowerWon(int _stars)
        {
            JsonArray floors = this.j_data["replies"]["TowerQueryProgress2Ok"]["_tower_set"].AsArray();
            JsonNode floor = floors.FirstOrDefault(_f => _f["_tower_id"].GetValue<int>() == this.i_towerFloor);
            if (floor == null)
            {
                floor = new JsonObject { ["_tower_id"] = this.i_towerFloor, ["_star"] = 0, ["_history_star"] = 0 };
                floors.Add(floor);
            }
            floor["_star"] = _stars;
            floor["_history_star"] = Math.Max(_stars, floor["_history_star"].GetValue<int>());
        }

        /// <summary>
        /// The fight begins with the heroes the ready reply gives, theirs and the fight's own, where
        /// they stand.
        /// </summary>
        private void Ready(JsonObject _reply)
        {
            this.d_fightHp.Clear();
            this.d_fightCamp.Clear();
            this.d_fightPos.Clear();
            foreach (JsonNode stop in _reply["_stop_states"].AsArray())
            {
                this.d_fightPos[stop["_hero_inst_id"].GetValue<int>()] = new JsonObject { ["_x"] = stop["_x"].DeepClone(), ["_z"] = stop["_z"].DeepClone() };
            }
            List<JsonNode> heroes = new List<JsonNode>();
            heroes.AddRange(_reply["_my_infos"]["_heros"].AsArray());
            foreach (JsonNode other in _reply["_other_player_infos"].AsArray())
            {
                heroes.AddRange(other["_heros"].AsArray());
            }
            heroes.AddRange(_reply["_npc_heros"].AsArray());
            foreach (JsonNode hero in heroes)
            {
                this.d_fightHp[hero["_hero_inst_id"].GetValue<int>()] = hero["_hp"].GetValue<int>();
                this.d_fightCamp[hero["_hero_inst_id"].GetValue<int>()] = hero["_camp"].GetValue<int>();
            }
        }

        /// <summary>
        /// A skill's hit takes the data file's fight hurt from each living target it names; a
        /// target brought to 0 falls.
        /// </summary>
        private JsonArray Hit(JsonNode _request)
        {
            JsonArray results = new JsonArray();
            int hurt = this.j_data["fight"]["hurt"].GetValue<int>();
            foreach (JsonNode target in _request["_targets"].AsArray())
            {
                int id = target["_hero_inst_id"].GetValue<int>();
                int hp;
                if (!this.d_fightHp.TryGetValue(id, out hp) || hp <= 0)
                {
                    continue;
                }
                this.d_fightHp[id] = Math.Max(0, hp - hurt);
                results.Add(new JsonObject
                {
                    ["_target_hero_inst_id"] = id,
                    ["_hurt"] = hp - this.d_fightHp[id],
                    ["_hit_x"] = target["_x"].DeepClone(),
                    ["_hit_z"] = target["_z"].DeepClone(),
                    ["_dead_flag"] = this.d_fightHp[id] == 0 ? 1 : 0,
                });
            }
            return results;
        }

        /// <summary>
        /// What a request's price and reply rest on, kept for the run, goes in its fields: the
        /// level of the trap, card, skill or equipment it raises (_level), the team's renames so far
        /// (_count), the seconds a building's upgrade has run (_seconds), the achievement points
        /// whose chests are claimed (_got_score). False if the hero or equipment it names is not
        /// the player's.
        /// </summary>
        private bool Keep(OutCodes _request, JsonNode _body)
        {
            switch (_request)
            {
                case OutCodes.UgcQueryUpgradeTrap:
                case OutCodes.UgcQueryUpgradeMobCard:
                    _body["_level"] = this.UgcItem(_request, _body)["_level"].DeepClone();
                    break;
                case OutCodes.HeroSkillLevelUp:
                    JsonNode hero = this.Hero(_body);
                    if (hero == null)
                    {
                        return false;
                    }
                    _body["_level"] = long.Parse(hero["_skills_level"].GetValue<string>().Split(',')[_body["skill_idx"].GetValue<int>() - 1]);
                    break;
                case OutCodes.EquipUpgrade:
                case OutCodes.EquipAddStar:
                    JsonObject equip = this.a_account.Equip(_body["_inst_id"].GetValue<long>());
                    if (equip == null)
                    {
                        return false;
                    }
                    _body["_level"] = long.Parse(equip["_level"].ToString());
                    break;
                case OutCodes.AlterName:
                    _body["_count"] = this.GlobalCount(6)["_count"].DeepClone();
                    break;
                case OutCodes.BldgUpgradeQuicken:
                    lock (this.d_upgradeStarts)
                    {
                        _body["_seconds"] = (long)(DateTime.Now - this.d_upgradeStarts.GetValueOrDefault(_body["_bldg_id"].GetValue<int>(), DateTime.Now)).TotalSeconds;
                    }
                    break;
                case OutCodes.TaskQueryAchievementScoreRewards2:
                    _body["_got_score"] = this.j_data["player"]["_got_score"]?.DeepClone() ?? 0L;
                    break;
            }
            return true;
        }

        // 请求所指（_hero_id）的玩家的英雄，没有则为 null
        private JsonNode Hero(JsonNode _body)
        {
            return this.j_data["player"]["_hero_set"].AsArray().FirstOrDefault(_h => _h["_hero_id"].GetValue<int>() == _body["_hero_id"].GetValue<int>());
        }

        // 玩家的一项全局计数（类型 _type，如 6 为队伍改名次数），没有则记为 0
        private JsonNode GlobalCount(int _type)
        {
            JsonObject player = this.j_data["player"].AsObject();
            if (player["_global_count_set"] == null)
            {
                player["_global_count_set"] = new JsonArray();
            }
            JsonNode count = player["_global_count_set"].AsArray().FirstOrDefault(_c => _c["_type"].GetValue<int>() == _type);
            if (count == null)
            {
                count = new JsonObject { ["_type"] = _type, ["_count"] = 0L };
                player["_global_count_set"].AsArray().Add(count);
            }
            return count;
        }

        /// <summary>
        /// The first row of _sql on the game's tables, its parameters @0, @1... being _values; null
        /// if it has none.
        /// </summary>
        private long[] Row(string _sql, params long[] _values)
        {
            using (SqliteConnection tables = new SqliteConnection("Data Source=" + this.s_tables + ";Mode=ReadOnly"))
            {
                tables.Open();
                SqliteCommand command = tables.CreateCommand();
                command.CommandText = _sql;
                for (int i = 0; i < _values.Length; i++)
                {
                    command.Parameters.AddWithValue("@" + i, _values[i]);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    return reader.Read() ? Enumerable.Range(0, reader.FieldCount).Select(reader.GetInt64).ToArray() : null;
                }
            }
        }

        /// <summary>
        /// The trap (for a trap's upgrade) or card of the player that the request names by its _id.
        /// </summary>
        private JsonNode UgcItem(OutCodes _request, JsonNode _body)
        {
            string set = _request == OutCodes.UgcQueryUpgradeTrap ? "_unit_set" : "_mob_card_set";
            return this.j_data["player"][set].AsArray().First(_item => _item["_id"].GetValue<int>() == _body["_id"].GetValue<int>());
        }

        private static string Field(JsonNode _request, string _name)
        {
            return _request != null && _request[_name] != null ? _request[_name].GetValue<string>() : string.Empty;
        }

        /// <summary>
        /// The web answers by request type: 101 client version, 201 asset version (the data file's
        /// version list, its bundles under cdn/ of this web port), 301 server list (the servers
        /// the client names as recent first among the recent ones), 302 one server's address, 501
        /// notice; anything else is acknowledged.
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
            switch (type)
            {
                case "101":
                    return new JsonObject { ["status"] = "true", ["newestVersion"] = form.GetValueOrDefault("clientVersion", string.Empty), ["forceUpdate"] = "false", ["updateUrl"] = string.Empty }.ToJsonString();
                case "201":
                    JsonNode assets = this.j_data["assets"];
                    return new JsonObject
                    {
                        ["status"] = "true",
                        ["resVersion"] = assets["resVersion"].GetValue<string>(),
                        ["versionTxt"] = string.Join("\n", assets["versionTxt"].AsArray().Select(_line => _line.GetValue<string>())),
                        ["cdnUrl"] = string.Format("http://127.0.0.1:{0}/cdn/", this.i_port + 1),
                    }.ToJsonString();
                case "301":
                    JsonArray servers = new JsonArray();
                    JsonArray recent = new JsonArray();
                    foreach (JsonNode one in this.j_data["servers"].AsArray())
                    {
                        servers.Add(new JsonObject { ["id"] = one["id"].GetValue<string>(), ["so"] = 1, ["na"] = one["na"].GetValue<string>(), ["lo"] = 2 });
                    }
                    foreach (string id in form.GetValueOrDefault("recentIDList", string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (servers.Any(_s => _s["id"].GetValue<string>() == id))
                        {
                            recent.Add(this.Address(id));
                        }
                    }
                    return new JsonObject { ["recommendIDList"] = new JsonArray(this.Address(this.j_data["servers"][0]["id"].GetValue<string>())), ["recentIDList"] = recent, ["serverList"] = servers }.ToJsonString();
                case "302":
                    return this.Address(form.GetValueOrDefault("serverID", "1")).ToJsonString();
                case "501":
                    JsonNode notice = this.j_data["notice"];
                    return notice == null ? "[]" : "[" + notice.ToJsonString() + "]";
                default:
                    return "{}";
            }
        }

        // 每个服务器都在这个端口
        private JsonObject Address(string _id)
        {
            return new JsonObject { ["id"] = _id, ["ip"] = "127.0.0.1", ["po"] = this.i_port.ToString() };
        }
    }
}
