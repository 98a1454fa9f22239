/// <summary>
/// Master is 0 and is therefore the default value.
/// </summary>
public enum ENetObj
{
    Master,  // 绑定
    Self = Master,  // 本地控制的角色
    Opc,  // PC客户端角色
    Npc,  // npc客户端角色
}
