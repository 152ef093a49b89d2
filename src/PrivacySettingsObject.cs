using UnityEngine;
using UnityEngine.UI;

public class PrivacySettingsObject : WindowController {

    [SerializeField] Text afterTipsText = null;

    [SerializeField] GridLayoutGroup elementsGrid = null;

    [SerializeField] PrivacySettingsElement elementPrefab;

    protected override void Awake() {
        base.Awake();
        // Both stay hidden until an element or after-tips text is added.
        if (elementsGrid != null)
            elementsGrid.gameObject.SetActive(false);
        if (afterTipsText != null)
            afterTipsText.gameObject.SetActive(false);
    }

    public PrivacySettingsObject RemoveAllElements() {
        return this;
    }

    /// <summary>
    /// Добавляет элемент в набор настроек
    /// </summary>
    /// <param name="text">Текст, отображаемый на элементе</param>
    /// <param name="action">
    /// Действие, которое будет выполняться при переключении галочки, 
    /// в случае null - убирает переключатель и отображает опциональную точку
    /// </param>
    /// <returns>Ссылка на этот класс</returns>
    public PrivacySettingsObject SetElement(string text, System.Action<bool> action, bool currentState = true) {
        var obj = Instantiate(elementPrefab);
        // Needs elementsGrid assigned, since this uses it before the null check below.
        obj.transform.SetParent(elementsGrid.transform);
        // Resets the scale after reparenting so the parent's scale does not distort the row.
        obj.transform.localScale = Vector3.one;
        obj.SetDescription(text).SetAction(action, currentState);
        if (elementsGrid != null) {
            if (!elementsGrid.gameObject.activeSelf)
                elementsGrid.gameObject.SetActive(true);
        }
        if (afterTipsText != null) {
            // Keeps the after-tips text below all the elements as new rows are added.
            if (afterTipsText.gameObject.activeSelf)
                afterTipsText.transform.SetAsLastSibling();
        }
        return this;
    }

    /// <summary>
    /// Добавляет текст, который будет показан после всех элементов настроек
    /// </summary>
    /// <param name="text">Текст</param>
    /// <returns>Ссылка на этот класс</returns>
    public PrivacySettingsObject SetAfterTipsText(string text) {
        if (afterTipsText != null) {
            afterTipsText.text = text;
            afterTipsText.gameObject.SetActive(true);
        }
        return this;
    }
}
