namespace DataModel
{
}
