/*
 * Looks up two resource strings in each of five cultures through Lang's ResourceManager, passing
 * the culture explicitly so the thread's current culture does not affect the result.
 */
using System.Globalization;
using Galtezo.Properties.Languages;
using Xunit;

namespace Galtezo.Tests
{
    public class LanguageTests
    {
        // App sets Lang.Culture to the chosen language's code; Lang's texts then come from that culture's resources.
        [Theory]
        [InlineData("en", "Account", "Unanswered")]
        [InlineData("tr", "Hesap", "Cevapsız")]
        [InlineData("fr", "Compte", "Sans réponse")]
        [InlineData("de", "Konto", "Unbeantwortet")]
        [InlineData("es", "Cuenta", "No contestada")]
        public void EachOfferedLanguageHasItsOwnTexts(string code, string account, string unanswered)
        {
            var culture = new CultureInfo(code);

            // nameof ties the lookup key to the generated property name.
            Assert.Equal(account, Lang.ResourceManager.GetString(nameof(Lang.Account), culture));
            Assert.Equal(unanswered, Lang.ResourceManager.GetString(nameof(Lang.Unanswered), culture));
        }
    }
}
