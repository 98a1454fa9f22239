// 玩家自定义数据类型的命名空间
namespace PCustomDataType
{
}
