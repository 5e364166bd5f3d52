/*
 * Enumerates two unit kinds with explicit values one and two.
 */
namespace RedCartSklep
{
    public enum TypJednostki
    {
        CzasRealizacji = 1,
        CzasGwarancji = 2
    }
}
