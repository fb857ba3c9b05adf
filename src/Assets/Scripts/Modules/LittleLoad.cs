/*
 * Shared loading spinner that hides itself in Awake. Show schedules DelayHide after 6 seconds,
 * which shows tip37 and hides the spinner.
 */
using UnityEngine;

public class LittleLoad : MonoBehaviour
{
		public static LittleLoad Instance;

		void Awake ()
		{
				Instance = this;
				gameObject.SetActive (false);
		}

		void Start ()
		{

		}

		void OnDestroy ()
		{
				Instance = null;
		}

		void OnDisable ()
		{
				// Hiding early cancels the pending DelayHide, so tip37 appears only when Hide was
				// not called within 6 seconds.
				if (IsInvoking ("DelayHide")) {
						CancelInvoke ("DelayHide");
				}
		}

		public void Show ()
		{
				Debug.Log ("--Load Show");
				gameObject.SetActive (true);
				Invoke ("DelayHide", 6);
		}

		public void Hide ()
		{
				Debug.Log ("--Load Hide");
				gameObject.SetActive (false);
		}

		private void DelayHide ()
		{
				TipController.Instance.Show ("tip37");
				Hide ();
		}
}
