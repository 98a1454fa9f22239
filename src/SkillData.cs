/*
 * Sample row type in the SQLite config database, keyed by an int id, with a name and an enum type.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkillData : CatConfigDataBase<SkillData>
{
    [SQLite4Unity3d.PrimaryKey]
    public int Id; //主键

    public string Name;

    public SkillDataType type;

    public override string ToString()
    {
        return string.Format("[Skill: Id={0}, Name={1}, type={2}]", Id, Name, type);
    }

    /// <summary>
    /// Cached lookup by id; an unknown id is logged and a row whose Key is -1 is returned.
    /// </summary>
    public static SkillData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

}
