using System;
using System.Runtime.InteropServices;
using UnityEngine;
using TouchScript.Hit;

namespace TabTale
{
	/// <summary>
	/// Tracks satisfaction points toward a threshold and decides when the rating prompt may appear,
	/// subject to a cooldown, a never-show flag and an active switch.
	/// </summary>
	public class RateUsService : IRateUsService
	{	
		int satisfactionPointsThreshold;
		int coolDown;

		[DllImport("__Internal")]
		private static extern void _DisplayRateUsModal(String applicationId);

		#region Service needed members

		[Inject]
		public RateUsStateModel rateUsStateModel { get; set; }

		[Inject]
		public IAppInfo appInfoService { get; set; }
		
		[Inject]
		public GeneralParameterConfigModel generalParametersConfigModel { get; set; }

		private bool serviceActive = true;

		#endregion

		[PostConstruct]
		public void Init()
		{
			// Both values default to 0 when missing, so a missing threshold makes any point total
			// qualify and a missing cooldown disables the wait.
			satisfactionPointsThreshold = generalParametersConfigModel.GetInt("RateUsSatisfactionPointsThreshold",0);
			coolDown = generalParametersConfigModel.GetInt("RateUsCoolDown",0);
		}

		/// <summary>
		/// Called after small goal - adds 1 to points. Returns true if Rate Us should be shown at the point of the function call.
		/// </summary>
		/// <returns><c>true</c>, if reached was smalled, <c>false</c> otherwise.</returns>
		public bool SmallSatisfactionPointReached()
		{
			// Runs before adding points so that points earned on an older app version are cleared
			// first and the new point counts toward the new version.
			CheckLastAppVersionUpdatedByService();
			AddSatisfactionPoint(1);
			return ShouldShow(false);
		}
		
		/// <summary>
		/// Called after large goal has been reached (like level won) - adds SatisfactionPointsThreshold points. 
		/// Returns true if Rate Us should be shown at the point of the function call.
		/// </summary>
		/// <returns><c>true</c>, if reached was larged, <c>false</c> otherwise.</returns>
		public bool LargeSatisfactionPointReached()
		{
			CheckLastAppVersionUpdatedByService();
			// A large goal adds a full threshold's worth, so it alone meets the threshold whenever
			// the cooldown and flags allow.
			AddSatisfactionPoint(satisfactionPointsThreshold);
			// Passing false leaves the points in place; they are cleared only when
			// ShouldShowRateUs is called.
			return ShouldShow(false);
		}

		private void CheckLastAppVersionUpdatedByService()
		{
			string appVersion = appInfoService.BundleVersion;
			// Dots are stripped to compare versions as integers, e.g. "1.2.3" becomes 123; a
			// version with non-digit parts makes int.Parse throw.
			int myCurrentVersion = int.Parse(appVersion.Replace(".", string.Empty));

			int rateUsLastAppVersionInt;
			bool success = int.TryParse(rateUsStateModel.LastUpdateVersion.Replace(".", string.Empty), out rateUsLastAppVersionInt);
			// On a failed parse the out value is 0, so any current version above 0 counts as newer
			// and resets the points.
			if (!success)
			{
				Debug.LogWarning("[RateUsService] Warning - Could not parse last version updated by rate us service");
			}

			// Only a strictly higher version resets; an equal or lower one keeps the stored
			// points.
			if (myCurrentVersion > rateUsLastAppVersionInt)
			{
				rateUsStateModel.LastUpdateVersion = appVersion;
				rateUsStateModel.SatisfactionPoints = 0;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="RateUsService"/> never shows.
		/// </summary>
		public bool NeverShow
		{
			get 
			{
				return rateUsStateModel.NeverShow;
			}
		}

		/// <summary>
		/// Returns true if Rate Us should be shown now; the points are reset when it should.
		/// </summary>
		public bool ShouldShowRateUs()
		{
			return ShouldShow(true);
		}

		public void SetActive(bool active)
		{
			serviceActive = active;
		}
		
		/// <summary>
		/// Handle events - events are triggered by the view
		/// </summary>
		public void DialogResultEvent(RateUsDialogResult result, bool neverShow)
		{

			switch (result)
			{
				case RateUsDialogResult.OpenStore:
					Debug.Log("[RateUsService] OPENING STORE FOR RATING!!");
					Application.OpenURL("market://details?id=" + appInfoService.ApplicationId);

					break;

			}

			if (neverShow)
			{
				rateUsStateModel.NeverShow = true;
			}

		}

		private bool ShouldShow(bool resetPoints = true)
		{
			// The cooldown is measured in minutes from LastDisplayed using local time.
			if (!serviceActive || rateUsStateModel.NeverShow || ((DateTime.Now.Subtract(rateUsStateModel.LastDisplayed).TotalMinutes < coolDown) ||
			    (rateUsStateModel.SatisfactionPoints < satisfactionPointsThreshold)))
				return false;

			// A true result consumes the points so the next prompt needs a fresh threshold's
			// worth.
			if (resetPoints)
			{
				rateUsStateModel.SatisfactionPoints = 0;
			}
			
			return true;
		}

		#region State model access wrappers

		private void AddSatisfactionPoint(int points)
		{
			rateUsStateModel.SatisfactionPoints += points;
		}

		#endregion
	}
}
