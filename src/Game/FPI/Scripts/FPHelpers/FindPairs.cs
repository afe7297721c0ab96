namespace FindPairs
{
}
