/// <summary>
/// Plain holder for food, pesticide and mixture counts, each defaulting to zero.
/// </summary>
class ItemCounts
{
    public int food;
    public int pesticide;
    public int mixture;

    public ItemCounts(int _food = 0, int _pesticide = 0, int _mixture = 0)
    {
        food = _food;
        pesticide = _pesticide;
        mixture = _mixture;
    }
}
