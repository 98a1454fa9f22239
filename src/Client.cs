namespace Client
{
}
