using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

/// <summary>
/// Contract for building a base, editing defence and attack formations, and reading opponent data.
/// Id lists are pushed to subscribers through OnIdsChange, and every Subscribe call needs a
/// matching Remove to avoid stale callbacks.
/// </summary>
public interface IUGCMapInterface
   {
      UGCBaseEditMap GetUGCMapEditHandle();

      /// <summary>
      /// 初始化用户UGC地图设置
      /// </summary>
      /// <param name="mapList"></param>
      void InitUGCMapSet(List<UgcMapSet> mapList);

      /// <summary>
      /// 初始化卡组设置
      /// </summary>
      /// <param name="cardList"></param>
      void InitCardSet(List<UgcMobCardSet> cardList);

      /// <summary>
      /// 初始化技能集合
      /// </summary>
      /// <param name="skillList"></param>
      void InitSkillSet(List<UgcMapSkillSet> skillList);

      /// <summary>
      /// 初始化陷阱集合
      /// </summary>
      /// <param name="trapList"></param>
      void InitUGCTrapList(List<UgcUnitSet> trapList);

      /// <summary>
      /// 初始化进攻阵型
      /// </summary>
      /// <param name="formStr"></param>
      void InitAtkForm(string formStr);
    
      /// <summary>
      /// 初始化防守阵型
      /// </summary>
      /// <param name="formStr"></param>
      void InitDefForm(string formStr);

      /// <summary>
      /// Builds the local chest list that GetUGCChestList later returns.
      /// </summary>
      void InitMyUGCChest();

      /// <summary>
      /// Packs several flags into one 32-bit value.
      /// </summary>
      void SetDataBits(uint dataBits);

      #region 防守部分

      /// <summary>
      /// 替换卡牌
      /// </summary>
      /// <param name="oldInUseId">阵型中的ID</param>
      /// <param name="avaliableId">阵型中把它替换成avaliableId</param>
      bool DefSwitchCard(int oldInUseId, int avaliableId, int index);

      /// <summary>
      /// 获取防守部分在使用中的卡牌
      /// </summary>
      /// <returns></returns>
      List<int> GetDefInUsedCardIdList();

      /// <summary>
      /// The RefData variants return reference-data ids. The plain getters return in-use card ids,
      /// and the two lists are not interchangeable.
      /// </summary>
      List<int> GetDefInUsedCardRefDataList();

      /// <summary>
      /// 订阅防守部分在使用中的卡牌改变通知
      /// </summary>
      /// <param name="func"></param>
      void SubscribeInUsedCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 取消订阅防守部分在使用中的卡牌改变通知
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeInUsedCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 尝试放置陷阱
      /// </summary>
      /// <param name="index"></param>
      /// <param name="trapId"></param>
      bool CanTileId(int index, int trapId, bool isOwn = false);

      /// <summary>
      /// UnTile and Tile both return false when the grid change is rejected.
      /// </summary>
      bool UnTile(int index);
      bool Tile(int index, int trapId, bool isOwn = false);

      #endregion

      #region 进攻侧

      /// <summary>
      /// 进攻侧设置在使用中的牌
      /// </summary>
      /// <param name="inUsedList"></param>
      void SetAtkInUsedCardIdList(List<int> inUsedList);

      /// <summary>
      /// 进攻侧获取在使用中的牌
      /// </summary>
      /// <returns></returns>
      List<int> GetAtkInUsedCardIdList();

      List<int> GetAtkInUsedCardRefDataIdList();

      /// <summary>
      /// 进攻侧订阅在使用中的牌发生变化广播
      /// </summary>
      /// <param name="func"></param>
      void SubscribeAtkInUsedCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 进攻侧取消订阅在使用中的牌发生变化广播
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeAtkInUsedCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 进攻侧设置在使用中的技能
      /// </summary>
      /// <param name="skillIds"></param>
      void SetAtkInUsedSkillIdList(List<int> skillIds);

      /// <summary>
      /// 进攻侧获取在使用中的技能
      /// </summary>
      /// <returns></returns>
      List<int> GetAtkInUsedSkillIdList();

      List<int> GetAtkInUsedSkillRefDataIdList();

      /// <summary>
      /// 进攻侧订阅在使用中的技能改变广播
      /// </summary>
      /// <param name="func"></param>
      void SubscribeAtkInUsedSkillIdListChange(OnIdsChange func);

      /// <summary>
      /// 进攻侧取消订阅在使用中的技能改变广播
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeAtkInUsedSkillIdListChange(OnIdsChange func);

      /// <summary>
      /// 替换卡牌
      /// </summary>
      /// <param name="oldInUseId">阵型中的ID</param>
      /// <param name="avaliableId">阵型中把它替换成avaliableId</param>
      bool AtkSwitchCard(int oldInUseId,int avaliableId, int index);

      /// <summary>
      /// 替换技能
      /// </summary>
      /// <param name="oldInUseId"></param>
      /// <param name="avaliableId"></param>
      /// <param name="index"></param>
      /// <returns></returns>
      bool AtkSwitchSkill(int oldInUseId, int avaliableId, int index);

      #endregion

      #region 加载远程数据

      /// <summary>
      /// 请求对手侧信息
      /// </summary>
      /// <param name="posId"></param>
      /// <param name="callback"></param>
      void RequestUGCOpponentDetail(int posId, Action callback);

      /// <summary>
      /// 订阅对手侧防守方卡ID列表变化通知
      /// </summary>
      /// <param name="func"></param>
      void SubscribeCurOpponentDefCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 取消订阅对手侧防守方卡ID列表变化通知
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeCurOpponentDefCardIdListChange(OnIdsChange func);

      /// <summary>
      /// 获取当前这次战斗使用到的挑战卡ID列表
      /// </summary>
      /// <returns></returns>
      List<int> GetCurOpponentDefCardIdList();

      /// <summary>
      /// Reference-data ids for the current opponent's defending cards.
      /// </summary>
      List<int> GetCurOpponentDefCardRefDataIdList();

      /// <summary>
      /// Returns every grid index a building covers when it is placed at index. A multi-tile
      /// building gives more than one entry.
      /// </summary>
      List<int> GetTileIndexList(int index, int buildingId);

      #endregion

      #region 战报信息
      /// <summary>
      /// 请求UGC场景对手列表信息
      /// </summary>
      void RequestUGCSceneOpponentList();

      /// <summary>
      /// 设置对手信息列表
      /// </summary>
      /// <param name="list"></param>
      void SetUGCSceneOpponentInfoList(List<UGCSceneOpponentInfo> list);

      /// <summary>
      /// 获取对手信息备选列表
      /// </summary>
      /// <returns></returns>
      List<UGCSceneOpponentInfo> GetUGCSceneOpponentInfoList();

      /// <summary>
      /// 订阅UGCSceneOpponentInfoList改变通知
      /// </summary>
      /// <param name="func"></param>
      void SubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func);

      /// <summary>
      /// 取消订阅UGCSceneOpponentInfoList改变通知
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func);

      /// <summary>
      /// 获取当前战报对手阵型
      /// </summary>
      /// <returns></returns>
      OppoDefenderForm GetCurOpponentDefenderForm();

      /// <summary>
      /// 获取当前战报对手防守序列化信息
      /// </summary>
      /// <returns></returns>
      List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList();

      /// <summary>
      /// 获取当前战报对手战报回放序列化信息
      /// </summary>
      /// <returns></returns>
      List<UGCGridSerilizeData> GetCurOpponentBattleSerilizeDataList();

      /// <summary>
      /// 获取当前战报对手地图信息
      /// </summary>
      /// <returns></returns>
      UGCBuildingMapInfo GetCurOpponentBattleMapInfo();

      /// <summary>
      /// 获取我的防守部分序列化信息
      /// </summary>
      /// <returns></returns>
      List<UGCGridSerilizeData> GetMyDefSeriliazeDataList();

      /// <summary>
      /// 获取我的战报回放序列化信息
      /// </summary>
      /// <returns></returns>
      List<UGCGridSerilizeData> GetMyBattleSeriliazeDataList();

      /// <summary>
      /// 获取我的战报回放场景信息
      /// </summary>
      /// <returns></returns>
      UGCBuildingMapInfo GetMyBattleMapInfo();

      /// <summary>
      /// 把我的防守阵型发送会服务器
      /// </summary>
      /// <param name="callback"></param>
      void SetMyDefenderFormToServer(Action callback);
      #endregion

      #region UGCOpponent
      /// <summary>
      /// 获取显示的对手信息
      /// </summary>
      /// <returns></returns>
      UGCSceneOpponentInfo GetCurUGCSceneOpponentInfo();

      /// <summary>
      /// Returns a fixed opponent entry kept apart from the server list.
      /// </summary>
      UGCSceneOpponentInfo GetTestUGCSceneOpponentInfo();

      /// <summary>
      /// 进攻该对手
      /// </summary>
      /// <param name="posId"></param>
      void AttackOpponent(int posId, Action callback);
      #endregion

      /// <summary>
      /// 获取战报数据包
      /// </summary>
      /// <returns></returns>
      UgcBattleInfoData GetUgcBattleInfoData();

      /// <summary>
      /// 获取进攻阵型
      /// </summary>
      /// <returns></returns>
      string GetAtkOppStrZ();

      /// <summary>
      /// 判断是否和服务器同步
      /// </summary>
      /// <returns></returns>
      bool IsDefFormDirty();

      /// <summary>
      /// 获取对手的建筑序列化内容
      /// </summary>
      /// <returns></returns>
      UGCBaseMapData GetUGCOpponentBaseMapData();

      /// <summary>
      /// UGC攻击对手胜利
      /// </summary>
      /// <returns></returns>
      void DoUGCAttackOpponentWin(int score, int gainIron, int finalIron);

      /// <summary>
      /// Defaults to the local player's item when no type is given.
      /// </summary>
      BoUGCItem GetBoUGCItem(BoUGCItemType type = BoUGCItemType.ME);

      /// <summary>
      /// 获取木箱列表
      /// </summary>
      /// <returns></returns>
      List<UGCChestControl> GetUGCChestList();
      /// <summary>
      /// 移除木箱
      /// </summary>
      /// <param name="_ctrl"></param>
      void RemoveUGCChest(UGCChestControl _ctrl);
      /// <summary>
      /// 添加木箱
      /// </summary>
      /// <param name="_id"></param>
      void AddUGCChest(UInt16 _id);
      /// <summary>
      /// 是否有可开启的木箱
      /// </summary>
      /// <returns></returns>
      bool CheckUGCChestCanOpen();

      /// <summary>
      /// Score changes are pushed to SubscribeUGCScoreChange listeners as an int.
      /// </summary>
      void SetUGCScore(int ugcScore);

      int GetUGCScore();

      #region 监听UGC分数改变
      /// <summary>
      /// 监听UGC分数改变
      /// </summary>
      /// <param name="func"></param>
      void SubscribeUGCScoreChange(Action<int> func);

      /// <summary>
      /// 取消监听UGC分数改变
      /// </summary>
      /// <param name="func"></param>
      void RemoveSubscribeUGCScoreChange(Action<int> func);
      #endregion

      /// <summary>
      /// ugc驻守英雄
      /// </summary>
      /// <param name="index"></param>
      /// <param name="heroId"></param>
      /// <param name="_callBack"></param>
      /// <returns></returns>
      bool StationHero(int index, int heroId, Action<int> _callBack);
      /// <summary>
      /// ugc解驻英雄
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      bool UnStationHero(int index);

      /// <summary>
      /// Cost of placing the next trap in the current state.
      /// </summary>
      int GetCurrentTrapCost();

      /// <summary>
      /// Fills the list that GetRecordsList returns. Read it only after the callback reports true.
      /// </summary>
      void UgcQueryFightRecords(Action<bool> _callBack);
      /// <summary>
      /// 防御战斗记录
      /// </summary>
      /// <returns></returns>
      List<UgcFightRecords> GetRecordsList();
   }
