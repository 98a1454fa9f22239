/*
 * Static helpers for a Unity game: generic value and range tests, placing points from a position,
 * a rotation and offsets, flat geometry on the XZ plane, turn and spring smoothing, random picks,
 * and packing of config and ranking keys. The geometry helpers build on getVerticalPos.
 * getVerticalDisSqrt, checkPointIsInRect and checkIsInPointRange all project a point onto a line
 * through it. Most methods keep no state. The two CalcWorldMapToMinScale overloads write static
 * scale fields. ConvertUGCMapPointToMinMap reads ugcDistanceScale, which stays zero until
 * CalcWorldMapToMinScale(float, float) has run. Icon lookups read the ref-data tables.
 */
#define DEBUG
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CatMathUtil
{
    public static Rect ugcWorldMapRect = new Rect(0, 0, 60, 24); //相对世界坐标--地图
    /// <summary>
    /// Ratio of minimap units to world units, written by CalcWorldMapToMinScale(float, float); it
    /// is zero until then, so ConvertUGCMapPointToMinMap maps every point to the origin.
    /// </summary>
    private static float ugcDistanceScale;
    /// <summary>
    /// 数值比较类型
    /// </summary>
    public enum EValueCompareType
    {
        Equals = 0,
        NotEquals,
        Greater,
        LessOrEquals,
        Less,
        GreaterOrEquals
    };

    /// <summary>
	/// 值域比较类型
	/// </summary>
    public enum EValueCompareRangeType
    {
        /// <summary>
        /// IN_LORO excludes both bounds, IN_LCRO includes minVal only, IN_LORC includes maxVal only
        /// and IN_LCRC includes both; the OUT types are described at CompareValueRange.
        /// </summary>
        IN_LORO = 0,
        IN_LCRO,
        IN_LORC,
        IN_LCRC,
        OUT_LORO,
        OUT_LCRO,
        OUT_LORC,
        OUT_LCRC
    };

    /// <summary>
    /// 比较两个数值(通用)
    /// </summary>
    /// <param name="type">比较类型</param>
    /// <param name="srcVal">原始数值</param>
    /// <param name="tagVal">目标数值</param>
    /// <returns>是否满足条件</returns>
    public static bool CompareValue<T>(EValueCompareType type, T srcVal, T tagVal) where T : IComparable<T>, IEquatable<T>
    {
        // Every case, Equals included, goes through CompareTo, so equality means CompareTo
        // returned zero; a type value outside the six names falls through to false.
        switch (type)
        {
            case EValueCompareType.Equals:
                return srcVal.CompareTo(tagVal) == 0;
            case EValueCompareType.NotEquals:
                return srcVal.CompareTo(tagVal) != 0;
            case EValueCompareType.Greater:
                return srcVal.CompareTo(tagVal) > 0;
            case EValueCompareType.GreaterOrEquals:
                return srcVal.CompareTo(tagVal) >= 0;
            case EValueCompareType.Less:
                return srcVal.CompareTo(tagVal) < 0;
            case EValueCompareType.LessOrEquals:
                return srcVal.CompareTo(tagVal) <= 0;
        }

        return false;
    }

    /// <summary>
    /// Assumes minVal is not above maxVal. Each OUT type is the negation of the IN type with both
    /// ends flipped, not of the IN type with the same letters. Example: with min 1, max 5 and src
    /// 1, IN_LCRO and OUT_LCRO are both true, because OUT_LCRO counts src &lt;= min as outside;
    /// OUT_LCRO equals not IN_LORC. An unknown type gives false.
    /// </summary>
    public static bool CompareValueRange<T>(EValueCompareRangeType type, T srcVal, T minVal, T maxVal) where T : IComparable<T>, IEquatable<T>
    {
        switch (type)
        {
            //区间内比较
            case EValueCompareRangeType.IN_LORO:
                return (srcVal.CompareTo(minVal) > 0) && (srcVal.CompareTo(maxVal) < 0);
            case EValueCompareRangeType.IN_LCRO:
                return (srcVal.CompareTo(minVal) >= 0) && (srcVal.CompareTo(maxVal) < 0);
            case EValueCompareRangeType.IN_LORC:
                return (srcVal.CompareTo(minVal) > 0) && (srcVal.CompareTo(maxVal) <= 0);
            case EValueCompareRangeType.IN_LCRC:
                return (srcVal.CompareTo(minVal) >= 0) && (srcVal.CompareTo(maxVal) <= 0);
            //区间外比较
            case EValueCompareRangeType.OUT_LORO:
                return (srcVal.CompareTo(minVal) < 0) || (srcVal.CompareTo(maxVal) > 0);
            case EValueCompareRangeType.OUT_LCRO:
                return (srcVal.CompareTo(minVal) <= 0) || (srcVal.CompareTo(maxVal) > 0);
            case EValueCompareRangeType.OUT_LORC:
                return (srcVal.CompareTo(minVal) < 0) || (srcVal.CompareTo(maxVal) >= 0);
            case EValueCompareRangeType.OUT_LCRC:
                return (srcVal.CompareTo(minVal) <= 0) || (srcVal.CompareTo(maxVal) >= 0);
        }

        return false;
    }

    public static Vector3 calcTargetPosByRotation(Transform target, float angle, float Distance)
    {
        // The yaw is multiplied on the left, so it turns about the world up axis after
        // target.rotation is applied. Example: target at the origin with no rotation, angle 90,
        // Distance 2 gives (2, 0, 0).
        Quaternion rotation = Quaternion.Euler(0, angle, 0) * target.rotation;
        Vector3 point = Vector3.forward * Distance;
        return rotation * point + target.position;
    }

    public static Vector3 calcTargetPosByRotation(Vector3 pos, Quaternion rotation, float angle, float Distance)
    {
        // Same steps as the Transform overload, with the position and rotation passed in directly.
        Quaternion r = Quaternion.Euler(0, angle, 0) * rotation;
        Vector3 v3P = r * Vector3.forward * Distance;
        return v3P + pos;
    }

    /// <summary>
    /// 根据传入转向和中心偏移量转换出目标点--用于自动战斗算法优化
    /// </summary>
    /// <param name="target">目标对象</param>
    /// <param name="x">相对世界坐标--北-南</param>
    /// <param name="y">相对世界坐标--上-下</param>
    /// <param name="z">相对世界坐标--东-西</param>
    /// <returns>返回以target的转向,根据xyz的偏移量,转换出来的目标位置</returns>
    public static Vector3 calcTargetPosByOffset(Transform target, float x, float y, float z)
    {
        Quaternion rotation = target.rotation;
        return calcTargetPosByOffset(rotation, target.position, x, y, z);
    }

    /// <summary>
    /// 从起点朝终点方向前进指定距离得到目标点
    /// </summary>
    /// <param name="pos1">起点</param>
    /// <param name="pos2">终点</param>
    /// <param name="dis">前进距离</param>
    /// <returns>转换出来的目标位置</returns>
    public static Vector3 calcTargetPosByDis(Vector3 pos1, Vector3 pos2, float dis)
    {
        // LookRotation(vector) times forward is vector normalized, so the result is dis units from
        // pos1 toward pos2 whatever their spacing, and lies beyond pos2 when dis is larger.
        // Example: pos1 at the origin, pos2 (0, 0, 10), dis 3 gives (0, 0, 3).
        Vector3 vector = pos2 - pos1;
        Quaternion rotation = Quaternion.LookRotation(vector);
        return pos1 + rotation * Vector3.forward * dis;
    }

    /// <summary>
    /// 根据传入转向和中心偏移量转换出目标点
    /// </summary>
    /// <param name="r">旋转向量</param>
    /// <param name="x">相对世界坐标--北-南</param>
    /// <param name="y">相对世界坐标--上-下</param>
    /// <param name="z">相对世界坐标--东-西</param>
    /// <returns>返回以target的转向,根据xyz的偏移量,转换出来的目标位置</returns>
    public static Vector3 calcTargetPosByOffset(Quaternion r, Vector3 pos, float x, float y, float z)
    {
        // Parameter z moves along the rotated right axis, x along rotated forward and y along
        // rotated up. Example: identity rotation, pos at the origin, x 1, y 0, z 2 gives (2, 0,
        // 1).
        Vector3 point3 = pos + r * Vector3.right * z;
        point3 += r * Vector3.forward * x;
        point3 += r * Vector3.up * y;

        return point3;
    }

    /// <summary>
    /// 根据传入方向向量和中心偏移量转换出目标点
    /// </summary>
    /// <param name="vector">方向向量</param>
    /// <param name="x">相对世界坐标--北-南</param>
    /// <param name="y">相对世界坐标--上-下</param>
    /// <param name="z">相对世界坐标--东-西</param>
    /// <returns>返回以target的转向,根据xyz的偏移量,转换出来的目标位置</returns>
    public static Vector3 calcTargetPosByOffset(Vector3 vector, Vector3 pos, float x, float y, float z)
    {
        // LookRotation keeps world up as its up hint, so the built rotation has no roll and y
        // offsets stay in the plane of vector and world up.
        Quaternion rotation = Quaternion.LookRotation(vector);

        return calcTargetPosByOffset(rotation, pos, x, y, z);
    }

    /// <summary>
    /// 判断矩形内是否包含某点
    /// </summary>
    public static bool checkPointIsInRect(Vector3 center, Quaternion myRotation, Vector3 targetPos, float haflen, float hafwidth)
    {
        // Only X and Z are used; the heights of center and targetPos play no part.
        Vector2 target2D = new Vector2(targetPos.x, targetPos.z);
        // Keeps only the y and w components; for a pure rotation about Y this equals myRotation.
        Quaternion onlyYRot = new Quaternion(0, myRotation.y, 0, myRotation.w);

        Vector2 center2D = new Vector2(center.x, center.z);
        Vector3 rotatedCenterPointV3 = onlyYRot * Vector3.forward;
        Vector2 rotatedCenterPoint = center2D + new Vector2(rotatedCenterPointV3.x, rotatedCenterPointV3.z);
        // The line runs through center along the rotated forward axis, so the target's distance
        // from it is its sideways offset, tested against hafwidth; equal values pass.
        float widthSq = getVerticalDisSqrt(center2D, rotatedCenterPoint, target2D);
        if (widthSq > hafwidth * hafwidth)
            return false;
        Vector3 rotatedLenV3 = onlyYRot * Vector3.right;
        Vector2 rotatedLenPoint = center2D + new Vector2(rotatedLenV3.x, rotatedLenV3.z);
        // The line runs along the rotated right axis, so this distance is the offset along
        // forward, tested against haflen. Example: no rotation, center at the origin, target (1,
        // 0, 3), haflen 4, hafwidth 2 gives 1 <= 4 and 9 <= 16, so true.
        float lenSq = getVerticalDisSqrt(center2D, rotatedLenPoint, target2D);
        if (lenSq > haflen * haflen)
            return false;
        return true;
    }

    /// <summary>
    /// Returns the squared distance from point3 to the line through point1 and point2, whose foot
    /// getVerticalPos finds; the line may run any way, level and upright included.
    /// Example: with (0,0), (1,1) and (2,0), the foot is (1,1) and the result is 2.
    /// </summary>
    public static float getVerticalDisSqrt(Vector2 point1, Vector2 point2, Vector2 point3)
    {
        return (point3 - getVerticalPos(point1, point2, point3)).sqrMagnitude;
    }

    /// <summary>
    /// 求一个点到直线上垂线的准确的点
    /// </summary>
    /// <returns>The vertical position.</returns>
    /// <param name="point1">Point1.</param>
    /// <param name="point2">Point2.</param>
    /// <param name="point3">Point3.</param>
    public static Vector2 getVerticalPos(Vector2 point1, Vector2 point2, Vector2 point3)
    {
        // point3 is projected onto the line's direction from point1.
        Vector2 dir = point2 - point1;
        // The dot product over sqrMagnitude is the foot's place along dir, 0 at point1 and 1 at
        // point2. Example: point1 (0,0), point2 (4,0), point3 (1,5) gives 4 / 16 = 0.25 and foot
        // (1,0).
        return point1 + Vector2.Dot(point3 - point1, dir) / dir.sqrMagnitude * dir;
    }

    /// <summary>
    /// 检查垂点是否在区域内
    /// </summary>
    /// <returns><c>true</c>, if the foot point is inside the range, <c>false</c> otherwise.</returns>
    /// <param name="point1">Point1.</param>
    /// <param name="point2">Point2.</param>
    /// <param name="point3">Point3.</param>
    public static bool checkIsInPointRange(Vector3 point1, Vector3 point2, Vector3 point3)
    {
        // The foot is found on the XZ plane. Because it lies on the line, being inside the
        // endpoints' bounding box means it lies on the segment, ends included.
        Vector2 pos = getVerticalPos(new Vector2(point1.x, point1.z), new Vector2(point2.x, point2.z), new Vector2(point3.x, point3.z));
        float xMax = Mathf.Max(point1.x, point2.x);
        float xMin = Mathf.Min(point1.x, point2.x);
        float yMax = Mathf.Max(point1.z, point2.z);
        float yMin = Mathf.Min(point1.z, point2.z);
        // Example: point1 (0,0,0), point2 (4,0,0), point3 (5,0,2) gives the foot (5,0), whose x of
        // 5 exceeds xMax 4, so false.
        if (pos.x <= xMax && pos.x >= xMin && pos.y <= yMax && pos.y >= yMin)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 根据传入的向量和速度计算单帧转向的最大大小
    /// </summary>
    public static Quaternion getSlerpQuaternion(Vector3 vec1, Vector3 vec2, float speed)
    {
        // Both vectors become facing rotations with world up, so only their directions matter, not
        // their lengths.
        Quaternion r1 = Quaternion.LookRotation(vec1);
        Quaternion r2 = Quaternion.LookRotation(vec2);

        return getSlerpQuaternion(r1, r2, speed);
    }

    /// <summary>
    /// 根据传入的四元数和速度计算单帧转向的最大大小
    /// </summary>
    public static Quaternion getSlerpQuaternion(Quaternion r1, Quaternion r2, float speed)
    {
        float ang = Quaternion.Angle(r1, r2);
        float per = 1.0f;
        // speed is in degrees per second, because Quaternion.Angle returns degrees; per is the
        // share of the remaining angle that fits in this frame. Example: 90 degrees apart, speed
        // 180, deltaTime 0.1 gives 0.2, an 18 degree turn. With coinciding rotations and a
        // positive speed, the division gives infinity, which is clamped to 1.
        per = speed / ang * Time.deltaTime;
        if (per > 1)
        {
            per = 1.0f;
        }

        return Quaternion.Slerp(r1, r2, per);
    }

    public static string getVector3Str(Vector3 pos)
    {
        // Each float uses its default ToString, so the digits follow the current culture's number
        // format.
        return "(" + pos.x + "," + pos.y + "," + pos.z + ")";
    }

    public static int CompareTo(float _a, float _b)
    {
        // Differences under 0.001 count as equal. Example: 1.0005 against 1.0 gives 0, but 1.002
        // against 1.0 gives 1.
        if (Mathf.Abs(_a - _b) < 0.001f)
        {
            return 0;
        }
        return _a.CompareTo(_b);
    }

    public static List<T> GetRandomValues<T>(List<T> _objlist, int _count)
    {
        List<T> rValues = new List<T>();
        // Picks come from a copy, so _objlist is left as it was. Each element is taken at most
        // once, so _count must not exceed _objlist.Count. A _count of zero or less returns an
        // empty list.
        List<T> temp = new List<T>(_objlist);
        int index = 0;
        while (rValues.Count < _count)
        {
            // The integer overload of UnityEngine.Random.Range excludes its upper bound, so index
            // always falls inside temp.
            index = UnityEngine.Random.Range(0, temp.Count);
            rValues.Add(temp[index]);
            temp.RemoveAt(index);
        }
        return rValues;
    }

    //洗牌算法
    public static int[] ReturnShuffleValue(int[] deck)
    {
        System.Random random = new System.Random();
        // Fisher-Yates shuffle, done in place. Next(i + 1) picks from 0 to i inclusive. The
        // returned array is the same array that was passed in.
        for (int i = deck.Length - 1; i > 0; i--)
        {
            int k = random.Next(i + 1);
            int temp = deck[i];
            deck[i] = deck[k];
            deck[k] = temp;
        }
        return deck;
    }

    public static String RandomString(int size, bool lowerCase = false)
    {
        System.Random r = new System.Random();
        StringBuilder builder = new StringBuilder(size);
        char offset = lowerCase ? 'a' : 'A';
        for (int i = 0; i < size; i++)
        {
            // 26 times NextDouble lies in [0, 26), so after adding the offset and flooring, the
            // code is one of the 26 letters from the offset onward. Example: NextDouble 0.5 with
            // an uppercase offset gives 13 + 'A', which is 'N'. A size of 0 gives an empty string.
            char @char = (char)(Convert.ToInt32(Math.Floor(26 * r.NextDouble() + offset)));
            builder.Append(@char);
        }
        return builder.ToString();
    }
    /// <summary>
    /// 获取建筑排行榜Key
    /// </summary>
    public static int GetBuildingRankKey(BuildingType _type, int _level)
    {
        // Keys stay distinct only while _level is below 1000. Example: type value 3, level 12
        // gives 3012.
        return (int)_type * 1000 + _level;
    }
    /// <summary>
    /// 获取建筑排行榜Key
    /// </summary>
    /// <param name="_buildingId">建筑id</param>
    public static int GetBuildingRankKey(int _buildingId , int _level)
    {
        // Same packing as the BuildingType overload, but with the raw id.
        return _buildingId * 1000 + _level;
    }
    /// <summary>
    /// 计算英雄星级
    /// </summary>
    public static int CalcStarNum(int starLevel)
    {
        // Integer division drops the remainder, so starLevel 35 gives 3.
        return starLevel / 10;
    }

    public static string GetActorClassIcon(ActorClass actorClass)
    {
        // An unknown class is logged and gives an empty string as the icon name.
        string sClass = string.Empty;
        switch (actorClass)
        {
            case ActorClass.dps:
                sClass = "icon_dps";
                break;
            case ActorClass.tank:
                sClass = "icon_tank";
                break;
            case ActorClass.heals:
                sClass = "icon_heals";
                break;
            default:
                CatDebugger.LogError("未知角色类型" + actorClass.ToString());
                break;
        }

        return sClass;
    }

    public static string GetActorClassIconBg(ActorClass actorClass)
    {
        // Same mapping as GetActorClassIcon, with the background names.
        string sClass = string.Empty;
        switch (actorClass)
        {
            case ActorClass.dps:
                sClass = "icon_dps_BG";
                break;
            case ActorClass.tank:
                sClass = "icon_tank_BG";
                break;
            case ActorClass.heals:
                sClass = "icon_heals_BG";
                break;
            default:
                CatDebugger.LogError("未知角色类型" + actorClass.ToString());
                break;
        }

        return sClass;
    }

    public static string GetUGCBuildingIcon(int posId, BuildType buildType, int buildId)
    {
        string strIcon = string.Empty;
        // The position config is fetched on every path, but only the empty and HQ branch reads it.
        var posConfig = RefPositionForUGC.GetRefData(posId);
        // A buildId of 0 or an HQ type shows the position's empty icon, even when an id is set.
        if (buildId == 0 || buildType == BuildType.HQ)
        {
            strIcon = posConfig.emptyIcon;
        }
        else
        {
            // Build types other than barrack and trap leave the icon as an empty string.
            switch (buildType)
            {
                case BuildType.barrack:
                    RefBarrackForUGC barrackConfig = RefBarrackForUGC.GetRefData(buildId);
                    strIcon = barrackConfig.barrackIcon;
                    break;
                case BuildType.trap:
                    RefTrapForUGC trapConfig = RefTrapForUGC.GetRefData(buildId);
                    strIcon = trapConfig.trapIcon;
                    break;
            }
        }

        return strIcon;
    }

    public static bool IsAdvancedDevice()
    {
        bool res = true;
        res = false;

        return res;
    }

    /// <summary>
    /// 坐标系比例
    /// </summary>
    private static Vector2 scale { get; set; }

    /// <summary>
    /// 地图点反向转小地图点
    /// </summary>
    /// <param name="worldPos">地图点</param>
    /// <returns>小地图点</returns>
    public static Vector3 ConvertUGCMapPointToMinMap(Vector3 worldPos)
    {
        // World z becomes minimap x, and negated world x becomes minimap y. Example: scale 10 and
        // worldPos (2, 0, 5) give (50, -20, 0).
        float x = worldPos.z * ugcDistanceScale;
        float y = -worldPos.x * ugcDistanceScale;
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// 计算世界坐标系与小地图坐标系x轴比例
    /// </summary>
    /// <param name="ugcWorldMapRect">地图坐标系Rect</param>
    /// <param name="minMapRect">小地图坐标系Rect</param>
    public static void CalcWorldMapToMinScale(Rect ugcWorldMapRect, Rect minMapRect)
    {
        // The ugcWorldMapRect parameter hides the static field of the same name, so only the
        // passed rect is read. scale holds separate x and y ratios.
        scale = new Vector2(minMapRect.width / ugcWorldMapRect.width, minMapRect.height / ugcWorldMapRect.height);
    }

    public static void CalcWorldMapToMinScale(float ugcWorldMapDistance, float uiDistance)
    {
        // Example: a world distance of 60 and a UI distance of 600 give a scale of 10.
        ugcDistanceScale = uiDistance / ugcWorldMapDistance; 
    }
    /// <summary>
    /// 求点point到直线startPoint, endPoint距离
    /// </summary>
    /// <param name="startPoint"></param>求距离的直线起点
    /// <param name="endPoint"></param>求距离的直线终点
    /// <param name="point"></param>距离测量点
    /// <returns></returns>距离
    public static float DistanceOfPointToVector(Vector3 startPoint, Vector3 endPoint, Vector3 point)
    {
        Vector2 v1 = new Vector2(startPoint.x, startPoint.z);
        Vector2 v2 = new Vector2(endPoint.x, endPoint.z);

        // Builds the line through the two points as A*x + B*y + C = 0 on the XZ plane; C is chosen
        // so that both points satisfy it.
        float A = v2.y - v1.y;
        float B = v1.x - v2.x;
        float C = v2.x * v1.y - v1.x * v2.y;
        // sqrt(A^2 + B^2) is the length of the segment, the normalizer of the line equation.
        float distance = Mathf.Sqrt(A * A + B * B);

        Vector2 v0 = new Vector2(point.x, point.z);
        // The distance is to the infinite line, not the segment, and height is ignored. Example:
        // start (0,0,0), end (4,0,0) and point (1,0,3) give A 0, B -4, C 0, so the result is |-12|
        // / 4 = 3.
        return Mathf.Abs((A * v0.x + B * v0.y + C) / distance);
    }

    /// <summary>
    /// 协议ID反向转换
    /// </summary>
    public static int ServerToClientUGCCardId(int id, int level)
    {
        // Level takes the last decimal digit. Example: id 12, level 3 gives 123.
        return id * 10 + level;
    }
    public static int ServerToClientUGCTrapId(int id, int level)
    {
        // Level takes the last two decimal digits. Example: id 12, level 3 gives 1203.
        return id * 100 + level;
    }
    /// <summary>
    /// 反转服务器列行存储值
    /// </summary>
    public static void ServerUGCSceneRowColumnToClient(int serverRow, int serverColumn, out int clientRow, out int clientColumn)
    {
        clientRow = serverRow;
        clientColumn = serverColumn;
    }
    /// <summary>
    /// 服务器存储的行列索引
    /// </summary>
    /// <param name="posIndex">位置索引</param>
    /// <param name="indexRow">行索引</param>
    /// <param name="indexColumn">列索引</param>
    public static void ServerUGCScenePosIndexToRowColumn(int posIndex, out int indexRow, out int indexColumn)
    {
        // Each column holds 21 positions, so rows run 0 to 20. Example: posIndex 45 gives column
        // 2, row 3.
        indexColumn = posIndex / 21;
        indexRow = posIndex % 21;
    }

    public static bool IsInScreen(Vector2 _v2)
    {
        // The bounds are strict, so points exactly on pixel 0 or on Screen.width or Screen.height
        // count as outside.
        if (_v2.x > 0 && _v2.x < Screen.width && _v2.y > 0 && _v2.y < Screen.height)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static int UGCTrapRefDataId(int trapClass, int level)
    {
        // Keys stay distinct while level is below 100. Example: trapClass 5, level 7 gives 507.
        return trapClass * 100 + level;
    }
    public static int UGCGlobalSkillRefDataId(int skillId, int level)
    {
        // Same packing as UGCTrapRefDataId: skillId * 100 + level.
        return skillId * 100 + level;
    }
    public static int UGCCardRefDataId(int cardId, int level)
    {
        // Same packing as UGCTrapRefDataId: cardId * 100 + level.
        return cardId * 100 + level;
    }
    public static float SpringLerp(float strength, float deltaTime)
    {
        // Clamping to one second caps the loop at 1000 steps.
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        // Runs one lerp step per simulated millisecond, so the result is 1 - (1 -
        // 0.001*strength)^ms. Two 50 ms calls therefore move as far as one 100 ms call. Example:
        // strength 10, deltaTime 0.1 gives 1 - 0.99^100, about 0.634. Mathf.Lerp clamps its
        // factor, and a negative deltaTime skips the loop and returns 0.
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        // Called each frame with the current position as from, this closes a share of the
        // remaining gap that depends on elapsed time, not on frame count.
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 RotateCCW90(Vector3 _v)
    {
        // Maps (x, y, z) to (-z, y, x), the same as Quaternion.Euler(0, -90, 0) * _v. Example: (1,
        // 0, 0) gives (0, 0, 1).
        Vector3 rotated = _v;
        float temp = rotated.x;
        rotated.x = -rotated.z;
        rotated.z = temp;
        return rotated;
    }

    public static Vector3 RotateCW90(Vector3 _v)
    {
        // Maps (x, y, z) to (z, y, -x), the same as Quaternion.Euler(0, 90, 0) * _v. Example: (0,
        // 0, 1) gives (1, 0, 0).
        Vector3 rotated = _v;
        float temp = rotated.x;
        rotated.x = rotated.z;
        rotated.z = -temp;
        return rotated;
    }

    public static float CalculateScreenScale()
    {
        var designWidth = 1920;
        var designHeight = 1080;
        int currentHeight;
        // When the screen is relatively taller than the 1920x1080 design, the height is what the
        // screen's height becomes once its width is scaled to 1920; otherwise the scale is 1.
        // Example: 1920x1440 gives 1440 / 1080, about 1.33, and 2560x1080 gives 1.
        if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(designHeight) / designWidth)
        {
            currentHeight = Mathf.RoundToInt(Convert.ToSingle(designWidth) / Screen.width * Screen.height);
        }
        else
        {
            currentHeight = designHeight;
        }
        float screenScale = Convert.ToSingle(currentHeight) / designHeight;
        return screenScale;
    }
};
