// 引擎公共部分的命名空间（公会数据的类型都在全局命名空间里）
namespace SoyEngine
{
}
