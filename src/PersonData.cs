/*
 * Sample row type in the SQLite config database, with an int primary key plus list, vector and
 * enum fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;



public class PersonData : CatConfigDataBase<PersonData>
{
    [SQLite4Unity3d.PrimaryKey]
    public int Id; //主键

    public string Name;

    public string Surname;

    public int Age;

    public List<int> SkillIds;

    public Vector3 Pos;

    public PersonType type; //枚举类型

    public override string ToString()
    {
        // SkillIds must not be null here, since its Count is formatted.
        return string.Format("[Person: Id={0}, Name={1}, skillIds={2}, Pos={3}]", Id, Name, SkillIds.Count, Pos);
    }


    /// <summary>
    /// Lookup by primary key through the base class's ring cache.
    /// </summary>
    public static PersonData GetRefData(int _id)
       
    {
        return GetDataByKey(_id);
    }
}
