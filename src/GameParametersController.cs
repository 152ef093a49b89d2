using Advertisement;
using UnityEngine;

/// <summary>
/// Класс определяет контролирует игровые параметры, такие как звук и пауза
/// </summary>
public class GameParametersController : AbstractSingletone<GameParametersController>
{
    // При показе рекламы сохраняют данные параметры для дальнейшего их возврата
    float timeScaleBeforeAds = 1;
    float soundVolumeBeforeAds = 1;

    float soundVolume { get { return AudioListener.volume; } set { AudioListener.volume = value; } }
    float timeScale { get { return Time.timeScale; } set { Time.timeScale = value; } }

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();

        // Impression pauses and finish, success or close resume; a rewarded video that succeeds
        // and then closes calls PauseOff twice, which only restores the same saved values.
        AdsInterface.Interstitial.OnImpression += PauseOn; // При показе интерситиала ставим "паузу"
        AdsInterface.RewardedVideo.OnImpression += PauseOn; // При показе реварда ставим "паузу"

        AdsInterface.Interstitial.OnFinished += PauseOff; // При закрытии интерситиала снимаем "паузу"
        AdsInterface.RewardedVideo.OnSuccess += PauseOff; // При успехе просмотра рекламы для получения награды - снимаем "паузу"
        AdsInterface.RewardedVideo.OnClosed += PauseOff; // При закрытии реварда снимаем "паузу"
    }

    // Ставим "паузу"
    void PauseOn()
    {
        // The values are saved on every PauseOn, so a second impression before resuming would save
        // 0 and restore silence and a frozen game.
        soundVolumeBeforeAds = soundVolume; // Запоминаем значение громкости
        timeScaleBeforeAds = timeScale; // Запоминаем значение scale
        soundVolume = 0; // Ставим громкость на 0
        timeScale = 0; // Ставим scale на 0
    }

    // Снимаем "паузу"
    void PauseOff()
    {
        // Restores whatever was saved, 1 and 1 if PauseOn has not run yet.
        soundVolume = soundVolumeBeforeAds; // Возвращаем громкость после рекламы
        timeScale = timeScaleBeforeAds; // Возвращаем scale после рекламы
    }

    protected override void OnDestroyInstance()
    {
        base.OnDestroyInstance();

        // Unsubscribing is needed because the AdsInterface events are static and would keep
        // calling a destroyed instance.
        AdsInterface.Interstitial.OnImpression -= PauseOn;
        AdsInterface.RewardedVideo.OnImpression -= PauseOn;

        AdsInterface.Interstitial.OnFinished -= PauseOff;
        AdsInterface.RewardedVideo.OnSuccess -= PauseOff;
        AdsInterface.RewardedVideo.OnClosed -= PauseOff;
    }
}
