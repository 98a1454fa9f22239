/*
 * Copies a network fight record into a struct of plain fields. The id, attacker score, time,
 * iron-cloud loss and final score are cast to int, while the name, icon, level, win flag and
 * redeem code are copied as they are.
 */
using UnityEngine;
using NetClient;

/// <summary>
/// UgcFightRecords动态数据
/// </summary>
public struct UgcFightRecords
{
    public int sgid;
    public int attackerid;
    public string attackername;
    public int attackericon;
    public int attackerlevel;
    public int attackerscore;
    public int fighttime;
    public bool defenderwin;
    public string fightredeemcode;
    public int loseironcloud;
    public int finalscore;

    public UgcFightRecords(UgcFightRecord _info)
    {
        sgid = (int)_info._sg_id;
        attackerid = (int)_info._attacker_id;
        attackername = _info._attacker_name;
        attackericon = _info._attacker_icon;
        attackerlevel = _info._attacker_level;
        attackerscore = (int)_info._attacker_score;
        fighttime = (int)_info._fight_time;
        defenderwin = _info._defender_win;
        fightredeemcode = _info._fight_redeem_code;
        loseironcloud = (int)_info._lose_iron_cloud;
        finalscore = (int)_info._final_score;
    }

}
