/*
 * Looks up the privacy policy URL in the SDK keychain and opens it.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour
{
    public void ShowPolicy()
    {
        var url = Tools.SDKKeychain.GetKey("privacy_policy_url");
        Application.OpenURL(url);
    }
}
