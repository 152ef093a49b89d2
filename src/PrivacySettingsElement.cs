using UnityEngine;
using UnityEngine.UI;

public class PrivacySettingsElement : MonoBehaviour {
    /// <summary>
    /// Переключатель для настройки элемента
    /// </summary>
    [SerializeField] Toggle toggle = null;

    /// <summary>
    /// Опциональная точка при выключенном состоянии переключателя
    /// </summary>
    [SerializeField] Image point = null;

    /// <summary>
    /// Описание для настройки
    /// </summary>
    [SerializeField] Text description = null;

    /// <summary>
    /// Задает действие, которое необходимо выполнить, когда тогл будет выключен или включен
    /// </summary>
    /// <param name="action">Действие принимающее значение тогла параметром</param>
    /// <returns>Ссылка на этот элемент</returns>
    public PrivacySettingsElement SetAction(System.Action<bool> action, bool currentState) {
        // Old listeners are removed first so reuse does not stack actions; isOn is set before
        // adding the new one, so setting the state does not run the action.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.isOn = currentState;
        // A null action hides the toggle and shows the optional point, turning the row into a
        // plain bullet.
        if (action != null) {
            toggle.onValueChanged.AddListener((state) => {
                action(state);
            });

            toggle.gameObject.SetActive(true);
            if (point != null)
                point.gameObject.SetActive(false);
        }
        else {

            toggle.gameObject.SetActive(false);
            if (point != null)
                point.gameObject.SetActive(true);
        }
        return this;
    }

    /// <summary>
    /// Задает описание для данного элемента настроек
    /// </summary>
    /// <param name="description">Описание</param>
    /// <returns>Ссылка на этот элемент</returns>
    public PrivacySettingsElement SetDescription(string description) {
        // The description field is optional, so text is ignored when it is not assigned.
        if (this.description != null)
            this.description.text = description;
        return this;
    }
}
