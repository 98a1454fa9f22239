namespace DataTable
{
}
