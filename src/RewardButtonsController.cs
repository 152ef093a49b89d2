/*
 * Registers RewardButton components. Each one gets an id and a callback that requests a rewarded
 * video. The ad's impression and success events go back to the button that made the last accepted
 * request. Buttons that arrive before the ads system is initialized, or before the controller
 * exists, wait in a static queue. AdsInterface.OnInit empties that queue, registers the buttons
 * and activates every registered button. A button removes itself by id when it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Advertisement;
using System;

/// <summary>
/// Класс обрабатывает события кнопок активации рекламы
/// </summary>
public class RewardButtonsController : AbstractSingletone<RewardButtonsController>
{
    /// <summary>
    /// Коллекция зарегистрированных кнопок
    /// </summary>
    private Dictionary<long, RewardButton> rewardButtons;
    private int activeButtonsCount = 0;
    private bool checkAds;
	float lastInvokedRewardTime = float.NegativeInfinity;
    /// <summary>
    /// -1 matches no key, so until a request is accepted, impression and success events reach no
    /// button.
    /// </summary>
    long lastInvokedRewardId = -1;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();

        AdsInterface.OnInit += ShowButtons;
        AdsInterface.RewardedVideo.OnImpression += OnShowInvoke;
        AdsInterface.RewardedVideo.OnSuccess += OnSuccessInvoke;
    }

    void OnShowInvoke()
    {        
		RewardButton button;
		// If the requesting button has since been destroyed and removed, the event is dropped.
		if(rewardButtons != null && rewardButtons.TryGetValue(lastInvokedRewardId, out button)){
            UnityEvent ev = button.OnShow;
			if(ev != null){
				ev.Invoke();
			}
		}
    }

    void OnSuccessInvoke()
    {
		RewardButton button;
		if(rewardButtons != null && rewardButtons.TryGetValue(lastInvokedRewardId, out button)){
			var ev = button.OnSuccess;
			if(ev != null){
				ev.Invoke();
			}
		}
    }

    /// <summary>
    /// Static, so buttons are kept even when they call in before the controller instance exists.
    /// </summary>
    static List<RewardButton> buttonsToAdd;
    /// <summary>
    /// Регистрирует кнопку в обработчике событий
    /// </summary>
    public static void AddRewardButton(RewardButton rewardButton)
    {
        if (s_Instance != null && AdsInterface.IsInited)
        {
            s_Instance._AddRewardButton(rewardButton);
        }
        else
        {
            if(buttonsToAdd == null)
            {
                buttonsToAdd = new List<RewardButton>();
            }
            buttonsToAdd.Add(rewardButton);
        }
    }

    void _AddRewardButton(RewardButton rewardButton)
    {
        if (rewardButton != null)
        {
            if (rewardButtons == null)
                rewardButtons = new Dictionary<long, RewardButton>();

            // A button that is added twice keeps the id and callback from its first registration.
            if (!rewardButtons.ContainsValue(rewardButton))
            {
                // The id is the absolute instance ID times 100, plus the type. An instance ID of
                // -1234 with type 2 gives 123402.
                long btnId = Math.Abs(Math.Abs((long)rewardButton.transform.GetInstanceID()) * 100 + rewardButton.rewardType);
                // The lambda captures the id, so the button's click calls back without the button
                // holding a reference to the controller.
                rewardButton.SetupButton(() => { ShowRewardVideo(btnId); }, btnId);
                rewardButtons.Add(btnId, rewardButton);
            }
        }
    }

    /// <summary>
    /// Удаляет, регистрацию кнопки из обработчика событий
    /// </summary>
    public static void RemoveRewardButton(long btnId)
    {
        if (s_Instance != null && s_Instance.rewardButtons != null)
        {
            s_Instance.rewardButtons.Remove(btnId);
        }
    }

    /// <summary>
    /// Активирует зарегистрированные кнопки
    /// </summary>
    void ShowButtons()
    {
        if(buttonsToAdd != null)
        {
            for(int i = 0; i < buttonsToAdd.Count; i++)
            {
                _AddRewardButton(buttonsToAdd[i]);
            }
            // Cleared because AdsInterface.IsInited is now true, so later AddRewardButton calls
            // register directly.
            buttonsToAdd = null;
        }

        ShowButtons(true);
    }
    /// <summary>
    /// Делает кнопки активными либо не активными, регулируя свойство showState 
    /// </summary>
    /// <param name="show">Показывать или скрывать</param>
    public void ShowButtons(bool show)
    {
        if (rewardButtons != null)
        {
            foreach (var rBtn in rewardButtons)
            {
                // Activates every button, including those that RewardButton.Start hid.
                rBtn.Value.gameObject.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Получает из параметры запроса рекламы и показывает нужную по типу кнопки
    /// </summary>
    /// <param name="rewardButtonId">идентификатор, поступающий из кнопки </param>
    void ShowRewardVideo(long rewardButtonId)
    {
		// Requests within 5 real-time seconds of the last accepted one are ignored. After a
		// request at 10, one at 12 is dropped and one at 15.1 is shown. Dropped requests do not
		// restart the wait.
		if((Time.realtimeSinceStartup - lastInvokedRewardTime) < 5){
			return;
		}
        // Recorded before Show so the impression and success callbacks find this button.
        lastInvokedRewardId = rewardButtonId;
		lastInvokedRewardTime = Time.realtimeSinceStartup;
        AdsInterface.RewardedVideo.Show();
    }

    protected override void OnDestroyInstance()
    {
        base.OnDestroyInstance();

        AdsInterface.OnInit -= ShowButtons;
        AdsInterface.RewardedVideo.OnImpression -= OnShowInvoke;
        AdsInterface.RewardedVideo.OnSuccess -= OnSuccessInvoke;
    }
}
