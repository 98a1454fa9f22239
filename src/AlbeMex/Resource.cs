// 资源部分的命名空间（公会数据读取资源用的类型都在全局命名空间里）
namespace AlbeMex.Resource
{
}
