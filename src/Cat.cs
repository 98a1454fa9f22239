namespace Cat
{
}
