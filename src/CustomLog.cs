// 日志的命名空间
namespace CustomLog
{
}
