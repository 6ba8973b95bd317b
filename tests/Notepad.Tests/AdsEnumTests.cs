/*
 * Checks that AdsEnum.GetName gives a member's name text and an empty string for a value with no
 * member, such as 99.
 */
using GoogleAnalysis.Shared;
using Xunit;

namespace Notepad.Tests
{
    public class AdsEnumTests
    {
        [Fact]
        public void AMembersActionNameIsReadAndAnUndefinedValueHasNone()
        {
            Assert.Equal("插屏广告", AdsEnum.BannerAds.GetName());
            Assert.Equal(string.Empty, ((AdsEnum)99).GetName());
        }
    }
}
