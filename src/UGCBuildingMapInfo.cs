/*
 * Describes one building map as an asset. It holds the grid size, three lane waypoint lists, an
 * attack headquarters and a tree of defending buildings, monster card slots and buff data. The
 * defending tree runs from the headquarters to barracks, and each barrack, like the headquarters
 * itself, owns turrets and traps. Parent links are kept as plain fields and are rebuilt by
 * BuildRelation. GetAllBuildingDict flattens the whole tree into a dictionary keyed by building
 * index and caches it. ResetBuildingId wipes ids and stationed heroes but keeps the layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class UGCBuildingMapInfo:ScriptableObject
{
    public int mapId;
    public int mapLevel;
    public int mapRows;
    public int mapColumns;
    public List<Vector2> topWaypoints  = new List<Vector2>();
    public List<Vector2> middleWaypoints  = new List<Vector2>();
    public List<Vector2> bottomWaypoints  = new List<Vector2>();
    public UGCBuildingBase attackHeadquarters;
    public UGCBuildingHeadquarters defendHeadquarters;
    /// <summary>
    /// Both card arrays start with 12 slots.
    /// </summary>
    public int[] monsterCard = new int[12];
    public int[] defMonsterCard = new int[12];
    public RandomBuff[] randomBuff;
    public BuffMonster[] buffMonsters;

    [System.Serializable]
    public class UGCBuildingBase
    {
        public int id;//建筑物的ID
        public UGC_BUILDING_TYPE type;
        public Vector2 mapPosition;
        public Vector2 frontPosition;
        public int index;
        public int activeLevel;
        /// <summary>
        /// Back-reference to the owning barrack or headquarters, set by BuildRelation or by
        /// UGCMapInfoManager.Load. Clone copies this reference as is.
        /// </summary>
        public UGCBuildingBase parent;
        public int stationHeroId = 0;//驻防英雄的actor ID

        /// <summary>
        /// Copies every field one by one; the parent reference is shared with the source, not
        /// cloned.
        /// </summary>
        public UGCBuildingBase Clone()
        {
            UGCBuildingBase _building = new UGCBuildingBase();
            _building.parent = this.parent;
            _building.id = this.id;
            _building.type = this.type;
            _building.mapPosition = this.mapPosition;
            _building.frontPosition = this.frontPosition;
            _building.index = this.index;
            _building.activeLevel = this.activeLevel;
            _building.stationHeroId = this.stationHeroId;
            return _building;
        }
    }
    [System.Serializable]
    public class UGCBuildingBarrack : UGCBuildingBase
    {
        public List<UGCBuildingBase> turrents = new List<UGCBuildingBase>();

        public List<UGCBuildingBase> traps = new List<UGCBuildingBase>();

        /// <summary>
        /// Hides the base Clone with new rather than overriding it. A call through a
        /// UGCBuildingBase reference therefore runs the base version and drops the turret and trap
        /// lists. The turrets and traps are copied with the base Clone, so their parent still
        /// points at the source barrack, not the copy.
        /// </summary>
        public new UGCBuildingBarrack Clone()
        {
            UGCBuildingBarrack _buildBarrack = new UGCBuildingBarrack();
            _buildBarrack.parent = this.parent;
            _buildBarrack.id = this.id;
            _buildBarrack.type = this.type;
            _buildBarrack.mapPosition = this.mapPosition;
            _buildBarrack.frontPosition = this.frontPosition;
            _buildBarrack.index = this.index;
            _buildBarrack.activeLevel = this.activeLevel;
            _buildBarrack.stationHeroId = this.stationHeroId;
            for (int i = 0; i < turrents.Count; i++)
            {
                _buildBarrack.turrents.Add(turrents[i].Clone());
            }
            for (int i = 0; i < traps.Count; i++)
            {
                _buildBarrack.traps.Add(traps[i].Clone());
            }
            return _buildBarrack;
        }

        /// <summary>
        /// Linear search that returns the first turret whose index matches, or null when none does.
        /// </summary>
        public UGCBuildingBase GetTurrentByIndex(int _index)
        {
            for (int i = 0; i < turrents.Count; i++)
            {
                if (turrents[i].index == _index)
                {
                    return turrents[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same linear search over traps, returning null when no index matches.
        /// </summary>
        public UGCBuildingBase GetTrapByIndex(int _index)
        {
            for (int i = 0; i < traps.Count; i++)
            {
                if (traps[i].index == _index)
                {
                    return traps[i];
                }
            }
            return null;
        }
    }
    [System.Serializable]
    public class UGCBuildingHeadquarters : UGCBuildingBarrack
    {
        public List<UGCBuildingBarrack> barracks = new List<UGCBuildingBarrack>();

        /// <summary>
        /// barracks[i] is typed UGCBuildingBarrack, so the barrack Clone runs and each copied
        /// barrack brings its own turrets and traps.
        /// </summary>
        public new UGCBuildingHeadquarters Clone()
        {
            UGCBuildingHeadquarters _buildHeadquarters = new UGCBuildingHeadquarters();
            _buildHeadquarters.parent = this.parent;
            _buildHeadquarters.id = this.id;
            _buildHeadquarters.type = this.type;
            _buildHeadquarters.mapPosition = this.mapPosition;
            _buildHeadquarters.frontPosition = this.frontPosition;
            _buildHeadquarters.index = this.index;
            _buildHeadquarters.activeLevel = this.activeLevel;
            _buildHeadquarters.stationHeroId = this.stationHeroId;
            for (int i = 0; i < barracks.Count; i++)
            {
                _buildHeadquarters.barracks.Add(barracks[i].Clone());
            }
            for (int i = 0; i < turrents.Count; i++)
            {
                _buildHeadquarters.turrents.Add(turrents[i].Clone());
            }
            for (int i = 0; i < traps.Count; i++)
            {
                _buildHeadquarters.traps.Add(traps[i].Clone());
            }
            return _buildHeadquarters;
        }

        /// <summary>
        /// Returns the first barrack with a matching index, or null.
        /// </summary>
        public UGCBuildingBarrack GetBarrackByIndex(int _index)
        {
            for (int i = 0; i < barracks.Count; i++)
            {
                if (barracks[i].index == _index)
                {
                    return barracks[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Empty until the first GetAllBuildingDict call fills it; it is then reused.
    /// </summary>
    private Dictionary<int, UGCBuildingBase> buildingDict = new Dictionary<int, UGCBuildingBase>();

    public void Initialize()
    {
        attackHeadquarters = new UGCBuildingBase();
        attackHeadquarters.type = UGC_BUILDING_TYPE.TYPE_ATTACK_HQ;
        defendHeadquarters = new UGCBuildingHeadquarters();
        defendHeadquarters.type = UGC_BUILDING_TYPE.TYPE_DEFEND_HQ;
    }

    /// <summary>
    /// Walks the defending tree top-down and points each barrack at the headquarters. Each
    /// barrack's turrets and traps are pointed at that barrack, and the headquarters' own turrets
    /// and traps at the headquarters.
    /// </summary>
    public void BuildRelation()
    {
        if (defendHeadquarters != null)
        {
            for (int i = 0; i < defendHeadquarters.barracks.Count; i++)
            {
                defendHeadquarters.barracks[i].parent = defendHeadquarters;
                for (int j = 0; j < defendHeadquarters.barracks[i].traps.Count; j++)
                {
                    defendHeadquarters.barracks[i].traps[j].parent = defendHeadquarters.barracks[i];
                }
                for (int j = 0; j < defendHeadquarters.barracks[i].turrents.Count; j++)
                {
                    defendHeadquarters.barracks[i].turrents[j].parent = defendHeadquarters.barracks[i];
                }
            }
            for (int i = 0; i < defendHeadquarters.traps.Count; i++)
            {
                defendHeadquarters.traps[i].parent = defendHeadquarters;
            }
            for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
            {
                defendHeadquarters.turrents[i].parent = defendHeadquarters;
            }
        }
    }

    /// <summary>
    /// After the first fill the cached dictionary is returned unchanged, even if the tree has
    /// changed since. Dictionary.Add throws on a repeated key, so every building, both headquarters
    /// included, needs a distinct index.
    /// </summary>
    public Dictionary<int, UGCBuildingBase> GetAllBuildingDict()
    {
        if (buildingDict.Count > 0)
        {
            return buildingDict;
        }
        buildingDict.Add(attackHeadquarters.index, attackHeadquarters);
        buildingDict.Add(defendHeadquarters.index, defendHeadquarters);
        for (int i = 0; i < defendHeadquarters.barracks.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.barracks[i].index, defendHeadquarters.barracks[i]);
            for (int j = 0; j < defendHeadquarters.barracks[i].traps.Count; j++)
            {
                buildingDict.Add(defendHeadquarters.barracks[i].traps[j].index, defendHeadquarters.barracks[i].traps[j]);
            }
            for (int j = 0; j < defendHeadquarters.barracks[i].turrents.Count; j++)
            {
                buildingDict.Add(defendHeadquarters.barracks[i].turrents[j].index, defendHeadquarters.barracks[i].turrents[j]);
            }
        }
        for (int i = 0; i < defendHeadquarters.traps.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.traps[i].index, defendHeadquarters.traps[i]);
        }
        for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.turrents[i].index, defendHeadquarters.turrents[i]);
        }
        return buildingDict;
    }

    /// <summary>
    /// Sets id and stationHeroId to 0 on every building in the tree. Index, type, positions and
    /// parent are kept.
    /// </summary>
    public void ResetBuildingId()
    {
        attackHeadquarters.id = 0;
        defendHeadquarters.id = 0;
        defendHeadquarters.stationHeroId = 0;
        if (defendHeadquarters != null)
        {
            for (int i = 0; i < defendHeadquarters.barracks.Count; i++)
            {
                defendHeadquarters.barracks[i].id = 0;
                defendHeadquarters.barracks[i].stationHeroId = 0;
                for (int j = 0; j < defendHeadquarters.barracks[i].traps.Count; j++)
                {
                    defendHeadquarters.barracks[i].traps[j].id = 0;
                    defendHeadquarters.barracks[i].traps[j].stationHeroId = 0;
                }
                for (int j = 0; j < defendHeadquarters.barracks[i].turrents.Count; j++)
                {
                    defendHeadquarters.barracks[i].turrents[j].id = 0;
                    defendHeadquarters.barracks[i].turrents[j].stationHeroId = 0;
                }
            }
            for (int i = 0; i < defendHeadquarters.traps.Count; i++)
            {
                defendHeadquarters.traps[i].id = 0;
                defendHeadquarters.traps[i].stationHeroId = 0;
            }
            for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
            {
                defendHeadquarters.turrents[i].id = 0;
                defendHeadquarters.turrents[i].stationHeroId = 0;
            }
        }
    }

    [System.Serializable]
    public class BuffMonster
    {
        public int id;
        public Vector3 position;
        public bool castBuff;
    }

    [System.Serializable]
    public class RandomBuff
    {
        /// <summary>
        /// Buff ids grouped under one icon and description.
        /// </summary>
        public int[] buffIds;
        public string iconId;//buff图标id
        public string descript;//描述
    }
}
