namespace Solex
{
    /// <summary>One entry of a settings list: the key shown to the user and its value.</summary>
    public class WpisUstawienia
    {
        public WpisUstawienia(string klucz, object wartosc)
        {
            Klucz = klucz;
            Wartosc = System.Convert.ToString(wartosc);
        }

        public string Klucz { get; private set; }
        public string Wartosc { get; private set; }

        public override string ToString()
        {
            return Klucz;
        }
    }
}
