namespace Fight
{
}
