using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialog on the dialog panel one line at a time; the panel's button moves on, and after
/// the last line the dialog's onEnd runs with the dialog.
/// </summary>
public class DialogSystem : AbstractSingletone<DialogSystem>
{
    public GameObject dialogPanel;
    public Text nameText;
    public Text lineText;
    public string emptyDialogLine = "...";

    private Dialog dialog;
    private int line;

    public void StartDialog(Dialog dialog)
    {
        this.dialog = dialog;
        line = -1;
        dialogPanel.SetActive(true);
        nameText.text = dialog.opponentName;
        NextLine();
    }

    public void StartEmptyDialog(string name)
    {
        StartDialog(new Dialog { opponentName = name, lines = new string[] { emptyDialogLine } });
    }

    /// <summary>
    /// The dialog panel's button.
    /// </summary>
    public void NextLine()
    {
        if (dialog == null)
            return;
        line++;
        if (dialog.lines != null && line < dialog.lines.Length)
        {
            lineText.text = dialog.lines[line];
            return;
        }
        Dialog ended = dialog;
        dialog = null;
        dialogPanel.SetActive(false);
        if (ended.onEnd != null)
            ended.onEnd(ended);
    }
}
