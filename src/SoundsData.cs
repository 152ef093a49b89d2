/*
 * Asset with the sound list. Editor validation names each entry after its type and limits
 * sequences to one active.
 */
using UnityEngine;

public class SoundsData : ScriptableObject
{
    public SoundsManager.SoundItem[] sounds;

    private void OnValidate()
    {
        if (sounds != null)
            foreach (var s in sounds)
            {
                s.name = s.type.ToString();
                if (s.isSequence) s.maxActive = 1;
            }
    }
}
