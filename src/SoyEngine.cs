namespace SoyEngine
{
}
