namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>A settings tab of a shop or provider that the main window shows and tests.</summary>
    public interface ITabTest
    {
        bool TestujCechyIPola(Testowanie testowanie);
        string NazwaProvidera();
        void NazwaProvidera(string nazwa);
        void ZapiszDodatkoweUstawienia();
        void WczytajDodatkoweUstawienia();
        void PrzeładujFormatke();
    }

    /// <summary>What a tab's test reports back to the window.</summary>
    public class Testowanie
    {
        public string Log { get; set; }
    }
}
