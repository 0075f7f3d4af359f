using UnityEngine;
using Prime31;

namespace CalriRio
{
	/// <summary>
	/// The device's native features through the Prime31 Etcetera plug-in: store review and Android
	/// runtime permissions.
	/// </summary>
	public static class EtceteraComboManager
	{
		private const string PREF_REVIEW_ASKED = "EtceteraReviewAsked";

		/// <summary>
		/// Until the player has agreed to review once.
		/// </summary>
		public static bool shouldAskReview { get { return PlayerPrefs.GetInt(PREF_REVIEW_ASKED, 0) == 0; } }

		/// <summary>
		/// The player agreed to review (rate-us announcement): opens the store page and asks no more.
		/// </summary>
		public static void AskForReview()
		{
			OpenReviewPage(true);
		}

		public static void OpenReviewPage(bool markAsAsked)
		{
			if (markAsAsked)
			{
				PlayerPrefs.SetInt(PREF_REVIEW_ASKED, 1);
			}
			EtceteraAndroid.openReviewPageInPlayStore();
		}

		/// <summary>
		/// The native rate-this-app prompt.
		/// </summary>
		public static void ShowEvaluateView()
		{
			EtceteraAndroid.askForReviewNow(LocalizeUtils.Localize(TermCategory.Setting, "Rate Us"), LocalizeUtils.Localize(TermCategory.Menu, "Rate Us Description"));
		}

		public static bool HasPermission(string permission)
		{
			return EtceteraAndroid.checkSelfPermission(permission);
		}

		public static bool ShouldShowPermissionRationale(string permission)
		{
			return EtceteraAndroid.shouldShowRequestPermissionRationale(permission);
		}

		public static void RequestPermissions(string[] permissions)
		{
			EtceteraAndroid.requestPermissions(permissions);
		}
	}
}
