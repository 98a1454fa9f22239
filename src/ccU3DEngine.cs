namespace ccU3DEngine
{
}
