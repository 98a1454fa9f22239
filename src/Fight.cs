// 战斗框架的命名空间，UGC进攻准备引用它
namespace Fight
{
}
