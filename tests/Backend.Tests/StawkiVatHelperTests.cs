/*
 * Checks the VAT rate text helpers: recognising rate-like strings, reading their percentage, and
 * falling back to a default name.
 */
using FakturaData;
using Xunit;

namespace Backend.Tests
{
    public class StawkiVatHelperTests
    {
        /// <summary>
        /// Percent signs, comma decimals and the "ZW." symbol are accepted; 150, letters and an
        /// overlong digit string are rejected.
        /// </summary>
        [Theory]
        [InlineData("23%", true)]
        [InlineData("8,5", true)]
        [InlineData("ZW.", true)]
        [InlineData("150", false)]
        [InlineData("abc", false)]
        [InlineData("123456789", false)]
        public void WygladaNaStawke_rozpoznaje_liczby_i_symbole(string tekst, bool oczekiwane)
        {
            Assert.Equal(oczekiwane, StawkiVatHelper.WygladaNaStawke(tekst));
        }

        [Fact]
        public void WartoscProcentowa_i_fallback()
        {
            // "8,5%" is read with a comma as the decimal point; non-numeric "np" yields 0.
            Assert.Equal(8.5, StawkiVatHelper.WartoscProcentowa("8,5%"));
            Assert.Equal(0.0, StawkiVatHelper.WartoscProcentowa("np"));
            // Unknown text falls back to "23%", while a known rate is returned trimmed.
            Assert.Equal("23%", StawkiVatHelper.NazwaLubFallback("xyz"));
            Assert.Equal("5%", StawkiVatHelper.NazwaLubFallback(" 5% "));
        }
    }
}
