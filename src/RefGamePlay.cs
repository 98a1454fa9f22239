/*
 * Holds game-play configuration rows keyed by integer id, with two lookups. The id lookup goes
 * through the base table's key index. When the id is missing it logs an error and returns a blank
 * instance, so callers never get null. The name lookup scans rows in enumeration order and returns
 * the first whose goName matches. It logs and returns null when nothing matches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RefGamePlay : CatConfigDataBase<RefGamePlay>
{
    [PrimaryKey]
    public int id;
    public PlayModeType type;
    public string goName;
    public Vector3 BoxColliderSize;
    public string Fightmusicevent;
    public int functionID;
    public string gamePlayName;
    public string mesh;


    public static RefGamePlay GetRefData(int _id)
    {
        RefGamePlay returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefGamePlay doesn't exist key : {0}", _id));
            // The fallback has default field values, such as a null goName and a zero functionID,
            // so callers reading it see empty data rather than an exception.
            returnData = new RefGamePlay();
        }
        return returnData;
    }

    public static RefGamePlay GetRefData(string goName)
    {
        RefGamePlay returnData = null;
        IEnumerator<RefGamePlay> enumerator = GetEnumerator();
        // This is a linear scan over every row, so its cost grows with table size. With duplicate
        // goName values only the first row enumerated is returned.
        while (enumerator.MoveNext())
        {
            RefGamePlay cell = enumerator.Current;
            if (cell.goName.Equals(goName))
            {
                returnData = cell;
                break;
            }
        }
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefGamePlay doesn't exist key : {0}", goName));
        }
        return returnData;
    }

    /// <summary>
    /// Gets all objects from the database (SELECT *)
    /// </summary>
    /// <returns>
    /// A foreach-compatible list of all the objects stored in this table.
    /// </returns> 
    public static new IEnumerator<RefGamePlay> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
