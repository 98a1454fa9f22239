// 引擎框架的命名空间，UGC编辑界面引用它们
namespace Engine
{
}

namespace Engine.Utility
{
}

namespace Engine.Singleton
{
}
