namespace Domain.Models
{
    public class AssociateInfo
    {
        public int PartnerId { get; set; }
        public BrandInfo BrandInfo { get; set; }
        public Design Design { get; set; }
    }

    public class BrandInfo
    {
        public string BrandName { get; set; }
        public string CompanyName { get; set; }
        public string ProductName { get; set; }
        public string FullProductName { get; set; }
        public string WebsiteUrl { get; set; }
        public string ProductUrl { get; set; }
        public string BuyNowUrl { get; set; }
        public string ActivationGuideUrl { get; set; }
        public string ThankYouPageUrl { get; set; }
        public string UninstallUrl { get; set; }
        public string SupportPageUrl { get; set; }
        public string SupportPhoneNumber { get; set; }
        public string WhatsNewUrl { get; set; }
        public string EULA { get; set; }
        public bool HasCert { get; set; }
        public string DefaultDirName { get; set; }
        public string AboutDescription { get; set; }
    }

    public class Design
    {
        public bool DarkModeDefault { get; set; }
        public bool FormBackgroundImg { get; set; }
        public ColorPalette LightMode { get; set; }
        public ColorPalette DarkMode { get; set; }
    }

    public class ColorPalette
    {
        public string FormColor { get; set; }
        public string TabBackColor { get; set; }
        public string BorderColor { get; set; }
        public string LightBorderColor { get; set; }
        public string DefaultButtonColor { get; set; }
        public string DarkButtonColor { get; set; }
        public string LightButtonColor { get; set; }
        public string TextColor { get; set; }
        public string DetectionFormColor { get; set; }
    }
}
