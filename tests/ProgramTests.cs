/*
 * Checks that loading a profile naming an unknown shop throws InvalidOperationException whose
 * message mentions CSV.
 */
using System;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ProfilBezZnanegoSklepuNieStartuje()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => Profil.Nowy("<Sklep>Nieznany</Sklep>"));
            Assert.Contains("CSV", ex.Message);
        }
    }
}
