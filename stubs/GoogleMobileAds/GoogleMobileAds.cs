// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an interstitial loads at once when
// asked and shows at once; it reports through its events and logs each step.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public bool? TagForChildDirectedTreatment { get; private set; }

		private AdRequest(bool? tagForChildDirectedTreatment)
		{
			TagForChildDirectedTreatment = tagForChildDirectedTreatment;
		}

		public class Builder
		{
			private bool? tagForChildDirectedTreatment;

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
			{
				this.tagForChildDirectedTreatment = tagForChildDirectedTreatment;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(tagForChildDirectedTreatment);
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
		private bool destroyed;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		// The ad is filled at once; a missing request fails.
		public void LoadAd(AdRequest request)
		{
			if (destroyed)
			{
				Debug.LogWarning("GoogleMobileAds: LoadAd on a destroyed interstitial (" + adUnitId + ")");
				return;
			}
			if (request == null)
			{
				Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") failed to load: no request");
				if (AdFailedToLoad != null)
				{
					AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
				}
				return;
			}
			loaded = true;
			Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") loaded, child-directed: " + request.TagForChildDirectedTreatment);
			if (AdLoaded != null)
			{
				AdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		// A loaded ad is shown once: it opens and is used up.
		public void Show()
		{
			if (!IsLoaded())
			{
				Debug.LogWarning("GoogleMobileAds: interstitial (" + adUnitId + ") is not ready to show");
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
			destroyed = true;
			loaded = false;
			Debug.Log("GoogleMobileAds: interstitial (" + adUnitId + ") destroyed");
		}
	}
}
