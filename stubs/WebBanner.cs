// Stands in for the ad banner control, which shows the maker's ad pages in an embedded web browser. No ad server and no
// browser control can be had here: the banner shows its link text and the address of the page it was given, and reports
// the page loaded; a missing address is refused.
using System;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.Utils.AdsHelper;

namespace AlnoZa.Controls
{
    public class WebBanner : Panel
    {
        public enum View
        {
            Normal,
            Compact,
        }

        private readonly ILogWriter log;
        private readonly Label pageLabel = new Label();
        private readonly LinkLabel link = new LinkLabel();
        private readonly Timer delayTimer = new Timer();

        public event EventHandler<EventArgs> onBannerReady;
        public event EventHandler<LinkLabelLinkClickedEventArgs> onLinkClicked;
        public event VoidStringDelegate onPageLoaded;
        public event VoidDelegate onBlackLinkNavigation;
        public event EventHandler<EventArgs> onCloseBanner;

        public WebBanner(ILogWriter log)
        {
            this.log = log;
            Height = 60;
            BackColor = Color.WhiteSmoke;
            pageLabel.Dock = DockStyle.Fill;
            link.Dock = DockStyle.Bottom;
            link.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                if (onLinkClicked != null)
                    onLinkClicked(this, e);
            };
            Button closeButton = new Button();
            closeButton.Text = "\u00D7";
            closeButton.Dock = DockStyle.Right;
            closeButton.Width = 24;
            closeButton.Click += delegate { CloseBanner(); };
            Controls.AddRange(new Control[] { pageLabel, link, closeButton });
            delayTimer.Tick += delegate
            {
                delayTimer.Stop();
                Visible = true;
                if (onBannerReady != null)
                    onBannerReady(this, EventArgs.Empty);
            };
        }

        public View BannerView { get; set; }

        /// <summary>The page the banner shows.</summary>
        public string Url
        {
            get { return pageLabel.Text; }
            set { pageLabel.Text = value; }
        }

        public string LinkText
        {
            get { return link.Text; }
            set { link.Text = value; }
        }

        /// <summary>Shows the banner at its Url after delayInMs milliseconds, xOffset pixels from the left.</summary>
        public void ShowBanner(int delayInMs, int xOffset)
        {
            Left = xOffset;
            Load(Url);
            delayTimer.Interval = Math.Max(1, delayInMs);
            delayTimer.Start();
        }

        public void showBanner(CommonAdsUrl url, int delayInMs, int xOffset)
        {
            Url = url.Url;
            ShowBanner(delayInMs, xOffset);
        }

        /// <summary>Shows another page at a new height (none: the height stays).</summary>
        public void UpdateBanner(string url, int newHeight)
        {
            if (newHeight > 0)
                Height = newHeight;
            Url = url;
            Load(url);
        }

        /// <summary>Shows the page of an ad link: 0, or -1 with the reason in retCode when there is none.</summary>
        public int UpdateBanner(CommonAdsUrl url, out string retCode, bool visible)
        {
            if (url == null || string.IsNullOrEmpty(url.Url))
            {
                retCode = "no banner link";
                return -1;
            }
            retCode = "";
            Url = url.Url;
            Visible = visible;
            Load(url.Url);
            return 0;
        }

        public void CloseBanner()
        {
            delayTimer.Stop();
            Visible = false;
            if (onCloseBanner != null)
                onCloseBanner(this, EventArgs.Empty);
        }

        private void Load(string url)
        {
            if (log != null && log.IsDebugEnabled)
                log.Debug("Banner page " + url);
            if (onPageLoaded != null)
                onPageLoaded(url);
        }
    }
}
