// 联机名词的命名空间（联机对象的类型都在全局命名空间里）
namespace Nouns
{
}
