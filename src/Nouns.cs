namespace Nouns
{
}
