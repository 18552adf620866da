using UnityEngine;
using System.Collections;

namespace QualatraWeb
{
	/// <summary>
	/// Posts a form and keeps the answer. Each read of Instance gives its caller a helper of its own,
	/// which the caller releases with destroyInstance.
	/// </summary>
	public class KCWeb : MonoBehaviour
	{
		// False while the request runs, true once it has ended.
		public bool status;
		public string textResult;
		public byte[] bytesResult;
		public string error;

		public static KCWeb Instance {
			get {
				GameObject helper = new GameObject ("KCWeb");
				DontDestroyOnLoad (helper);
				return helper.AddComponent<KCWeb> ();
			}
		}

		public void retrieveText (string url, WWWForm form, float timeout, float maxTime)
		{
			retrieveText (url, form, true, timeout, maxTime);
		}

		public void retrieveText (string url, WWWForm form, bool retry, float timeout, float maxTime)
		{
			StartCoroutine (retrieve (url, form, retry, timeout, maxTime, false));
		}

		public void retrieveBinary (string url, WWWForm form, float timeout, float maxTime, bool retry)
		{
			StartCoroutine (retrieve (url, form, retry, timeout, maxTime, true));
		}

		/// <summary>
		/// Each attempt gets timeout seconds. One that timed out or could not connect is sent again
		/// while retry is set and maxTime has not passed since the first; an HTTP error is final.
		/// </summary>
		IEnumerator retrieve (string url, WWWForm form, bool retry, float timeout, float maxTime, bool binary)
		{
			status = false;
			error = null;
			float firstStart = Time.realtimeSinceStartup;
			while (true) {
				float start = Time.realtimeSinceStartup;
				WWW www = new WWW (url, form);
				while (!www.isDone && Time.realtimeSinceStartup - start < timeout) {
					yield return null;
				}
				if (www.isDone && www.error == null) {
					error = null;
					if (binary)
						bytesResult = www.bytes;
					else
						textResult = www.text;
					break;
				}
				error = www.isDone ? www.error : "timeout";
				bool answered = www.isDone && www.responseHeaders.ContainsKey ("STATUS");
				if (answered || !retry || Time.realtimeSinceStartup - firstStart >= maxTime)
					break;
			}
			status = true;
		}

		public void destroyInstance ()
		{
			status = false;
			Destroy (gameObject);
		}
	}
}
