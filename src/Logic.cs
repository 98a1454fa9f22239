// 逻辑层的命名空间
namespace Logic
{
}
