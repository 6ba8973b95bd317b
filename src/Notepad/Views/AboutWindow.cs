/*
 * Shows the about dialog: it builds a list of other products from a JSON resource, filtered by the
 * selected region code, and links text elements to web, mail, policy and protocol addresses.
 * Region code "zh-CN" selects the "cn" variants of the policy and protocol pages, and every other
 * code selects "en". Each link, and each product tile through its Border Tag, goes through
 * OpenUrl, which starts the address as a process and ignores any failure.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Notepad.Modes;
using Notepad.Properties;

namespace Notepad.Views
{
    public partial class AboutWindow : Window
    {
        private class Product
        {
            public string FieldName { get; set; }
            public string ProductHyperLink { get; set; }
            public Dictionary<string, ProductInfo> MultiLanguageDictionary { get; set; }
            public string ThumbBase64 { get; set; }
        }
        private class ProductInfo
        {
            public string DisplayName { get; set; }
            public string Description { get; set; }
        }
        private class ProductItem
        {
            public string DisplayName { get; set; }
            public string Description { get; set; }
            public BitmapImage ProductImage { get; set; }
            public string ProductHyperLink { get; set; }
        }

        private static string PolicyUrl
        {
            get
            {
                var productTag = "note";
                var langTag = LanguageHelper.SelectedRegionCode == "zh-CN" ? "cn" : "en";
                var address = $"https://www.vendor-apps.example/moreapps/privacy_policy/{productTag}/policy_{langTag}.html";
                return address;
            }
        }

        private static string ProtocolUrl
        {
            get
            {
                var langTag = LanguageHelper.SelectedRegionCode == "zh-CN" ? "cn" : "en";
                var address = $"https://www.vendor-apps.example/protocol/note/protocol_{langTag}.html";
                return address;
            }
        }

        public static string Version
        {
            get
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return $"V{version.ToString(3)}";
            }
        }

        public AboutWindow()
        {
            InitializeComponent();
            // The handlers below read the website and mailbox text when clicked, not at
            // construction.
            LoadProducts();

            website.MouseDown += (sender, e) => OpenUrl(website.Text);
            // Prefixes "mailto:" so the address is started as a mail link.
            mailbox.MouseDown += (sender, e) => OpenUrl("mailto:" + mailbox.Text);
            policy.MouseDown += (sender, e) => OpenUrl(PolicyUrl);
            protocol.MouseDown += (sender, e) => OpenUrl(ProtocolUrl);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Helpers.FullScreenManager.RepairWpfWindowFullScreenBehavior(this);
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OpenProductPage(object sender, MouseButtonEventArgs e)
        {
            // Expects the sender to be a Border whose Tag holds the product link; a null Tag
            // throws on ToString.
            var border = sender as Border;
            OpenUrl(border.Tag.ToString());
        }

        private void LoadProducts()
        {
            // Each Product carries display texts per region code. Entries with no text for the
            // current code are left out, so with "de-DE" only products whose dictionary has a
            // "de-DE" key appear.
            var products = JsonConvert.DeserializeObject<List<Product>>(Properties.Resources.Products);
            var productItems = new List<ProductItem> { };
            foreach (var product in products)
            {
                if (product.MultiLanguageDictionary.TryGetValue(LanguageHelper.SelectedRegionCode, out ProductInfo info))
                {
                    var item = new ProductItem
                    {
                        ProductImage = GetBitmapFromBase64(product.ThumbBase64),
                        ProductHyperLink = product.ProductHyperLink,
                        DisplayName = info.DisplayName,
                        Description = info.Description
                    };
                    productItems.Add(item);
                }
            }
            lstProduct.ItemsSource = productItems;
        }
        private void OpenUrl(string url)
        {
            using (Process pro = new Process())
            {
                try
                {
                    // Wraps the address in double quotes as the file name. Any exception from
                    // starting it is swallowed by the empty catch, so a bad link does nothing
                    // visible.
                    pro.StartInfo = new ProcessStartInfo($"\"{url}\"");
                    pro.Start();
                }
                catch {  }
            }
        }
        private BitmapImage GetBitmapFromBase64(string base64)
        {
            // Decodes the thumbnail into an in-memory stream set between BeginInit and EndInit,
            // the order BitmapImage needs for its properties. An invalid Base64 string throws
            // FormatException here, and through LoadProducts also from the constructor.
            var bytes = Convert.FromBase64String(base64);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = new MemoryStream(bytes);
            image.EndInit();
            return image;
        }
    }
}
