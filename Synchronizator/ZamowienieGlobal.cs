namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>An order whose status a shop and a provider synchronise.</summary>
    public class ZamowienieGlobal
    {
    }
}
