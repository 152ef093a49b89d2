/*
 * Gives UI events one method that plays the button-tap sound type.
 */
using UnityEngine;

public class PlaySoundKostyl : MonoBehaviour
{
    public void PlayButtonSound() => SoundsManager.Instance.PlaySoundType(SoundType.buttonTap, 0f);
}
