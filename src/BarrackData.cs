/*
 * Building data that also loads its barrack reference record, chosen by building class and level,
 * when constructed.
 */
using UnityEngine;

public class BarrackData : EditableUGCBuilding
{
	public RefBarrackForUGC refBarrackForUGC;
    public BarrackData(BuildType buildType, int buildingClass, int num, int level) : base(buildType, buildingClass, num, level)
    {
        refBarrackForUGC=RefBarrackForUGC.GetRefBarrackForUGCByType(buildingClass,level);
    }
}
