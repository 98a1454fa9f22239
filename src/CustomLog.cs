namespace CustomLog
{
}
