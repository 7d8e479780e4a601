/*
 * Checks that Chipher.Encrypt output differs from its input, decrypts back to it and is recognised
 * as encrypted, and that input never produced by Encrypt decrypts to an empty string.
 */
using Galtezo.CryptoGraphy;
using Xunit;

namespace Galtezo.Tests
{
    public class ChipherTests
    {
        [Fact]
        public void PasswordSurvivesEncryption()
        {
            // The Turkish letter checks that non-ASCII characters survive the round trip.
            string stored = Chipher.Encrypt("s3cret-Şifre");

            Assert.NotEqual("s3cret-Şifre", stored);
            Assert.Equal("s3cret-Şifre", Chipher.Decrypt(stored));
            Assert.True(Chipher.IsEncrypted(stored));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("Galtezo")]
        public void TextThatWasNeverEncryptedDecryptsToEmpty(string text)
        {
            // Null, empty and plain text all give an empty string rather than an exception.
            Assert.Equal("", Chipher.Decrypt(text));
            Assert.False(Chipher.IsEncrypted(text));
        }
    }
}
