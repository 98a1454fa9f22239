/// <summary>
/// An arena opponent's hero as the server sent it for a fight: its skill levels and the battle
/// stats it fights with, in the units of the actor properties.
/// </summary>
public class ArenaHeroFightData
{
    public int _hero_id;
    public int _level;
    public int _star;
    public int _rank;
    public int moba1_level;
    public int moba2_level;
    public int rage1_level;
    public int rage2_level;
    public int rage3_level;
    public int special_level;

    public int _str;
    public int _int;
    public int _con;
    public int _dex;
    public int _hp_max;
    public int _hp_regen;
    public int _sarm_max;
    public int _phy_atk;
    public int _mag_atk;
    public int _phy_def;
    public int _mag_def;
    public int _mv_spd;
    public int _mv_spd_bonus;
    public int _atk_spd_bonus;
    public int _cool_down;
    public int _crit;
    public int _crit_dmG;
    public int _crit_res;
    public int _crit_dmg_res;
    public int _phy_def_ignore;
    public int _mag_def_ignore;
    public int _natk_dmg_bonus;
    public int _sk_dmg_bonus;
    public int _phy_dmg_bonus;
    public int _mag_dmg_bonus;
    public int _sarm_dmg_bonuS;
    public int _team_sk_eng_bonus;
    public int _cure_bonus;
    public int _natk_leech;
    public int _sk_leech;
    public int _dmg_rfl;
    public int _natk_dmg_rdu;
    public int _sk_dmg_rdu;
    public int _phy_dmg_rdu;
    public int _mag_dmg_rdu;
    public int _sarm_dmg_rdu;
}
