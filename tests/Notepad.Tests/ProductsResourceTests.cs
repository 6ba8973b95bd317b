/*
 * Checks that the embedded products JSON holds exactly one product, with a display name for every
 * supported language and a valid thumbnail image.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Notepad.Models;
using Xunit;

namespace Notepad.Tests
{
    public class ProductsResourceTests
    {
        [Fact]
        public void TheAboutWindowsProductsHaveAnEntryForEveryLanguage()
        {
            var products = JArray.Parse(Properties.Resources.Products);

            var product = Assert.Single(products);
            foreach (var code in LanguageHelper.Languages.Keys)
                Assert.False(string.IsNullOrEmpty((string)product["MultiLanguageDictionary"][code]["DisplayName"]));
            // Decodes the base64 thumbnail and checks that it begins with the PNG file signature.
            var thumb = Convert.FromBase64String((string)product["ThumbBase64"]);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, thumb.Take(4));
        }
    }
}
