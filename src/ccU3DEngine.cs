// 引擎框架的命名空间，UGC进攻准备引用它
namespace ccU3DEngine
{
}
