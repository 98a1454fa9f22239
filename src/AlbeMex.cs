namespace AlbeMex.Resource
{
}
