/*
 * Holds one map's grid size, its obstacle bytes and three navigation byte arrays.
 */
using UnityEngine;

public class UGCBaseMapData : ScriptableObject
{
    public int mapID;
    public int columns;
    public int rows;
    public byte[] mapData;//障碍物信息
    public byte[] topWay;//导航信息
    public byte[] midWay;//导航信息
    public byte[] bottomWay;//导航信息
}
