/*
 * Stand-in for the mobile ads plug-in (GoogleMobileAds.Api): no network and no ad is shown.
 * LoadAd builds the native request through GoogleMobileAds.iOS.Utils.BuildAdRequest, then reports
 * the ad loaded; Show reports it opening.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        public List<string> Keywords { get; private set; }
        public List<string> TestDevices { get; private set; }
        public DateTime? Birthday { get; private set; }
        public Gender? Gender { get; private set; }
        public bool? TagForChildDirectedTreatment { get; private set; }
        public Dictionary<string, string> Extras { get; private set; }

        private AdRequest(Builder builder)
        {
            Keywords = new List<string>(builder.keywords);
            // TestDevices starts empty and no builder method fills it, unlike the plug-in's
            // builder, which has AddTestDevice.
            TestDevices = new List<string>();
            Birthday = builder.birthday;
            Gender = builder.gender;
            TagForChildDirectedTreatment = builder.childDirected;
            Extras = new Dictionary<string, string>(builder.extras);
        }

        public class Builder
        {
            internal readonly List<string> keywords = new List<string>();
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            internal DateTime? birthday;
            internal Gender? gender;
            internal bool? childDirected;

            public Builder AddKeyword(string keyword) { keywords.Add(keyword); return this; }
            public Builder SetGender(Gender value) { gender = value; return this; }
            public Builder SetBirthday(DateTime value) { birthday = value; return this; }
            public Builder TagForChildDirectedTreatment(bool value) { childDirected = value; return this; }
            public Builder AddExtra(string key, string value) { extras[key] = value; return this; }
            public AdRequest Build() { return new AdRequest(this); }
        }
    }

    public abstract class AdView
    {
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// LoadAd sends no request. It marks the ad loaded and raises OnAdLoaded at once, so
        /// OnAdFailedToLoad never fires, unlike the plug-in, which loads asynchronously and can
        /// fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            iOS.Utils.BuildAdRequest(request);
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Show displays nothing and only raises OnAdOpening, so OnAdClosed never follows.
        /// </summary>
        public void Show()
        {
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
    }

    public class InterstitialAd : AdView
    {
        public InterstitialAd(string adUnitId) { }
    }
}
