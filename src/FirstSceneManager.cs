/*
 * Waits for two signals, ad initialization and confirmation from GdprWindowController, in either
 * order, then loads scene index 1 asynchronously while filling a progress bar. readyForLoad
 * records the first signal, so TryToLoad only starts loading on its second call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class FirstSceneManager : MonoBehaviour
{
    public Image loadingFill;

    private bool readyForLoad;

	private void Awake()
	{
        loadingFill.fillAmount = 0;
        if (Advertisement.AdsInterface.IsInited)
        {
            readyForLoad = true;
        }
        else
        {
            Advertisement.AdsInterface.OnInit += TryToLoad;
        }
        GdprWindowController.Instance.OnConfirm += TryToLoad;
	}

	private void TryToLoad()
	{
        if (readyForLoad)
        {
            StartCoroutine(DelayedLoad());
        }
        else
        {
            readyForLoad = true;
        }
    }

    private IEnumerator DelayedLoad()
    {
        // Waits targetFrameRate frames, about one second at that rate; a zero or negative rate
        // skips the wait.
        for (int i = 0; i < Application.targetFrameRate; i++)
        {
            yield return null;
        }
        loadingFill.fillAmount = 0.25f;
        AsyncOperation async = SceneManager.LoadSceneAsync(1);
		while (!async.isDone)
		{
			// The bar maps progress 0..1 onto 0.25..1; for example, progress 0.5 gives 0.625.
			loadingFill.fillAmount = 0.25f + async.progress * 0.75f;
			yield return null;
		}
	}
}
