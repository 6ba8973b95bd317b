namespace GoogleAnalysis.Shared
{
    /// <summary>
    /// 广告事件枚举
    /// </summary>
    public enum AdsEnum:int
    {
        [Ads("广告点击")]
        ClickLink,
        [Ads("广告刷新")]
        ReFresh,
        [Ads("插屏广告")]
        BannerAds,
        [Ads("全屏广告")]
        InterstitialAd
    }
}
