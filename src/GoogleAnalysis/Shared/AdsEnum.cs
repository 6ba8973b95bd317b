/*
 * Maps each AdsEnum member to the action name in its AdsAttribute, read back by the GetName
 * extension through reflection. Members without the attribute, and values outside the enum, give
 * an empty string.
 */
using System;
using System.Reflection;

namespace GoogleAnalysis.Shared
{
    public class AdsAttribute : Attribute
    {
        public string ActionName { get; set; }
        public AdsAttribute(string actionName)
        {
            ActionName = actionName;
        }
    }
    public static class AdsEnumExtension
    {
        /// <summary>
        /// Walks every enum value. For the value equal to the argument, it reads the first
        /// AdsAttribute on the field with that member's name, so ReFresh returns its own attribute
        /// text.
        /// </summary>
        public static string GetName(this AdsEnum adsEnum)
        {
            string name = string.Empty;

            Type type = typeof(AdsEnum);
            foreach (var field in type.GetEnumValues())
            {
                if (field.Equals(adsEnum))
                {
                    //获得描述特性
                    object[] objs = type.GetField(adsEnum.ToString()).GetCustomAttributes(typeof(AdsAttribute), false);
                    if (objs.Length > 0)
                    {
                        name = (objs[0] as AdsAttribute).ActionName;
                    }
                }
            }

            return name;
        }
    }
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
