// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an interstitial loads at once when
// asked and shows at once; it reports through its events and logs each step.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public bool TagForChildDirectedTreatment { get; private set; }

		public class Builder
		{
			private bool tagForChildDirectedTreatment;

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
			{
				this.tagForChildDirectedTreatment = tagForChildDirectedTreatment;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest { TagForChildDirectedTreatment = tagForChildDirectedTreatment };
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public event EventHandler<EventArgs> AdLoaded;
		// Never raised: every request is filled.
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") loaded, child-directed: " + request.TagForChildDirectedTreatment);
			if (AdLoaded != null)
			{
				AdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// A loaded ad is shown once: it opens and is used up.
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") shown");
			if (AdOpened != null)
			{
				AdOpened(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			loaded = false;
			Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") destroyed");
		}
	}
}
