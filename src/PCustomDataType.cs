namespace PCustomDataType
{
}
